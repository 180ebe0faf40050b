// The avatar editor: the sex screen, the editor session (TopBar), part lists, part downloads, colours,
// outfits, rotating the avatar and the debug walk, against the content server stand-in on a loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Jalnetro.UI.Setup;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EditorTests : Host
    {
        readonly string root;

        /// <summary>
        /// xUnit builds a new instance for each test, so these settings are in place before every
        /// Boot. Version "1.0" and "_getBooIsInstall" "0" are the defaults that the version and
        /// lock tests change mid-test.
        /// </summary>
        public EditorTests()
        {
            root = StartServer();
            Engine.SetSetting("_getAppCurrentVersion", "1.0");
            Engine.SetSetting("_getBooIsInstall", "0");
            Engine.SetSetting("UNITY_STREAMING_ASSETS_PATH", DefaultParts());
            CharacterProfile.Reset();
        }

        /// <summary>The default parts the app ships (src/StreamingAssets); InitCharacer copies them on the first start.</summary>
        static string DefaultParts()
        {
            // Walks up from the test binary's folder, parent by parent, to the first folder
            // holding src/StreamingAssets. Once the drive root's Parent is null, the loop ends and
            // the throw names the missing path.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string p = Path.Combine(dir.FullName, "src", "StreamingAssets");
                if (Directory.Exists(p)) return p;
            }
            throw new DirectoryNotFoundException("src/StreamingAssets");
        }

        /// <summary>Boots, picks a sex on the sex screen and waits for the editor with its first list.</summary>
        void OpenEditor(string sex = "Female")
        {
            Boot();
            Run("Home LoadScene Sex Selection");
            // The sex is the name of the button pressed, so only "Female" or "Male" reach the
            // editor.
            Run("press " + sex);
        }

        static void Press(GameObject go)
        {
            // A false Press fails with the object's name. Running until idle lets downloads and
            // callbacks settle before the caller checks anything; tests that must catch a state
            // mid-download call HostInput.Press themselves.
            Assert.True(HostInput.Press(go), "not pressable: " + go.name);
            Engine.RunUntilIdle();
        }

        static List<T> Items<T>(string list) where T : Component
        {
            // Unity's GameObject.Find only finds active objects, so a hidden list makes this throw
            // instead of returning an empty list.
            return GameObject.Find(list).GetComponentsInChildren<T>().ToList();
        }

        static DownLoadIconImage Part(string list, string name)
        {
            // Single throws when no item or more than one item has that bundle name, so a missing
            // part fails here rather than at a later assert.
            return Items<DownLoadIconImage>(list).Single(i => i.assetBundleName == name);
        }

        static string PartOn(int slot)
        {
            // Gives the name of the slot's first child: slot 5 for the haircut, slots 0–2 for the
            // suit's bottoms, shoes and tops. An empty slot gives null.
            Transform t = Character.user.featureUpdaters[slot].transform;
            return t.childCount == 0 ? null : t.GetChild(0).name;
        }

        /// <summary>
        /// Because Find skips inactive objects, false means hidden or absent alike.
        /// </summary>
        static bool Active(string name) { return GameObject.Find(name) != null; }

        // ---- the sex screen ----

        [Fact]
        public void SexButtonOpensTheEditorWithThatSex()
        {
            Boot();
            Run("Home LoadScene Sex Selection");
            Assert.False(Active("Back"));  // no saved character: nothing to go back to
            Run("press Male");

            Assert.Contains("native: _loadSceneComplete(Character Setup)", Native());
            Assert.Equal(Sex.male, CharacterProfile.instance.sex);
            // RESET_CHAR is 1 once a sex is picked for a new character. Back (424) and a finished
            // save (446) leave it at 0.
            Assert.Equal(1, PlayerPrefs.GetInt("RESET_CHAR"));
            Assert.Equal(Sex.male, Character.user.CharacterSex);
            Assert.Equal("Feature Selection Anchor", Character.user.transform.parent.name);
            // The avatar starts with the male default haircut from the shipped parts.
            Assert.Equal("b_hair_a024", PartOn(5));
        }

        [Fact]
        public void SexScreenBackGoesToTheHost()
        {
            Directory.CreateDirectory(User);
            // Even an empty Character.json counts as a saved character, which is what makes Back
            // shown here, unlike the screen at 403.
            File.WriteAllText(Path.Combine(User, "Character.json"), "{}");
            Boot();
            Run("Home LoadScene Sex Selection");
            Run("press Back");

            Assert.Contains("native: _wantToBack()", Native());
            Assert.Equal(0, PlayerPrefs.GetInt("RESET_CHAR"));
        }

        // ---- the editor session ----

        [Fact]
        public void NewCharacterOkSavesItAndTellsTheHost()
        {
            OpenEditor();
            Run("press OK");
            Assert.True(Active("Suit Items"));  // the first OK of a new character moves on to the clothes
            Assert.Equal("Clothes Selection Anchor", Character.user.transform.parent.name);
            // The second OK, on the clothes, saves and leaves.
            Run("press OK");

            var saved = JObject.Parse(File.ReadAllText(Path.Combine(User, "Character.json")));
            Assert.Equal("g_hair_a000", (string)saved["femalehaircut"]);
            Assert.Equal("g_a000", (string)saved["femalesuit"]);
            List<string> native = Native();
            Assert.Contains("native: _unityCallNativeAddPage()", native);
            // A new character reports a change (1) with the saved JSON, which holds the default
            // haircut.
            Assert.Contains(native, l => l.StartsWith("native: _unityCallbacFeatureIsChanged(1, {") && l.Contains("\"femalehaircut\":\"g_hair_a000\""));
            // 2 marks a newly made character; an existing one reports 1 (463).
            Assert.Contains("native: _setUpComplete(2)", native);
            // Handing control back to the host is the session's final native call.
            Assert.Equal("native: _wantToBack()", native.Last());
            Assert.Equal(0, PlayerPrefs.GetInt("RESET_CHAR"));
        }

        [Fact]
        public void EditingWithoutChangesReportsNoChange()
        {
            OpenEditor("Male");
            Run("press OK");
            Run("press OK");
            Run("Home LoadScene Home");
            // The first session's calls are cleared, so the checks below see only the reopened
            // editor.
            ClearNative();
            Run("Home LoadScene Character Setup");
            Run("press OK");  // an existing character: OK confirms at once

            List<string> native = Native();
            Assert.DoesNotContain("native: _unityCallNativeAddPage()", native);
            // An unchanged session sends 0 with an empty payload.
            Assert.Contains("native: _unityCallbacFeatureIsChanged(0, )", native);
            Assert.Contains("native: _setUpComplete(1)", native);
            Assert.Contains("native: _wantToBack()", native);
        }

        [Fact]
        public void BackStepsFromClothesToPartsToTheSexScreen()
        {
            OpenEditor();
            Run("press Clothes Tab");
            Run("press Back");
            Assert.True(Active("Haircut Items"));
            Assert.Equal("Feature Selection Anchor", Character.user.transform.parent.name);
            // The second Back leaves the editor for the sex screen and destroys the user's avatar.
            Run("press Back");

            Assert.Contains("native: _loadSceneComplete(Sex Selection)", Native());
            Assert.True(Active("Female"));
            Assert.Null(Character.user);
        }

        [Fact]
        public void BackWhileEditingCancelsToTheHost()
        {
            OpenEditor();
            Run("press OK");
            Run("press OK");
            Run("Home LoadScene Home");
            Run("Home LoadScene Character Setup");
            // Clearing after the reopen leaves only what Back itself sends, which must be the
            // single call below.
            ClearNative();
            Run("press Back");

            Assert.Equal(new[] { "native: _wantToBack()" }, Native());
            // Cancelling does not reset the saved sex.
            Assert.Equal(Sex.female, CharacterProfile.instance.sex);
        }

        [Fact]
        public void SelectClothesParameterOpensOnTheClothes()
        {
            Boot();
            // The load parameter must be set before the scene loads; the editor then opens on the
            // suits, and Home's animation tag becomes "Suit".
            Run("Home SetLoadParam Select Clothes");
            Run("Home LoadScene Sex Selection");
            Run("press Female");

            Assert.True(Active("Suit Items"));
            Assert.False(Active("Haircut Items"));
            Assert.Equal("Clothes Selection Anchor", Character.user.transform.parent.name);
            Assert.Equal("Suit", Home.instance.myhomePlayAnimTag);
        }

        [Fact]
        public void RetryWithoutNetworkToastsThenLoadsOnceBack()
        {
            // With reachability set to NotReachable no list loads and Retry shows. Clearing the
            // setting (521) restores the network, so the next Retry loads the four haircuts.
            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", "NotReachable");
            OpenEditor();
            Assert.True(Active("Retry"));
            Assert.Empty(Items<DownLoadIconImage>("Haircut Items"));
            Run("press Retry");
            Assert.Contains("native: _toast(Network disconnected.Check your network.)", Native());

            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", null);
            Run("press Retry");
            Assert.Equal(4, Items<DownLoadIconImage>("Haircut Items").Count);
        }

        // ---- part tabs and lists ----

        [Fact]
        public void TabsAndListsComeFromTheServer()
        {
            OpenEditor();

            // One tab per body type the server lists for the sex (is_change is "1" after the version check).
            Assert.Equal("1", PlayerPrefs.GetString("is_change"));
            // Seven tabs for female: the female list has an eyelash tab and no beard tab.
            Assert.Equal(7, GameObject.Find("Feature Types").transform.childCount);
            Assert.True(Active("Eyelash Tab"));
            Assert.False(Active("Beard Tab"));

            List<DownLoadIconImage> hair = Items<DownLoadIconImage>("Haircut Items");
            // Items keep the order the server lists them in.
            Assert.Equal(new[] { "g_hair_a000", "g_hair_a001", "b_hair_a024", "b_hair_a025" }, hair.Select(i => i.assetBundleName));
            Assert.True(hair[0].GetComponent<Toggle>().isOn);  // the saved part
            Assert.False(hair[0].DownLoadBtObj.activeSelf);    // a default part needs no download
            Assert.True(hair[1].DownLoadBtObj.activeSelf);
            var icon = (Texture2D)hair[1].IconRawImage.texture;
            // The icon is the server's PNG, decoded into an 8-pixel-wide texture.
            Assert.Equal(8, icon.width);
            Assert.Equal(new Color32(0xA0, 0x52, 0x2D, 255), icon.GetPixels32()[0]);
            // Three colour swatches come with the haircut list.
            Assert.Equal(3, GameObject.Find("Colors").transform.childCount);
            // The list answer is cached in the persistent folder under sex, type and
            // "jsonData.json"; the cache test below writes to this name.
            Assert.True(File.Exists(Path.Combine(Persistent, "femalehaircutjsonData.json")));
        }

        [Fact]
        public void LockedPartGoesToTheHostUntilItsAppIsInstalled()
        {
            OpenEditor();
            Run("press Glass Tab");
            DownLoadIconImage locked = Part("Glass Items", "g_glasses_a001");
            Assert.True(locked.BooLockBtObj.activeSelf);
            // A locked item shows its lock button and a dimmed icon at alpha 0.6.
            Assert.Equal(0.6f, locked.IconRawImage.color.a, 3);
            Press(locked.BooLockBtObj);
            // The host is told the part type and 1 for the locked item.
            Assert.Contains("native: _unityFeatureItemLockToNative(glass, 1)", Native());

            Engine.SetSetting("_getBooIsInstall", "1");
            // After install reports "1", re-reading the feature data clears the lock; the item is
            // looked up again afterwards.
            Run("Top bar UpdateCurrentFeatureData");
            Assert.False(Part("Glass Items", "g_glasses_a001").BooLockBtObj.activeSelf);
        }

        [Fact]
        public void CachedListShowsAtOnceAndTheAnswerRefreshesTheCache()
        {
            string cache = Path.Combine(Persistent, "femalehaircutjsonData.json");
            var item = new JObject
            {
                ["res_name"] = "g_hair_a001", ["icon_url"] = root + "files/icons/g_hair_a001.png", ["res_version"] = "2",
                ["download_url_all"] = root + "files/ios/g_hair_a001," + root + "files/android/g_hair_a001",
                ["lock_type"] = "0", ["is_color"] = "1", ["last_sup_app_version"] = "1.0"
            };
            File.WriteAllText(cache, new JObject { ["info"] = new JArray(item), ["color"] = new JArray() }.ToString());
            OpenEditor();

            // The cached item shows at once, before the server's answer replaces the list.
            Assert.Equal(new[] { "g_hair_a001" }, Items<DownLoadIconImage>("Haircut Items").Select(i => i.assetBundleName));
            // The server's four items overwrite the cache.
            Assert.Equal(4, ((JArray)JObject.Parse(File.ReadAllText(cache))["info"]).Count);
        }

        // ---- picking and downloading a part ----

        [Fact]
        public void DownloadedPartGoesOnTheAvatar()
        {
            OpenEditor();
            DownLoadIconImage hair = Part("Haircut Items", "g_hair_a001");
            Press(hair.DownLoadBtObj);

            // A finished download hides the button, leaves progress at 100% and restores the icon
            // to white.
            Assert.False(hair.DownLoadBtObj.activeSelf);
            Assert.Equal("100%", hair.transform.Find("Progress/Progress Text").GetComponent<Text>().text);
            Assert.Equal(Color.white, hair.IconRawImage.color);
            // The saved bundle's file name starts with the part name and an underscore, so these
            // globs count one part's downloads.
            Assert.Single(Directory.GetFiles(Bundles, "g_hair_a001_*"));
            Press(hair.gameObject);

            Assert.Equal("g_hair_a001", PartOn(5));
            // The stored value is the comma-joined URLs followed by the name, so it ends with the
            // Android URL and "g_hair_a001".
            Assert.EndsWith("files/android/g_hair_a001,g_hair_a001", PlayerPrefs.GetString("femalehaircut"));
        }

        [Fact]
        public void NetworkLostDuringADownloadOffersItAgain()
        {
            OpenEditor();
            DownLoadIconImage hair = Part("Haircut Items", "g_hair_a001");
            // Pressing without running the engine keeps the download in progress while the network
            // is dropped.
            Assert.True(HostInput.Press(hair.DownLoadBtObj));
            Assert.True(hair.transform.Find("Progress").gameObject.activeSelf);
            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", "NotReachable");
            Engine.RunUntilIdle();

            Assert.True(hair.DownLoadBtObj.activeSelf);
            Assert.False(hair.transform.Find("Progress").gameObject.activeSelf);
            // An interrupted download leaves no bundle file behind.
            Assert.Empty(Directory.GetFiles(Bundles, "g_hair_a001_*"));

            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", null);
            Engine.RunUntilIdle();
            Press(hair.DownLoadBtObj);
            Assert.Single(Directory.GetFiles(Bundles, "g_hair_a001_*"));
        }

        [Fact]
        public void FailedPartDownloadIsOfferedAgainAndAFinishedOneIgnoresANetworkLoss()
        {
            OpenEditor();
            DownLoadIconImage hair = Part("Haircut Items", "g_hair_a001");
            // A stopped server makes the next download fail.
            ContentServer.Server.Stop();
            Press(hair.DownLoadBtObj);
            Assert.True(hair.DownLoadBtObj.activeSelf);

            // The server is restarted on the port from root so the item's URLs work again.
            ContentServer.Server.Start(new Uri(root).Port);
            Press(hair.DownLoadBtObj);
            Assert.Single(Directory.GetFiles(Bundles, "g_hair_a001_*"));
            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", "NotReachable");
            // A network loss two frames after a finished download does not bring its button back.
            Engine.RunFrames(2);
            Assert.False(hair.DownLoadBtObj.activeSelf);
        }

        [Fact]
        public void TwoPartDownloadsAtOnceBothFinish()
        {
            OpenEditor();
            DownLoadIconImage a = Part("Haircut Items", "g_hair_a001"), b = Part("Haircut Items", "b_hair_a025");
            // Both presses come before the engine runs, so the two downloads overlap.
            Assert.True(HostInput.Press(a.DownLoadBtObj));
            Assert.True(HostInput.Press(b.DownLoadBtObj));
            Engine.RunUntilIdle();
            Assert.Equal("100%", a.transform.Find("Progress/Progress Text").GetComponent<Text>().text);
            Assert.False(a.transform.Find("Progress").gameObject.activeSelf);
        }

        // Versions compare by their numbers: 1.10 is newer than 1.9.
        [Theory]
        [InlineData("0.9", "1.0")]
        [InlineData("1.9", "1.10")]
        public void PartForANewerAppIsNotDownloaded(string app, string needs)
        {
            Engine.SetSetting("_getAppCurrentVersion", app);
            OpenEditor();
            DownLoadIconImage hair = Part("Haircut Items", "g_hair_a001");
            // The required version is set on the item itself, after the list has loaded; both
            // cases need a newer app than the one running.
            hair.last_version = needs;
            Press(hair.DownLoadBtObj);

            // A refused download calls the host's invariant notice, keeps the button and writes
            // nothing.
            Assert.Contains("native: _unityFeatureInvariant()", Native());
            Assert.True(hair.DownLoadBtObj.activeSelf);
            Assert.Empty(Directory.GetFiles(Bundles, "g_hair_a001_*"));
        }

        // ---- part and skin colours ----

        [Fact]
        public void PartAndSkinColoursAreStoredAndShownAgain()
        {
            OpenEditor();
            // Second swatch of the haircut colours, then the third skin swatch.
            Press(GameObject.Find("Colors").transform.GetChild(1).gameObject);
            Run("press Skin Color Tab");
            // The skin tab hides the part colour panel.
            Assert.False(Active("Color Panel"));
            Press(GameObject.Find("Skin Colors").transform.GetChild(2).gameObject);

            // Colours are stored as RGBA strings with three decimals.
            Assert.Equal("RGBA(0.627, 0.322, 0.176, 1.000)", PlayerPrefs.GetString("femalehaircutcolor"));
            Assert.Equal("RGBA(0.553, 0.333, 0.141, 1.000)", PlayerPrefs.GetString("femaleskincolor"));

            Run("press OK");
            Run("press OK");
            Run("Home LoadScene Home");
            Run("Home LoadScene Character Setup");
            // After saving and reopening, the stored colours select the same swatches again.
            Assert.True(GameObject.Find("Colors").transform.GetChild(1).GetComponent<Toggle>().isOn);
            Run("press Skin Color Tab");
            Assert.Equal(new[] { false, false, true }, Items<Toggle>("Skin Colors").Select(t => t.isOn));
        }

        // ---- outfits ----

        [Fact]
        public void OutfitDownloadsUnpacksAndDressesTheAvatar()
        {
            OpenEditor();
            Run("press Clothes Tab");
            List<DownLoadSuit> suits = Items<DownLoadSuit>("Suit Items");
            Assert.Equal(new[] { "g_a000", "g_a001", "g_a002" }, suits.Select(s => s.assetBundleName));
            Assert.True(suits[0].GetComponent<Toggle>().isOn);
            // The second suit is not a default one and must be downloaded.
            Press(suits[1].DownLoadBtObj);

            string folder = Directory.GetDirectories(Bundles, "g_a001_*").Single();
            // A suit comes as a zip. It is unpacked into a folder named after the suit, holding
            // the three piece bundles and the body texture, and the zip is not kept.
            Assert.Equal(new[] { "g_a001_body_all.png", "g_bottoms_a001", "g_shoes_a001", "g_tops_a001" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Empty(Directory.GetFiles(Bundles, "*.zip"));
            Assert.False(suits[1].DownLoadBtObj.activeSelf);
            Press(suits[1].gameObject);

            // Wearing the suit fills slots 0–2 with its bottoms, shoes and tops.
            Assert.Equal(new[] { "g_bottoms_a001", "g_shoes_a001", "g_tops_a001" }, new[] { PartOn(0), PartOn(1), PartOn(2) });
            Texture body = Help.GetMaterialWithShaderName(Character.user.gameObject, "Jalnetro/Body").mainTexture;
            // The body material takes the suit's 8-pixel-wide body texture.
            Assert.Equal(8, body.width);
            // The stored suit value ends with the zip URL and the suit name.
            Assert.EndsWith("g_a001.zip,g_a001", PlayerPrefs.GetString("femalesuit"));

            Press(suits[2].BooLockBtObj);
            Assert.Contains("native: _unityFeatureItemLockToNative(suit, 1)", Native());
            Engine.SetSetting("_getBooIsInstall", "1");
            // After install reports "1", re-reading the suit data unlocks every suit in the list.
            Run("Top bar UpdateCurrentSuitData");
            Assert.All(Items<DownLoadSuit>("Suit Items"), s => Assert.False(s.BooLockBtObj.activeSelf));
        }

        [Fact]
        public void FailedOutfitDownloadUnpacksNothingAndIsOfferedAgain()
        {
            OpenEditor();
            Run("press Clothes Tab");
            DownLoadSuit suit = Items<DownLoadSuit>("Suit Items")[1];
            ContentServer.Server.Stop();
            Press(suit.DownLoadBtObj);
            // A failed outfit download unpacks nothing and leaves the button to try again.
            Assert.Empty(Directory.GetDirectories(Bundles, "g_a001_*"));
            Assert.True(suit.DownLoadBtObj.activeSelf);

            ContentServer.Server.Start(new Uri(root).Port);
            Press(suit.DownLoadBtObj);
            // After the restart, the suit folder holds its four files.
            Assert.Equal(4, Directory.GetFiles(Directory.GetDirectories(Bundles, "g_a001_*").Single()).Length);
            Engine.SetSetting("UNITY_INTERNET_REACHABILITY", "NotReachable");
            Engine.RunFrames(2);
            Assert.False(suit.DownLoadBtObj.activeSelf);
        }

        [Fact]
        public void BackRestoresTheProfileAsTheEditorOpenedIt()
        {
            OpenEditor();
            // A freshly opened editor reports its profile as unmodified.
            Assert.False(CharacterProfile.instance.IsModified());
            string hair = CharacterProfile.instance.GetSelectedFeature(AssetType.haircut).assetID;
            // Changing the profile directly, not through the list, is enough to mark it modified.
            CharacterProfile.instance.UpdateSelectedFeature(AssetType.haircut, "g_hair_a001");
            Assert.True(CharacterProfile.instance.IsModified());
            Run("press Back");
            // Back puts the haircut chosen when the editor opened back into the profile.
            Assert.Equal(hair, CharacterProfile.instance.GetSelectedFeature(AssetType.haircut).assetID);
        }

        // ---- rotating the avatar and the debug walk ----

        [Fact]
        public void DragTurnsTheAvatarThenItTurnsBack()
        {
            OpenEditor();
            Transform anchor = GameObject.Find("Feature Selection Anchor").transform;
            // A horizontal drag of 120 px, from x 100 to x 220, in three steps.
            HostInput.Drag(100f, 600f, 220f, 600f, 3);
            Assert.Equal(240f, anchor.localEulerAngles.y, 1);  // 120 px to the right turn it 120° to the left
            // Twelve frames are enough for the anchor to turn back to 0°.
            Engine.RunFrames(12);
            Assert.Equal(0f, anchor.localEulerAngles.y, 1);

            HostInput.Drag(100f, 600f, 400f, 600f, 3);  // 100° a step: the steps that would pass 175° are dropped
            Assert.Equal(260f, anchor.localEulerAngles.y, 1);
        }

        [Fact]
        public void DebuggerWalksToTheClothesThenSaves()
        {
            Boot();
            // The debugger scene starts a female avatar without the sex screen.
            Run("Home LoadScene " + Player.Scenes.SCENE_FEATURE_DEBUGGER);
            Assert.Equal(Sex.female, Character.user.CharacterSex);
            Run("press OK");
            Assert.Equal("Clothes Selection Anchor", Character.user.transform.parent.name);
            Run("press Back");
            Assert.Equal("Feature Selection Anchor", Character.user.transform.parent.name);
            Run("press OK");
            Run("press OK");

            // The two OKs write the profile file into the persistent folder, then hand control
            // back to the host.
            Assert.True(File.Exists(Path.Combine(Persistent, CharacterProfile.FILE_NAME)));
            Assert.Equal("native: _wantToBack()", Native().Last());
        }
    }
}
