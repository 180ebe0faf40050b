// Scene stand-ins for the AR and face scenes.
// AR ("AR Kundan Single", "ARCameraSingle", "Test AR Single"; double: "AR Kudan Double", "ARCameraDouble", "Test AR Multiple"):
// the AR camera "JalnetroDance" (main camera, ARDebugAdapter), the CharacterSpawner with the avatar prefabs, the
// CharacterController that holds the user, the ScenarioPlayer, the UI (UIRoot; the scenario panel whose Animation holds
// the show and hide clips, its grid with one ScenarioToggle per scenario, the show and hide buttons, the music toggle,
// "WaterMark"), PhotoTaker, ARReplayCam with its microphone AudioSource, EffectController; double scenes list
// multiscenarios and add "DoubleScenario Player". The scenario bundles are written under persistentDataPath when missing.
// Face: "FaceAR" (FaceARCharactor and FaceARMoveRotateScale moving "Character Root"), "Memoji" and "MemojiDouble"
// (MemojiCharactor with the face worker and a CharacterManager whose avatars carry a HeadController; the double one
// adds UIRoot and "DoubleScenario Player").
using System.IO;
using System.Linq;
using Jalnetro.AR;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Jalnetro.UI.AR;
using NatCorderU.Examples;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        public const string SCENE_FACE_AR = "FaceAR";
        public const string SCENE_MEMOJI = "Memoji";
        public const string SCENE_MEMOJI_DOUBLE = "MemojiDouble";

        static readonly string[] ArScenarios = { "assets/scenario/wave", "assets/scenario/dance" };
        static readonly string[] ArMultiScenarios = { "assets/multiscenario/hug" };

        static void BuildARSingle() { BuildAR(false); }

        static void BuildARDouble() { BuildAR(true); }

        static void BuildAR(bool dual)
        {
            GameObject cam = Make("JalnetroDance", null, typeof(Camera), typeof(ARDebugAdapter));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 1f, -3f);
            Camera camera = cam.GetComponent<Camera>();
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = new Color(0.5f, 0.5f, 0.5f, 1f);

            CharacterSpawner spawner = Make("CharacterSpawner", null, typeof(CharacterSpawner)).GetComponent<CharacterSpawner>();
            spawner.femalePrefab = AvatarPrefab(Sex.female);
            spawner.malePrefab = AvatarPrefab(Sex.male);
            Make("Character Controller", null, typeof(Jalnetro.AR.CharacterController));
            ScenarioPlayer player = Make("Scenario Player", null, typeof(ScenarioPlayer)).GetComponent<ScenarioPlayer>();
            if (dual) ArDoublePlayer();

            GameObject ui = Make("UIRoot", null, typeof(RectTransform), typeof(Canvas), typeof(UIRoot));
            ui.GetComponent<UIRoot>().scenarioPlayer = player;
            Animation panelAnimation = Make("Scenario Panel", ui.transform, typeof(RectTransform), typeof(Animation)).GetComponent<Animation>();
            AnimationClip show = ArClip("ScenarioShow"), hide = ArClip("ScenarioHide"), hideNow = ArClip("ScenarioHideImmediate");
            foreach (AnimationClip c in new[] { show, hide, hideNow }) panelAnimation.AddClip(c, c.name);
            GameObject gridObject = Make("Scenario Grid", panelAnimation.transform, typeof(RectTransform), typeof(ToggleGroup), dual ? typeof(MultiScenarioGrid) : typeof(ScenarioGrid));
            gridObject.GetComponent<ToggleGroup>().allowSwitchOff = true;
            ScenarioGrid grid = gridObject.GetComponent<ScenarioGrid>();
            grid.showPanel = ArButton("Show Scenarios", ui.transform, grid, "Show").GetComponent<Button>();
            ArButton("Hide Scenarios", panelAnimation.transform, grid, "Hide");
            grid.Set("mShowClip", show).Set("mHideClip", hide).Set("mHideImmediateClip", hideNow);
            foreach (string id in dual ? ArMultiScenarios : ArScenarios)
            {
                ArScenarioBundle(id, dual ? 2 : 1);
                GameObject item = Make("Scenario " + Path.GetFileName(id), gridObject.transform, typeof(RectTransform), typeof(Toggle), typeof(RawImage), typeof(ScenarioToggle));
                item.GetComponent<Toggle>().group = gridObject.GetComponent<ToggleGroup>();
                ScenarioToggle toggle = item.GetComponent<ScenarioToggle>();
                toggle.Set("toggle", item.GetComponent<Toggle>()).Set("rawImage", item.GetComponent<RawImage>());
                toggle.assetID = id;
                toggle.iconAssetID = ResourceManager.THUMBNAIL_PREFIX + id;
                toggle.SetUpToggle();
            }
            Toggle mute = Make("Mute Music", ui.transform, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
            mute.onValueChanged.AddPersistentListener(ui.GetComponent<UIRoot>(), "OnMusicValueChange");
            Make("WaterMark", ui.transform, typeof(RectTransform), typeof(Image));

            Make("PhotoTaker", null, typeof(PhotoTaker));
            ARReplayCam replay = Make("ReplayCam", null, typeof(ARReplayCam)).GetComponent<ARReplayCam>();
            replay.NativeCamera = camera;
            replay.microphoneSource = Make("Microphone", replay.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            Make("EffectController", null, typeof(EffectController));
        }

        static void BuildFaceAR()
        {
            ArFaceCamera();
            GameObject root = Make("Character Root");
            root.transform.localPosition = new Vector3(0f, -0.9f, 4f);
            GameObject face = Make("FaceAR", null, typeof(FaceARCharactor), typeof(FaceARMoveRotateScale));
            FaceARMoveRotateScale mover = face.GetComponent<FaceARMoveRotateScale>();
            mover.myCamera = Camera.main;
            mover.characterRoot = root;
            mover.enableRotation = true;
            mover.enablePinchScaling = true;
        }

        static void BuildMemoji() { BuildMemoji(false); }

        static void BuildMemojiDouble() { BuildMemoji(true); }

        static void BuildMemoji(bool dual)
        {
            ArFaceCamera();
            CharacterManager manager = Make("CharacterManager", null, typeof(CharacterManager)).GetComponent<CharacterManager>();
            manager.femalePrefabs = new[] { ArMemojiPrefab(Sex.female) };
            manager.malePrefabs = new[] { ArMemojiPrefab(Sex.male) };
            FaceunityWorker worker = Make("FaceunityWorker", null, typeof(FaceunityWorker)).GetComponent<FaceunityWorker>();
            Make("Memoji", null, typeof(MemojiCharactor)).GetComponent<MemojiCharactor>().mFaceunityWorker = worker;
            if (!dual) return;
            Make("UIRoot", null, typeof(RectTransform), typeof(Canvas), typeof(UIRoot));
            ArDoublePlayer();
        }

        static void ArFaceCamera()
        {
            GameObject cam = Make("Main Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
        }

        // "DoubleScenario Player": the user's side and the other's, each with its AudioSource.
        static void ArDoublePlayer()
        {
            DoubleScenarioPlayer sp = Make("DoubleScenario Player", null, typeof(DoubleScenarioPlayer)).GetComponent<DoubleScenarioPlayer>();
            sp.selfGo = Make("Self", sp.transform, typeof(AudioSource));
            sp.otherGo = Make("Other", sp.transform, typeof(AudioSource));
        }

        // The avatar prefab with a HeadController on its head, as the face scenes' avatars are.
        static GameObject ArMemojiPrefab(Sex sex)
        {
            GameObject prefab = AvatarPrefab(sex);
            prefab.transform.Find("Head").gameObject.AddComponent<HeadController>();
            return prefab;
        }

        static GameObject ArButton(string name, Transform parent, Component target, string method)
        {
            GameObject button = Make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
            button.GetComponent<Button>().onClick.AddPersistentListener(target, method);
            return button;
        }

        static AnimationClip ArClip(string name) { return new AnimationClip { name = name, length = 0.3f, wrapMode = WrapMode.Once }; }

        // A scenario bundle at persistentDataPath/<id>: a prefab named after the id's file name with a Scenario holding a
        // looping body clip per avatar, and an AudioSource looping a second of silence as its music.
        static void ArScenarioBundle(string id, int avatars)
        {
            string file = Path.Combine(Application.persistentDataPath, id);
            if (File.Exists(file)) return;
            string name = Path.GetFileName(id);
            var animations = new object[avatars];
            for (int i = 0; i < avatars; i++) animations[i] = new { bodyClip = new { asset = name + "_body" + i }, eyeAnimations = new object[0] };
            var clips = new object[avatars];
            for (int i = 0; i < avatars; i++) clips[i] = new { name = name + "_body" + i, type = "AnimationClip", fields = new { length = 2f, wrapMode = "Loop" } };
            BundleFile.WriteAssets(file, null, new object[]
            {
                new
                {
                    name, type = "GameObject",
                    components = new object[]
                    {
                        new { type = "Scenario", fields = new { animations } },
                        new { type = "AudioSource", fields = new { clip = new { asset = name + "_music" }, loop = true } },
                    },
                },
                new { name = name + "_music", type = "AudioClip", seconds = 1, frequency = 8000, channels = 1 },
            }.Concat(clips).ToArray());
        }
    }
}
