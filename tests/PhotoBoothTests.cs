// The photo booth (open the editor, host edits, save the layout, off-screen renders), through the
// player's "PhotoBooth" scene stand-in. Emoji and pose bundles are prefabs with PhotoEmojiScenario (head clip,
// eye clips) or PhotoPoseScenario (body clip); backgrounds and stickers are PNG files.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnetro.Characters;
using Jalnetro.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PhotoBooth;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class PhotoBoothTests : Host
    {
        /// <summary>
        /// Every test's character JSON, rendered PNGs and bundles go in this folder under Root.
        /// </summary>
        readonly string data = Path.Combine(Root, "photo");
        readonly string self, other;

        /// <summary>
        /// The player reads character JSON through these settings: index 0 is the avatar the editor
        /// always places, index 1 the other one. "_getPhotoBoothOtherJson" starts null, so the
        /// booth opens with one avatar, and a test that wants a couple sets it to the other file
        /// before Open.
        /// </summary>
        public PhotoBoothTests()
        {
            Directory.CreateDirectory(data);
            self = Path.Combine(data, "self.json");
            other = Path.Combine(data, "other.json");
            // The self file names a female head and the other a male head, so tests can tell the
            // two avatars apart by CharacterSex.
            File.WriteAllText(self, "{\"femalehead\":\"g_head_a\"}");
            File.WriteAllText(other, "{\"malehead\":\"b_head_a\"}");
            Engine.SetSetting("_unityGetCharacterJson_0", self);
            Engine.SetSetting("_unityGetCharacterJson_1", other);
            Engine.SetSetting("_getPhotoBoothOtherJson", null);
        }

        /// <summary>
        /// Boot must come first, then the scene load, and only then the editor call, which places
        /// the avatars and clears the loading screen that the tests assert on.
        /// </summary>
        void Open()
        {
            Boot();
            Run("Home LoadScene PhotoBooth");
            Run("StartPhotoBooth CreatEditerPhotoBooth");
        }

        static GameObject Booth { get { return GameObject.Find("PhotoBooth"); } }

        static Transform CharacterRoot { get { return Booth.transform.Find("CharacterRoot"); } }

        static Character[] Avatars { get { return CharacterRoot.GetComponentsInChildren<Character>(); } }

        /// <summary>
        /// Sends one host edit as JSON with type as a string. In these tests 1 is an emoji, 2 a
        /// pose, 3 a background and 4 a sticker. resPath is the bundle or PNG path, and resName is
        /// the name the saved layout stores as "res".
        /// </summary>
        void Change(int type, string path, string name)
        {
            Run("PhotoBooth ChangePhotoBoothWhatWithJson " + JsonConvert.SerializeObject(new { type = type.ToString(), resPath = path, resName = name }));
        }

        /// <summary>
        /// Writes a w×h PNG of one solid colour (4×4 unless given) into the data folder and returns
        /// its path, ready to be used as a background or sticker.
        /// </summary>
        string Png(string name, int w = 4, int h = 4)
        {
            var tex = new Texture2D(w, h);
            tex.SetPixels32(Enumerable.Repeat(new Color32(200, 100, 50, 255), w * h).ToArray());
            string path = Path.Combine(data, name);
            File.WriteAllBytes(path, tex.EncodeToPNG());
            return path;
        }

        // An emoji bundle at data/<rel>: the prefab named after the file, its head clip "<file>_head", eye clip "<file>_eye".
        string Emoji(string rel)
        {
            string path = Path.Combine(data, rel), name = Path.GetFileName(path);
            BundleFile.WriteAssets(path, null,
                new { name, type = "GameObject", components = new object[] { new { type = "Jalnetro.Resources.PhotoEmojiScenario",
                    fields = new { photoEmojiAnim = new { headAnimClip = new { asset = name + "_head" }, eyeAnimClips = new object[] { new { asset = name + "_eye" } } } } } } },
                new { name = name + "_head", type = "AnimationClip", fields = new { length = 1 } },
                new { name = name + "_eye", type = "AnimationClip", fields = new { length = 1 } });
            return path;
        }

        // A pose bundle at data/<rel>: the prefab named after the file, its body clip "<file>_body".
        string Pose(string rel)
        {
            string path = Path.Combine(data, rel), name = Path.GetFileName(path);
            BundleFile.WriteAssets(path, null,
                new { name, type = "GameObject", components = new object[] { new { type = "Jalnetro.Resources.PhotoPoseScenario",
                    fields = new { bodyAnimClip = new { asset = name + "_body" } } } } },
                new { name = name + "_body", type = "AnimationClip", fields = new { length = 1 } });
            return path;
        }

        /// <summary>
        /// The Animation indexer returns null for a clip it doesn't hold, so this is false both for
        /// a missing component and for a missing clip.
        /// </summary>
        static bool HasClip(Animation anim, string clip) { return anim != null && anim[clip] != null; }

        /// <summary>
        /// The true flag makes an inactive head or eye object count too.
        /// </summary>
        static Animation Head(Character c) { return c.GetComponentInChildren<HeadUpdater>(true).GetComponent<Animation>(); }

        static Animation Eyes(Character c) { return c.GetComponentInChildren<EyeShapeUpdater>(true).eyeShapeAnimation; }

        static Animation Body(Character c) { return c.GetComponent<Animation>(); }

        /// <summary>
        /// Asks the player to save, then reads the photoBoothConfig.json it writes under
        /// Persistent.
        /// </summary>
        JObject Save()
        {
            Run("PhotoBooth NativeSavePhotoData");
            return JObject.Parse(File.ReadAllText(Path.Combine(Persistent, "photoBoothConfig.json")));
        }

        // Width and height from a PNG's IHDR chunk.
        static int[] PngSize(string path)
        {
            // A PNG starts with an 8-byte signature and the IHDR chunk's 4-byte length and 4-byte
            // type, so width is the big-endian int at bytes 16–19 and height the one at 20–23.
            byte[] b = File.ReadAllBytes(path);
            return new[] { (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] };
        }

        /// <summary>
        /// renderJson carries a path: the saved layout file for type "1", or an emoji or pose
        /// bundle for the icon types "2" and "3". The output PNG goes to imageSavePath.
        /// </summary>
        string RenderRequest(string type, string layout, string output)
        {
            return "RenderNeedTexture NativeRenderTextue " + JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                ["imageSavePath"] = output, ["renderType"] = type, ["renderJson"] = layout, ["otherJsonPath"] = ""
            });
        }

        [Fact]
        public void OpenEditor_PlacesTheAvatarAndHidesTheLoadingScreen()
        {
            Open();
            // With "_getPhotoBoothOtherJson" null, only the self avatar, built from the
            // female-head JSON, is placed.
            Assert.Single(Avatars);
            Assert.Equal(Sex.female, Avatars[0].CharacterSex);
            Assert.Null(GameObject.Find("LoadingCanvas"));
            // Native() holds the messages sent to the host. The editor reports that the scene is
            // shown once the avatar is in place.
            Assert.Contains("native: _unityShowCurrentSceneSuccess(PhotoBooth)", Native());
        }

        [Fact]
        public void TwoAvatars_TakeTheirSidesPosesAndSideEmojis()
        {
            Engine.SetSetting("_getPhotoBoothOtherJson", other);
            Open();
            Character[] avatars = Avatars;
            Assert.Equal(2, avatars.Length);
            // Single also proves there is exactly one of each sex. The female comes from index 0
            // and stands on the left, the male on the right, each with its own side's default
            // pose.
            Character left = avatars.Single(c => c.CharacterSex == Sex.female), right = avatars.Single(c => c.CharacterSex == Sex.male);
            Assert.True(HasClip(Body(left), "l_pose_default"));
            Assert.True(HasClip(Body(right), "r_pose_default"));
            Assert.Contains("native: _unityShowCurrentSceneSuccess(PhotoBooth)", Native());
            // Two avatars stand one step back and the scale slider starts at 0.3: moving it to 0.4 goes one step further.
            Assert.Equal(-1f, CharacterRoot.localPosition.z, 3);
            Run("PhotoBooth NativeChangeScale 0.4");
            Assert.Equal(-2f, CharacterRoot.localPosition.z, 3);

            // The emoji path is then a folder holding one bundle per side, named with the side and the sex.
            Emoji("smile/l_female_smile");
            Emoji("smile/r_male_smile");
            // For two avatars the path is a folder rather than a bundle. Each avatar takes the
            // bundle with its side prefix ("l_" or "r_") and its sex, while the saved "res" is
            // just the name passed here.
            Change(1, Path.Combine(data, "smile"), "smile");
            Assert.True(HasClip(Head(left), "l_female_smile_head"));
            Assert.True(HasClip(Head(right), "r_male_smile_head"));
            // "charater_config" is the key as the player writes it.
            Assert.Equal("smile", (string)Save()["charater_config"][0]["res"]);
        }

        [Fact]
        public void HostEdits_EmojiPoseBackgroundStickers_RotateScaleReset()
        {
            Open();
            Character avatar = Avatars[0];
            // With one avatar the emoji path is the bundle itself, whose clips go to the head and
            // the eyes.
            Change(1, Emoji("female_smile"), "smile");
            Change(2, Pose("pose_wave"), "wave");
            Change(3, Png("bg.png", 8, 6), "beach");
            Assert.True(HasClip(Head(avatar), "female_smile_head"));
            Assert.True(HasClip(Eyes(avatar), "female_smile_eye"));
            Assert.True(HasClip(Body(avatar), "pose_wave_body"));
            Sprite bg = Booth.transform.Find("BgCanvas/BackGround").GetComponent<UnityEngine.UI.Image>().sprite;
            // The background sprite keeps the PNG's own 8-pixel width.
            Assert.Equal(8, bg.texture.width);

            string sticker = Png("heart.png");
            // Eleven adds against a cap of ten: the eleventh is refused, and the host is told
            // exactly once.
            for (int i = 0; i < 11; i++) Change(4, sticker, "heart");
            Assert.Equal(10, Booth.GetComponentsInChildren<StickerOpreation>().Length);
            Assert.Single(Native(), l => l == "native: _unityCanNotAddSticker()");

            // The sliders send absolute values; the avatar root turns and moves by the change from the last value.
            Run("PhotoBooth NativeChangeRotate 0.7");
            // "oops" doesn't parse. The Save test reaches the same 288 from 0.7 alone, so the bad
            // value must leave the angle as it was.
            Run("PhotoBooth NativeChangeRotate oops");
            Assert.Equal(288f, CharacterRoot.localEulerAngles.y, 3);
            // Depth moves the root within its parent, wherever the booth stands.
            Booth.transform.position = new Vector3(0.5f, 1f, 0f);
            Run("PhotoBooth NativeChangeScale 0.3");
            Assert.Equal(Vector2.zero, (Vector2)CharacterRoot.localPosition);
            Assert.Equal(-1f, CharacterRoot.localPosition.z, 3);
            // Reset returns the root to its parent's origin and undoes the turn.
            Run("PhotoBooth NativeResetCharacter");
            Assert.Equal(Vector3.zero, CharacterRoot.localPosition);
            Assert.Equal(0f, CharacterRoot.localEulerAngles.y, 3);
        }

        [Fact]
        public void Save_WritesStickersBackgroundAndAvatarState()
        {
            Open();
            Change(1, Emoji("female_smile"), "smile");
            Change(2, Pose("pose_wave"), "wave");
            Change(3, Png("bg.png"), "beach");
            Change(4, Png("heart.png"), "heart");
            Change(4, Png("star.png"), "star");
            Run("PhotoBooth NativeChangeRotate 0.7");
            Run("PhotoBooth NativeChangeScale 0.3");
            JObject saved = Save();

            // After writing, the player hands the config file's path to the host.
            Assert.Contains("native: _unitySenderPhotoBothJsonConfig(" + Path.Combine(Persistent, "photoBoothConfig.json") + ")", Native());
            Assert.Equal("beach", (string)saved["character_bg"]);
            // Each avatar entry records the resource name and, as "action", the Change type that
            // set it: 1 for the emoji and 2 for the pose.
            Assert.Equal(new[] { "smile:1", "wave:2" }, saved["charater_config"].Select(c => c["res"] + ":" + c["action"]).ToArray());
            // Numbers are saved as strings with five decimals, the angle in degrees.
            Assert.Equal("288.00000", (string)saved["character_rot"]);
            Assert.Equal("0.00000,0.00000", (string)saved["character_pos"]);
            // This is the -1 depth that slider 0.3 gives in the edit test, times 1000.
            Assert.Equal("-1000.00000", (string)saved["character_sca"]);
            // Sticker place and scale are thousandths of the screen width (750 here), read from the sticker's root.
            Assert.Equal(new[] { "heart", "star" }, saved["sticker_config"].Select(s => (string)s["res"]).ToArray());
            JToken first = saved["sticker_config"][0];
            Assert.Equal("0.00000,0.00000", (string)first["pos"]);
            // A new sticker's scale of 1 comes out as 1000 / 750 = 1.33333.
            Assert.Equal("1.33333", (string)first["scale"]);
            // The flag is saved with C#'s bool text, hence "False" and not "false".
            Assert.Equal("False", (string)first["isFlip"]);
        }

        /// <summary>
        /// One press and release at the same screen point, in coordinates with y growing upward.
        /// </summary>
        void Tap(int x, int y)
        {
            Run("touch " + x + " " + y + " began");
            Run("touch " + x + " " + y + " ended");
        }

        // The sticker canvas is the screen (750 x 1334), a new sticker 100 x 100 at its centre with its buttons on the
        // corners: scale/rotate bottom right, close top left, flip top right.
        [Fact]
        public void StickersAreMovedScaledTurnedFlippedAndDeletedByTouch()
        {
            Open();
            string heart = Png("heart.png");
            Change(4, heart, "heart");
            Change(4, Png("star.png"), "star");
            // The newer lies on top: a drag moves it with the finger, then its scale/rotate button is dragged to twice
            // its distance from the centre, a quarter turn on, and the flip button, now on the turned corner, tapped.
            Run("drag 375 667 575 967");
            // The button goes from the offset (50, -50) to (100, 100): that is twice the distance
            // and from -45° to +45°, a quarter turn counter-clockwise.
            Run("drag 625 917 675 1067");
            // The flip button's offset of (50, 50) becomes (100, 100) at scale 2, and (-100, 100)
            // after the turn, which puts it at (475, 1067).
            Tap(475, 1067);
            // A press on the other selects it and shows its buttons; its close button deletes it.
            Tap(375, 667);
            Tap(325, 717);
            JToken star = Save()["sticker_config"].Single();
            Assert.Equal("star", (string)star["res"]);
            // The move of (200, 300) pixels in thousandths of the 750 width gives 200 × 1000 / 750
            // = 266.6667 and 300 × 1000 / 750 = 400.
            Assert.Equal("266.66670,400.00000", (string)star["pos"]);
            // Twice the new sticker's 1.33333.
            Assert.Equal("2.66667", (string)star["scale"]);
            Assert.Equal(90f, float.Parse((string)star["rotation"], System.Globalization.CultureInfo.InvariantCulture), 3);
            Assert.Equal("True", (string)star["isFlip"]);

            // With ten stickers, one deleted makes room for another.
            for (int i = 0; i < 9; i++) Change(4, heart, "heart");
            // The newest heart, at the centre on top, is the one the close tap removes.
            Tap(325, 717);
            Change(4, heart, "heart");
            Assert.Equal(10, Booth.GetComponentsInChildren<StickerOpreation>().Length);
            Assert.DoesNotContain("native: _unityCanNotAddSticker()", Native());
        }

        [Fact]
        public void RenderSavedLayout_Writes1024Png()
        {
            Open();
            Change(1, Emoji("female_smile"), "smile");
            Change(3, Png("bg.png"), "beach");
            Change(4, Png("heart.png"), "heart");
            JObject layout = Save();
            // The host fills the URLs of the saved layout before it asks for the render.
            layout["character_bg_url"] = Path.Combine(data, "bg.png");
            layout["charater_config"][0]["res_url"] = Path.Combine(data, "female_smile");
            layout["sticker_config"][0]["res_url"] = Path.Combine(data, "heart.png");
            // In thousandths of the width, so 100 × 750 / 1000 = 75 and -50 × 0.75 = -37.5 on the
            // render copy.
            layout["sticker_config"][0]["pos"] = "100.00000,-50.00000";
            string layoutPath = Path.Combine(data, "layout.json");
            File.WriteAllText(layoutPath, layout.ToString());
            string output = Path.Combine(data, "photo.png");

            // Unlike Run, this call leaves the render unfinished, as the stop test shows, so the
            // loop steps up to five frames until the render copy exists.
            Player.Program.Run(RenderRequest("1", layoutPath, output));
            GameObject copy = null;
            for (int i = 0; i < 5 && copy == null; i++) { Engine.Frame(); copy = GameObject.Find("PhotoBoothRender(Clone)"); }
            // The render copy rebuilds the stickers where the layout puts them, with their edit buttons hidden.
            StickerOpreation rebuilt = copy.GetComponentInChildren<StickerOpreation>();
            Assert.Equal(new Vector2(75f, -37.5f), rebuilt.GetComponent<RectTransform>().anchoredPosition);
            // The saved scale of 1.33333 times 750 / 1000 gives back a local scale of 1.
            Assert.Equal(1f, rebuilt.transform.localScale.x, 3);
            Assert.False(rebuilt.CloseImage.enabled);
            // Lets the render finish and the copy be torn down.
            Engine.RunUntilIdle();

            // The host is told the output path and the render type.
            Assert.Contains("native: _unityRenderResult(" + output + ", 1)", Native());
            Assert.Equal(new[] { 1024, 1024 }, PngSize(output));
            Assert.Null(GameObject.Find("PhotoBoothRender(Clone)"));
        }

        [Fact]
        public void RenderEmojiAndPoseIcons_Write200Pngs()
        {
            Open();
            string emoji = Path.Combine(data, "emoji.png"), pose = Path.Combine(data, "pose.png");
            Run(RenderRequest("2", Emoji("female_smile"), emoji));
            Run(RenderRequest("3", Pose("pose_wave"), pose));

            // Icon renders report their own type, 2 or 3, and both come out 200×200.
            Assert.Contains("native: _unityRenderResult(" + emoji + ", 2)", Native());
            Assert.Contains("native: _unityRenderResult(" + pose + ", 3)", Native());
            Assert.Equal(new[] { 200, 200 }, PngSize(emoji));
            Assert.Equal(new[] { 200, 200 }, PngSize(pose));
        }

        [Fact]
        public void RequestWhileRendering_IsDropped_StopCancelsAndReopens()
        {
            Open();
            string first = Path.Combine(data, "first.png"), dropped = Path.Combine(data, "dropped.png"), stopped = Path.Combine(data, "stopped.png"),
                after = Path.Combine(data, "after.png"), pose = Pose("pose_wave");
            // The first render is still running when the second request arrives, so that request
            // is ignored without an answer.
            Player.Program.Run(RenderRequest("3", pose, first));
            Run(RenderRequest("3", pose, dropped));
            Assert.True(File.Exists(first));
            Assert.False(File.Exists(dropped));
            Assert.Single(Native(), l => l.StartsWith("native: _unityRenderResult"));

            Player.Program.Run(RenderRequest("3", pose, stopped));
            // Stopping cancels the render in progress before it writes its file and confirms to
            // the host. A request after that is taken again.
            Run("RenderNeedTexture StopPhotoBoothTextueRender");
            Assert.Contains("native: _unityStopPhotoBoothRenderSucces()", Native());
            Assert.False(File.Exists(stopped));

            Run(RenderRequest("3", pose, after));
            Assert.Contains("native: _unityRenderResult(" + after + ", 3)", Native());
        }

        [Fact]
        public void RendersWithAMissingLayoutOrScenario_AnswerTheHostAndLeaveTheRendererFree()
        {
            Open();
            string bareEmoji = Path.Combine(data, "female_bare"), barePose = Path.Combine(data, "pose_bare");
            // This bundle and the next hold a bare GameObject with no scenario component.
            BundleFile.WriteAssets(bareEmoji, null, new { name = "female_bare", type = "GameObject" });
            BundleFile.WriteAssets(barePose, null, new { name = "pose_bare", type = "GameObject" });
            // Each request is answered, so the next one is taken.
            string[] types = { "1", "2", "3", "3" }, layouts = { Path.Combine(data, "no_layout.json"), bareEmoji, barePose, Pose("pose_wave") };
            for (int i = 0; i < 4; i++) Run(RenderRequest(types[i], layouts[i], Path.Combine(data, i + ".png")));
            // The results come in request order, one per request, each with its own type, so a
            // failed render still answers the host and frees the renderer for the next request.
            Assert.Equal(Enumerable.Range(0, 4).Select(i => "native: _unityRenderResult(" + Path.Combine(data, i + ".png") + ", " + types[i] + ")"),
                Native().Where(l => l.StartsWith("native: _unityRenderResult(")));
        }

        [Fact]
        public void EmojiNamedForTheOtherSex_LoadsTheAvatarsOwn()
        {
            // Overwritten before Open, so the single avatar is male.
            File.WriteAllText(self, "{\"malehead\":\"b_head_a\"}");
            Open();
            Emoji("male_wink");
            // The request names a female bundle that doesn't exist, and the player loads the male
            // bundle beside it instead.
            Change(1, Path.Combine(data, "female_wink"), "wink");
            Assert.True(HasClip(Head(Avatars[0]), "male_wink_head"));
        }

        [Fact]
        public void FailedLoads_AreLeftOutOfTheSavedLayout()
        {
            Open();
            // No bundle exists at this path. The pose bundle below has no PhotoPoseScenario, and
            // nothing.png is never written.
            Change(1, Path.Combine(data, "female_missing"), "missing");
            string noScenario = Path.Combine(data, "pose_empty");
            BundleFile.WriteAssets(noScenario, null, new { name = "pose_empty", type = "GameObject" });
            Change(2, noScenario, "empty");
            Change(3, Path.Combine(data, "nothing.png"), "nothing");
            Change(4, Path.Combine(data, "nothing.png"), "nothing");
            JObject saved = Save();
            // Nothing that failed to load is recorded: both lists are saved as null and the
            // background as an empty string.
            Assert.Equal(JTokenType.Null, saved["charater_config"].Type);
            Assert.Equal(JTokenType.Null, saved["sticker_config"].Type);
            Assert.Equal("", (string)saved["character_bg"]);
        }
    }
}
