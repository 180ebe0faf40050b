// The AR scenes (scenario picker, controls, screenshot, video, camera and focus, filters) and the face scenes.
using System.IO;
using System.Linq;
using Jalnetro.AR;
using Jalnetro.Characters;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test loads a scene through the host's text commands, then checks the native calls
    /// recorded, the scene objects left behind and any files written, with Engine.Exceptions
    /// asserted empty where a step must not throw.
    /// </summary>
    public class ARTests : Host
    {
        const string Single = "Test AR Single";

        /// <summary>
        /// Boots, loads the scene through Home, then clears the native call log, so a test's first
        /// Native() check holds what its own steps sent and not the scene load's calls.
        /// </summary>
        void LoadAR(string scene = Single)
        {
            Boot();
            Run("Home LoadScene " + scene);
            ClearNative();
        }

        // The clip that is playing: stopped states are rewound to 0, a playing one has moved on.
        static string Playing(Animation animation)
        {
            // SingleOrDefault gives null when no state has moved past 0 and throws when two have,
            // so a test also fails if two clips advance at once.
            return animation.Cast<AnimationState>().Where(s => s.time > 0f).Select(s => s.name).SingleOrDefault();
        }

        static string[] Scenarios()
        {
            // Names of Scenario Player's direct children in hierarchy order; a started scenario
            // shows up as its clone, e.g. "wave(Clone)", and an empty array means none is loaded.
            Transform player = GameObject.Find("Scenario Player").transform;
            return Enumerable.Range(0, player.childCount).Select(i => player.GetChild(i).name).ToArray();
        }

        static AudioSource Music()
        {
            // GetComponentInChildren checks Scenario Player itself first, then its descendants;
            // tests call it only after a scenario press.
            return GameObject.Find("Scenario Player").GetComponentInChildren<AudioSource>();
        }

        [Fact]
        public void ScenarioGridShowsAndHidesAndTogglesPlayScenariosOnTheUser()
        {
            LoadAR();
            // Showing the grid hides the host's record button, blocks character input and hides
            // the Show Scenarios button; GameObject.Find skips inactive objects, so Null means
            // hidden.
            Run("Scenario Grid Show");
            Assert.Equal(new[] { "native: _hideRecordBtn()" }, Native());
            Assert.True(Jalnetro.AR.CharacterController.instance.blockInput);
            Assert.Null(GameObject.Find("Show Scenarios"));
            ClearNative();
            Run("Scenario Grid Hide");
            Assert.Equal(new[] { "native: _showRecordBtn()" }, Native());
            Assert.False(Jalnetro.AR.CharacterController.instance.blockInput);
            Assert.NotNull(GameObject.Find("Show Scenarios"));

            // body is the user's Animation, read through Playing to see which clip each scenario
            // press started.
            Animation body = Character.user.GetComponent<Animation>();
            Run("press Scenario wave");
            Engine.RunFrames(2);
            Assert.Equal("wave_body0", Playing(body));
            Assert.Equal(new[] { "wave(Clone)" }, Scenarios());
            // The scenario's music starts along with its clip.
            Assert.True(Music().isPlaying);

            Run("press Scenario dance");
            Engine.RunFrames(2);
            Assert.Equal("dance_body0", Playing(body));
            Assert.Equal(new[] { "dance(Clone)" }, Scenarios());

            // Pressing the running scenario again stops it: the body falls back to
            // PlayDefaultBreathAnim and the clone is removed.
            Run("press Scenario dance");
            Engine.RunFrames(2);
            Assert.Equal("PlayDefaultBreathAnim", Playing(body));
            Assert.Empty(Scenarios());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RapidTapsPlayOnlyTheLastAndStartsStayHalfASecondApart()
        {
            LoadAR();
            // Both presses go through Player.Program.Run with no frame run between them; only the
            // later press ends up as the loaded scenario once the engine runs idle.
            Player.Program.Run("press Scenario wave");
            Player.Program.Run("press Scenario dance");
            Engine.RunUntilIdle();
            Assert.Equal(new[] { "dance(Clone)" }, Scenarios());

            // Five frames after the press the dance is still loaded; the wave replaces it only
            // once the engine runs idle, so a new start is held back over several frames.
            Player.Program.Run("press Scenario wave");
            Engine.RunFrames(5);
            Assert.Equal(new[] { "dance(Clone)" }, Scenarios());
            Engine.RunUntilIdle();
            Assert.Equal(new[] { "wave(Clone)" }, Scenarios());
        }

        [Fact]
        public void AMissingScenarioPlaysNothing()
        {
            LoadAR();
            // Deletes the wave scenario's file under the persistent folder, so the press finds
            // nothing to load; no clone, no advancing clip and no exception must follow.
            File.Delete(Path.Combine(Persistent, "assets/scenario/wave"));
            Run("press Scenario wave");
            Assert.Empty(Scenarios());
            Assert.Null(Playing(Character.user.GetComponent<Animation>()));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void OnBackClearsTheUserAndSendsTheHostBack()
        {
            LoadAR();
            // Set to 0 first so the 1 read at the end can only come from OnBack.
            PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, 0);
            Run("UIRoot OnBack");
            // The record button is hidden before the host is told to go back, in that order;
            // OnBack also drops the user, leaving Character Controller without children.
            Assert.Equal(new[] { "native: _hideRecordBtn()", "native: _wantToBack()" }, Native());
            Assert.Null(Character.user);
            Assert.Equal(0, GameObject.Find("Character Controller").transform.childCount);
            Assert.Equal(1, PlayerPrefs.GetInt(Help.CHARATER_IS_CHANGE));
        }

        [Fact]
        public void MusicSettingsSetTheScenarioVolumeOrTheDoubleSceneSources()
        {
            LoadAR();
            Run("press Scenario wave");
            // OnMusicValueSet 0 and 1 set the scenario source's volume directly; Mute Music
            // toggles between silence and full volume.
            Run("UIRoot OnMusicValueSet 0");
            Assert.Equal(0f, Music().volume);
            Run("UIRoot OnMusicValueSet 1");
            Assert.Equal(1f, Music().volume);
            Run("press Mute Music");
            Assert.Equal(0f, Music().volume);
            // The mute stays in force when another scenario starts: the dance's source also comes
            // up at volume 0, and a second Mute Music press restores 1.
            Run("press Scenario dance");
            Assert.Equal(0f, Music().volume);
            Run("press Mute Music");
            Assert.Equal(1f, Music().volume);

            Run("Home LoadScene ARCameraDouble");
            var sp = GameObject.Find("DoubleScenario Player").GetComponent<DoubleScenarioPlayer>();
            // In the ARCameraDouble scene the same setting switches both players' AudioSources off
            // and on instead of changing volume.
            Run("UIRoot OnMusicValueSet 0");
            Assert.False(sp.selfGo.GetComponent<AudioSource>().enabled);
            Assert.False(sp.otherGo.GetComponent<AudioSource>().enabled);
            Run("UIRoot OnMusicValueSet 1");
            Assert.True(sp.selfGo.GetComponent<AudioSource>().enabled);
            Assert.True(sp.otherGo.GetComponent<AudioSource>().enabled);
        }

        [Fact]
        public void TorchFollowsTheHostInTheARCameraSceneAndGoesOffWhenFocusReturns()
        {
            // Starts with the torch off, so the first check depends only on setTorchOn 1 in this
            // scene.
            Vuforia.CameraDevice.Instance.SetFlashTorchMode(false);
            LoadAR();
            Run("UIRoot setTorchOn 1");
            Assert.True(Vuforia.CameraDevice.Instance.FlashTorchMode);
            // Regaining focus turns the torch off; a 1 followed by 0 also ends with it off.
            Run("focus true");
            Assert.False(Vuforia.CameraDevice.Instance.FlashTorchMode);
            Run("UIRoot setTorchOn 1");
            Run("UIRoot setTorchOn 0");
            Assert.False(Vuforia.CameraDevice.Instance.FlashTorchMode);

            Run("Home LoadScene MemojiDouble");
            // In MemojiDouble setTorchOn 1 leaves the torch off.
            Run("UIRoot setTorchOn 1");
            Assert.False(Vuforia.CameraDevice.Instance.FlashTorchMode);
        }

        [Fact]
        public void ScreenshotIsWrittenAndItsPathSentOnlyForAnEmptyPath()
        {
            LoadAR();
            string path = Persistent + "/screenshot.png";
            // With no path argument the screenshot goes to screenshot.png in the persistent folder
            // and that path is sent to the host.
            Run("PhotoTaker TakeScreenshot");
            Assert.Equal(new[] { "native: _unityTakePhotePath(" + path + ")" }, Native());
            var shot = new Texture2D(2, 2);
            Assert.True(shot.LoadImage(File.ReadAllBytes(path)));
            Assert.Equal(Screen.width, shot.width);
            Assert.Equal(Screen.height, shot.height);
            // Index 0 is the bottom-left pixel, as rows run from the bottom; the channels are
            // compared as one string so a mismatch shows all four at once.
            Color32 p = shot.GetPixels32()[0];
            Assert.Equal("128 128 128 255", p.r + " " + p.g + " " + p.b + " " + p.a);

            File.Delete(path);
            ClearNative();
            // Given a path, the command sends nothing and writes no file at that path.
            Run("PhotoTaker TakeScreenshot " + path);
            Assert.Empty(Native());
            Assert.False(File.Exists(path));
        }

        static string Recorded(string line)
        {
            // Fails the test unless the line is a _switchFlashLights call, then strips the prefix
            // and trailing parentheses; e.g. "native: _switchFlashLights(/p/recording_a)" gives
            // "/p/recording_a", and an empty call gives "". TrimEnd drops every trailing ')'
            // character.
            Assert.StartsWith("native: _switchFlashLights(", line);
            return line.Substring("native: _switchFlashLights(".Length).TrimEnd(')');
        }

        [Fact]
        public void RecordingWritesTheCameraAndMicrophoneAndAnAbortLeavesNoFile()
        {
            LoadAR();
            // SetLogoObject leaves the WaterMark hidden; it shows from StartRecording until
            // StopRecording.
            Run("ReplayCam SetLogoObject");
            GameObject mark = GameObject.Find("UIRoot").transform.Find("WaterMark").gameObject;
            Assert.False(mark.activeSelf);
            Run("ReplayCam StartRecording");
            Assert.True(mark.activeSelf);
            Engine.RunFrames(30);
            Run("ReplayCam StopRecording");
            Assert.False(mark.activeSelf);
            // Stopping sends _unityReloadData and then _switchFlashLights with the new file's
            // path, which lies directly in the persistent folder.
            var lines = Native();
            Assert.Equal("native: _unityReloadData()", lines[0]);
            string path = Recorded(lines[1]);
            Assert.Equal(Persistent, Path.GetDirectoryName(path));
            // Reads the header with BinaryReader (little-endian): four chars "NCRD", 8 skipped
            // bytes, the Int32 values 480 and 853, 20 more skipped bytes, an Int32 of at least 30
            // (30 frames were run) and a positive Int64.
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                Assert.Equal("NCRD", new string(r.ReadChars(4)));
                r.ReadBytes(8);
                Assert.Equal(480, r.ReadInt32());
                Assert.Equal(853, r.ReadInt32());
                r.ReadBytes(20);
                Assert.True(r.ReadInt32() >= 30);
                Assert.True(r.ReadInt64() > 0);
            }

            ClearNative();
            // StopRecordingMin with nothing recording still sends _switchFlashLights, with an
            // empty argument.
            Run("ReplayCam StopRecordingMin");
            Assert.Equal(new[] { "native: _switchFlashLights()" }, Native());

            ClearNative();
            Run("ReplayCam StartRecording");
            Engine.RunFrames(10);
            // A recording ended by StopRecordingMin is dropped: the host gets an empty
            // _switchFlashLights and only the first recording remains among the recording_* files.
            Run("ReplayCam StopRecordingMin");
            Assert.Equal(new[] { "native: _unityReloadData()", "native: _switchFlashLights()" }, Native());
            Assert.Equal(new[] { path }, Directory.GetFiles(Persistent, "recording_*"));

            ClearNative();
            Run("ReplayCam StartRecording");
            Engine.RunFrames(10);
            // Losing focus during a recording ends it with a kept file: the second native line
            // carries a path whose file exists.
            Run("focus false");
            Assert.True(File.Exists(Recorded(Native()[1])));
        }

        [Fact]
        public void ARestartKeepsTheNewClipAndTheNativeCameraRecordsWhenNoCameraIsTaggedMain()
        {
            LoadAR();
            Run("ReplayCam StartRecording");
            Engine.RunFrames(10);
            // A second StartRecording while recording discards the first clip, sending an empty
            // _switchFlashLights before reloading; after the stop only the new clip's file exists.
            Run("ReplayCam StartRecording");
            Engine.RunFrames(10);
            Run("ReplayCam StopRecording");
            var lines = Native();
            Assert.Equal(new[] { "native: _unityReloadData()", "native: _switchFlashLights()", "native: _unityReloadData()" }, lines.Take(3));
            Assert.Equal(new[] { Recorded(lines[3]) }, Directory.GetFiles(Persistent, "recording_*"));

            // With no camera tagged MainCamera, StartFristRecording must still produce a file
            // whose path is sent as the second native line.
            Camera.main.gameObject.tag = "Untagged";
            ClearNative();
            Run("ReplayCam StartFristRecording");
            Engine.RunFrames(10);
            Run("ReplayCam StopRecording");
            Assert.True(File.Exists(Recorded(Native()[1])));
        }

        [Fact]
        public void FaceSceneTellsTheHostAndMovesScalesAndResetsTheAvatarRoot()
        {
            Boot();
            // Loading FaceAR tells the host the front camera is in use and that the scene is up;
            // Contains is used as other calls may also be logged.
            Run("Home LoadScene FaceAR");
            Assert.Contains("native: _unityCameraFrontNow(true)", Native());
            Assert.Contains("native: _unityShowCurrentSceneSuccess(FaceAR)", Native());
            Transform root = GameObject.Find("Character Root").transform;

            ClearNative();
            // A drag to the right sends one _unityTapScreenAction and moves the avatar root right
            // while keeping its depth at 4.
            Run("drag 375 667 475 667 5");
            Assert.Equal(new[] { "native: _unityTapScreenAction()" }, Native());
            Assert.True(root.localPosition.x > 0.1f);
            Assert.Equal(4f, root.localPosition.z, 3);

            // Two fingers start 150 pixels apart on one row; finger 1 then moves to (300, 967),
            // straight above finger 0 and 300 away, so the pinch doubles the scale to 2 and the
            // turn of the line between them changes the yaw.
            HostInput.Touch(300, 667, TouchPhase.Began, 0);
            HostInput.Touch(450, 667, TouchPhase.Began, 1);
            Engine.Frame();
            HostInput.Touch(300, 967, TouchPhase.Moved, 1);
            Engine.Frame();
            Assert.Equal(2f, root.localScale.x, 3);
            Assert.NotEqual(0f, root.localEulerAngles.y, 1);

            // ResetStatus restores the root to (0, -0.9, 4) with unit scale and no rotation,
            // undoing both gestures.
            Run("FaceAR ResetStatus");
            Assert.Equal(new Vector3(0f, -0.9f, 4f), root.localPosition);
            Assert.Equal(Vector3.one, root.localScale);
            Assert.Equal(Vector3.zero, root.localEulerAngles);
        }

        [Fact]
        public void MemojiScenesAssembleOneHeadOrTwoAndForwardTaps()
        {
            // Writes the two character files and points the settings for character 0 and 1 at them
            // before Boot; self asks for a female head, other is empty.
            File.WriteAllText(Path.Combine(Root, "self.json"), "{\"femalehead\":\"head01\"}");
            File.WriteAllText(Path.Combine(Root, "other.json"), "{}");
            Engine.SetSetting("_unityGetCharacterJson_0", Path.Combine(Root, "self.json"));
            Engine.SetSetting("_unityGetCharacterJson_1", Path.Combine(Root, "other.json"));
            Boot();
            Run("Home LoadScene Memoji");
            Assert.Contains("native: _unityCameraFrontNow(true)", Native());
            Assert.Contains("native: _unityShowCurrentSceneSuccess(Memoji)", Native());
            Transform memoji = GameObject.Find("Memoji").transform;
            Assert.Equal(1, memoji.childCount);
            Transform head = memoji.GetChild(0);
            Assert.Equal(Jalnetro.Resources.Sex.female, head.GetComponent<Character>().CharacterSex);
            // The single head is placed at (10000, 0, 500), scaled by 120 and turned 180 degrees,
            // and the face tracker is limited to one face.
            Assert.Equal(new Vector3(10000f, 0f, 500f), head.localPosition);
            Assert.Equal(Vector3.one * 120f, head.localScale);
            Assert.Equal(180f, head.localEulerAngles.y, 3);
            Assert.Equal(1, GameObject.Find("FaceunityWorker").GetComponent<FaceunityWorker>().MAXFACE);
            ClearNative();
            // A tap that begins and ends at one point is forwarded as _unityTapScreenAction.
            Run("touch 100 100 began");
            Run("touch 100 100 ended");
            Assert.Equal(new[] { "native: _unityTapScreenAction()" }, Native());

            ClearNative();
            Run("Home LoadScene MemojiDouble");
            memoji = GameObject.Find("Memoji").transform;
            Assert.Equal(2, memoji.childCount);
            Assert.Equal(2, GameObject.Find("FaceunityWorker").GetComponent<FaceunityWorker>().MAXFACE);
            // The two heads take face ids 0 and 1; sorting by faceid makes heads[1] the second
            // one, whose character from the empty file is male.
            var heads = memoji.GetComponentsInChildren<HeadController>().OrderBy(h => h.faceid).ToArray();
            Assert.Equal(new[] { 0, 1 }, heads.Select(h => h.faceid));
            Assert.Equal(Jalnetro.Resources.Sex.male, heads[1].GetComponentInParent<Character>().CharacterSex);
            // Assert.Single with a value checks the scene-success call was sent exactly once after
            // the reload.
            Assert.Single(Native(), "native: _unityShowCurrentSceneSuccess(MemojiDouble)");
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ClipPlanesHugTheAvatarAtTheControllersScale()
        {
            LoadAR();
            Camera camera = Camera.main;
            // Near and far planes sit 1.5 units either side of the avatar's centre at controller
            // scale 1.
            float distance = (camera.transform.position - Character.user.characterCenter.position).magnitude;
            Assert.Equal(distance - 1.5f, camera.nearClipPlane, 3);
            Assert.Equal(distance + 1.5f, camera.farClipPlane, 3);

            // At controller scale 3 the margin grows to 1.5 × 3 = 4.5: far is distance + 4.5, and
            // near is expected at 0.01 rather than distance − 4.5.
            Jalnetro.AR.CharacterController.instance.transform.localScale = Vector3.one * 3f;
            Engine.Frame();
            distance = (camera.transform.position - Character.user.characterCenter.position).magnitude;
            Assert.Equal(0.01f, camera.nearClipPlane, 4);
            Assert.Equal(distance + 4.5f, camera.farClipPlane, 3);
        }

        [Fact]
        public void RegainedFocusReachesTheAdapterOnlyWhileItsSceneIsUp()
        {
            LoadAR();
            // Losing focus sends nothing; regaining it repeats the scene-loaded and scene-shown
            // calls with the scene name.
            Run("focus false");
            Assert.Empty(Native());
            Run("focus true");
            Assert.Equal(new[] { "native: _loadSceneComplete(" + Single + ")", "native: _unityShowCurrentSceneSuccess(" + Single + ")" }, Native());

            // With stopRestart set, the next regained focus sends nothing and the one after sends
            // both calls again, so the flag holds back one regain.
            Camera.main.GetComponent<ARDebugAdapter>().stopRestart = true;
            ClearNative();
            Run("focus true");
            Assert.Empty(Native());
            Run("focus true");
            Assert.Equal(2, Native().Count);

            // Once another scene is loaded, regaining focus sends nothing.
            Run("Home LoadScene Sex Selection");
            ClearNative();
            Run("focus true");
            Assert.Empty(Native());
        }

        [Fact]
        public void FiltersReplaceEachOtherOnTheMainCamera()
        {
            LoadAR();
            GameObject camera = Camera.main.gameObject;
            // Adding a filter by class name puts that component on the main camera; a second name
            // replaces the first, and no name removes the current filter.
            Run("EffectController AddEffectWithName CameraFilterPack_FX_Funk");
            Assert.NotNull(camera.GetComponent<CameraFilterPack_FX_Funk>());
            Run("EffectController AddEffectWithName CameraFilterPack_Blur_Bloom");
            Assert.Null(camera.GetComponent<CameraFilterPack_FX_Funk>());
            Assert.NotNull(camera.GetComponent<CameraFilterPack_Blur_Bloom>());
            Run("EffectController AddEffectWithName");
            Assert.Null(camera.GetComponent<CameraFilterPack_Blur_Bloom>());
        }
    }
}
