// Avatars assembled from their data: the user's as the editor starts, another user's beside the user's
// ("_other" keys), one from a character file (CharacterManager); the rules these rest on (feature updaters, the
// default clips); the Profile screen's rotater. Every part is a bundle already in the bundle folder, so no server is needed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class CharacterTests : Host
    {

        // The part slots of featureUpdaters, in order; slot 10 is the eyelash for female, the glass for male.
        static readonly string[] Slots = { "bottom", "shoe", "top", "eyebrow", "eyeball", "haircut", "head", "mouth", "eyeshape", "beard" };
        static readonly string[] TextureParts = { "mouth", "beard", "eyelash" };

        public CharacterTests()
        {
            Engine.SetSetting("_getRootUrl", "http://127.0.0.1:9/");
            Engine.SetSetting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Root, "streaming"));
            CharacterProfile.Reset();
        }

        static string Rgba(float r, float g, float b) { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, 1.000)", r, g, b); }

        static string Url(string name) { return "http://cdn/ios/" + name + ",http://cdn/android/" + name + "," + name; }

        // A downloaded part as a character file names it, its bundle in the bundle folder: a prefab with a renderer, or a
        // texture for the parts drawn on the face.
        string Part(string name, bool texture)
        {
            string value = Url(name), file = Path.Combine(Bundles, Help.GetSaveBundleName(value));
            if (texture) BundleFile.WriteAssets(file, null, new { name, type = "Texture2D", width = 1, height = 1 });
            else BundleFile.WriteAssets(file, null,
                new { name, type = "GameObject", components = new[] { new { type = "SkinnedMeshRenderer", fields = new { sharedMaterial = new { asset = "material" } } } } },
                new { name = "material", type = "Material" });
            return value;
        }

        // A downloaded suit: its folder with tops, bottoms, shoes and a 2x2 body texture of that colour.
        string Suit(string name, Color32 body)
        {
            string value = Url(name), folder = Path.Combine(Bundles, Help.GetSaveBundleName(value));
            foreach (string piece in new[] { "tops", "bottoms", "shoes" })
                BundleFile.WriteAssets(Path.Combine(folder, name + "_" + piece), null,
                    new { name = name + "_" + piece, type = "GameObject", components = new[] { new { type = "SkinnedMeshRenderer" } } });
            var png = new Texture2D(2, 2);
            png.SetPixels32(Enumerable.Repeat(body, 4).ToArray());
            File.WriteAllBytes(Path.Combine(folder, name + "_body_all.png"), png.EncodeToPNG());
            return value;
        }

        // A character file of that sex: a part of its own for every slot, each in its own colour (the head and eye shape
        // ones too, which the skin colour overrides), the skin colour and a suit; written to path.
        Dictionary<string, string> Outfit(Sex sex, string tag, float shade, string path)
        {
            string s = sex.ToString();
            var file = new Dictionary<string, string> { [s + "skincolor"] = Rgba(shade, 0.9f, 0.8f), [s + "suit"] = Suit(tag + "_suit", new Color32((byte)(shade * 255), 40, 80, 255)) };
            string[] parts = { "head", "haircut", "mouth", "eyebrow", "glass", "eyeball", "eyeshape", sex == Sex.female ? "eyelash" : "beard" };
            for (int i = 0; i < parts.Length; i++)
            {
                file[s + parts[i]] = Part(tag + "_" + parts[i], TextureParts.Contains(parts[i]));
                file[s + parts[i] + "color"] = Rgba(shade, i / 10f, 0.5f);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(file));
            return file;
        }

        // What a slot shows: the part's name and colour (a texture slot: its texture's name and its colour).
        static Tuple<string, Color> Worn(FeatureUpdater slot)
        {
            if (slot is TextureUpdater)
            {
                Material m = slot.GetComponent<Renderer>().sharedMaterial;
                return Tuple.Create(m.mainTexture?.name, m.color);
            }
            Assert.True(slot.transform.childCount <= 1, slot.name + " holds more than one part");
            if (slot.transform.childCount == 0) return Tuple.Create<string, Color>(null, Color.white);
            Transform part = slot.transform.GetChild(0);
            Material material = part.GetComponent<Renderer>().sharedMaterial;
            return Tuple.Create(part.name, material != null ? material.color : Color.white);
        }

        // Each part the file names is in its slot in the file's colour, the head and eye shape in the skin colour; the
        // suit's tops, bottoms and shoes are on, its body texture on the body in the skin colour.
        void AssertWears(Character c, Dictionary<string, string> file)
        {
            string s = c.CharacterSex.ToString(), suit = Help.GetCurrentAssetBunldeName(file[s + "suit"]);
            Color skin = Help.StringTOColol(file[s + "skincolor"]);
            var slots = Slots.Concat(c.CharacterSex == Sex.female ? new[] { "eyelash", "glass" } : new[] { "glass" }).ToArray();
            Assert.Equal(slots.Length, c.featureUpdaters.Length);
            for (int i = 0; i < slots.Length; i++)
            {
                string type = slots[i], value;
                Tuple<string, Color> expected =
                    i < 3 ? Tuple.Create(suit + "_" + new[] { "bottoms", "shoes", "tops" }[i], Color.white)
                    : !file.TryGetValue(s + type, out value) ? Tuple.Create<string, Color>(null, Color.white)
                    : Tuple.Create(Help.GetCurrentAssetBunldeName(value), type == "head" || type == "eyeshape" ? skin : Help.StringTOColol(file[s + type + "color"]));
                Assert.Equal(Tuple.Create(type, expected), Tuple.Create(type, Worn(c.featureUpdaters[i])));
            }
            Material body = Help.GetMaterialWithShaderName(c.gameObject, "Jalnetro/Body");
            Assert.Equal(skin, body.color);
            var png = new Texture2D(1, 1);
            png.LoadImage(File.ReadAllBytes(Path.Combine(Bundles, Help.GetSaveBundleName(file[s + "suit"]), suit + "_body_all.png")));
            Assert.Equal(png.GetPixels32(), ((Texture2D)body.mainTexture).GetPixels32());
        }

        static Character Avatar(Transform parent, int index = 0) { return parent.GetChild(index).GetComponent<Character>(); }

        // ---- the user's avatar, as the editor starts ----

        // On a device whose numbers take a decimal comma too: the stored colours have decimal points.
        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        public void EditorStartDressesTheUserFromCharacterJson(string culture)
        {
            var file = Outfit(Sex.female, "me", 0.6f, Path.Combine(User, "Character.json"));
            InCulture(culture, () =>
            {
                Boot();
                Run("Home LoadScene Character Setup");
            });

            Assert.Equal(Sex.female, Character.user.CharacterSex);
            Assert.Equal(new Color(0.6f, 0.9f, 0.8f, 1f), Help.GetMaterialWithShaderName(Character.user.gameObject, "Jalnetro/Body").color);
            AssertWears(Character.user, file);
            Assert.Empty(Engine.Exceptions);
        }

        // ---- another user's avatar beside the user's ----

        // AssembleDoubleCharacter, set up as its fields ask (no scene of the app holds one): the user's avatar on the
        // left from Character.json, then the other user's on the right from its file.
        static AssembleDoubleCharacter Stage()
        {
            var stage = new GameObject("Double Stage", typeof(AssembleDoubleCharacter)).GetComponent<AssembleDoubleCharacter>();
            stage.L_Character = new GameObject("Left").transform;
            stage.R_Character = new GameObject("Right").transform;
            stage.L_Character.SetParent(stage.transform, false);
            stage.R_Character.SetParent(stage.transform, false);
            stage.selfPrefab_girl = Player.Scenes.AvatarPrefab(Sex.female);
            stage.selfPrefab_boy = Player.Scenes.AvatarPrefab(Sex.male);
            stage.otherPrefab_girl = Player.Scenes.AvatarPrefab(Sex.female, true);
            stage.otherPrefab_boy = Player.Scenes.AvatarPrefab(Sex.male, true);
            Engine.RunUntilIdle();
            return stage;
        }

        [Fact]
        public void DoubleStagePutsTheOtherUserBesideTheUserWithoutMixingTheirKeys()
        {
            var mine = Outfit(Sex.female, "me", 0.6f, Path.Combine(User, "Character.json"));
            string otherPath = Path.Combine(Persistent, "other.json");
            var theirs = Outfit(Sex.female, "you", 0.3f, otherPath);
            Boot();
            AssembleDoubleCharacter stage = Stage();
            int ends = 0;
            stage.initOtherCharacter(otherPath, () => ends++);
            Engine.RunUntilIdle();

            Assert.Equal(1, ends);
            Assert.Equal(new[] { "native: _unityDownloadProcess(1)", "native: _unityDownloadDataStatus(true)" }, Native());
            Assert.NotNull(Avatar(stage.L_Character).GetComponent<InitAssembleCharacter>());
            Assert.NotNull(Avatar(stage.R_Character).GetComponent<OtherInitAssembleCharacter>());
            AssertWears(Avatar(stage.L_Character), mine);
            AssertWears(Avatar(stage.R_Character), theirs);
            Assert.Equal(mine["femalehaircut"], PlayerPrefs.GetString("femalehaircut"));
            Assert.Equal(mine["femaleskincolor"], PlayerPrefs.GetString("femaleskincolor"));
            Assert.Equal(theirs["femalehaircut"], PlayerPrefs.GetString("femalehaircut_other"));
            Assert.Equal(theirs["femaleskincolor"], PlayerPrefs.GetString("femaleskincolor_other"));
            Assert.Empty(Engine.Exceptions);
        }

        // A user with no saved parts yet: the user's avatar has nothing to put on, and the other user still comes.
        [Fact]
        public void DoubleStageWithoutTheUsersPartsStillBuildsTheOtherUser()
        {
            string otherPath = Path.Combine(Persistent, "other.json");
            var theirs = Outfit(Sex.male, "you", 0.3f, otherPath);
            Boot();
            AssembleDoubleCharacter stage = Stage();
            int ends = 0;
            stage.initOtherCharacter(otherPath, () => ends++);
            Engine.RunUntilIdle();

            Assert.Equal(1, ends);
            AssertWears(Avatar(stage.R_Character), theirs);
        }

        // ---- an avatar from a character file (CharacterManager, as the Memoji scenes ask for theirs) ----

        // Two avatars from the same prefab and the same bundles, in their own colours; the "_other" skin colour that
        // assembling borrows is given back.
        [Fact]
        public void CharacterFilesDressAvatarsOfTheirSexEachInItsOwnColours()
        {
            string me = Path.Combine(Persistent, "me.json"), friend = Path.Combine(Persistent, "friend.json");
            var mine = Outfit(Sex.male, "b", 0.6f, me);
            var theirs = Outfit(Sex.male, "b", 0.2f, friend);
            Engine.SetSetting("_unityGetCharacterJson_0", me);
            Engine.SetSetting("_unityGetCharacterJson_1", friend);
            Boot();
            PlayerPrefs.SetString("maleskincolor_other", "RGBA(0.1, 0.1, 0.1, 1)");
            Run("Home LoadScene MemojiDouble");

            Transform memoji = GameObject.Find("Memoji").transform;
            Assert.Equal(2, memoji.childCount);
            Assert.All(new[] { Avatar(memoji, 0), Avatar(memoji, 1) }, c => Assert.Equal(Sex.male, c.CharacterSex));
            AssertWears(Avatar(memoji, 0), mine);
            AssertWears(Avatar(memoji, 1), theirs);
            Assert.Equal("RGBA(0.1, 0.1, 0.1, 1)", PlayerPrefs.GetString("maleskincolor_other"));
            Assert.Empty(Engine.Exceptions);
        }

        // ---- the rules they rest on ----

        string Prefab(string name)
        {
            string file = Path.Combine(Bundles, name);
            BundleFile.WriteAssets(file, null, new { name, type = "GameObject", components = new[] { new { type = "SkinnedMeshRenderer", fields = new { sharedMaterial = new { asset = "m" } } } } },
                new { name = "m", type = "Material" });
            return file;
        }

        static readonly Color Red = new Color(1f, 0f, 0f, 1f), Green = new Color(0f, 1f, 0f, 1f), Blue = new Color(0f, 0f, 1f, 1f), Black = new Color(0f, 0f, 0f, 1f);

        static Character NewAvatar(Sex sex)
        {
            var c = UnityEngine.Object.Instantiate(Player.Scenes.AvatarPrefab(sex)).GetComponent<Character>();
            Engine.RunUntilIdle();
            return c;
        }

        [Fact]
        public void AnUpdateReplacesTheLastPartAndAMissingBundleOrAssetLeavesItAsItWas()
        {
            Boot();
            Character c = NewAvatar(Sex.female);
            MeshUpdater hair = (MeshUpdater)c.featureUpdaters[5];
            TextureUpdater mouth = (TextureUpdater)c.featureUpdaters[7];
            string first = Prefab("hair1"), second = Prefab("hair2"), lips = Path.Combine(Bundles, "lips");
            BundleFile.WriteAssets(lips, null, new { name = "lips", type = "Texture2D", width = 1, height = 1 });
            int done = 0;
            hair.UpdateMesh(first, "hair1", () => done++, Red);
            hair.UpdateMesh(second, "hair2", () => done++, Green);
            mouth.UpdateTexture(lips, "lips", () => done++, Blue);
            Engine.RunUntilIdle();
            Assert.Equal(Tuple.Create("hair2", Green), Worn(hair));

            hair.UpdateMesh(Path.Combine(Bundles, "nothing"), "nothing", () => done++, Black);
            hair.UpdateMesh(first, "hair9", () => done++, Black);
            mouth.UpdateTexture(Path.Combine(Bundles, "nothing"), "nothing", () => done++, Black);
            mouth.UpdateTexture(lips, "lips9", () => done++, Black);
            Engine.RunUntilIdle();

            Assert.Equal(7, done);
            Assert.Equal(Tuple.Create("hair2", Green), Worn(hair));
            Assert.Equal(Tuple.Create("lips", Blue), Worn(mouth));
        }

        [Fact]
        public void ADefaultClipCallsBackWithItsNameWhenItEndsButNotWhenCutShortOrLooping()
        {
            Boot();
            AnimationPlayer player = NewAvatar(Sex.male).animationPlayer;
            var ended = new List<string>();
            int second = (int)Math.Ceiling(1f / Engine.DeltaTime);

            player.PlayDefalutEditHomeAnim(ended.Add);
            Engine.RunFrames(second / 2);
            Assert.Empty(ended);
            Engine.RunFrames(second * 2);
            Assert.Equal(new[] { "PlayDefalutEditHomeAnim" }, ended);

            player.PlayDefaultEditFaceAnim(ended.Add);
            Engine.RunFrames(second / 2);
            player.PlayDefalutRecMsgAnim(ended.Add);
            Engine.RunFrames(second * 2);
            player.PlayDefalutNoMessageAnim(ended.Add);
            Engine.RunFrames(second / 2);
            player.Stop();
            player.PlayDefaultBreathAnim(ended.Add);
            Engine.RunFrames(second * 5);

            Assert.Equal(new[] { "PlayDefalutEditHomeAnim", "PlayDefalutRecMsgAnim" }, ended);
            Assert.True(player.GetComponent<Animation>().isPlaying);
            Assert.True(player.GetComponent<Animation>()["PlayDefaultBreathAnim"].time > 0f);
        }

        // ---- the other user's avatar turned by a drag on the Profile screen ----

        [Fact]
        public void ProfileDragTurnsTheOtherUsersAvatarThenItTurnsBack()
        {
            string path = Path.Combine(Persistent, "other.json");
            Outfit(Sex.male, "you", 0.4f, path);
            Boot();
            Run("Home LoadScene Profile");
            Run("ProfileShowTopBar showProfile " + path);
            Transform avatar = GameObject.Find("FeatureSelectionAnchor").transform.GetChild(0);

            Player.Program.Run("drag 100 600 220 600 3");
            Assert.Equal(240f, avatar.localEulerAngles.y, 1);
            Engine.RunFrames(12);
            Assert.Equal(0f, avatar.localEulerAngles.y, 1);
        }
    }
}
