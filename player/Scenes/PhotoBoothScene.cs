// Scene stand-in for "PhotoBooth": the editor (StartPhotoBooth with its loading canvas and the editor prefab
// "PhotoBooth") and the off-screen renderer (RenderNeedTexture with the render prefab "PhotoBoothRender", whose
// child holds RenderPhotoBoothTexture with its cameras, raw images and the share background of GetShareBgImage),
// the CharacterManager with the avatar prefabs, the main camera (its rect set by InitPhotoBooCamereRect) and an
// EventSystem, which sends touches to the stickers' EventTriggers.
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
            GameObject rt = PrefabPart("RenderPhotoBoothTexture", render, false, typeof(RenderPhotoBoothTexture));
            Camera renderCam = PrefabPart("RenderCamera", rt, false, typeof(Camera)).GetComponent<Camera>();
            Camera view3D = PrefabPart("View3DCamera", rt, false, typeof(Camera), typeof(InitPhotoBooCamereRect)).GetComponent<Camera>();
            Camera bgCam = PrefabPart("BgCamera", rt, false, typeof(Camera)).GetComponent<Camera>();
            Camera poseCam = PrefabPart("PoseRenderCamera", rt, false, typeof(Camera)).GetComponent<Camera>();
            foreach (Camera c in new[] { renderCam, view3D, bgCam, poseCam }) c.transform.localPosition = new Vector3(0f, 1f, -3f);
            GameObject canvas = PrefabPart("RenderCanvas", rt, true, typeof(Canvas));
            GameObject share = PrefabPart("ShareBg", canvas, true, typeof(Image), typeof(GetShareBgImage));
            share.GetComponent<GetShareBgImage>().Set("bgImage", share.GetComponent<Image>())
                .Set("shareBg_Domestic", BoothSprite()).Set("shareBg_Foreign", BoothSprite());
            rt.GetComponent<RenderPhotoBoothTexture>().Set("RenderCamera", renderCam).Set("View3DCamera", view3D)
                .Set("BgCamera", bgCam).Set("PoseRenderCamera", poseCam)
                .Set("view3d_rawImage", PrefabPart("View3dRawImage", canvas, true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("viewBg_rawImage", PrefabPart("ViewBgRawImage", canvas, true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("BgCamera_bg_image", PrefabPart("BgCameraBgImage", canvas, true, typeof(Image)).GetComponent<Image>());

            StartPhotoBooth start = Make("StartPhotoBooth", null, typeof(StartPhotoBooth)).GetComponent<StartPhotoBooth>();
            RenderNeedTexture renderNeed = Make("RenderNeedTexture", null, typeof(RenderNeedTexture)).GetComponent<RenderNeedTexture>();
            start.Set("loadingCanvas", loading).Set("photoBoothPrefab", PhotoBoothPrefab("PhotoBooth")).Set("HomeRenderNeedTexture", renderNeed);
            renderNeed.Set("_StartPhotoBooth", start).Set("PhotoBoothGameObject", render);
        }

        // A photo booth prefab: PhotoBoothComponent on the root, CharacterRoot with CharacterControl, the background
        // (sized by ScaleBackGroundSize) and its render image, the UI camera facing the sticker canvas, the sticker
        // prefab, the pose clips and the default eye clips.
        static GameObject PhotoBoothPrefab(string name)
        {
            GameObject root = Engine.CreatePrefab(name);
            root.AddComponent<PhotoBoothComponent>();
            PrefabPart("CharacterRoot", root, false, typeof(CharacterControl));
            GameObject bgCanvas = PrefabPart("BgCanvas", root, true, typeof(Canvas));
            GameObject bg = PrefabPart("BackGround", bgCanvas, true, typeof(Image), typeof(ScaleBackGroundSize));
            bg.GetComponent<ScaleBackGroundSize>().bg_image = bg.GetComponent<Image>();
            GameObject stickers = UICameraCanvas(root, "StickerCanvas");
            AnimationClip[] eyes = { BoothClip("eye_default") };
            root.GetComponent<PhotoBoothComponent>().Set("backGround", bg.GetComponent<Image>())
                .Set("bgRenderImg", PrefabPart("BgRenderImg", bgCanvas, true, typeof(RawImage)).GetComponent<RawImage>())
                .Set("stickerParent", stickers).Set("stickerEditPrefab", BoothStickerPrefab())
                .Set("uiCamera", stickers.transform.parent.GetComponent<Camera>())
                .Set("leftPoseClip", BoothClip("l_pose_default")).Set("rightPoseClip", BoothClip("r_pose_default"))
                .Set("_defaultMaleEyeClip", eyes).Set("_defaultFemaleEyeClip", eyes);
            return root;
        }

        // The sticker prefab: StickerOpreation on the root, its frame, content and the three edit buttons on the frame's
        // corners (scale/rotate bottom right, close top left, flip top right); colliders over the sticker and the
        // buttons, so that a press on them keeps the buttons shown, and EventTriggers that send touches to it.
        static GameObject BoothStickerPrefab()
        {
            GameObject root = Engine.CreatePrefab("Sticker", true);
            StickerOpreation op = root.AddComponent<StickerOpreation>();
            root.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            GameObject item = PrefabPart("ItemImage", root, true, typeof(Image));
            op.ItemImage = item.GetComponent<Image>();
            op.ContenetImage = PrefabPart("ContentImage", item, true, typeof(Image)).GetComponent<Image>();
            GameObject handle = BoothButton(item, "ScaleOrRotionImage", 50f, -50f), close = BoothButton(item, "CloseImage", -50f, 50f);
            GameObject flip = BoothButton(item, "FlipImage", 50f, 50f);
            op.ScaleOrRotionImage = handle.GetComponent<Image>();
            op.CloseImage = close.GetComponent<Image>();
            op.FlipImage = flip.GetComponent<Image>();

            OnEvent(root, EventTriggerType.PointerDown, op, "SelectCurentSticker");
            OnEvent(root, EventTriggerType.Drag, op, "OnStickerDarg");
            OnEvent(handle, EventTriggerType.Drag, op, "ScaleOrRotation");
            OnEvent(close, EventTriggerType.PointerClick, op, "DelSticker");
            OnEvent(flip, EventTriggerType.PointerClick, op, "FlipContentImage");
            return root;
        }

        static GameObject BoothButton(GameObject item, string name, float x, float y)
        {
            GameObject button = PrefabPart(name, item, true, typeof(Image), typeof(BoxCollider));
            button.GetComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
            ((RectTransform)button.transform).sizeDelta = new Vector2(40f, 40f);
            button.transform.localPosition = new Vector3(x, y, 0f);
            return button;
        }

        static AnimationClip BoothClip(string name) { return new AnimationClip { name = name, length = 1f }; }

        static Sprite BoothSprite()
        {
            var t = new Texture2D(2, 2);
            return Sprite.Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        }
    }
}
