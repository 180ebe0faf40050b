// Scene stand-in for "MyHome", the user's room: StartMyHome with its loading canvas and the room prefab "MyHome"
// (MyHomeComponent, CharacterRotationContr, SetLanguage's labels, CharacterRoot with CharacterControl, the avatar
// camera, the UI camera with the canvas holding wall, floor, the floor line (ColloderTest) and the stickers, the
// photo plane with its watermark, MyHomeRePlayCam and PlayMyHomeGreetinig with its MicroPhoneManager), the two
// sticker prefabs, a CharacterManager with the avatar prefabs (their "Character1_Hips" collider takes taps) and an
// EventSystem, which sends touches to the stickers' EventTriggers.
using System;
using FriendGreet;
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
        public const string SCENE_MY_HOME = "MyHome";

        static void BuildMyHome()
        {
            // Without an EventSystem, the stickers' EventTriggers receive no pointer events.
            Make("EventSystem", null, typeof(EventSystem));
            CharacterManager manager = Make("CharacterManager", null, typeof(CharacterManager)).GetComponent<CharacterManager>();
            manager.femalePrefabs = new[] { AvatarPrefab(Sex.female) };
            manager.malePrefabs = new[] { AvatarPrefab(Sex.male) };
            GameObject loading = Make("LoadingCanvas", null, typeof(RectTransform), typeof(Canvas));
            // The room is not built in the scene. StartMyHome gets it as the prefab
            // photoBoothPrefab, along with the loading canvas.
            Make("StartMyHome", null, typeof(StartMyHome)).GetComponent<StartMyHome>()
                .Set("loadingCanvas", loading).Set("photoBoothPrefab", HomeRoomPrefab()).Set("doubleStickerRenderObj", Make("DoubleStickerRender"));
        }

        static GameObject HomeRoomPrefab()
        {
            GameObject root = Engine.CreatePrefab("MyHome");
            MyHomeComponent home = root.AddComponent<MyHomeComponent>();
            GameObject characterRoot = PrefabPart("CharacterRoot", root, false, typeof(CharacterControl));
            GameObject camera = PrefabPart("MyCamera", root, false, typeof(Camera));
            // Tagged MainCamera so that Camera.main finds the avatar camera of an instantiated
            // room.
            camera.tag = "MainCamera";
            camera.transform.localPosition = new Vector3(0f, 1f, -3f);
            root.AddComponent<CharacterRotationContr>().Set("myCamera", camera.GetComponent<Camera>()).Set("characterRoot", characterRoot);

            // The room's canvas holds wall, floor, the line stickers stop at, then the stickers.
            GameObject canvas = UICameraCanvas(root, "HomeCanvas"), uiCamera = canvas.transform.parent.gameObject;
            // Wall and floor are added before the floor line and the stickers, so the canvas draws
            // them beneath those.
            GameObject wall = PrefabPart("Wall", canvas, true, typeof(Image));
            GameObject floor = PrefabPart("Floor", canvas, true, typeof(Image));
            // Unity reports 2-D contacts only when one of the colliders has a Rigidbody2D. The
            // sticker handles' BoxCollider2D has none, so the Rigidbody2D sits here.
            GameObject line = PrefabPart("FloorLine", canvas, true, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(ColloderTest));
            // Screen.width is read once, when the prefab is built. The line spans that width at 4
            // units high and does not follow later resizes.
            line.GetComponent<BoxCollider2D>().size = new Vector2(Screen.width, 4f);

            GameObject plan = PrefabPart("HomeBgPlan", root, false, typeof(MeshRenderer));
            plan.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "homeBg" };
            plan.transform.localPosition = new Vector3(0f, 1f, 2f);
            plan.SetActive(false);
            GameObject waterMark = PrefabPart("PhotoWaterMark", plan, false);
            // The watermark is turned off itself as well, so activating the plan alone does not
            // show it.
            waterMark.SetActive(false);
            GameObject shape = PrefabPart("Shape", root, false);
            shape.SetActive(false);

            GameObject replay = PrefabPart("MyHomeRePlayCam", root, false, typeof(AudioSource), typeof(MyHomeRePlayCam));
            MyHomeRePlayCam replayCam = replay.GetComponent<MyHomeRePlayCam>();
            replayCam.audioSource = replay.GetComponent<AudioSource>();
            // This recorder uses the avatar camera MyCamera rather than a Camera of its own,
            // unlike the recorder in the Film scene.
            replayCam.NativeCamera = camera.GetComponent<Camera>();
            GameObject greeting = PrefabPart("PlayMyHomeGreetinig", root, false, typeof(MicroPhoneManager), typeof(PlayMyHomeGreetinig));
            PlayMyHomeGreetinig greet = greeting.GetComponent<PlayMyHomeGreetinig>();
            // This one MicroPhoneManager is also handed to MyHomeComponent below, so both use the
            // same instance.
            greet._microPhoneManager = greeting.GetComponent<MicroPhoneManager>();
            greet._myHomeRePlayCam = replayCam;

            GameObject labels = PrefabPart("Labels", root, true, typeof(Canvas), typeof(SetLanguage));
            labels.GetComponent<SetLanguage>().recordTx = PrefabPart("RecordText", labels, true, typeof(Text)).GetComponent<Text>();
            labels.GetComponent<SetLanguage>().recordingTx = PrefabPart("RecordingText", labels, true, typeof(Text)).GetComponent<Text>();
            labels.GetComponent<SetLanguage>().noMoreGreetingTx = PrefabPart("NoMoreGreetingText", labels, true, typeof(Text)).GetComponent<Text>();

            var blank = new Texture2D(2, 2) { name = "photoBg" };
            // These fields are set by name strings, which the compiler does not check. uiCamera is
            // the canvas's parent, so UICameraCanvas must keep the canvas directly under its
            // camera. StickerGraphicRaycaster is null unless that canvas has a GraphicRaycaster.
            home.Set("wallImage", wall.GetComponent<Image>()).Set("floorImage", floor.GetComponent<Image>())
                .Set("characterRoot", characterRoot).Set("stickerParent", canvas)
                .Set("stickerEditPrefab", HomeStickerPrefab("Sticker", false)).Set("sp_sitckerEditPrefab", HomeStickerPrefab("SpSticker", true))
                .Set("uiCamera", uiCamera.GetComponent<Camera>()).Set("myCamera", camera.GetComponent<Camera>()).Set("homeBgPlan", plan)
                .Set("_ShapeGameObject", shape).Set("StickerGraphicRaycaster", canvas.GetComponent<GraphicRaycaster>())
                .Set("PhotoBghTexture", blank).Set("_myHomeRePlayCam", replayCam).Set("microPhoneManager", greet._microPhoneManager)
                .Set("_playMyHomeGreetinig", greet).Set("photoWaterMarkObj", waterMark);
            return root;
        }

        // A sticker: MyHomeStickerOpreation and its frame Image on the root, the content (an Image, or a RawImage for a
        // sprite sheet), the scale handle "MoveAndRotation" (whose 2-D collider meets the floor line), close and flip;
        // colliders over the frame and the buttons, so that a press on them keeps the frame shown.
        static GameObject HomeStickerPrefab(string name, bool sheet)
        {
            GameObject root = Engine.CreatePrefab(name, true);
            root.AddComponent<Image>();
            // This is a 100×100 box around the frame. Close at (-50, 50), flip at (50, 50) and the
            // handle at (50, -50) sit on its corners.
            root.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            MyHomeStickerOpreation op = root.AddComponent<MyHomeStickerOpreation>();
            op.ItemImage = root.GetComponent<Image>();
            GameObject content = PrefabPart("Content", root, true, sheet ? typeof(RawImage) : typeof(Image));
            // Only the content field that matches sheet is set; the other stays null.
            if (sheet) op.RawImageContentImage = content.GetComponent<RawImage>();
            else op.ContenetImage = content.GetComponent<Image>();
            GameObject handle = PrefabPart("MoveAndRotation", root, true, typeof(Image), typeof(BoxCollider2D), typeof(MyHomeStickerMoveImage));
            ((RectTransform)handle.transform).sizeDelta = new Vector2(40f, 40f);
            handle.transform.localPosition = new Vector3(50f, -50f, 0f);
            // The 2-D collider matches the handle's 40×40 size, so contact with the floor line
            // starts at the handle's edge.
            handle.GetComponent<BoxCollider2D>().size = new Vector2(40f, 40f);
            handle.GetComponent<MyHomeStickerMoveImage>().parentObj = root;
            op.ScaleOrRotionImage = handle.GetComponent<Image>();
            GameObject close = PrefabPart("Close", root, true, typeof(Image));
            close.transform.localPosition = new Vector3(-50f, 50f, 0f);
            op.CloseImage = close.GetComponent<Image>();
            GameObject flip = PrefabPart("Flip", root, true, typeof(Image));
            flip.transform.localPosition = new Vector3(50f, 50f, 0f);
            op.FlipImage = flip.GetComponent<Image>();
            // The handle carries a 3-D BoxCollider like close and flip, besides its BoxCollider2D
            // for the floor line.
            foreach (GameObject g in new[] { handle, close, flip }) g.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
            foreach (GameObject g in new[] { close, flip }) ((RectTransform)g.transform).sizeDelta = new Vector2(40f, 40f);

            foreach (string call in new[] { "TouchEnter", "SelectCurentSticker" }) OnEvent(root, EventTriggerType.PointerDown, op, call);
            OnEvent(root, EventTriggerType.PointerDown, op, "SelfHideEditImages", true);
            OnEvent(root, EventTriggerType.Drag, op, "OnStickerDarg");
            OnEvent(root, EventTriggerType.EndDrag, op, "OnStickerDargEnd");
            // A press on the handle calls only TouchEnter, not SelectCurentSticker or
            // SelfHideEditImages as a press on the root does.
            OnEvent(handle, EventTriggerType.PointerDown, op, "TouchEnter");
            OnEvent(handle, EventTriggerType.Drag, op, "ScaleOrRotation");
            // Close and flip act on a click, which is a press and release on the same object,
            // while the handle acts while dragged.
            OnEvent(close, EventTriggerType.PointerClick, op, "DelSticker");
            OnEvent(flip, EventTriggerType.PointerClick, op, "FlipContentImage");
            return root;
        }
    }
}
