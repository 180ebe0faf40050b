// The version check, character sync, old profile migration and another user's avatar, against the
// content server stand-in on a loopback port.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Jalnetro.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts the content server, then reads downloads from the Bundles folder and
    /// results from the native log.
    /// </summary>
    public class NetworkTests : Host
    {
        readonly string root;

        public NetworkTests()
        {
            // root is the server's base URL, prefixed to "files/ios/" and "files/android/".
            root = StartServer();
            Engine.SetSetting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Root, "streaming"));
        }

        /// <summary>A server part as Character.json stores it: "iosUrl,androidUrl,name".</summary>
        string Part(string name, string ext = "")
        {
            // For example, Part("g_a001", ".zip") gives the ios URL ending "g_a001.zip", the
            // android URL ending "g_a001.zip", and the name "g_a001" without the extension.
            return root + "files/ios/" + name + ext + "," + root + "files/android/" + name + ext + "," + name;
        }

        string WriteCharacter(object character, string path = null)
        {
            // By default this is the user's own character file.
            path = path ?? Path.Combine(User, "Character.json");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(character));
            return path;
        }

        static List<string> Args(string call)
        {
            string head = "native: " + call + "(";
            // Returns the text between the call's "(" and the final ")": "native:
            // _unityDownloadDataStatus(true)" gives "true".
            return Native().Where(l => l.StartsWith(head)).Select(l => l.Substring(head.Length, l.Length - head.Length - 1)).ToList();
        }

        static string[] Downloaded(string prefix)
        {
            // An empty prefix matches every entry, and a missing folder gives an empty array.
            return Directory.Exists(Bundles) ? Directory.GetFileSystemEntries(Bundles, prefix + "*").Select(Path.GetFileName).ToArray() : new string[0];
        }

        /// <summary>The old profile as CharacterProfile saved it (JsonUtility: enums as numbers, Color32 channels 0–255).</summary>
        static void WriteOldProfile(int sex, params string[] assetIDs)
        {
            // Each asset's part number is its position in the list. Every colour is 128, 255, 0,
            // 255.
            File.WriteAllText(Path.Combine(Persistent, "Character Profile.json"), JsonConvert.SerializeObject(new
            {
                sex,
                lastUpdateTime = 1,
                selectedFeatures = assetIDs.Select((id, i) => new { part = i, assetID = id, color = new { r = 128, g = 255, b = 0, a = 255 } })
            }));
        }

        // ---- the version check ----

        [Fact]
        public void VersionCheckRemembersTheVersionAndSurvivesAnUnreachableServer()
        {
            // The first boot records a change.
            Boot();
            Assert.Equal("1", PlayerPrefs.GetString("is_change"));
            Engine.Reset();
            // Booting again with the same version logs "0".
            Boot();
            Assert.Equal("0", PlayerPrefs.GetString("is_change"));

            // With the server unreachable, the value stays "0" and nothing throws.
            ContentServer.Server.Stop();
            Engine.Reset();
            Boot();
            Assert.Equal("0", PlayerPrefs.GetString("is_change"));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- character sync ----

        [Fact]
        public void SendJsonDownloadsTheServerPartsWithProgressToOne()
        {
            Boot();
            // Set to male so the test can see the sync switch the sex.
            CharacterProfile.instance.sex = Sex.male;
            // The hair is a plain bundle, while the suit is a zip.
            string hair = Part("g_hair_a001"), suit = Part("g_a001", ".zip");
            string path = WriteCharacter(new Dictionary<string, string>
            {
                ["femalehaircut"] = hair, ["femalehaircutcolor"] = "RGBA(0.1, 0.2, 0.3, 1.0)",
                ["femaleeyebrow"] = Part("g_eyebrow_a008"), ["femalesuit"] = suit
            });
            Run("InitCharacer SendJson " + path);

            // Each part leaves one entry named after it, then an underscore and more.
            Assert.Single(Downloaded("g_hair_a001_"));
            Assert.Single(Downloaded("g_eyebrow_a008_"));
            string suitFolder = Path.Combine(Bundles, Downloaded("g_a001_").Single());
            // The zip suit is unpacked into a folder holding its body image and the three garment
            // bundles, sorted ordinally.
            Assert.Equal(new[] { "g_a001_body_all.png", "g_bottoms_a001", "g_shoes_a001", "g_tops_a001" },
                Directory.GetFiles(suitFolder).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
            // Progress is parsed with the invariant culture.
            List<float> progress = Args("_unityDownloadProcess").Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToList();
            Assert.True(progress.Count > 1);
            // Progress never goes down and ends at 1.
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.Equal(1f, progress.Last());
            Assert.Equal(new[] { "true" }, Args("_unityDownloadDataStatus"));
            // The success status is the very last native call.
            Assert.EndsWith("native: _unityDownloadDataStatus(true)", Native().Last());
            // Female keys in the file switch the profile to female.
            Assert.Equal(Sex.female, CharacterProfile.instance.sex);
            // PlayerPrefs keep the full "ios,android,name" text.
            Assert.Equal(hair, PlayerPrefs.GetString("femalehaircut"));
            Assert.Equal(suit, PlayerPrefs.GetString("femalesuit"));
        }

        [Fact]
        public void SendJsonWithoutAFileSaysFalseAndWithoutTheServerSaysFailure()
        {
            Boot();
            Run("InitCharacer SendJson " + Path.Combine(User, "nothing.json"));
            // A missing file gives "false".
            Assert.Equal(new[] { "false" }, Args("_unityDownloadDataStatus"));

            ClearNative();
            ContentServer.Server.Stop();
            Run("InitCharacer SendJson " + WriteCharacter(new Dictionary<string, string> { ["malehaircut"] = Part("b_hair_a025") }));
            // With the server down, the sync reports "failure" and leaves nothing downloaded.
            Assert.Equal(new[] { "failure" }, Args("_unityDownloadDataStatus"));
            Assert.Empty(Downloaded(""));
        }

        [Fact]
        public void SendJsonFetchesOnlyWhatIsMissingAndPutsDefaultsForBadValues()
        {
            Boot();
            // The eyebrow is a bare name and the glasses have only two fields, unlike the
            // three-field form.
            string path = WriteCharacter(new Dictionary<string, string>
            {
                ["femalehaircut"] = Part("g_hair_a001"), ["femalesuit"] = Part("g_a002", ".zip"),
                ["femaleeyebrow"] = "g_eyebrow_a008",
                ["femaleglass"] = root + "files/ios/g_glasses_a001," + root + "files/android/g_glasses_a001"
            });
            Run("InitCharacer SendJson " + path);
            // These values are replaced with the default names the test expects.
            Assert.Equal("g_eyebrow_a007", PlayerPrefs.GetString("femaleeyebrow"));
            Assert.Equal("g_glasses_a000", PlayerPrefs.GetString("femaleglass"));
            // Only the hair and the suit are downloaded.
            Assert.Equal(2, Downloaded("").Length);

            ClearNative();
            Run("InitCharacer SendJson " + path);
            // A second run fetches nothing new: just progress 1 and success.
            Assert.Equal(new[] { "native: _unityDownloadProcess(1)", "native: _unityDownloadDataStatus(true)" }, Native());
        }

        [Fact]
        public void APartMissingOnTheServerFailsTheSyncWhateverArrivesLast()
        {
            Boot();
            // g_hair_a999 is not on the server.
            string path = WriteCharacter(new Dictionary<string, string>
            {
                ["femalehaircut"] = Part("g_hair_a999"), ["femaleeyebrow"] = Part("g_eyebrow_a008")
            });
            // The command goes straight to the program, and frames run only after the sleep.
            Player.Program.Run("InitCharacer SendJson " + path);
            Thread.Sleep(500); // both answers are in before the next frame, so the failure is read first
            Engine.RunUntilIdle();
            Assert.Equal(new[] { "failure" }, Args("_unityDownloadDataStatus"));
            Assert.Empty(Downloaded("g_hair_a999"));
            // The existing eyebrow part is still saved even though the sync failed.
            Assert.Single(Downloaded("g_eyebrow_a008_"));
        }

        [Fact]
        public void ABatchStartedWithItsOwnPartsHandsThemToItsHandler()
        {
            Boot();
            Run("InitCharacer SendJson " + WriteCharacter(new Dictionary<string, string> { ["femalehaircut"] = Part("g_hair_a001") }));
            var parts = new Dictionary<string, string> { ["femaleeyebrow"] = Part("g_eyebrow_a008") };
            Dictionary<string, string> handed = null;
            // A second batch with its own parts and handler, started while the first sync's parts
            // are on disk.
            DownLoadOtherCharaterBundles.instance.DownLoadOrCopyAssetBundle(parts, d => handed = d);
            Engine.RunUntilIdle();
            // The handler receives the very dictionary it was started with.
            Assert.Same(parts, handed);
            Assert.Single(Downloaded("g_eyebrow_a008_"));
        }

        [Fact]
        public void LosingTheNetworkCancelsTheDownloadsAndReportsFailure()
        {
            Boot();
            string path = WriteCharacter(new Dictionary<string, string> { ["malehaircut"] = Part("b_hair_a025"), ["malesuit"] = Part("b_a021", ".zip") });
            Player.Program.Run("InitCharacer SendJson " + path);
            // Reachability drops before any frame runs.
            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", "NotReachable");
            Engine.RunUntilIdle();
            Assert.Equal(new[] { "failure" }, Args("_unityDownloadDataStatus"));
            // The cancelled downloads leave nothing behind.
            Assert.Empty(Downloaded(""));
        }

        // ---- old profile migration ----

        // On a device whose numbers take a decimal comma too: the file and the host keep decimal points.
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void MyOldJsonToNewJsonMigratesTheOldProfileAndSyncs(string culture)
        {
            Boot();
            // Five male parts: top, bottom, shoes, haircut, eyebrow.
            WriteOldProfile(1, "assets/male/top/b_tops_a021", "assets/male/bottom/b_bottoms_a021", "assets/male/shoe/b_shoes_a021",
                "assets/male/haircut/b_hair_a025", "assets/male/eyebrow/b_eyebrow_a011");
            // Only the migration runs under the culture, so the test checks its number formatting.
            InCulture(culture, () => Run("OldJsonToNewJson MyOldJsonToNewJson"));

            // The old profile is deleted after a successful migration.
            Assert.False(File.Exists(Path.Combine(Persistent, "Character Profile.json")));
            var migrated = JObject.Parse(File.ReadAllText(Path.Combine(User, "Character.json")));
            // Top, bottoms and shoes merge into one zip suit named b_a021.
            Assert.Equal(Part("b_a021", ".zip"), (string)migrated["malesuit"]);
            Assert.Equal(Part("b_hair_a025"), (string)migrated["malehaircut"]);
            Assert.Equal("b_eyebrow_a011", (string)migrated["maleeyebrow"]);
            // Channel 128 becomes 128 / 255 ≈ 0.50196 with a decimal point, 255 becomes 1 and 0
            // becomes 0.
            Assert.Equal("RGBA(" + (128 / 255f).ToString(CultureInfo.InvariantCulture) + ",1,0,1)", (string)migrated["maleeyebrowcolor"]);
            // No separate top key is written.
            Assert.Null(migrated["maletop"]);
            Assert.Single(Downloaded("b_hair_a025_"));
            Assert.Single(Downloaded("b_a021_"));
            Assert.Equal("1", Args("_unityDownloadProcess").Last());
            // Every progress value lies between 0 and 1.
            Assert.All(Args("_unityDownloadProcess"), p => Assert.InRange(float.Parse(p, CultureInfo.InvariantCulture), 0f, 1f));
            Assert.Equal(new[] { "true" }, Args("_unityDownloadDataStatus"));
        }

        [Fact]
        public void MigrationKeepsTheOldProfileWhenTheServerLacksOneOfItsParts()
        {
            Boot();
            // b_eyebrow_a999 is absent from the server.
            WriteOldProfile(1, "assets/male/haircut/b_hair_a025", "assets/male/eyebrow/b_eyebrow_a999");
            Run("OldJsonToNewJson MyOldJsonToNewJson");
            Assert.True(File.Exists(Path.Combine(Persistent, "Character Profile.json")));
            Assert.False(File.Exists(Path.Combine(User, "Character.json")));
            // The old file is kept, no new file is written, and the status is "false".
            Assert.Equal(new[] { "false" }, Args("_unityDownloadDataStatus"));
        }

        [Fact]
        public void MigrationOfDefaultPartsNeedsNoServer()
        {
            Boot();
            // Server down, yet these default parts migrate anyway.
            ContentServer.Server.Stop();
            // Sex 0 with female assets; the keys come out female.
            WriteOldProfile(0, "assets/female/haircut/g_hair_a000", "assets/female/mouth/g_mouth_a001");
            Run("OldJsonToNewJson MyOldJsonToNewJson");
            var migrated = JObject.Parse(File.ReadAllText(Path.Combine(User, "Character.json")));
            // Default parts are stored as bare names.
            Assert.Equal("g_hair_a000", (string)migrated["femalehaircut"]);
            Assert.Equal("g_mouth_a001", (string)migrated["femalemouth"]);
            Assert.False(File.Exists(Path.Combine(Persistent, "Character Profile.json")));
            Assert.Equal(new[] { "true" }, Args("_unityDownloadDataStatus"));
        }

        [Fact]
        public void MigrationWithoutServerOrOldFileKeepsWhatIsThereAndSaysFalse()
        {
            Boot();
            ContentServer.Server.Stop();
            // A server part cannot be fetched, so the migration stops.
            WriteOldProfile(1, "assets/male/haircut/b_hair_a025");
            Run("OldJsonToNewJson MyOldJsonToNewJson");
            Assert.True(File.Exists(Path.Combine(Persistent, "Character Profile.json")));
            Assert.False(File.Exists(Path.Combine(User, "Character.json")));
            Assert.Equal(new[] { "false" }, Args("_unityDownloadDataStatus"));

            ClearNative();
            // No old file at all also gives "false".
            File.Delete(Path.Combine(Persistent, "Character Profile.json"));
            Run("OldJsonToNewJson MyOldJsonToNewJson");
            Assert.Equal(new[] { "false" }, Args("_unityDownloadDataStatus"));

            ClearNative();
            // An old file holding no parts also gives "false".
            File.WriteAllText(Path.Combine(Persistent, "Character Profile.json"), "{}");
            Run("OldJsonToNewJson MyOldJsonToNewJson");
            Assert.Equal(new[] { "false" }, Args("_unityDownloadDataStatus"));
        }

        // ---- another user's avatar ----

        [Fact]
        public void ShowProfileAssemblesTheOtherAvatarAndOnBackLeaves()
        {
            // An offset of 0.25 lifts the other avatar on y.
            Engine.SetSetting("_unityGetProfileCharacterOffset", "0.25");
            Boot();
            Run("Home LoadScene Profile");
            string path = WriteCharacter(new Dictionary<string, string>
            {
                ["femalehead"] = "g_head_a", ["femalehaircut"] = Part("g_hair_a001"), ["femalehaircutcolor"] = "RGBA(0.5, 0.25, 0.125, 1.0)"
            }, Path.Combine(Persistent, "other.json"));
            Run("ProfileShowTopBar showProfile " + path);

            Transform anchor = GameObject.Find("FeatureSelectionAnchor").transform;
            Transform avatar = anchor.GetChild(0);
            Assert.Equal(1, anchor.childCount);
            // The offset becomes the avatar's local y.
            Assert.Equal(new Vector3(0f, 0.25f, 0f), avatar.localPosition);
            Assert.Equal(Sex.female, avatar.GetComponent<OtherInitAssembleCharacter>().MysSex);
            Material hair = avatar.Find("Haircut/g_hair_a001").GetComponent<SkinnedMeshRenderer>().sharedMaterial;
            Assert.Equal("g_hair_a001", hair.mainTexture.name);
            // The hair colour comes from the RGBA text.
            Assert.Equal(new Color(0.5f, 0.25f, 0.125f, 1f), hair.color);
            Assert.Equal(new[] { "true" }, Args("_unityDownloadDataStatus"));

            Run("ProfileShowTopBar OnBack");
            Assert.Equal(0, anchor.childCount);
            // Going back removes the avatar and ends with _wantToBack.
            Assert.Equal("native: _wantToBack()", Native().Last());
        }

        [Fact]
        public void ShowProfileAgainReplacesTheAvatarAndABadOffsetPutsItAtZero()
        {
            // An offset that does not parse.
            Engine.SetSetting("_unityGetProfileCharacterOffset", "abc");
            Boot();
            Run("Home LoadScene Profile");
            Run("ProfileShowTopBar showProfile " + WriteCharacter(new Dictionary<string, string> { ["femalehead"] = "g_head_a" }, Path.Combine(Persistent, "she.json")));
            Run("ProfileShowTopBar showProfile " + WriteCharacter(new Dictionary<string, string>
            {
                ["malehead"] = "b_head_a", ["malehaircut"] = Part("b_hair_a025")
            }, Path.Combine(Persistent, "he.json")));

            Transform anchor = GameObject.Find("FeatureSelectionAnchor").transform;
            // Showing again replaces the first avatar instead of adding a second.
            Assert.Equal(1, anchor.childCount);
            Assert.Equal(Sex.male, anchor.GetChild(0).GetComponent<OtherInitAssembleCharacter>().MysSex);
            Assert.Equal(Vector3.zero, anchor.GetChild(0).localPosition);
            // The other user's part is kept under a key with "_other", apart from the user's own
            // "malehaircut".
            Assert.Equal(Part("b_hair_a025"), PlayerPrefs.GetString("malehaircut_other"));

            // A file with no part of its sex: the bare avatar still comes into view.
            Run("ProfileShowTopBar showProfile " + WriteCharacter(new Dictionary<string, string> { ["maleskincolor"] = "RGBA(0.5, 0.5, 0.5, 1.0)" }, Path.Combine(Persistent, "bare.json")));
            // The bare avatar replaces the previous one at offset zero.
            Assert.Equal(1, anchor.childCount);
            Assert.Equal(Vector3.zero, anchor.GetChild(0).localPosition);
        }
    }
}
