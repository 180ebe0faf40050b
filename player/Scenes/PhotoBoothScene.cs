// Scene stand-in for "PhotoBooth": the editor (StartPhotoBooth with its loading canvas and the editor prefab
// "PhotoBooth") and the off-screen renderer (RenderNeedTexture with the render prefab "PhotoBoothRender", whose
// child holds RenderPhotoBoothTexture and its cameras), the CharacterManager with the avatar prefabs, the main
// camera and an EventSystem.
using Jalnetro.Characters;
using Jalnetro.Resources;
using PhotoBooth;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        public const string SCENE_PHOTO_BOOTH = "PhotoBooth";

        static void BuildPhotoBooth()
        {
            Make("EventSystem", null, typeof(EventSystem));
            GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(InitPhotoBooCamereRect));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 1f, -3f);
            cam.GetComponent<InitPhotoBooCamereRect>()._3DCamera = cam.GetComponent<Camera>();
            GameObject loading = Make("LoadingCanvas", null, typeof(RectTransform), typeof(Canvas));
            CharacterManager manager = Make("CharacterManager", null, typeof(CharacterManager)).GetComponent<CharacterManager>();
            manager.femalePrefabs = new[] { AvatarPrefab(Sex.female) };
            manager.malePrefabs = new[] { AvatarPrefab(Sex.male) };

            GameObject render = PhotoBoothPrefab("PhotoBoothRender");
            GameObject rt = Child(render, "RenderPhotoBoothTexture", false, typeof(RenderPhotoBoothTexture));
            Camera renderCam = Child(rt, "RenderCamera", false, typeof(Camera)).GetComponent<Camera>();
            Camera view3D = Child(rt, "View3DCamera", false, typeof(Camera), typeof(InitPhotoBooCamereRect)).GetComponent<Camera>();
            Camera bgCam = Child(rt, "BgCamera", false, typeof(Camera)).GetComponent<Camera>();
            Camera poseCam = Child(rt, "PoseRenderCamera", false, typeof(Camera)).GetComponent<Camera>();
            foreach (Camera c in new[] { renderCam, view3D, bgCam, poseCam }) c.transform.localPosition = new Vector3(0f, 1f, -3f);
            GameObject canvas = Child(rt, "RenderCanvas", true, typeof(Canvas));
            GameObject share = Child(canvas, "ShareBg", true, typeof(Image), typeof(GetShareBgImage));
            share.GetComponent<GetShareBgImage>().Set("bgImage", share.GetComponent<Image>())
                .Set("shareBg_Domestic", BlankSprite()).Set("shareBg_Foreign", BlankSprite());
            rt.GetComponent<RenderPhotoBoothTexture>().Set("RenderCamera", renderCam).Set("View3DCamera", view3D)
                .Set("BgCamera", bgCam).Set("PoseRenderCamera", poseCam)
                .Set("view3d_rawImage", Child(canvas, "View3dRawImage", true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("viewBg_rawImage", Child(canvas, "ViewBgRawImage", true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("BgCamera_bg_image", Child(canvas, "BgCameraBgImage", true, typeof(Image)).GetComponent<Image>());

            StartPhotoBooth start = Make("StartPhotoBooth", null, typeof(StartPhotoBooth)).GetComponent<StartPhotoBooth>();
            RenderNeedTexture renderNeed = Make("RenderNeedTexture", null, typeof(RenderNeedTexture)).GetComponent<RenderNeedTexture>();
            start.Set("loadingCanvas", loading).Set("photoBoothPrefab", PhotoBoothPrefab("PhotoBooth")).Set("HomeRenderNeedTexture", renderNeed);
            renderNeed.Set("_StartPhotoBooth", start).Set("PhotoBoothGameObject", render);
        }

        // A photo booth prefab: PhotoBoothComponent on the root, CharacterRoot with CharacterControl, the background
        // (sized by ScaleBackGroundSize) and its render image, the sticker canvas (whose Camera is the UI camera the
        // component looks up) with the sticker prefab, the pose clips and the default eye clips.
        static GameObject PhotoBoothPrefab(string name)
        {
            GameObject root = Engine.CreatePrefab(name);
            root.AddComponent<PhotoBoothComponent>();
            Child(root, "CharacterRoot", false, typeof(CharacterControl));
            GameObject bgCanvas = Child(root, "BgCanvas", true, typeof(Canvas));
            GameObject bg = Child(bgCanvas, "BackGround", true, typeof(Image), typeof(ScaleBackGroundSize));
            bg.GetComponent<ScaleBackGroundSize>().bg_image = bg.GetComponent<Image>();
            GameObject stickers = Child(root, "StickerCanvas", true, typeof(Canvas), typeof(Camera));
            AnimationClip[] eyes = { Clip("eye_default") };
            root.GetComponent<PhotoBoothComponent>().Set("backGround", bg.GetComponent<Image>())
                .Set("bgRenderImg", Child(bgCanvas, "BgRenderImg", true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("stickerParent", stickers).Set("stickerEditPrefab", StickerPrefab())
                .Set("leftPoseClip", Clip("l_pose_default")).Set("rightPoseClip", Clip("r_pose_default"))
                .Set("_defaultMaleEyeClip", eyes).Set("_defaultFemaleEyeClip", eyes);
            return root;
        }

        // The sticker prefab: StickerOpreation on the root, its frame, content and the three edit buttons.
        static GameObject StickerPrefab()
        {
            GameObject root = Engine.CreatePrefab("Sticker", true);
            StickerOpreation op = root.AddComponent<StickerOpreation>();
            GameObject item = Child(root, "ItemImage", true, typeof(Image));
            op.ItemImage = item.GetComponent<Image>();
            op.ContenetImage = Child(item, "ContentImage", true, typeof(Image)).GetComponent<Image>();
            op.ScaleOrRotionImage = Child(item, "ScaleOrRotionImage", true, typeof(Image)).GetComponent<Image>();
            op.CloseImage = Child(item, "CloseImage", true, typeof(Image)).GetComponent<Image>();
            op.FlipImage = Child(item, "FlipImage", true, typeof(Image)).GetComponent<Image>();
            return root;
        }

        static GameObject Child(GameObject parent, string name, bool rect, params System.Type[] components)
        {
            GameObject g = Engine.CreatePrefab(name, rect);
            foreach (System.Type t in components) g.AddComponent(t);
            g.transform.SetParent(parent.transform, false);
            return g;
        }

        static AnimationClip Clip(string name) { return new AnimationClip { name = name, length = 1f }; }

        static Sprite BlankSprite()
        {
            var t = new Texture2D(2, 2);
            return Sprite.Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        }
    }
}
