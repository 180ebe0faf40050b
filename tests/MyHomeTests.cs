// My Home (the room from the stored layout, host changes, sticker editing by touch, edit mode, reset and
// the avatar, change check and save, photo, video, greetings), through the player's "MyHome" scene stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CrazyMinnow.SALSA;
using Jalnetro.Characters;
using Newtonsoft.Json;
using PhotoBooth;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives the player through text commands and checks the native call log. The room,
    /// the stickers and the avatar are looked up in the live scene on every access, so they always
    /// follow whatever the last command built or rebuilt.
    /// </summary>
    public class MyHomeTests : Host
    {
        /// <summary>
        /// Folder for every file a test hands to the player as a path: the layout images, the
        /// scenario and prop bundles, the greeting audio and the character file.
        /// </summary>
        readonly string data = Path.Combine(Root, "data");

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every one. It writes an
        /// empty character file and points the player at it, fixes the home check setting to "0",
        /// and clears the layout, photo booth, greeting and language settings so they start empty
        /// in each test.
        /// </summary>
        public MyHomeTests()
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "Character.json"), "{}");
            Engine.SetSetting("_unityCheckBOtherHomeNow", "0");
            Engine.SetSetting("_unityGetCharacterJson_0", Path.Combine(data, "Character.json"));
            foreach (string key in new[] { "_getMyHomeJsonData", "_getPhotoBoothOtherJson", "_unityGetFriendGreetJson", "UNITY_SYSTEM_LANGUAGE" })
                Engine.SetSetting(key, null);
        }

        // A w×h PNG of one colour in the data folder; its name is its path's file name.
        string Png(string name, int w, int h)
        {
            // Every pixel gets the same colour, so the tests tell images apart only by width: 3
            // wall, 5 floor, 7 brick, 9 wood, and 4 or 6 for stickers. A new role therefore needs
            // a width no other image uses.
            var tex = new Texture2D(w, h);
            tex.SetPixels32(Enumerable.Repeat(new Color32(200, 100, 50, 255), w * h).ToArray());
            string path = Path.Combine(data, name);
            File.WriteAllBytes(path, tex.EncodeToPNG());
            return path;
        }

        /// <summary>
        /// One sticker_config entry in its stored form, with every value as text. isFlip comes from
        /// bool.ToString(), so it is "True" or "False", the same text the save test expects back.
        /// rotation stays empty.
        /// </summary>
        object Sticker(string name, int size, string pos, string scale, bool flip)
        {
            return new { res = name, res_url = Png(name, size, size), pos, scale, rotation = "", isFlip = flip.ToString() };
        }

        // A stored layout as the host keeps it: wall 3×2, floor 5×2, the stickers given.
        string Layout(params object[] stickers)
        {
            // Each call rewrites wall.png and floor.png in the data folder, and the url fields
            // carry local file paths. create_date and gender are fixed values.
            return JsonConvert.SerializeObject(new
            {
                gender = "", create_date = "1", home_wall = "wall.png", home_wall_url = Png("wall.png", 3, 2),
                home_floor = "floor.png", home_floor_url = Png("floor.png", 5, 2), sticker_config = stickers
            });
        }

        /// <summary>
        /// A null layout leaves nothing stored, which gives the default room. The call returns once
        /// the scene-success line is logged, or after Until's 300 frames if it never is.
        /// </summary>
        void LoadHome(string layout = null)
        {
            Engine.SetSetting("_getMyHomeJsonData", layout);
            Boot();
            Player.Program.Run("Home LoadScene MyHome");
            Until(() => Native().Contains("native: _unityShowCurrentSceneSuccess(MyHome)"));
        }

        // A change is applied at once; a few frames let new stickers start (running until idle would wait on the
        // endless sprite-sheet animation).
        void Change(int type, string path, string name)
        {
            // Type codes as the tests use them: 1 wall, 2 floor, 3 sticker, 4 scenario bundle
            // whose body clip plays on the avatar. resName is the name logged on success and saved
            // as res.
            Send("MyHome NativeChangeHomeWithChangeInfo " + JsonConvert.SerializeObject(new { type = type.ToString(), resPath = path, resName = name }));
        }

        /// <summary>
        /// Found by name on each use, so after a reset or reload it returns the current component,
        /// not a stale one.
        /// </summary>
        static MyHomeComponent Room { get { return GameObject.Find("MyHome").GetComponent<MyHomeComponent>(); } }

        /// <summary>
        /// Children come in hierarchy order, and the tests that index this array expect it to match
        /// the layout's sticker order.
        /// </summary>
        static MyHomeStickerOpreation[] Stickers { get { return Room.stickerParent.GetComponentsInChildren<MyHomeStickerOpreation>(); } }

        /// <summary>
        /// includeInactive is true because edit mode deactivates the avatar and tests still read it
        /// then.
        /// </summary>
        static Character Avatar { get { return Room.characterRoot.GetComponentInChildren<Character>(true); } }

        // The clip an Animation is playing (the one whose time has run), or null.
        static string Playing(Animation anim)
        {
            // Of several states, the first whose time has moved past 0 is returned. A state still
            // at time 0 counts as not playing, and a stopped Animation gives null.
            return anim.isPlaying ? anim.Cast<AnimationState>().FirstOrDefault(s => s.time > 0f)?.name : null;
        }

        // UI world x, y are screen pixels.
        static void Touch(Component c, string phase = null)
        {
            // The first contact is sent with no phase, and lifting is sent as "ended". Each
            // command runs one frame.
            Vector3 p = c.transform.position;
            Send(string.Format("touch {0} {1}{2}", p.x, p.y, phase == null ? "" : " " + phase), 1);
        }

        /// <summary>
        /// The two commands together span two frames.
        /// </summary>
        static void Tap(Component c) { Touch(c); Touch(c, "ended"); }

        static void Drag(Component c, float dx, float dy)
        {
            Vector3 p = c.transform.position;
            // One command from the component's centre to the offset point. Screen y grows upward,
            // so a negative dy moves down.
            Send(string.Format("drag {0} {1} {2} {3}", p.x, p.y, p.x + dx, p.y + dy), 1);
        }

        // Sends without running until idle (which would wait for a clip that plays to its end), then runs frames.
        static void Send(string line, int frames = 3)
        {
            // With frames set to 0, as TapAvatar uses it, only the command itself is processed.
            Player.Program.Run(line);
            Engine.RunFrames(frames);
        }

        // Runs frames until the condition holds (audio loads on a worker), at most 300.
        static void Until(Func<bool> done)
        {
            // The 1 ms sleep gives worker threads time. If the condition never holds, the loop
            // just stops after 300 frames and the caller's asserts report it.
            for (int i = 0; i < 300 && !done(); i++)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        void TapAvatar()
        {
            // The avatar lives in 3D, so its centre is projected through the room camera. UI
            // stickers need no projection because their world positions already are screen pixels.
            Vector3 p = Room.myCamera.WorldToScreenPoint(Avatar.characterCenter.position);
            // Both phases go in without frames between them, and the caller then waits on audio or
            // runs frames itself.
            Send(string.Format("touch {0} {1}", p.x, p.y), 0);
            Send(string.Format("touch {0} {1} ended", p.x, p.y), 0);
        }

        /// <summary>
        /// Substring match, kept in log order. For example, "IsChange" picks every
        /// _unityMyhomeIsChange line.
        /// </summary>
        List<string> Lines(string name) { return Native().Where(l => l.Contains(name)).ToList(); }

        [Fact]
        public void RoomBuildsFromTheStoredLayout()
        {
            LoadHome(Layout(Sticker("star.png", 4, "200.00000,-100.00000", "2.00000", true), Sticker("moon.png", 6, "-100.00000,300.00000", "3.00000", false)));

            // Two assemble-finish lines are expected in this order: one with "MyHome" and one with
            // "Myhome".
            Assert.Equal(new[] { "native: _unityAssembleCharacterFinish(MyHome)", "native: _unityAssembleCharacterFinish(Myhome)" }, Lines("AssembleCharacterFinish"));
            Assert.Contains("native: _unityShowCurrentSceneSuccess(MyHome)", Native());
            Assert.Null(GameObject.Find("LoadingCanvas"));
            Assert.True(Avatar.gameObject.activeInHierarchy);
            // Widths 3 and 5 show that the layout's own wall and floor images were loaded.
            Assert.Equal(3, Room.wallImage.sprite.texture.width);
            Assert.Equal(5, Room.floorImage.sprite.texture.width);
            // The wall spans the full screen width and 62% of the screen height.
            Assert.Equal(new Vector2(Screen.width, Screen.height * 0.62f), Room.wallImage.rectTransform.sizeDelta);
            MyHomeStickerOpreation[] stickers = Stickers;
            Assert.Equal(new[] { 4, 6 }, stickers.Select(s => s.ContenetImage.sprite.texture.width));
            // Positions are per mille of the screen width and height, scales per mille of the 9:16 width.
            Assert.Equal(new Vector2(150f, -133.4f), stickers[0].ItemImage.rectTransform.anchoredPosition);
            // The expected values imply a 750×1334 screen. "200.00000" gives 200 × 750 / 1000 =
            // 150, "-100.00000" gives -100 × 1334 / 1000 = -133.4, and the moon's
            // "-100.00000,300.00000" gives -75 and 400.2.
            Assert.Equal(new Vector2(-75f, 400.2f), stickers[1].ItemImage.rectTransform.anchoredPosition);
            // Scales "2.00000" and "3.00000" give 2 × 750 / 1000 = 1.5 and 3 × 750 / 1000 = 2.25.
            Assert.Equal(new[] { 1.5f, 2.25f }, stickers.Select(s => s.transform.localScale.x));
            // A flip is shown by the content image's x scale: -1 for the flipped star. The
            // sticker's own scale stays positive.
            Assert.Equal(new[] { -1f, 1f }, stickers.Select(s => s.ContenetImage.transform.localScale.x));
        }

        [Fact]
        public void StickerWhoseFileIsMissingLeavesTheOneBeforeItAndThatOneTurns()
        {
            // The second entry points at a file that is never written.
            LoadHome(Layout(Sticker("star.png", 4, "200.00000,-100.00000", "2.00000", true),
                new { res = "gone.png", res_url = Path.Combine(data, "gone.png"), pos = "-100.00000,300.00000", scale = "3.00000", rotation = "", isFlip = "False" }));
            // Single: the sticker with the missing file is dropped, not kept as an empty one.
            MyHomeStickerOpreation sticker = Stickers.Single();
            Assert.Equal(new Vector2(150f, -133.4f), sticker.ItemImage.rectTransform.anchoredPosition);
            Assert.Equal(1.5f, sticker.transform.localScale.x);
            Assert.Equal(-1f, sticker.ContenetImage.transform.localScale.x);

            // The restored sticker is scaled and turned by its handle.
            Run("MyHome OpenOrCloseEditModle 1");
            // The test passes only if neither the handle drag nor the direct SetRotation call
            // throws.
            Drag(sticker.ScaleOrRotionImage, 50f, -50f);
            sticker.SetRotation();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LayoutReadsAndWritesDotsUnderACommaCulture()
        {
            // The German culture writes 1.5 as "1,5". The pos text also uses a comma between x and
            // y, so a culture-dependent parse or format would misread or rewrite it.
            InCulture("de-DE", () =>
            {
                LoadHome(Layout(Sticker("star.png", 4, "200.00000,-100.00000", "2.00000", false)));
                Assert.Equal(new Vector2(150f, -133.4f), Stickers.Single().ItemImage.rectTransform.anchoredPosition);
                // Argument 1 writes myHomeConfig.json to the persistent folder, while 0 only logs
                // whether the room differs from the stored one.
                Run("MyHome NativeSaveMyhomeData 1");
                var saved = JsonConvert.DeserializeObject<MyHome.MyHomeData>(File.ReadAllText(Path.Combine(Persistent, "myHomeConfig.json")));
                // The saved text keeps decimal points and five decimals, identical to what was
                // loaded.
                Assert.Equal(new[] { "200.00000,-100.00000", "2.00000" }, new[] { saved.sticker_config.Single().pos, saved.sticker_config.Single().scale });
            });
        }

        [Fact]
        public void EmptyStoredLayoutGivesTheDefaultRoomUnchanged()
        {
            LoadHome();
            Assert.Contains("native: _unityShowCurrentSceneSuccess(MyHome)", Native());
            Assert.Empty(Stickers);

            // With no stored layout, the untouched default room reports no change.
            Run("MyHome NativeSaveMyhomeData 0");
            Assert.Equal(new[] { "native: _unityMyhomeIsChange(0)" }, Lines("IsChange"));
            Run("MyHome NativeSaveMyhomeData 1");
            var saved = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path.Combine(Persistent, "myHomeConfig.json")));
            // The default image names are written out even though no stored layout named them.
            Assert.Equal("wall_wall_002.jpg", saved["home_wall"]);
            Assert.Equal("floor_floor_001.jpg", saved["home_floor"]);
        }

        [Fact]
        public void HostChangesWallFloorStickersAndPlaysAnAnimation()
        {
            LoadHome();
            string wave = Path.Combine(data, "wave");
            // A bundle holding a Scenario whose one animation names a 3 s body clip and an eye
            // clip, both stored in the same bundle.
            BundleFile.WriteAssets(wave, null,
                new
                {
                    name = "wave", type = "GameObject",
                    components = new object[] { new { type = "Jalnetro.Resources.Scenario", fields = new { animations = new[] { new { bodyClip = new { asset = "wave_body" }, eyeAnimations = new[] { new { asset = "wave_eye" } } } } } } }
                },
                new { name = "wave_body", type = "AnimationClip", fields = new { length = 3f } },
                new { name = "wave_eye", type = "AnimationClip", fields = new { length = 3f } });

            // Distinct widths 7, 9 and 4 prove that each change replaced the right image.
            Change(1, Png("brick.png", 7, 3), "brick.png");
            Change(2, Png("wood.png", 9, 3), "wood.png");
            Change(3, Png("star.png", 4, 4), "star.png");
            Change(4, wave, "wave");

            // Wall and floor changes also log _unityAddStickerSuccess under their names, and the
            // scenario change logs none.
            Assert.Equal(new[] { "native: _unityAddStickerSuccess(brick.png)", "native: _unityAddStickerSuccess(wood.png)", "native: _unityAddStickerSuccess(star.png)" }, Lines("AddSticker"));
            Assert.Equal(7, Room.wallImage.sprite.texture.width);
            Assert.Equal(9, Room.floorImage.sprite.texture.width);
            Assert.Equal(4, Stickers.Single().ContenetImage.sprite.texture.width);
            // Type 4 plays the bundle's body clip on the avatar.
            Assert.Equal("wave_body", Playing(Avatar.GetComponent<Animation>()));
        }

        [Fact]
        public void HostMayAddThreeSpriteSheetsAndTwentyStickers()
        {
            LoadHome();
            // Each file is written once, and every Change passes a different resName.
            string sheet = Png("fire_sp_h2v2c3.png", 4, 4), star = Png("star.png", 4, 4);
            // Of four sheets the fourth is refused with code 1, so three remain.
            for (int i = 0; i < 4; i++) Change(3, sheet, "fire" + i + "_sp_h2v2c3.png");
            Assert.Equal(new[] { "native: _unityCanNotAddAinmSticker(1)" }, Lines("CanNotAdd"));
            Assert.Equal(3, Stickers.Length);
            // A 2×2 sheet shows a quarter of the texture at a time.
            Assert.Equal(new[] { 0.5f, 0.5f }, new[] { Stickers[0].RawImageContentImage.uvRect.width, Stickers[0].RawImageContentImage.uvRect.height });

            // On top of the 3 sheets, 17 of these 18 stickers fit before the total reaches 20. The
            // 18th is refused with code 2.
            for (int i = 0; i < 18; i++) Change(3, star, "star" + i + ".png");
            Assert.Equal(new[] { "native: _unityCanNotAddAinmSticker(1)", "native: _unityCanNotAddAinmSticker(2)" }, Lines("CanNotAdd"));
            Assert.Equal(20, Stickers.Length);
            // Only the 20 stickers actually added log a success line.
            Assert.Equal(20, Lines("AddStickerSuccess").Count);
        }

        [Fact]
        public void StickerIsScaledMovedFlippedAndDeletedByTouch()
        {
            LoadHome();
            // Edit mode comes first so the sticker's handles answer touches.
            Run("MyHome OpenOrCloseEditModle 1");
            Change(3, Png("star.png", 4, 4), "star.png");
            MyHomeStickerOpreation sticker = Stickers.Single();
            // A new sticker starts at scale 2.25, which the save test shows is stored as
            // "3.00000": 3 × 750 / 1000.
            Assert.Equal(2.25f, sticker.transform.localScale.x);

            // The handle on the bottom-right corner scales along the diagonal, to where the finger left it:
            // 2.25 × 50 + 50 = 162.5 px from the centre on each axis.
            Drag(sticker.ScaleOrRotionImage, 50f, -50f);
            // The handle sits 50 px from the centre per unit of scale, so the new scale is 162.5 /
            // 50 = 3.25. Three decimals absorb float error.
            Assert.Equal(3.25f, sticker.transform.localScale.x, 3);
            Drag(sticker.ItemImage, -100f, 150f);
            // The new sticker starts at (0,0), so it ends exactly at the finger's offset.
            Assert.Equal(new Vector2(-100f, 150f), sticker.ItemImage.rectTransform.anchoredPosition);
            Tap(sticker.FlipImage);
            Assert.True(sticker.isFlip);
            // The flip goes on the content image, not on the sticker.
            Assert.Equal(-1f, sticker.ContenetImage.transform.localScale.x);

            Tap(sticker.CloseImage);
            // The close handle deletes the sticker and logs its resName.
            Assert.Equal(new[] { "native: _unityDelStickerName(star.png)" }, Lines("DelSticker"));
            Assert.Empty(Stickers);
            Run("MyHome NativeSaveMyhomeData 1");
            // After the delete, the written layout has an empty sticker list.
            Assert.Contains("\"sticker_config\":[]", File.ReadAllText(Path.Combine(Persistent, "myHomeConfig.json")));
        }

        [Fact]
        public void SpriteSheetStickerFlipsByTouch()
        {
            LoadHome();
            Run("MyHome OpenOrCloseEditModle 1");
            Change(3, Png("fire_sp_h2v2c3.png", 4, 4), "fire_sp_h2v2c3.png");
            MyHomeStickerOpreation sticker = Stickers.Single();
            Tap(sticker.FlipImage);
            Assert.True(sticker.isFlip);
            // A sheet sticker shows its frames on RawImageContentImage, so that image is the one
            // flipped.
            Assert.Equal(-1f, sticker.RawImageContentImage.transform.localScale.x);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StickerStopsWhereItsHandleMeetsTheFloorLine()
        {
            LoadHome();
            Run("MyHome OpenOrCloseEditModle 1");
            Change(3, Png("star.png", 4, 4), "star.png");
            MyHomeStickerOpreation sticker = Stickers.Single();

            // 560 px down goes past where the handle meets the floor line.
            Drag(sticker.ItemImage, 0f, -560f);
            // Moved down with the finger until the handle touched the line, then held there.
            float y = sticker.ItemImage.rectTransform.anchoredPosition.y;
            // The sticker ends between -300 and -150, short of the finger's full -560.
            Assert.InRange(y, -300f, -150f);
            // stickerIsMove is false: the drag was cut off.
            Assert.False(sticker.stickerIsMove);
            float line = GameObject.Find("FloorLine").transform.position.y;
            // The handle test allows 2 px over the line.
            Assert.True(sticker.ScaleOrRotionImage.transform.position.y - 45f <= line + 2f);

            // A further move down does not take it along until the finger first rises.
            Drag(sticker.ItemImage, 0f, -50f);
            // The second drag down leaves y exactly where it was.
            Assert.Equal(y, sticker.ItemImage.rectTransform.anchoredPosition.y);
        }

        [Fact]
        public void EditModeHidesTheAvatarAndLeavingItPlaysTheHomeAnimation()
        {
            LoadHome();
            Run("MyHome OpenOrCloseEditModle 1");
            // Home.instance.mMyEditNow follows the mode.
            Assert.True(Home.instance.mMyEditNow);
            Assert.False(Avatar.gameObject.activeSelf);
            Assert.NotNull(GameObject.Find("Shape"));
            Assert.True(Room.StickerGraphicRaycaster.enabled);

            // Send, so the edit-home clip is still playing when read.
            Send("MyHome OpenOrCloseEditModle 0");
            Assert.False(Home.instance.mMyEditNow);
            Assert.True(Avatar.gameObject.activeSelf);
            Assert.Null(GameObject.Find("Shape"));
            Assert.False(Room.StickerGraphicRaycaster.enabled);
            Animation anim = Avatar.GetComponent<Animation>();
            Assert.Equal("PlayDefalutEditHomeAnim", Playing(anim));
            // Frames for 1.2 s, after which the breathing clip has taken over.
            Engine.RunFrames((int)(1.2f / Engine.DeltaTime));
            Assert.Equal("PlayDefaultBreathAnim", Playing(anim));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ResetRestoresTheStoredOrDefaultRoom(bool stored)
        {
            // Layout() with no stickers gives a stored room whose wall is 3 wide.
            LoadHome(stored ? Layout() : null);
            Change(1, Png("brick.png", 7, 3), "brick.png");
            // The brick wall makes this check log 1.
            Run("MyHome NativeSaveMyhomeData 0");

            Run("MyHome NativeResetMyHome");
            // After the reset the same check logs 0.
            Run("MyHome NativeSaveMyhomeData 0");
            Assert.Equal(new[] { "native: _unityMyhomeIsChange(1)", "native: _unityMyhomeIsChange(0)" }, Lines("IsChange"));
            // Without a stored room the wall may have no sprite. That case counts as width 0, so
            // both cases share one assert.
            Assert.Equal(stored ? 3 : 0, Room.wallImage.sprite != null ? Room.wallImage.sprite.texture.width : 0);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ResetKeepsTheStoredSpriteSheets()
        {
            LoadHome(Layout(Sticker("a_sp_h2v2.png", 4, "0.00000,0.00000", "2.00000", false), Sticker("b_sp_h2v2.png", 4, "0.00000,100.00000", "2.00000", false)));
            // Two resets in a row.
            Send("MyHome NativeResetMyHome");
            Send("MyHome NativeResetMyHome");
            Assert.Equal(2, Stickers.Length);
            // Both stored sheets remain and no refusal is logged, though three is the sheet limit.
            Assert.Empty(Lines("CanNotAdd"));
        }

        [Fact]
        public void AvatarTurnsByDragAndTheHostResetsIt()
        {
            LoadHome();
            // The drag starts on the avatar's projected centre.
            Vector3 p = Room.myCamera.WorldToScreenPoint(Avatar.characterCenter.position);
            Run(string.Format("drag {0} {1} {2} {3}", p.x, p.y, p.x + 100f, p.y));
            // 100 px to the right: -(100 × 0.1 × 360) × 0.008 degrees.
            Assert.Equal(360f - 28.8f, Room.characterRoot.transform.localEulerAngles.y, 2);
            Run("MyHome RestCharacterAngle");
            Assert.Equal(0f, Room.characterRoot.transform.localEulerAngles.y);

            // The position is moved by hand so the reset has something to undo.
            Room.characterRoot.transform.localPosition = new Vector3(0.3f, 0f, -2f);
            Run("MyHome NativeResetCharacter");
            Assert.Equal(Vector3.zero, Room.characterRoot.transform.localPosition);

            // The tag Suit selects the clothing clip.
            Send("MyHome NativePlayDefaultAimWithTag Suit");
            Assert.Equal("PlayDefalutEditClothingAnim", Playing(Avatar.GetComponent<Animation>()));
        }

        [Theory]
        [InlineData("English", "Tap to Record", "No more greetings.")]
        [InlineData("ChineseSimplified", "点击录音", "没有更多招呼啦~")]
        public void LabelsFollowTheSystemLanguage(string language, string record, string noMore)
        {
            // The language is set before boot, and the labels are read as the scene loads.
            Engine.SetSetting("UNITY_SYSTEM_LANGUAGE", language);
            LoadHome();
            Assert.Equal(record, GameObject.Find("RecordText").GetComponent<Text>().text);
            Assert.Equal(noMore, GameObject.Find("NoMoreGreetingText").GetComponent<Text>().text);
        }

        [Fact]
        public void SaveReportsChangesAndWritesTheLayoutThatReloadsUnchanged()
        {
            LoadHome(Layout(Sticker("star.png", 4, "200.00000,-100.00000", "2.00000", true)));
            // Right after loading the stored layout, the check logs 0.
            Run("MyHome NativeSaveMyhomeData 0");
            Change(3, Png("moon.png", 6, 6), "moon.png");
            // Adding the moon makes the check log 1.
            Run("MyHome NativeSaveMyhomeData 0");
            Assert.Equal(new[] { "native: _unityMyhomeIsChange(0)", "native: _unityMyhomeIsChange(1)" }, Lines("IsChange"));

            Run("MyHome NativeSaveMyhomeData 1");
            string path = Path.Combine(Persistent, "myHomeConfig.json");
            // Writing logs the path of the saved file.
            Assert.Equal(new[] { "native: _unitySenderMyhomeJsonConfig(" + path + ")" }, Lines("JsonConfig"));
            var saved = JsonConvert.DeserializeObject<MyHome.MyHomeData>(File.ReadAllText(path));
            Assert.Equal("wall.png", saved.home_wall);
            Assert.Equal(new[] { "star.png", "moon.png" }, saved.sticker_config.Select(s => s.res));
            // The added moon sits at the centre, "0.00000,0.00000", with scale "3.00000".
            Assert.Equal(new[] { "200.00000,-100.00000", "0.00000,0.00000" }, saved.sticker_config.Select(s => s.pos));
            Assert.Equal(new[] { "2.00000", "3.00000" }, saved.sticker_config.Select(s => s.scale));
            Assert.Equal(new[] { "True", "False" }, saved.sticker_config.Select(s => s.isFlip));

            // The host hands the saved layout back with the files' places: the room built again from it is unchanged.
            ClearNative();
            // The urls are filled in from the data folder, giving each saved name a local file to
            // load.
            saved.home_wall_url = Path.Combine(data, "wall.png");
            saved.home_floor_url = Path.Combine(data, "floor.png");
            foreach (MyHome.StickerData sticker in saved.sticker_config) sticker.res_url = Path.Combine(data, sticker.res);
            Engine.SetSetting("_getMyHomeJsonData", JsonConvert.SerializeObject(saved));
            // StartMyHome ResetMyhome rebuilds the room from the new setting without loading the
            // scene again.
            Run("StartMyHome ResetMyhome");
            Assert.Equal(2, Stickers.Length);
            Run("MyHome NativeSaveMyhomeData 0");
            // The rebuilt room compares equal to what was saved.
            Assert.Equal(new[] { "native: _unityMyhomeIsChange(0)" }, Lines("IsChange"));
        }

        // A stored layout of an older form, without a key the current one writes, counts as changed.
        [Theory]
        [InlineData("home_floor")]
        [InlineData("rotation")]
        [InlineData("sticker_config")]
        public void StoredLayoutWithoutAKeyCountsAsChanged(string key)
        {
            // One sticker, so the rotation key exists inside its entry.
            var layout = Newtonsoft.Json.Linq.JObject.Parse(Layout(Sticker("star.png", 4, "0.00000,0.00000", "2.00000", false)));
            // The descendants are copied into a list before removal, because changing a JObject
            // while enumerating it throws. Remove on an object without the key does nothing, so
            // the key goes wherever it occurs.
            foreach (var o in layout.DescendantsAndSelf().OfType<Newtonsoft.Json.Linq.JObject>().ToList()) o.Remove(key);
            LoadHome(layout.ToString());
            Run("MyHome NativeSaveMyhomeData 0");
            Assert.Equal(new[] { "native: _unityMyhomeIsChange(1)" }, Lines("IsChange"));
        }

        [Fact]
        public void PhotoIsWrittenWithATransparentOrRoomBackground()
        {
            LoadHome();
            string photo = Path.Combine(Persistent, "photo.png");
            // 0 asks for a transparent background.
            Run("MyHome NativeChangeGetPhotoBg 0");
            Run("MyHome NativeGetPhotoTexture " + photo);
            Assert.Equal(new[] { "native: _unityMyHomePhotoSaveDone(" + photo + ")" }, Lines("PhotoSaveDone"));
            var tex = new Texture2D(2, 2);
            Assert.True(tex.LoadImage(File.ReadAllBytes(photo)));
            // The photo has the screen's size.
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { tex.width, tex.height });
            // The first pixel is white with alpha 0, i.e. transparent.
            Assert.Equal(new Color32(255, 255, 255, 0), tex.GetPixels32()[0]);
            Assert.Null(GameObject.Find("HomeBgPlan"));

            // The room background: the UI camera's render goes on the plane behind the avatar.
            Run("MyHome NativeChangeGetPhotoBg 1");
            GameObject plan = GameObject.Find("HomeBgPlan");
            // The plane shows the UI camera's own render texture object.
            Assert.Same(Room.uiCamera.targetTexture, plan.GetComponent<Renderer>().sharedMaterial.mainTexture);
            Run("MyHome NativeGetPhotoTexture " + photo);
            Assert.Equal(2, Lines("PhotoSaveDone").Count);
            // After the photo, the camera no longer renders to a texture.
            Assert.Null(Room.uiCamera.targetTexture);
        }

        [Fact]
        public void PhotoAndBackgroundCapturesFreeTheirRenderTextures()
        {
            LoadHome();
            Run("MyHome NativeChangeGetPhotoBg 1");
            // Render texture from the first background capture.
            RenderTexture background = Room.uiCamera.targetTexture;
            Run("MyHome NativeChangeGetPhotoBg 1");
            // Unity's == returns true for a destroyed object, which Assert.Null would not catch.
            // The second capture therefore destroyed the first's texture.
            Assert.True(background == null);
            Run("MyHome NativeGetPhotoTexture " + Path.Combine(Persistent, "photo.png"));
            // No render texture is left active after the photo.
            Assert.True(RenderTexture.active == null);
        }

        [Fact]
        public void VideoIsRecordedAndReportedUnlessTheHostSaysReplay()
        {
            LoadHome();
            Run("MyHome startRecordVideo");
            // The watermark is shown while recording.
            Assert.NotNull(GameObject.Find("PhotoWaterMark"));
            Engine.RunFrames(20);
            Run("MyHome stopRecordVideo");
            string line = Lines("RecordDoneCallback").Single();
            // The path is the text between the first '(' and the closing ')'.
            string path = line.Substring(line.IndexOf('(') + 1).TrimEnd(')');
            // The file's first four bytes must match the expected tag.
            Assert.Equal("NCRD", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(path), 0, 4));
            Assert.Null(GameObject.Find("PhotoWaterMark"));

            Run("MyHome startRecordVideo");
            // Stopping with 1 logs no second record callback.
            Run("MyHome stopRecordVideo 1");
            Assert.Single(Lines("RecordDoneCallback"));
            // By now the log holds two _reloadData lines.
            Assert.Equal(2, Lines("_reloadData").Count);
            // Leaving the record home clears the background plane and the camera target.
            Run("MyHome NativeExitRecordHome");
            Assert.Null(GameObject.Find("HomeBgPlan"));
            Assert.Null(Room.uiCamera.targetTexture);
        }

        // A greeting of the male avatar: its scenario bundle "<name>_male" (body and eye clips of `seconds`), its WAV
        // and, when asked, its prop bundle "<name>_prop" with an Animation.
        object Greeting(string id, string name, float seconds, bool prop)
        {
            // All greeting files share this folder.
            string dir = Path.Combine(data, "greet");
            Directory.CreateDirectory(dir);
            // Scenario bundle with body and eye clips of the given length.
            BundleFile.WriteAssets(Path.Combine(dir, name + "_male"), null,
                new
                {
                    name = name + "_male", type = "GameObject",
                    components = new object[] { new { type = "Jalnetro.Resources.Scenario", fields = new { animations = new[] { new { bodyClip = new { asset = name + "_body" }, eyeAnimations = new[] { new { asset = name + "_eye" } } } } } } }
                },
                new { name = name + "_body", type = "AnimationClip", fields = new { length = seconds } },
                new { name = name + "_eye", type = "AnimationClip", fields = new { length = seconds } });
            // The prop bundle holds one object whose Animation plays "spin", a clip of 1 s.
            if (prop)
                BundleFile.WriteAssets(Path.Combine(dir, name + "_prop"), null,
                    new { name = name + "_prop", type = "GameObject", components = new object[] { new { type = "Animation", fields = new { clip = new { asset = "spin" } } } } },
                    new { name = "spin", type = "AnimationClip", fields = new { length = 1f } });
            // 8000 samples of a sine at amplitude 0.5, written mono at 8000 Hz: one second of
            // sound.
            var samples = Enumerable.Range(0, 8000).Select(i => (float)Math.Sin(i * 0.3) * 0.5f).ToArray();
            File.WriteAllBytes(Path.Combine(dir, name + ".wav"), BundleFile.Wav(samples, 1, 8000));
            // An entry as friendGreetItemLst carries it: id and the paths of the scenario bundle
            // and the audio.
            return new { id, animPath = Path.Combine(dir, name + "_male"), audioPath = Path.Combine(dir, name + ".wav") };
        }

        [Fact]
        public void TapOnTheAvatarPlaysTheNextGreetingWithPropAndLipSync()
        {
            // Two 4 s greetings; only the first has a prop.
            Engine.SetSetting("_unityGetFriendGreetJson", JsonConvert.SerializeObject(new
            {
                friendGreetItemLst = new[] { Greeting("1", "hello", 4f, true), Greeting("2", "bye", 4f, false) }
            }));
            LoadHome();
            Animation anim = Avatar.GetComponent<Animation>();
            Salsa3D salsa = Avatar.GetComponent<Salsa3D>();

            // The first tap plays the first item in the list.
            TapAvatar();
            Until(() => salsa.audioSrc.isPlaying);
            Engine.RunFrames(2);
            Assert.Equal("hello_body", Playing(anim));
            // The clip holds the WAV's 8000 samples.
            Assert.Equal(8000, salsa.audioSrc.clip.samples);
            // A Salsa3D average above 0 shows that lip sync is reading the sound.
            Assert.True(salsa.average > 0f);
            GameObject prop = GameObject.Find("hello_prop(Clone)");
            // The prop is a clone parented to the character root.
            Assert.Same(Room.characterRoot.transform, prop.transform.parent);
            Assert.True(prop.GetComponent<Animation>().isPlaying);

            // The body clip's end finishes the greeting: audio off, prop gone, breathing again.
            Engine.RunFrames((int)(4.5f / Engine.DeltaTime));
            Assert.False(salsa.audioSrc.isPlaying);
            Assert.Null(GameObject.Find("hello_prop(Clone)"));
            Assert.Equal("PlayDefaultBreathAnim", Playing(anim));

            // The second tap moves on to the second item.
            TapAvatar();
            Until(() => salsa.audioSrc.isPlaying);
            Engine.RunFrames(2);
            Assert.Equal("bye_body", Playing(anim));

            Send("MyHome NativeSendGreetFinish");
            // Finishing greetings plays the received-message clip.
            Assert.Equal("PlayDefalutRecMsgAnim", Playing(anim));
        }

        [Fact]
        public void GreetingWhosePropBundleLacksThePropDoesNotSkipTheNext()
        {
            // Neither greeting asks for a prop, so the only hello_prop bundle is the one written
            // below, holding just "other".
            Engine.SetSetting("_unityGetFriendGreetJson", JsonConvert.SerializeObject(new
            {
                friendGreetItemLst = new[] { Greeting("1", "hello", 1f, false), Greeting("2", "bye", 1f, false) }
            }));
            // The first greeting's prop bundle holds no prop: it plays without one, and the next tap plays the second.
            BundleFile.WriteAssets(Path.Combine(data, "greet", "hello_prop"), null, new { name = "other", type = "GameObject" });
            LoadHome();
            Salsa3D salsa = Avatar.GetComponent<Salsa3D>();

            TapAvatar();
            Until(() => salsa.audioSrc.isPlaying);
            // 1.5 s lets the 1 s first greeting end.
            Engine.RunFrames((int)(1.5f / Engine.DeltaTime));
            TapAvatar();
            Until(() => salsa.audioSrc.isPlaying);
            Engine.RunFrames(2);
            Assert.Equal("bye_body", Playing(Avatar.GetComponent<Animation>()));
        }

        [Fact]
        public void TapWithoutGreetingsPlaysTheNoGreetingAnimation()
        {
            LoadHome();
            // No greeting list is set, so the tap has nothing to play.
            TapAvatar();
            Engine.RunFrames(6);
            Assert.Equal("PlayDefaultNoGreetingAnim", Playing(Avatar.GetComponent<Animation>()));
        }
    }
}
