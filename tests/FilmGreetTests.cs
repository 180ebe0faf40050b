// Films (a film from the host's folder: default roles, loop, friends in roles, recording, pause) and a friend's
// greetings, through the player's "Film" and "FriendGreet" scene stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraroTra;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets a new instance, and the Host constructor runs first: it wipes Root, restores
    /// the settings and resets the engine. Then this class's constructor rebuilds the data folder
    /// and the settings the scenes read, so no test sees another's files.
    /// </summary>
    public class FilmGreetTests : Host
    {
        /// <summary>
        /// The folder that _getFilmPath names; MakeFilm fills it, and tests that never call
        /// MakeFilm leave it absent.
        /// </summary>
        readonly string film = Path.Combine(Root, "films", "film01");
        /// <summary>
        /// The same folder that Host gives as UNITY_DATA_PATH; avatar JSONs, part bundles and
        /// greeting files are written here.
        /// </summary>
        readonly string data = Path.Combine(Root, "data");

        /// <summary>
        /// Each default character setting holds the path of a JSON file, index 0 for the female
        /// avatar (gender 0) and 1 for the male. The friend settings are cleared here, and only
        /// MakeGreetings fills them again.
        /// </summary>
        public FilmGreetTests()
        {
            // This must run before the Json and Part calls below, since File.WriteAllText and the
            // bundle writer need the folder to exist.
            Directory.CreateDirectory(data);
            Engine.SetSetting("_getFilmPath", film);
            Engine.SetSetting("_unityGetDefaultCharacterJson_0", Json("default_female.json", Avatar(0, Part(302, "skirt_bottoms"), Part(303, "dress_tops"))));
            Engine.SetSetting("_unityGetDefaultCharacterJson_1", Json("default_male.json", Avatar(1, Part(301, "jeans_bottoms"))));
            Engine.SetSetting("_unityGetFriendJsonPath", null);
            Engine.SetSetting("_unityGetFriendGreetJson", null);
        }

        /// <summary>
        /// Writes the value as JSON to data/&lt;name&gt;, replacing any earlier file of that name,
        /// and returns the full path, because settings and host messages pass paths rather than
        /// contents.
        /// </summary>
        string Json(string name, object value)
        {
            string path = Path.Combine(data, name);
            File.WriteAllText(path, JsonConvert.SerializeObject(value));
            return path;
        }

        /// <summary>
        /// Serializes as {"gender":…,"feature":[…]}; gender 0 is female and 1 male, matching the
        /// Sex checks in the tests.
        /// </summary>
        static object Avatar(int gender, params object[] parts) { return new { gender, feature = parts }; }

        // A part as films describe it; its bundle (a prefab of the same name) lies in the data folder.
        object Part(int type, string name)
        {
            string path = Path.Combine(data, name);
            // Writes the bundle only once per name, so the same part can be used in the
            // constructor, the films and the friends without rewriting it.
            if (!File.Exists(path)) BundleFile.WriteAssets(path, null, new { name, type = "GameObject" });
            return new { type, path, name, color = "" };
        }

        /// <summary>
        /// The clip's length is in seconds; every clip runs at 24 frames per second.
        /// </summary>
        static object Clip(string name, float length) { return new { name, type = "AnimationClip", fields = new { length, frameRate = 24f } }; }

        static string Wav(float seconds)
        {
            // There are 8000 samples per second, so 0.9 s gives 7200 samples. A sine of i·0.3
            // scaled to ±0.5 keeps the audio non-silent, which the lip-sync check in AssertPlaying
            // needs.
            var samples = Enumerable.Range(0, (int)(8000 * seconds)).Select(i => (float)Math.Sin(i * 0.3) * 0.5f).ToArray();
            // The WAV bytes go out as Base64 so they fit in the "wav" field of an AudioClip asset;
            // MakeGreetings decodes them back into a plain file.
            return Convert.ToBase64String(BundleFile.Wav(samples, 1, 8000));
        }

        // A prefab whose Scenario has one character entry: the avatar goes under "Anchor" and plays <name>_body.
        static object[] ScenarioAssets(string name, float length)
        {
            // Each entry names the parent path, the body clip and the eye clips; Role later finds
            // the placed avatar under that "Anchor" child.
            var scenario = new
            {
                type = "Jalnetro.Resources.Scenario",
                fields = new { animations = new[] { new { parent = new { path = "Anchor" }, bodyClip = new { asset = name + "_body" }, eyeAnimations = new[] { new { asset = name + "_eye" } } } } }
            };
            // Clip names come from the prefab name: "1_female_wave" gives "1_female_wave_body",
            // which the loop test reads for its time.
            return new object[]
            {
                new { name, type = "GameObject", components = new object[] { scenario }, children = new[] { new { name = "Anchor" } } },
                Clip(name + "_body", length), Clip(name + "_eye", length)
            };
        }

        // film01: role 1 (female, "wave", dressed by role1.json) and role 2 (male, "walk", no outfit); the film prefab
        // with its 1-second clip named after the folder, its soundtrack and two cameras; a role bundle per position and sex.
        void MakeFilm()
        {
            Directory.CreateDirectory(film);
            // The file is keyed by role position; default_sex "0" is female, and an empty
            // configure_json leaves role 2 with no outfit file.
            File.WriteAllText(Path.Combine(film, "Character_match"), JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                ["1"] = new { default_aim = "wave", default_sex = "0", configure_json = "role1.json" },
                ["2"] = new { default_aim = "walk", default_sex = "1", configure_json = "" }
            }));
            // The outfit has one avatar per sex. A female in role 1 gets trousers, which take off
            // the default skirt and dress; a male gets a shirt over his own top.
            File.WriteAllText(Path.Combine(film, "role1.json"), JsonConvert.SerializeObject(new
            {
                female = Avatar(0, Part(301, "trousers_bottoms")),
                male = Avatar(1, Part(4, "shirt_tops"))
            }));
            // The bundle carries the folder's name, and its one-second "film01" clip sets the
            // length of each pass the loop and recording tests wait on.
            BundleFile.WriteAssets(Path.Combine(film, "film01"), null,
                new
                {
                    name = "film01", type = "GameObject",
                    components = new object[] { new { type = "Animation", fields = new { clip = new { asset = "film01" } } }, new { type = "AudioSource", fields = new { clip = new { asset = "track" } } } },
                    children = new[] { new { name = "Cam1", components = new[] { new { type = "Camera" } } }, new { name = "Cam2", components = new[] { new { type = "Camera" } } } }
                },
                Clip("film01", 1f),
                new { name = "track", type = "AudioClip", wav = Wav(1f) });
            // Bundle names read "<position>_<sex>_<aim>". Both sexes exist for each position, so a
            // friend of the other sex can take a role, as with "1_male_wave" and "2_female_walk".
            foreach (string role in new[] { "1_female_wave", "1_male_wave", "2_male_walk", "2_female_walk" })
                BundleFile.WriteAssets(Path.Combine(film, role), null, ScenarioAssets(role, 1f));
        }

        static FilmComponent Film() { return UnityEngine.Object.FindObjectOfType<FilmComponent>(); }

        /// <summary>
        /// Unity adds "(Clone)" to an instantiated prefab's name; the film must already be loaded,
        /// or Find returns null here.
        /// </summary>
        static Animation FilmAnimation() { return GameObject.Find("film01(Clone)").GetComponent<Animation>(); }

        // The avatar placed in a role: the one under that role's scenario anchor.
        static Character Role(string scenario)
        {
            // When that scenario was never placed or has been removed, the null-conditional yields
            // null and Role returns null; the friend test relies on this for the replaced female
            // role.
            Transform anchor = GameObject.Find(scenario + "(Clone)")?.transform.Find("Anchor");
            // Only the first child under the anchor is taken as the role's avatar.
            return anchor == null || anchor.childCount == 0 ? null : anchor.GetChild(0).GetComponent<Character>();
        }

        static string SlotPart(Character c, string slot)
        {
            Transform t = c.transform.Find(slot);
            // Gives the name of the part placed in the slot, or null for an empty slot; the slot
            // itself must exist on the character.
            return t.childCount == 0 ? null : t.GetChild(0).name;
        }

        // The film loops, so the engine does not idle while it plays: a host message is followed by a few frames.
        static void Send(string line, int frames = 10)
        {
            // Unlike Host.Run this does not wait for idle, and runs a fixed number of frames
            // instead.
            Player.Program.Run(line);
            Engine.RunFrames(frames);
        }

        void LoadFilm()
        {
            // The film files must exist before Boot, and the scene load gets 30 frames to place
            // both roles.
            MakeFilm();
            Boot();
            Send("Home LoadScene Film", 30);
        }

        [Fact]
        public void FilmLoadsFromTheHostFolderPlacesDefaultRolesAndLoops()
        {
            LoadFilm();
            // Boot has already cleared the lines printed while loading Home, so the log holds only
            // what came after.
            Assert.Contains("native: _unityShowCurrentSceneSuccess(Film)", Native());
            Assert.False(Film()._loadingUIObj.activeSelf);
            // Role 1 wears its outfit over the female default (trousers put off the skirt and the dress); role 2 the male default.
            Character one = Role("1_female_wave"), two = Role("2_male_walk");
            Assert.Equal(Sex.female, one.CharacterSex);
            Assert.Equal("trousers_bottoms", SlotPart(one, "Bottom"));
            Assert.Null(SlotPart(one, "Top"));
            Assert.Equal(Sex.male, two.CharacterSex);
            Assert.Equal("jeans_bottoms", SlotPart(two, "Bottom"));
            Assert.True(FilmAnimation().isPlaying);
            Assert.True(GameObject.Find("film01(Clone)").GetComponent<AudioSource>().isPlaying);

            // The pass ends and the film starts again, roles with it.
            Engine.RunFrames((int)((1f - FilmAnimation()["film01"].time) / Engine.DeltaTime) + 6);
            Assert.True(FilmAnimation().isPlaying);
            // Being back near the start shows the film looped instead of stopping at its end.
            Assert.InRange(FilmAnimation()["film01"].time, 0f, 0.3f);
            Assert.True(one.GetComponent<Animation>().isPlaying);
            Assert.InRange(one.GetComponent<Animation>()["1_female_wave_body"].time, 0f, 0.3f);
        }

        // What the host sends: the role position and the friend's avatar file.
        string Friend(int role, int gender, params object[] parts)
        {
            // The host message is {"r":"<role>","p":"<path>"}; the file name carries the role so
            // two friends never overwrite each other.
            return JsonConvert.SerializeObject(new { r = role.ToString(), p = Json("friend" + role + ".json", Avatar(gender, parts)) });
        }

        [Fact]
        public void FriendsTakeTheirRolesAndTheHostHearsOnceEveryRoleHoldsOne()
        {
            LoadFilm();
            // Clearing the log lets the check below prove that one friend alone triggers no
            // callback.
            ClearNative();
            // A male friend in female role 1 plays the role's male aim, dressed in the role's male outfit over his own.
            Send("FilmComponent addCharaterWithIndex " + Friend(1, 1, Part(4, "hoodie_tops"), Part(201, "boots_shoes")));
            Character one = Role("1_male_wave");
            Assert.Equal(Sex.male, one.CharacterSex);
            Assert.Equal("shirt_tops", SlotPart(one, "Top"));
            Assert.Equal("boots_shoes", SlotPart(one, "Shoe"));
            Assert.Null(Role("1_female_wave"));
            Assert.Empty(Native());

            // A female friend now fills male role 2; with both roles held, the all-loaded callback
            // fires, and it is the only line logged.
            Send("FilmComponent addCharaterWithIndex " + Friend(2, 0, Part(4, "blouse_tops")));
            Character two = Role("2_female_walk");
            Assert.Equal("blouse_tops", SlotPart(two, "Top"));
            Assert.Equal(new[] { "native: _unityFilmAllCharaterLoadDoneCallback()" }, Native());
            Assert.True(one.gameObject.activeSelf && two.gameObject.activeSelf);
            Assert.True(FilmAnimation().isPlaying);
        }

        static string Arg(string call)
        {
            // Single throws when the call was logged zero times or more than once, so Arg also
            // checks it happened exactly once. "…Callback(/a/b)" yields "/a/b", and "…Callback()"
            // yields "".
            string line = Native().Single(l => l.StartsWith("native: " + call + "("));
            return line.Substring(line.IndexOf('(') + 1).TrimEnd(')');
        }

        [Fact]
        public void RecordingRunsOnePassFromTheStartAndWritesTheFilm()
        {
            LoadFilm();
            ClearNative();
            // Recording restarts the film, so after ten frames its time is near zero even though
            // it had been playing.
            Send("FilmComponent startRecordVrFilm");
            Assert.True(Film()._logoImage.activeSelf);
            Assert.InRange(FilmAnimation()["film01"].time, 0f, 0.35f);
            // A recording runs a single pass and then the film stops, so unlike looping playback
            // the engine can reach idle.
            Engine.RunUntilIdle();

            string path = Arg("_unityVrFilmRecordDoneCallback");
            Assert.False(Film()._logoImage.activeSelf);
            Assert.False(FilmAnimation().isPlaying);
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                // The file starts with the "NCRD" tag, then 36 bytes the test skips, then a 32-bit
                // frame count and a 64-bit sample count.
                Assert.Equal("NCRD", new string(r.ReadChars(4)));
                r.ReadBytes(4 * 9);
                int frames = r.ReadInt32();
                long samples = r.ReadInt64();
                // The one-second pass must give between 25 and 35 frames, and the film's
                // soundtrack must give samples.
                Assert.InRange(frames, 25, 35);
                Assert.True(samples > 0);
            }
        }

        [Fact]
        public void AStoppedRecordingAnswersEmptyAndTheFilmGoesOnStopFilmPausesAndResumes()
        {
            LoadFilm();
            ClearNative();
            Send("FilmComponent startRecordVrFilm");
            // Stopping two frames into the recording reports an empty path and hides the logo, and
            // afterwards the film goes on looping.
            Send("FilmComponent stopRecordVrFilm", 2);
            Assert.Equal("", Arg("_unityVrFilmRecordDoneCallback"));
            Assert.False(Film()._logoImage.activeSelf);
            Engine.RunFrames(40);
            Assert.True(FilmAnimation().isPlaying);

            // StopFilm 0 pauses the film, its audio and the roles, and StopFilm 1 resumes all
            // three.
            Send("FilmComponent StopFilm 0", 40);
            Assert.False(FilmAnimation().isPlaying);
            Assert.False(GameObject.Find("film01(Clone)").GetComponent<AudioSource>().isPlaying);
            Assert.False(Role("1_female_wave").GetComponent<Animation>().isPlaying);
            Send("FilmComponent StopFilm 1");
            Assert.True(FilmAnimation().isPlaying);
            Assert.True(GameObject.Find("film01(Clone)").GetComponent<AudioSource>().isPlaying);
            Assert.True(Role("1_female_wave").GetComponent<Animation>().isPlaying);
        }

        // A friend (female) with greetings g1 and g2: each a Scenario bundle "<greet>_female" whose body clip lasts a second,
        // its prop bundle "<greet>_prop" (an Animation and a camera) and 0.9 s of WAV audio.
        void MakeGreetings()
        {
            // Sets the friend's character file; the greeting list is sent as JSON in the
            // _unityGetFriendGreetJson setting.
            Engine.SetSetting("_unityGetFriendJsonPath", Json("friend_character.json", new { femalehead = "head01" }));
            var items = new List<object>();
            foreach (string id in new[] { "g1", "g2" })
            {
                // Each greeting has three files in the data folder: its Scenario bundle, its prop
                // bundle and its audio.
                string anim = Path.Combine(data, id + "_female"), prop = Path.Combine(data, id + "_prop"), audio = Path.Combine(data, id + ".wav");
                BundleFile.WriteAssets(anim, null, ScenarioAssets(id + "_female", 1f));
                // The prop carries a camera child, which AssertPlaying expects to be gone once the
                // prop is placed.
                BundleFile.WriteAssets(prop, null,
                    new { name = id + "_prop", type = "GameObject", components = new[] { new { type = "Animation", fields = new { clip = new { asset = id + "_prop_clip" } } } },
                          children = new[] { new { name = "PropCamera", components = new[] { new { type = "Camera" } } } } },
                    Clip(id + "_prop_clip", 1f));
                File.WriteAllBytes(audio, Convert.FromBase64String(Wav(0.9f)));
                items.Add(new { id, animPath = anim, audioPath = audio });
            }
            // The list order, g1 then g2, is the play order the greeting tests expect.
            Engine.SetSetting("_unityGetFriendGreetJson", JsonConvert.SerializeObject(new { friendGreetItemLst = items }));
        }

        /// <summary>
        /// Returns null once CharacterRoot is gone, which the close test uses to see the scene torn
        /// down.
        /// </summary>
        static Character Friend() { return GameObject.Find("CharacterRoot")?.GetComponentInChildren<Character>(); }

        // A tap on the avatar at the middle of the screen.
        static void Tap()
        {
            // Touching down and up at one point makes a tap, unlike the drag in the last test,
            // which moves 20 pixels.
            Player.Program.Run("touch 375 667 began");
            Player.Program.Run("touch 375 667 ended");
        }

        // The count badge: the number of greetings not yet played, shown while any is left.
        static GameObject Badge() { return GameObject.Find("FriendGreetView").transform.Find("TopView/Border").gameObject; }

        static AudioSource Voice() { return Friend().GetComponent<CrazyMinnow.SALSA.Salsa3D>().audioSrc; }

        // Runs frames until the friend's voice plays (its file loads on a background thread), then a third of a second.
        static void RunUntilVoice()
        {
            // The loop runs at most 300 frames, with 2 ms sleeps so the background load can
            // finish. The checks are ordered so Voice is reached only when the friend and its
            // Salsa3D exist.
            for (int i = 0; i < 300 && !(Friend() != null && Friend().GetComponent<CrazyMinnow.SALSA.Salsa3D>() != null && Voice().isPlaying); i++)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(2);
            }
            Engine.RunFrames(10);
        }

        static void AssertPlaying(string greet)
        {
            Character friend = Friend();
            // A time between 0.01 and 0.99 of the one-second body clip means the greeting is
            // mid-play, neither unstarted nor finished.
            Assert.InRange(friend.GetComponent<Animation>()[greet + "_female_body"].time, 0.01f, 0.99f);
            Assert.True(friend.GetComponent<Animation>().isPlaying);
            AudioSource voice = Voice();
            Assert.True(voice.isPlaying);
            // The voice clip is named "greeting" whatever the file was called.
            Assert.Equal("greeting", voice.clip.name);
            Assert.True(friend.GetComponent<CrazyMinnow.SALSA.Salsa3D>().average > 0f);
            Assert.True(friend.GetComponent<CrazyMinnow.SALSA.Sync.CM_SalsaSync>().enabled);
            GameObject prop = GameObject.Find(greet + "_prop(Clone)");
            Assert.True(prop.GetComponent<Animation>().isPlaying);
            // The prop's camera child is gone, so Find returns null for it.
            Assert.Null(prop.transform.Find("PropCamera"));
        }

        [Fact]
        public void GreetingsPlayWithVoiceAndPropEachIsReportedOnceTapsGoOnAndCloseTellsTheHost()
        {
            MakeGreetings();
            Boot();
            ClearNative();
            // The load is run without waiting for idle, and RunUntilVoice drives the frames
            // instead.
            Player.Program.Run("Home LoadScene FriendGreet");
            RunUntilVoice();
            Assert.Contains("native: _unityAssembleCharacterFinish(FriendGreet)", Native());
            Assert.Contains("native: _unityShowCurrentSceneSuccess(FriendGreet)", Native());
            Assert.Null(GameObject.Find("LoadingView"));
            AssertPlaying("g1");
            Assert.True(Badge().activeSelf);
            // The badge still counts g1 while it plays, so it shows 2 and drops to 1 only when g1
            // ends.
            Assert.Equal("2", Badge().GetComponentInChildren<UnityEngine.UI.Text>().text);

            Engine.RunUntilIdle();
            // Assert.Single with a value passes only when exactly one line matches, so g1's end is
            // reported once.
            Assert.Single(Native(), "native: _unityGreetPlayFinish(g1)");
            Assert.Equal("1", Badge().GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Null(GameObject.Find("g1_prop(Clone)"));
            ClearNative();
            Tap();
            RunUntilVoice();
            AssertPlaying("g2");
            Engine.RunUntilIdle();
            Assert.Equal(new[] { "native: _unityGreetPlayFinish(g2)" }, Native());
            Assert.False(Badge().activeSelf);

            ClearNative();
            // A tap with no greeting left shows NoGreetView, and the friend keeps animating.
            Tap();
            Engine.RunUntilIdle();
            Assert.True(GameObject.Find("FriendGreetView").transform.Find("NoGreetView").gameObject.activeSelf);
            Assert.True(Friend().GetComponent<Animation>().isPlaying);
            Player.Program.Run("FriendGreetComponent NativeSendGreetFinish");
            Engine.Frame();
            // One frame after the host's message, the clip "PlayDefalutRecMsgAnim" has moved past
            // its start.
            Assert.True(Friend().GetComponent<Animation>()["PlayDefalutRecMsgAnim"].time > 0f);
            // Close only asks the host, and the scene is torn down when the host answers with
            // NativeExitFriendGreetScene.
            Run("press BtnClose");
            Assert.Equal(new[] { "native: _unityExitFriendGreetScene()" }, Native());
            Run("FriendGreetComponent NativeExitFriendGreetScene");
            Assert.Null(Friend());
        }

        [Fact]
        public void ATapCutsTheGreetingShortReportsItOnceAndPlaysTheNextWithItsPropADragDoesNot()
        {
            MakeGreetings();
            Boot();
            ClearNative();
            Player.Program.Run("Home LoadScene FriendGreet");
            RunUntilVoice();
            // The drag must leave g1 playing, unlike the tap that follows.
            Player.Program.Run("drag 375 667 395 667 2");
            Engine.RunFrames(3);
            AssertPlaying("g1");
            Tap();
            // The tap reports g1 at once, before any frame runs.
            Assert.Equal("native: _unityGreetPlayFinish(g1)", Native().Last());
            RunUntilVoice();
            AssertPlaying("g2");
            Assert.True(GameObject.Find("g2_prop(Clone)").activeInHierarchy);
            Engine.RunUntilIdle();
            Assert.Equal("native: _unityGreetPlayFinish(g2)", Native().Last());
            // g1 is reported once in all, even though the tap cut it short before its clip ended.
            Assert.Single(Native(), "native: _unityGreetPlayFinish(g1)");
        }
    }
}
