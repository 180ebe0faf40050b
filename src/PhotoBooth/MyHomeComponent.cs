/*
 * Builds and edits a room scene: a wall and a floor image sized to the screen, movable stickers
 * made from image files, and an avatar assembled from a JSON path. A native host drives it through
 * the public Native*, Select*, record and edit-mode methods, mostly with string codes such as "0"
 * and "1". Sticker positions and scales are converted between stored per-mille values and pixels
 * with PosBase and ScaleBase, which InitStickerBase fills from the screen height. Every placed
 * item is recorded in MyHomeEntityManager; saving and change detection serialise that manager's
 * data and compare it with the JSON the native side holds. Photos and videos are produced by
 * rendering uiCamera into a texture shown on homeBgPlan behind the avatar and then rendering
 * myCamera. Awake must find a CharacterControl on characterRoot, and InitStickerBase must run
 * before stickers are positioned or saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Jalnetro.Characters;
using Jalnetro.Resources;
using FriendGreet;
using LitJson;
using MyHome;
using QFrame;
using UnityEngine;
using UnityEngine.UI;

namespace PhotoBooth
{
    /// <summary>
    /// Awake runs Init, which throws when characterRoot has no CharacterControl, so the component
    /// can't start without one. Start then sizes the room, and the native host calls the public
    /// methods afterwards.
    /// </summary>
    public class MyHomeComponent : MonoBehaviour
    {
        /// <summary>背景墙</summary>
        public Image wallImage;

        /// <summary>地板</summary>
        public Image floorImage;

        /// <summary>
        /// Parent of the self character; its CharacterControl takes the rotate and scale offsets,
        /// and its rotation is zeroed whenever edit mode changes or recording ends.
        /// </summary>
        public GameObject characterRoot;
        private CharacterControl _characterCtr;

        /// <summary>
        /// Prefab for plain stickers; the second prefab is used when the sticker name contains
        /// "_sp_", which CreateStickerOpreation reads as an animated frame grid.
        /// </summary>
        public GameObject stickerEditPrefab;
        public GameObject sp_sitckerEditPrefab;

        /// <summary>
        /// Canvas that parents every sticker instance; its worldCamera fills uiCamera when none is
        /// assigned, and clearAllSticter searches its children.
        /// </summary>
        public GameObject stickerParent;
        public Camera uiCamera;

        /// <summary>
        /// myCamera renders the final photo; homeBgPlan is a plane whose material shows either the
        /// room render from uiCamera or PhotoBghTexture.
        /// </summary>
        public Camera myCamera;
        public RawImage bgRenderImg;
        public GameObject homeBgPlan;
        /// <summary>
        /// The RenderTexture last made by GetHomeBgImageView; it is destroyed before a new one
        /// replaces it, so only one is alive at a time.
        /// </summary>
        private RenderTexture homeBgTexture;

        /// <summary>
        /// Last slider positions. ChangeCharacterRotate and ChangeCharacterScale pass old minus new
        /// to CharacterControl, so these must track the slider exactly for the offsets to add up.
        /// </summary>
        [SerializeField] private float _curSlidreRoateValue;
        [SerializeField] private float _curSlidreScaleValue;

        private Character _selfCharacter;
        private Character _otherCharacter;

        /// <summary>
        /// Values restored by ResetCharacter. SetDefaultScaleValue changes the scale default to 0.3
        /// for two characters and 0.2 for one.
        /// </summary>
        private float _defaultRotateValue = 0.5f;
        private float _defaultScaleValue = 0.2f;

        public AnimationClip leftPoseClip;
        public AnimationClip rightPoseClip;
        /// <summary>
        /// The one sticker whose edit frame is shown. SelectSticker replaces it, DeleteStickerGo
        /// clears it, and AssetmbleHome compares it before and after SelectDecoration to learn
        /// whether a sticker was created.
        /// </summary>
        private MyHomeStickerOpreation _curSelectSticker;
        /// <summary>
        /// Last string given to OpenOrCloseEditModle; "0" means edit mode is off.
        /// </summary>
        private string mStrEditModeNow = "0";
        /// <summary>
        /// Called by PlayDefalutAnim only when the call comes from character assembly ("0"), not
        /// from a native tag request.
        /// </summary>
        private Action _handleInitComplete;
        private List<Character> _loadingCharacterLst;
        private int _loadCharacterCount;

        private Action _handleLoadComplete;
        private List<string> _loadingPhotoAssetLst;
        private int _loadPhotoAssetCount;

        /// <summary>
        /// Counts stickers added with a non-empty name; SelectDecoration refuses new stickers once
        /// it reaches MyHomeDefine.stickerLimit.
        /// </summary>
        private int _stickerCount;
        /// <summary>
        /// Eye-shape clips gathered by SetCharacerDefaultEyeAnimClip, one array per sex.
        /// </summary>
        private AnimationClip[] _defaultMaleEyeClip;
        private AnimationClip[] _defaultFemaleEyeClip;


        public AnimationClip _famaleDefaultAnimation;
        public AnimationClip _maleDefaultAnimation;

        /// <summary>
        /// Shown instead of the self character while edit mode is on.
        /// </summary>
        public GameObject _ShapeGameObject;
        /// <summary>
        /// downPos and upPos hold the press and release points that Update compares to tell a tap
        /// from a drag.
        /// </summary>
        bool isRecordering;
        bool isEnableRot;
        Vector2 downPos;
        Vector2 upPos;
        /// <summary>
        /// Lets stickers take UI clicks; off from Start until SelectDecoration runs or edit mode is
        /// turned on.
        /// </summary>
        public GraphicRaycaster StickerGraphicRaycaster;
        /// <summary>
        /// Texture shown on homeBgPlan when NativeChangeGetPhotoBg receives "0".
        /// </summary>
        public Texture PhotoBghTexture;
        public MyHomeRePlayCam _myHomeRePlayCam;
        public MicroPhoneManager microPhoneManager;
        string  PhotoBgType ;
        #region greeting
        
        private List<FriendGreetItem> _friendGreetItemLst;
        
        private int _curGreetIndex;

        private int _greetCount;

        private Dictionary<string, bool> _checkGreetDic;

        /// <summary>
        /// Greeting player: it gets the self character after assembly, a tap on the avatar's hips
        /// starts its next greeting, and StopHomeGreeting ends its effect and audio.
        /// </summary>
        public PlayMyHomeGreetinig _playMyHomeGreetinig;
        
        /// <summary>
        /// Watermark shown only while a photo is captured or a video is recorded; Start moves it
        /// under homeBgPlan's parent.
        /// </summary>
        public GameObject photoWaterMarkObj;
        /// <summary>
        /// Must be set by NativeChangeGetPhotoBg before GetMyHomeCharacterPhoto runs, since that
        /// method calls Equals on it and it starts as null.
        /// </summary>
        private string GetPhotoType = null;//截图的时候是背景还是视频截图
        #endregion

        /// <summary>
        /// Animated stickers alive now. CreateStickerOpreation refuses another once the count is
        /// above 2, so at most three exist; DeleteStickerGo lowers it for stickerType "1".
        /// </summary>
        private int _sp_StickerCount;
        
        /// <summary>
        /// wallImage_H and floorImage_H are the pixel heights set by setWallAndFloorSize; ScaleBase
        /// and PosBase convert stored per-mille sticker values to pixels and back.
        /// </summary>
        float wallImage_H;
        float floorImage_H;
        float ScaleBase;
        float PosBase;
        /// <summary>
        /// Runs Init before Start so uiCamera, characterRoot and _characterCtr are set before
        /// anything else touches them.
        /// </summary>
        void Awake()
        {
            Init();
        }
        /// <summary>
        /// Splits the screen height 62% to wall and 38% to floor at full screen width. For a 2000
        /// px screen the wall is 1240 px at +380 and the floor 760 px at -620, so the two meet at
        /// -240. On iPhone X and XR the wall is also stretched 1.25 times in width.
        /// </summary>
        public void setWallAndFloorSize()
        {
            wallImage_H = Screen.height*0.62f;
            floorImage_H = Screen.height*0.38f;
            wallImage.rectTransform.sizeDelta = new Vector2(Screen.width,wallImage_H);
            floorImage.rectTransform.sizeDelta = new Vector2(Screen.width,floorImage_H);
            wallImage.rectTransform.anchoredPosition = new Vector2(0,(Screen.height-wallImage_H)/2);
            floorImage.rectTransform.anchoredPosition = new Vector2(0,-(Screen.height - floorImage_H)/2);
            // Only the wall's transform scale changes here; the floor keeps the plain screen
            // width.
            if (Help.IsIPhoneX()||Help.IsIPhoneXR())
            {
                wallImage.transform.localScale = new Vector3(1.25f,1,1);
            }

        }
        /// <summary>
        /// Sticker clicks stay off until a sticker is added or edit mode opens. homeBgPlan's x
        /// scale is set to the aspect ratio, e.g. 1080 / 1920 = 0.5625, so the room render isn't
        /// stretched.
        /// </summary>
        void Start()
        {
            StickerGraphicRaycaster.enabled =false;
            InitStickerBase();
            setWallAndFloorSize();
            isRecordering = false;
            isEnableRot = false;
            PhotoBgType = "1";
            var scale = homeBgPlan.transform.localScale;
            
            Debug.LogError("我就是77777777777777Screen.width*1.0f/Screen.height=="+Screen.width*1.0f/Screen.height);
            homeBgPlan.transform.localScale = new Vector3(Screen.width*1.0f / Screen.height, scale.y, scale.z);

            photoWaterMarkObj.transform.parent = homeBgPlan.transform.parent;
        }
        /// <summary>
        /// Screen.height is an int, so ScaleBase = height * 9 / 16 is rounded down before it
        /// becomes a float; 1920 gives 1080 and 2208 gives 1242. PosBase is the full height.
        /// </summary>
        void InitStickerBase()
        {
            PosBase = Screen.height;
            ScaleBase = (Screen.height*9/16);
           
            Debug.LogError("999999999999ScaleBaseScaleBaseScaleBase==="+ScaleBase);
            Debug.LogError("999999999999PosBasePosBasePosBasePosBase==="+PosBase);
        }

        /// <summary>
        /// Clear resets any earlier state first. uiCamera and characterRoot are filled from the
        /// sticker canvas and a "CharacterRoot" child only when the inspector left them empty.
        /// </summary>
        private void Init()
        {
            Clear();

            if (null == uiCamera)
            {
                uiCamera = stickerParent.GetComponent<Canvas>().worldCamera;
            }
            
            if (null == characterRoot)
            {
                characterRoot = transform.Find("CharacterRoot").gameObject;
            }
            
            _characterCtr = characterRoot.GetComponent<CharacterControl>();
            // Every rotate, scale and reset call goes through this control, so missing it stops
            // the component here instead of failing later.
            if (null == _characterCtr)
            {
                throw new Exception("丢失角色控制脚本");
            }
            
            // Copies the defaults at Awake, before InitCharacters can change the scale default; a
            // two-character scale takes effect only after ResetCharacter.
            _curSlidreRoateValue = _defaultRotateValue;
            _curSlidreScaleValue = _defaultScaleValue;
        }

        /// <summary>
        /// Two characters get a larger default scale (0.3) than one (0.2).
        /// </summary>
        private void SetDefaultScaleValue(bool isDouble)
        {
            _defaultScaleValue = isDouble ? 0.3f : 0.2f;
        }

        /// <summary>
        /// Empties the room: the wall and floor sprites, every sticker object under stickerParent,
        /// the manager's sticker entity list (set to null, not just cleared) and both sticker
        /// counters, so stickers can be counted again from zero.
        /// </summary>
        private void clearAllSticter()
        {
            MyHomeStickerOpreation[] stickerLst = stickerParent.transform.GetComponentsInChildren<MyHomeStickerOpreation>();
			wallImage.sprite = null;
            floorImage.sprite = null;
			foreach (MyHomeStickerOpreation sticker in stickerLst)
            {
                Destroy(sticker.gameObject);
            }
            
            Singleton<MyHome.MyHomeEntityManager>.Instance._stickEntityLst?.Clear();
            Singleton<MyHome.MyHomeEntityManager>.Instance._stickEntityLst = null;
            _stickerCount = 0;
            _sp_StickerCount = 0;
        }

        /// <summary>
        /// Rebuilds the room from JSON: wall, then floor, then screen sizes and conversion bases,
        /// then stickers, because sticker positions need PosBase and ScaleBase. An unparsable
        /// string logs and returns before anything changes. Stickers are created through
        /// SelectDecoration, so the sticker limit and native notifications apply to each one.
        /// </summary>
        public void AssetmbleHome(string homeData)
        {
            Debug.Log("homeData11111111 ===" + homeData);
            MyHomeData myHomeData = Json.ToObject<MyHomeData>(homeData);
            if (myHomeData == null)
            {
                Debug.LogErrorFormat("myHomeData json is error");
                return;
            }
            SelectWallGround(myHomeData.home_wall_url, myHomeData.home_wall);//设置墙体
            SelectFloorGround(myHomeData.home_floor_url, myHomeData.home_floor);//设置地板
            
            setWallAndFloorSize();//在设置背景大小
            InitStickerBase();
            //叠加道具
            if (myHomeData.sticker_config != null)
            {
                foreach (var stickData in myHomeData.sticker_config)
                {
                    if (stickData != null)
                    {
                        MyHomeStickerOpreation lastSticker = _curSelectSticker;
                        SelectDecoration(stickData.res_url, stickData.res);
                        // pos holds "x,y" in thousandths. On a 1080 x 1920 screen, "500,250" gives
                        // x = 500 * 1080 / 1000 = 540 and y = 250 * 1920 / 1000 = 480. The values
                        // are parsed with the invariant culture, so the decimal separator is
                        // always '.'.
                        string[] posStr = stickData.pos.Split(',');//拿到新的坐标信息
                        float posX = float.Parse(posStr[0], CultureInfo.InvariantCulture) * Screen.width/1000;//适配
                        float posY = float.Parse(posStr[1], CultureInfo.InvariantCulture) * PosBase / 1000;
                        Debug.LogError("posY66666666=="+posY);
                        Debug.LogError("float.Parse(stickData.scale)=="+float.Parse(stickData.scale));
                        // Scale is in thousandths of ScaleBase: "500" with ScaleBase 1080 gives
                        // 540. bool.Parse throws when isFlip isn't "true" or "false" in any letter
                        // case.
                        float scale = float.Parse(stickData.scale, CultureInfo.InvariantCulture) * ScaleBase/1000;
                        Debug.LogError("scalescalescale=="+scale);
                        bool isFlip = bool.Parse(stickData.isFlip);
                        // The status is applied to the sticker SelectDecoration just created and
                        // selected; when it created none, the selection is unchanged and skipped.
                        if (_curSelectSticker != null && _curSelectSticker != lastSticker)
                        {
                            Debug.LogError("InitStickerStatus11111==="+new Vector2(posX, posY));
                            // Rotation is always loaded as 0; only position, scale and flip come
                            // from the data.
                            _curSelectSticker.InitStickerStatus(new Vector2(posX, posY), 0, scale,isFlip);
                        }
                        
                    }
                }
                // The last sticker created stays selected, so its edit frame is hidden to leave
                // the room in view mode.
                if (null != _curSelectSticker)
                {
                    _curSelectSticker.HideEditImages(false,false);
                }
            }
        }

        //初始化角色
        public void InitCharacters(string otherJsonPath = null, Action handleInitComplete = null)
        {
            Debug.LogError("myhome1111111111==");
            // Only whether otherJsonPath is empty matters here: it chooses the default scale and
            // the root depth. The character loaded is chosen by the native home check below.
            _handleInitComplete = handleInitComplete;
            bool isDouble = !string.IsNullOrEmpty(otherJsonPath);
            
			SetDefaultScaleValue(isDouble);
            _characterCtr.SetRootDefaultDeep(isDouble);
            
            string jsonPath=string.Empty;
            
            bool isMyHome = false;
            // "0" from the native side means the user's own home and loads character type "0".
            // Otherwise type "1" is loaded and the tag makes PlayDefalutAnim play the edit-home
            // animation.
            String otherHomeNow = HomeNative._unityCheckBOtherHomeNow();
            isMyHome = "0".Equals(otherHomeNow);
            if (isMyHome)
            {
                jsonPath = Help.GetCharacterJsonWithType("0");
            }
            else
            {
                jsonPath = Help.GetCharacterJsonWithType("1");
                Home.instance.myhomePlayAnimTag = "MyhomeEdit";
            }
            Debug.Log("devtest -- bMyHome == " + isMyHome + " jsonPath == " + jsonPath);
            Debug.LogError("myhome3333333==" + jsonPath);
            // A single character is loaded here.
            _loadCharacterCount = 1;

            // The callback puts the character under characterRoot with zero local position and
            // rotation and unit scale, turns on dynamic bones, makes sure a QAnimation is present,
            // and passes it to the greeting player before the completion step.
            StartCoroutine(StartAssetmbleCharacter(jsonPath, (Character chara) =>
            {
                _selfCharacter = chara;
                _selfCharacter.transform.SetParent(characterRoot.transform);
                _selfCharacter.transform.localPosition = Vector3.zero;
                _selfCharacter.transform.localEulerAngles = Vector3.zero;
                _selfCharacter.transform.localScale = Vector3.one;
                
                _selfCharacter.SetDynamicBoneEnable(true);
                _selfCharacter.animationPlayer.gameObject.GetOrAddComponent<QAnimation>();
                
                _playMyHomeGreetinig.SetFriendCharacter(_selfCharacter);
                HandleAssembleComplete(chara);
            }));
            
            
        }

        /// <summary>
        /// Waits to the end of the frame before asking CharacterManager to assemble. An empty path
        /// logs and stops, so the callback, the native finish notice and _handleInitComplete never
        /// run.
        /// </summary>
        private IEnumerator<YieldInstruction> StartAssetmbleCharacter(string jsonPath,
            Action<Character> handleAssembleCharacter)
        {
            yield return new WaitForEndOfFrame();
            if (string.IsNullOrEmpty(jsonPath))
            {
                Log.Error("PhotoBoothComponent::StartAssetmbleCharacter jsonPath is empty");
                yield break;
            }
            Debug.LogError("jsonPath=="+jsonPath);
            MonoSingleton<CharacterManager>.instance.AssembleCharacter(jsonPath, CharacterType.Salsa,
                handleAssembleCharacter);
        }

        /// <summary>
        /// Copies the clip of every state in the child EyeShapeUpdater's animation into the array
        /// for the given sex; other sex values store nothing. A null character returns early, but
        /// the character must have an EyeShapeUpdater child.
        /// </summary>
        private void SetCharacerDefaultEyeAnimClip(Character character, Sex sex)
        {
            if (null == character)
            {
                return;
            }

            Animation anim = character.GetComponentInChildren<EyeShapeUpdater>().eyeShapeAnimation;
            var animLst = new List<AnimationClip>();
            if (sex == Sex.male)
            {
                foreach (AnimationState state in anim)
                {
                    Debug.LogWarning("male state => " + state.name);
                    animLst.Add(state.clip);
                }

                _defaultMaleEyeClip = animLst.ToArray();
            }
            else if (sex == Sex.female)
            {
                foreach (AnimationState state in anim)
                {
                    Debug.LogWarning("female state => " + state.name);
                    animLst.Add(state.clip);
                }

                _defaultFemaleEyeClip = animLst.ToArray();
            }
        }
        /// <summary>
        /// Tells the native side assembly finished, then plays the default animation as the "0"
        /// sender so _handleInitComplete fires.
        /// </summary>
        private void HandleAssembleComplete(Character chara)
        {
            HomeNative._unityAssembleCharacterFinish("MyHome");
            PlayDefalutAnim("0");
        }

        /// <summary>
        /// isNativeSender "0" means the call came from assembly and runs the init callback; "1"
        /// means a native tag request and skips it. The tag picks a clothing, face or home-edit
        /// animation, each followed by stopping greetings and starting the breathing loop. Any
        /// other tag plays nothing.
        /// </summary>
        private void PlayDefalutAnim(string isNativeSender)
        {
            Debug.Log("Home.instance.myhomePlayAnimTag111111=="+ Home.instance.myhomePlayAnimTag);
			_playMyHomeGreetinig.CloseMouthIsOpen();
            Debug.Log("Home.instance.myhomePlayAnimTag22222=="+ Home.instance.myhomePlayAnimTag);
            if (null != _handleInitComplete&&isNativeSender.Equals("0"))
            {
                Debug.Log("Home.instance.myhomePlayAnimTag33333=="+ Home.instance.myhomePlayAnimTag);
                _handleInitComplete();
            }
            Debug.Log("Home.instance.myhomePlayAnimTag4444444=="+ Home.instance.myhomePlayAnimTag);
            // Each of these branches needs _selfCharacter to be set, so a matching tag must not
            // arrive before assembly completes.
            if (Home.instance.myhomePlayAnimTag.Equals("Suit"))
            {
                _selfCharacter.animationPlayer.PlayDefalutEditClothingAnim((String clipName)=>{
                    Debug.Log("Home.instance.myhomePlayAnimTag666666=="+ Home.instance.myhomePlayAnimTag);
                    StopHomeGreeting();
                    _selfCharacter.animationPlayer.StartCoroutine(_selfCharacter.animationPlayer.PlayDefalutWithClipName ("PlayDefaultBreathAnim"));
                            }) ;          
                   
            }
            else if (Home.instance.myhomePlayAnimTag.Equals("Feature"))
            {
                _selfCharacter.animationPlayer.PlayDefaultEditFaceAnim((string clipName) =>
                {
                    StopHomeGreeting();
                    _selfCharacter.animationPlayer.StartCoroutine(
                        _selfCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));
                });
            }
            else if (Home.instance.myhomePlayAnimTag.Equals("MyhomeEdit"))
            {
                _selfCharacter.animationPlayer.PlayDefalutEditHomeAnim((string clipName) =>
                {
                    StopHomeGreeting();
                    _selfCharacter.animationPlayer.StartCoroutine(
                        _selfCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));
                });
            }

            // The tag is cleared whatever it was, so each tag plays once.
            Home.instance.myhomePlayAnimTag = string.Empty;
        }

        /// <summary>
        /// Sends the change, not the new value: moving from 0.5 to 0.7 passes 0.5 - 0.7 = -0.2.
        /// </summary>
        private void ChangeCharacterRotate(float value)
        {
            float offsetValue = _curSlidreRoateValue - value;
            _curSlidreRoateValue = value;
            _characterCtr.OnCharacterRotate(offsetValue);
        }

        /// <summary>
        /// Same difference rule as rotation; the new absolute value is passed too.
        /// </summary>
        private void ChangeCharacterScale(float value)
        {
            float offsetValue = _curSlidreScaleValue - value;
            _curSlidreScaleValue = value;
            _characterCtr.OnCharacterScale(offsetValue, _curSlidreScaleValue);
        }

        /// <summary>
        /// Restores the slider values before CharacterControl resets, so the next slider move is
        /// measured from the default.
        /// </summary>
        private void ResetCharacter()
        {
            _curSlidreRoateValue = _defaultRotateValue;
            _curSlidreScaleValue = _defaultScaleValue;
            
            _characterCtr.OnResetCharacter();
        }

        /// <summary>
        /// Loads a prefab synchronously and plays its Scenario on the self character moved to the
        /// origin. The loaded asset is made inactive first, so the clone under this object also
        /// starts inactive. An empty resPath logs and returns.
        /// </summary>
        public void SelectCharacterAnimatation(string resPath, string resName = "", Action<bool> handleLoadComplete = null)
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectCharacterEmoji resPath is empty");
                return;
            }

            Log.Info("PhotoBoothComponent::SelectCharacterEmoji resPath => {0} resName => {1}", resPath, resName);

            string combinePath = Path.GetCombinePath(resPath, resName);
            GameObject  asset = ResourceManager.instance.LoadAsset<GameObject>(resPath, resName);
            if (asset != null)
            {
                asset.SetActive(false);
            }
            Debug.LogError("000000"+asset);
            if(asset!=null)
            {
                Debug.LogError("1111111");
                
               // Only a clone whose root has a Scenario component plays; the clone stays in the
               // scene in either case.
               var go = GameObject.Instantiate(asset,gameObject.transform);
                Scenario scenario = go.GetComponent<Scenario>();
                if(scenario!=null)
                {
                    Debug.LogError("2222222");
                    _selfCharacter.SetLocalPosition(Vector3.zero);
                    _selfCharacter.animationPlayer.Play(scenario);
                }
                
            }
        }

        /// <summary>
        /// Loads an emoji bundle asynchronously and reports success when the asset has a
        /// PhotoEmojiScenario. When the asset loads but lacks that script, the lambda returns and
        /// handleLoadComplete is not called.
        /// </summary>
        private void LoadAndPlayCharacterEmoji(Character character, string abName, string assetName,
            Action<bool> handleLoadComplete = null)
        {
            if (null == character)
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterEmoji character is null");
                return;
            }

            if (string.IsNullOrEmpty(abName))
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterEmoji abName is null");
                return;
            }

            if (string.IsNullOrEmpty(assetName))
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterEmoji assetName is null");
                return;
            }

            ResourceManager.instance.LoadAssetAsync<GameObject>(abName, assetName, (GameObject asset) =>
            {
                bool isLoadSuccess = false;
                if (null != asset)
                {
                    var emojiSenario = asset.GetComponent<PhotoEmojiScenario>();
                    if (null == emojiSenario)
                    {
                        Log.Error("bundle  the script Photoemojiscenario is null  => {0}", abName);

                        return;
                    }

                    isLoadSuccess = true;
                }
                else
                {
                    Log.Error("LoadAndPlayCharacterEmoji load bundle is error  => {0}", abName);
                }

                if (null != handleLoadComplete)
                {
                    handleLoadComplete(isLoadSuccess);
                }
            });
        }

        /// <summary>
        /// With a second character, each one gets its own side-specific asset: for file name F, l_F
        /// goes to the self character and r_F to the other. Only the right-side result records the
        /// photo entity (type 2) and reaches handleLoadComplete. With one character the bundle
        /// named by resPath is loaded whole.
        /// </summary>
        public void SelectCharacterMotion(string resPath, string resName = "", Action<bool> handleLoadComplete = null)
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectCharacterMotion resPath is empty");
                return;
            }
            Log.Info("PhotoBoothComponent::SelectCharacterMotion resPath => {0} resName => {1}", resPath, resName);

            if (null != _otherCharacter)
            {
                string fileName = resPath.GetFileName(true);
                string mainNameLeft = "l_" + fileName;
                string mainNameRight = "r_" + fileName;
                string leftPath = Path.GetCombinePath(resPath, mainNameLeft);
                string rightPath = Path.GetCombinePath(resPath, mainNameRight);
                
                LoadAndPlayCharacterPose(_selfCharacter, leftPath, mainNameLeft, null);
                LoadAndPlayCharacterPose(_otherCharacter, rightPath, mainNameRight,
                    (bool ret) =>
                    {
                        if (ret && !string.IsNullOrEmpty(resName))
                        {
                            Singleton<MyHome.MyHomeEntityManager>.Instance.AddPhotoEntity(resName, 2);
                        }

                        if (null != handleLoadComplete)
                        {
                            handleLoadComplete(ret);
                        }
                    });
            }
            else
            {
                string poseBundleName = resPath;
                string mainName = resPath.GetFileName(true);
                
                LoadAndPlayCharacterPose(_selfCharacter, poseBundleName, mainName, (bool ret) =>
                {
                    if (ret && !string.IsNullOrEmpty(resName))
                    {
                        Singleton<MyHome.MyHomeEntityManager>.Instance.AddPhotoEntity(resName, 2);
                    }

                    if (null != handleLoadComplete)
                    {
                        handleLoadComplete(ret);
                    }
                });
            }
        }

        /// <summary>
        /// Loads a pose bundle asynchronously and plays its body clip on the given character. A
        /// null or empty argument logs and returns with no callback; an asset without
        /// PhotoPoseScenario also returns without a callback, while a failed load reports false.
        /// </summary>
        private void LoadAndPlayCharacterPose(Character character, string abName, string assetName,
            Action<bool> handleLoadComplete = null)
        {
            if (null == character)
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterPose character is null");
                return;
            }

            if (string.IsNullOrEmpty(abName))
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterPose abName is null");
                return;
            }

            if (string.IsNullOrEmpty(assetName))
            {
                Log.Error("PhotoBoothComponent::LoadAndPlayCharacterPose assetName is null");
                return;
            }

            ResourceManager.instance.LoadAssetAsync<GameObject>(abName, assetName, (GameObject asset) =>
            {
                bool isLoadSuccess = false;
                if (null != asset)
                {
                    var poseSenario = asset.GetComponent<PhotoPoseScenario>();
                    if (null == poseSenario)
                    {
                        Log.Error("bundle  the script PhotoPoseScenario is null  => {0}", abName);
                        return;
                    }

                    character.animationPlayer.PlayBodyAnimation(poseSenario.bodyAnimClip);

                    isLoadSuccess = true;
                }
                else
                {
                    Log.Error("LoadAndPlayCharacterPose load bundle is error  => {0}", abName);
                }

                if (null != handleLoadComplete)
                {
                    handleLoadComplete(isLoadSuccess);
                }
            });
        }



        /// <summary>
        /// resName is checked before resPath and must not be null. A name ending in
        /// "floor_floor_001.jpg" is only recorded in the manager: no file is read, the sprite is
        /// kept and the native side isn't told. Otherwise the file becomes a sprite covering the
        /// whole texture with a centred pivot.
        /// </summary>
        public void SelectFloorGround(string resPath, string resName = "")
        {//通过名字判断是否是本地资源还是网络资源

            if (resName.EndsWith("floor_floor_001.jpg"))
            {
                Singleton<MyHome.MyHomeEntityManager>.Instance.SetMyhomeFloorEntity(resName);
                return;
            }
            // An empty path or unreadable file returns before the native notice; a texture that
            // fails to build still sends it.
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectBackGround resPath is empty");
                return;
            }
            
            Log.Info("PhotoBoothComponent::SelectBackGround resPath => {0} {1}", resPath, resName);
            byte[] bytes = Utils.FileUtility.ReadBytes(resPath);
            if (null == bytes)
            {
				Debug.Log("PhotoBoothComponent::SelectBackGround read error");
                return;
            }
			
            Texture2D tex = Help.CreateTexture(100,100, bytes);
            //从本地创建
            if (tex != null)
            {
                var sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
                floorImage.sprite = sprite;
                Resources.UnloadUnusedAssets();

                if (!string.IsNullOrEmpty(resName))
                {
                    Singleton<MyHome.MyHomeEntityManager>.Instance.SetMyhomeFloorEntity(resName);
                }
            }
            HomeNative._unityAddStickerSuccess(resName);
        }

        /// <summary>
        /// Same flow as SelectFloorGround for the wall, with "wall_wall_002.jpg" as the name that
        /// is only recorded.
        /// </summary>
        public void SelectWallGround(string resPath, string resName = "")
        {//通过名字判断是否是本地资源还是网络资源

            //从本地创建
            if (resName.EndsWith("wall_wall_002.jpg"))
            {
                Singleton<MyHome.MyHomeEntityManager>.Instance.SetMyhomeWallEntity(resName);
                return;
            }
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectBackGround resPath is empty");
                return;
            }
            
            Log.Info("PhotoBoothComponent::SelectBackGround resPath => {0} {1}", resPath, resName);
            byte[] bytes = Utils.FileUtility.ReadBytes(resPath);
            if (null == bytes)
            {
				Debug.Log("PhotoBoothComponent::SelectBackGround read error");
                return;
            }
			
            Texture2D tex = Help.CreateTexture(100,100, bytes);
            
            if (tex != null)
            {
                var sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
                wallImage.sprite = sprite;
                Resources.UnloadUnusedAssets();
  
                if (!string.IsNullOrEmpty(resName))
                {
                    Singleton<MyHome.MyHomeEntityManager>.Instance.SetMyhomeWallEntity(resName);
                }
            }
            HomeNative._unityAddStickerSuccess(resName);
        }

        /// <summary>
        /// Sticker clicks are enabled before any check, so they stay on even when nothing is added.
        /// The limit check sends "2" to the native side; CreateStickerOpreation sends "1" itself
        /// when it refuses an animated sticker, and that path returns without the success notice.
        /// </summary>
        public void SelectDecoration(string resPath, string resName = "")
        {
            StickerGraphicRaycaster.enabled = true;
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectDecoration resPath is empty");
                return;
            }

            Log.Info("PhotoBoothComponent::SelectDecoration resPath => {0} {1}", resPath, resName);
            if (_stickerCount >= MyHomeDefine.stickerLimit)
            {
                Log.Warning("PhotoBoothComponent::SelectDecoration add sticker limit");
                HomeNative._unityCanNotAddAinmSticker("2");
                return;
            }
            byte[] bytes = Utils.FileUtility.ReadBytes(resPath);
            if (null == bytes)
            {
                Debug.Log("PhotoBoothComponent::SelectDecoration read error");
                return;
            }
			Texture2D tex = Help.CreateTexture(100,100, bytes);
            if (tex != null)
            {
                // The sticker kind and frame grid are read from resName, not from the file path.
                MyHomeStickerOpreation stickerOpreation = CreateStickerOpreation(resName);
                if (null != stickerOpreation)
                {
                    stickerOpreation.SetContentImage(tex);
                    // The sticker calls back into this component for delete and select, which
                    // keeps the counters, the entity list and _curSelectSticker in step.
                    stickerOpreation.DelSelfAction = DeleteStickerGo;
                    stickerOpreation.CallBackSelectSticker = SelectSticker;
                    SelectSticker(stickerOpreation);
                }
                else
                {
                    return;
                }
                Resources.UnloadUnusedAssets();

                // Nameless stickers are placed but neither counted nor stored, so they aren't
                // saved.
                if (!string.IsNullOrEmpty(resName))
                {
                    _stickerCount += 1;
                    Singleton<MyHome.MyHomeEntityManager>.Instance.AddStickerEntity(resName, stickerOpreation.gameObject);
                }
            }
            HomeNative._unityAddStickerSuccess(resName);
        }

        /// <summary>
        /// Names containing "_sp_" use the animated prefab and encode the grid after that marker as
        /// h&lt;digit&gt;v&lt;digit&gt; with an optional c&lt;count&gt;. "a_sp_h3v2c5.png" gives h
        /// = 3, v = 2, c = 5; "a_sp_h3v2.png" gives c = 3 * 2 = 6. Plain stickers keep 3, 3 and
        /// 100.
        /// </summary>
        private MyHomeStickerOpreation CreateStickerOpreation(string resPath)
        {
            // ".png" is appended only for this parsing; the name stored in the manager isn't
            // changed.
            if (!resPath.EndsWith(".png"))
            {
                resPath += ".png";
            }
            string sType;
            GameObject prefabGo;
            int h = 3, v = 3, c = 100;
            if (resPath.Contains("_sp_"))
            {
                if (_sp_StickerCount > 2)
                {
                    Debug.LogError("亲 动态sticker你已经添加够了");
                    HomeNative._unityCanNotAddAinmSticker("1");
                    return null;
                }
                sType = "1";
                prefabGo = sp_sitckerEditPrefab;
                Debug.LogError("resPath=="+resPath);
                string[] str_arry = Regex.Split(resPath, "_sp_", RegexOptions.IgnoreCase);
                Debug.LogError("str=="+str_arry);
                if (str_arry.Length>1)
                {
                    string str = str_arry[1];
                    Debug.LogError("str0=="+str);
                    
                    // Single characters at fixed offsets: index 1 is the h digit and index 3 the v
                    // digit, so each must be one digit; Convert.ToInt32 throws on anything else.
                    h =System.Convert.ToInt32( str.Substring(1,1));
                    v =System.Convert.ToInt32( str.Substring(3,1));
                    Debug.LogError("h=="+h);
                    Debug.LogError("v=="+v);
                    string[] strc = str.Split('c');
                    if (strc.Length>1)
                    {
                        string temp_C = strc[1];
                        Debug.LogError("temp_C=="+temp_C);
                        c = System.Convert.ToInt32( temp_C.Split('.')[0]);
                    }
                    else
                    {
                        c = h*v;
                    }
                    Debug.LogError("c=="+c);
                }
                _sp_StickerCount++;
            }
            else
            {
                sType = "0";
                prefabGo = stickerEditPrefab;
            }
            // stickerType "1" marks an animated sticker; DeleteStickerGo uses it to lower
            // _sp_StickerCount.
            GameObject stickerGo = GameObject.Instantiate(prefabGo,stickerParent.transform);
            MyHomeStickerOpreation stickerOpreation = stickerGo.GetComponent<MyHomeStickerOpreation>();
            stickerOpreation.SetAnimation_H_V_C(h,v,c);
            stickerOpreation.stickerType = sType;
            return stickerOpreation;
        }

        /// <summary>
        /// Undoes SelectDecoration: both counters drop, the entity is removed from the manager, the
        /// selection is cleared and the object destroyed. The native side is told the removed name
        /// only when the manager found an entity for this object.
        /// </summary>
        void DeleteStickerGo(GameObject sticketGo)
        {
            MyHomeStickerOpreation myHomeStickerOpreation= sticketGo.GetComponent<MyHomeStickerOpreation>();
            if (myHomeStickerOpreation&&myHomeStickerOpreation.stickerType.Equals("1"))
            {
                _sp_StickerCount--;
            }
            _stickerCount -= 1;
            MyHome.StickerEntity removedEntity = Singleton<MyHome.MyHomeEntityManager>.Instance.RemoveStickerEntity(sticketGo);
            _curSelectSticker = null;
            Destroy(sticketGo);
            if (removedEntity != null)
            {
                HomeNative._unityDelStickerName(removedEntity.resName);
            }
            Resources.UnloadUnusedAssets();
            
        }

        /// <summary>
        /// Hides the previous sticker's edit frame before switching, so only one frame shows at a
        /// time, then reorders the entity with SetStickerEntityToFrist.
        /// </summary>
        private void SelectSticker(MyHomeStickerOpreation stickerOpreation)
        {
            Debug.LogError("SelectSticker");
            if (null != _curSelectSticker)
            {
                _curSelectSticker.HideEditImages(false,false);
            }
            
            _curSelectSticker = stickerOpreation;
            Singleton<MyHome.MyHomeEntityManager>.Instance.SetStickerEntityToFrist(stickerOpreation.gameObject);
        }
        

        private void HandleLoadCompelte(string resPath)
        {
            if (null == _loadingPhotoAssetLst)
            {
                _loadingPhotoAssetLst = new List<string>();
            }
            _loadingPhotoAssetLst.Add(resPath);

            if (_loadingPhotoAssetLst.Count == _loadPhotoAssetCount)
            {
                if (null != _handleLoadComplete)
                {
                    _handleLoadComplete();
                }
            }
        }

        /// <summary>
        /// Drops the characters, counters, loading lists and the init callback.
        /// </summary>
        private void Clear()
        {
            _selfCharacter = null;
            _otherCharacter = null;

            _stickerCount = 0;
            
            if (null != _curSelectSticker)
            {
                _curSelectSticker = null;
            }

            if (null != _loadingCharacterLst)
            {
                _loadingCharacterLst.Clear();
                _loadingCharacterLst = null;
            }

            if (null != _loadingPhotoAssetLst)
            {
                _loadingPhotoAssetLst.Clear();
                _loadingPhotoAssetLst = null;
            }

            _loadCharacterCount = 0;
            _loadPhotoAssetCount = 0;

            if (null != _handleInitComplete)
            {
                _handleInitComplete = null;
            }

            if (null != _handleLoadComplete)
            {
                _handleLoadComplete();
            }
        }

        /// <summary>
        /// Returns true when the current room differs from the JSON the native side holds, or from
        /// the default JSON when it holds none. Both sides go through GethomeDicWithString so
        /// creation date and URLs never count as changes. An empty serialisation returns false.
        /// </summary>
        bool MyhomeDateIsChange()
        {
            //获取最新的数据(用自己的屏幕尺寸引擎得到一方数据1242*2208)
            MyHomeData myhomeDataNow = Singleton<MyHome.MyHomeEntityManager>.Instance.GetMyhomeConfigData(ScaleBase ,PosBase);
            string myHomeJson = Json.ToJson(myhomeDataNow);
            Debug.Log("myHomeJson=="+myHomeJson);
            if (string.IsNullOrEmpty(myHomeJson))
            {
                Debug.LogError("photobooth json data is error");
                return false;
            }
            JsonData myHomeNowTable = GethomeDicWithString(myHomeJson);
           
            //获取原始的数据
            string myHomeOldJson = HomeNative._getMyHomeJsonData();
            Debug.Log("myOldHomeJson=="+myHomeOldJson);
            if (string.IsNullOrEmpty(myHomeOldJson))
            {
                myHomeOldJson = Help.GetDefalutHomeJsonStr(); //设置默认jsonstr
                Debug.Log("myOldHomeJson2222=="+myHomeOldJson);
            }
            JsonData myHomeOldTable = GethomeDicWithString(myHomeOldJson);
            return CompareJsonData(myHomeNowTable ,myHomeOldTable);//判断两个jsonData是否不一样
        }

        /// <summary>
        /// Walks the keys of the new data only, skipping character config, gender, date and URLs. A
        /// key missing or null on either side counts as a change. Arrays differ when their lengths
        /// differ or when an element's value, compared as JSON text, differs; other values use
        /// JsonData.Equals. The first change found ends the outer loop.
        /// </summary>
        bool CompareJsonData(JsonData newJsonData,JsonData oldJsonoData)
        {
            bool isChange = false;
            foreach (string key in newJsonData.Keys)
            {
                Debug.Log("keykey=="+key);
                if (key.Equals("charater_config")||key.Equals("gender")||key.Equals("create_date")||key.Equals("home_wall_url")||key.Equals("home_floor_url"))
                {
                    continue;
                }
                JsonData newValueJson = newJsonData[key];
                // Keys present only in the old data are never visited, so a removed key alone
                // doesn't register here.
                JsonData oldValueJson = oldJsonoData.ContainsKey(key) ? oldJsonoData[key] : null;
                Debug.Log("NewStr=="+newValueJson);
                Debug.Log("OldStr=="+oldValueJson);
                if (newValueJson == null||oldValueJson == null)
                {
                        isChange = true;
                        Debug.Log("CompareJsonData==有空");
                        break;
                }

                if (newValueJson.IsArray&&oldValueJson.IsArray)//判断为array
                {
                    if (newValueJson.Count != oldValueJson.Count)
                    {
                        isChange = true;
                        Debug.Log("=sticker count不一样=");
                        break;
                    }
                    for (int i = 0; i < newValueJson.Count; i++)
                    {
                       var subNewJsonData = newValueJson[i];
                       var subOldJsonData = oldValueJson[i];
                       
                       foreach (var jsonDataKey in subNewJsonData.Keys)
                       {
                           Debug.Log("jsonDataKey====="+jsonDataKey);
                           if (key.Equals("res_url"))
                           {
                               continue;
                           }
                           string newValue =subNewJsonData[jsonDataKey].ToJson();
                           string  oldValue =subOldJsonData.ContainsKey(jsonDataKey) ? subOldJsonData[jsonDataKey].ToJson() : null;
                           
                           Debug.Log("newValue555555==="+newValue);
                           Debug.Log("oldValue555555==="+oldValue);
                           if (!newValue.Equals(oldValue))
                           {
                               isChange = true;
                               Debug.Log("=sticker count111111不一样=");
                               break;
                           }
                       }
                    } 
                }
                else//普通值
                {
                    if (!newValueJson.Equals(oldValueJson))
                    {
                        isChange = true;
                        Debug.Log("CompareJsonData1111=="+oldValueJson);
                        break;
                    }
                }
                
            }
            return isChange;
        }

        /// <summary>
        /// Parses the JSON and strips fields that differ even when the room doesn't: create_date,
        /// both URLs and each sticker's res_url. Each sticker element is rebuilt from its own JSON
        /// text, so the removal works on a separate object. sticker_config, when present, must be
        /// an array.
        /// </summary>
        JsonData GethomeDicWithString(string jsonStr)
        {
            JsonData homeTable = JsonMapper.ToObject(jsonStr);
            IDictionary idict = homeTable;
            
            if (idict.Contains("create_date"))//create_date
            {
                idict.Remove("create_date");
            }
            if (idict.Contains("home_floor_url"))//去掉这个参数，会以为这个参数一开始就制造出来了，干扰我们判断道具的增加删除
            {
                idict.Remove("home_floor_url");
            }
            if (idict.Contains("home_wall_url"))
            {
                idict.Remove("home_wall_url");
            }
            //sticker_config
            if (!idict.Contains("sticker_config"))
            {
                return homeTable;
            }
            JsonData stickTable = JsonMapper.ToObject(homeTable["sticker_config"].ToJson());
            for (int i = 0; i < stickTable.Count; i++)
            {
                JsonData tableTemp = JsonMapper.ToObject(stickTable[i].ToJson());
                if (((IDictionary)tableTemp).Contains("res_url"))
                {
                    ((IDictionary)tableTemp).Remove("res_url");
                }
                stickTable[i] = tableTemp;
            }
            homeTable["sticker_config"] =stickTable;

        Debug.LogError("我的str=="+homeTable.ToJson());
            return homeTable;
        }
        
        /// <summary>
        /// Serialises the manager's data using the same ScaleBase and PosBase the load used, writes
        /// it to MyHomeDefine.savePath and hides the edit frames. The native side gets the path
        /// only when the write succeeded and an empty string when it failed.
        /// </summary>
        public void SavaHomeData()
        {
            Debug.Log("保存home数据111111");
            MyHomeData myhomeDataNow = Singleton<MyHome.MyHomeEntityManager>.Instance.GetMyhomeConfigData(ScaleBase,PosBase);

            string myHomeJson = Json.ToJson(myhomeDataNow);
            if (string.IsNullOrEmpty(myHomeJson))
            {
                Debug.LogError("photobooth json data is error");
                return;
            }
            Debug.LogWarningFormat("SavePhotoData => {0}", myHomeJson);
            Debug.LogError("MyHomeDefine.savePath==="+MyHomeDefine.savePath);
            bool isWrite = Utils.FileUtility.WriteText(MyHomeDefine.savePath, myHomeJson);
            Debug.LogFormat("PhotoBoothComponent::SavaPhotoData write success {0}", isWrite);
            HideEditImages();
            string savePath = string.Empty;
            if (isWrite)
            {
                savePath = MyHomeDefine.savePath;
            }
            HomeNative._unitySenderMyhomeJsonConfig(savePath);
            Debug.Log("保存home数据给native");
        }

        /// <summary>
        /// Searches below uiCamera's transform, so only stickers under that camera's hierarchy have
        /// their frames hidden.
        /// </summary>
        void HideEditImages()
        {
            MyHomeStickerOpreation[] stickerLst = uiCamera.transform.GetComponentsInChildren<MyHomeStickerOpreation>();
            foreach (MyHomeStickerOpreation sticker in stickerLst)
            {
                sticker.HideEditImages(false,false);
            }
        }
        /// <summary>
        /// Frees unused assets and forces a collection before allocating a screen-sized
        /// RenderTexture with a 24-bit depth buffer.
        /// </summary>
        void GetHomeBgImageView()
        {
		
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            string savePaths = Application.dataPath + "/Backup/PhotoBooth/" + "homeBG" + ".png";
            int width = Screen.width;
            int height = Screen.height;
           
            // The UI camera renders the room into a texture shown on the plane behind the avatar,
            // so photos and video include the room background.
            // The previous background render is no longer shown once this one replaces it.
            if (homeBgTexture != null) Destroy(homeBgTexture);
            RenderTexture rentex = homeBgTexture = new RenderTexture(width,height,24);
            // uiCamera keeps drawing into this texture instead of the screen until
            // stopRecordVideo, NativeExitRecordHome or a photo capture clears its targetTexture.
            uiCamera.targetTexture = rentex;
            uiCamera.Render();
            RenderTexture.active = rentex;
		
            Material mate = homeBgPlan.GetComponent<Renderer>().material;
            mate.mainTexture = uiCamera.targetTexture;
            homeBgPlan.SetActive(true);
           
        }

        /// <summary>
        /// Renders myCamera into a screen-sized texture, reads it back, writes a PNG to
        /// savePhotoPath and tells the native side. Type "0" hides the room plane and clears to
        /// fully transparent white, so the avatar is captured on a transparent background.
        /// Afterwards the watermark, the plane and both camera targets are reset and the temporary
        /// textures destroyed.
        /// </summary>
        void GetMyHomeCharacterPhoto(string savePhotoPath)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            int width = Screen.width;
            int height = Screen.height;
            if (GetPhotoType.Equals("0"))
            {
                homeBgPlan.SetActive(false);
                myCamera.clearFlags = CameraClearFlags.SolidColor;
                myCamera.backgroundColor =new Color(1f,1f,1f,0f);
            }
            photoWaterMarkObj.SetActive(true);
            
            RenderTexture rentex=new RenderTexture(width,height,24);
            myCamera.targetTexture = rentex;
            myCamera.Render();
            RenderTexture.active = rentex;
		
            Texture2D tex=new Texture2D(width,height);
            // ReadPixels copies from RenderTexture.active, which is why rentex was made active
            // right after rendering.
            tex.ReadPixels(new Rect(0,0,rentex.width,rentex.height),0,0);
            tex.Apply();
            if (GetPhotoType.Equals("0"))
            {
                // Restores depth-only clearing for the transparent case; other types never changed
                // the clear flags.
                myCamera.clearFlags = CameraClearFlags.Depth;
            }
            
            byte[] pngBytes=tex.EncodeToPNG();
            Utils.FileUtility.WriteBytes(savePhotoPath, pngBytes);
            if (uiCamera.targetTexture != null)
            {
                uiCamera.targetTexture = null;
            }
            HomeNative._unityMyHomePhotoSaveDone(savePhotoPath);
            photoWaterMarkObj.SetActive(false);
            homeBgPlan.SetActive(false);
            myCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rentex);
            Destroy(tex);
            StopHomeGreeting();//截图的时候，关闭问候
            
        }

        #region jar_in_c#_function

        /// <summary>
        /// "0" asks whether the room changed and answers "1" or "0"; edit frames are hidden only
        /// when nothing changed. "1" saves. Any other string does nothing.
        /// </summary>
        public void NativeSaveMyhomeData(string str)
        {//保存图片给native
            if (str.Equals("0"))
            {
                if (MyhomeDateIsChange())
                {
                    HomeNative._unityMyhomeIsChange("1");//changed
                }
                else
                {
                   HomeNative._unityMyhomeIsChange("0");//没有修改 
                   HideEditImages();
                }
                return;
            }
            else if (str.Equals("1"))
            {
                SavaHomeData();
                return;
            };

        }

        public void NativeResetCharacter()
        {
            ResetCharacter();
        }

       
        /// <summary>
        /// Frees uiCamera from its render target and hides the watermark, and hands
        /// isCallBackNative to the replay camera before StopRecording so the stop step can read it.
        /// </summary>
        public void stopRecordVideo(string isCallBackNative)
        {
            Debug.LogError("结束录制动画");
            uiCamera.targetTexture = null;
            photoWaterMarkObj.SetActive(false);
            _myHomeRePlayCam.isRecordStopCallBackNative = isCallBackNative;
            _myHomeRePlayCam.StopRecording();
            
        }




        /// <summary>
        /// The watermark and the room background are set up before recording starts, so the first
        /// recorded frames already include them.
        /// </summary>
        public void startRecordVideo()
        {
            Debug.LogError("开始录制动画");
            photoWaterMarkObj.SetActive(true);
            GetHomeBgImageView();
            _myHomeRePlayCam.StartRecording();
            isRecordering = true;
        }

        

        /// <summary>
        /// "0" leaves edit mode and sets the home-edit tag; any other string enters it, clears the
        /// tag and stops greetings. When a shape object exists, the root rotation is zeroed, the
        /// shape shows in edit mode and the avatar shows outside it, playing the edit-home
        /// animation then breathing once visible. Sticker clicks follow isEdit.
        /// </summary>
        public void OpenOrCloseEditModle(string str)
        {//true close homeEditMode (先开关Home，而后设置编辑按钮)
            mStrEditModeNow = str;
            bool isEdit;
            if (str.Equals("0"))
            {
                isEdit = false;
                Home.instance.mMyEditNow = false;
                Home.instance.myhomePlayAnimTag = "MyhomeEdit";
            }
            else
            {
                Home.instance.mMyEditNow = true;
                isEdit = true;
                Debug.LogError("是我干的22222");
                Home.instance.myhomePlayAnimTag = string.Empty;
                StopHomeGreeting();
            }
            Debug.LogError("openOrClose===="+str);
            if (_ShapeGameObject)
            {
                characterRoot.transform.localEulerAngles = Vector3.zero; //将摄像机视角转正
                _ShapeGameObject.SetActive(isEdit);


                if (_selfCharacter)
                {
                    _selfCharacter.SetActive( !isEdit);
                    RestCharacterAngle();

                    if (_selfCharacter.isActiveAndEnabled)
                    {
                        _selfCharacter.animationPlayer.PlayDefalutEditHomeAnim((string clipName) =>
                        {
                            _selfCharacter.animationPlayer.StartCoroutine(
                                _selfCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));
                        });
                        
                    }
                    
                }
            }
            
            StickerGraphicRaycaster.enabled = isEdit;

        }

        public void RestCharacterAngle()
        {//摄像机角度转正
            characterRoot.transform.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Expects a JSON object of strings with "type", "resPath" and "resName"; the dictionary
        /// indexer throws KeyNotFoundException if any is missing. For example {"type":"3",...} adds
        /// a sticker. Unknown type values are ignored.
        /// </summary>
        public void NativeChangeHomeWithChangeInfo(string changeInfo)
        {
            Dictionary<string, string> mapInfo = Json.ToObject<Dictionary<string, string>>(changeInfo);
            string type = mapInfo["type"];//1 wall,2 floor,3 sticker,4 animation
            string resPath = mapInfo["resPath"];
            string resName = mapInfo["resName"];
            Debug.Log("changeInfo_type====" + type);
            Debug.Log("changeInfo_resPath====" + resPath);
            Debug.Log("changeInfo_resName====" + resName);
            if (type.Equals("1"))
            {
                SelectWallGround(resPath, resName);
            }
            else if (type.Equals("2"))
            {
                SelectFloorGround(resPath, resName);
            }
            else if (type.Equals("3"))
            {
                SelectDecoration(resPath, resName);
            }
            else if (type.Equals("4"))
            {
                SelectCharacterAnimatation(resPath, resName);
            }
        }

        /// <summary>
        /// NativeChangeGetPhotoBg must run first so GetPhotoType is set.
        /// </summary>
        public void NativeGetPhotoTexture(string savePhotoPath)
        {
            GetMyHomeCharacterPhoto(savePhotoPath);
        }

        public void NativeResetMyHome(string myhomeJson)
        {
            // Stickers and the wall and floor sprites are removed first, so the saved layout (or the
            // default when none is saved) is rebuilt on an empty room. The argument is not used.
            clearAllSticter();//重置native时候，删除所有的道具
            string homeStr = string.Empty;
            homeStr = HomeNative._getMyHomeJsonData();
            if (string.IsNullOrEmpty(homeStr))
            {
                homeStr = Help.GetDefalutHomeJsonStr();
            }
            AssetmbleHome(homeStr);
        }

        /// <summary>
        /// Stores the type for the capture step. "0" shows the fixed PhotoBghTexture on the plane;
        /// "1" renders the current room onto it; other values are only stored.
        /// </summary>
        public void NativeChangeGetPhotoBg(string bgType)
        {
            GetPhotoType = bgType;
            if (bgType.Equals("0"))
            { //获取透明背景
                Material mate = homeBgPlan.GetComponent<Renderer>().material;
                mate.mainTexture = PhotoBghTexture;
                homeBgPlan.SetActive(true);
            }
            else if (bgType.Equals("1"))
            {//获取home当前的背景
               GetHomeBgImageView();
            }
        }

        /// <summary>
        /// Releases uiCamera's target, hides the background plane and straightens the avatar,
        /// undoing what startRecordVideo and NativeChangeGetPhotoBg set up.
        /// </summary>
        public void NativeExitRecordHome()
        {
            Debug.LogError("退出录制模式");
			uiCamera.targetTexture = null;
            homeBgPlan.SetActive(false);
            RestCharacterAngle();
        }

        #endregion

        #region greetin_function

        /// <summary>
        /// Plays the received-message animation and then the breathing loop. That coroutine runs on
        /// this component, unlike the others, which run on animationPlayer.
        /// </summary>
        public void NativeSendGreetFinish()
        {
            Debug.LogFormat("FriendGreetComponent::NativeSendGreetFinish");
            if (null != _selfCharacter)
            {//播放指定动画并且播完待机动画
               _selfCharacter.animationPlayer.PlayDefalutRecMsgAnim((string clipName) =>
                   {   StartCoroutine (_selfCharacter.animationPlayer.PlayDefalutWithClipName ("PlayDefaultBreathAnim"));});
				
            }
        }

        /// <summary>
        /// 给native调用的，用于换素材播放动画
        /// </summary>
        /// <param name="tagName">需要播放默认动画的标识</param>
        public void NativePlayDefaultAimWithTag(string tagName)
        {
            // Uses sender "1", so the animation for the tag plays without firing the init
            // callback.
            Home.instance.myhomePlayAnimTag = tagName;
            PlayDefalutAnim("1");
        }

        /// <summary>
        /// Unity's object check skips a missing or destroyed greeting player.
        /// </summary>
        void StopHomeGreeting()
        {
            if (_playMyHomeGreetinig)
            {
                _playMyHomeGreetinig.DestoryGreetingEffect();
                _playMyHomeGreetinig.StopGreetingAudio();
            }
        }
        #endregion

        #region 程序退出到后台
        /// <summary>
        /// Called both when focus is gained and when it is lost, so any focus change ends the
        /// greeting.
        /// </summary>
        void OnApplicationFocus(bool hasFocus)
        {
            StopHomeGreeting();
        }
#endregion

        /// <summary>
        /// A press whose ray from uiCamera hits no physics collider hides the selected sticker's
        /// edit frame. A release within 10 px of the press counts as a tap; if the ray from
        /// myCamera hits the collider named "Character1_Hips", the next greeting plays, after
        /// InitData when the greeting count is 0.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = RectTransformUtility.ScreenPointToRay(uiCamera, Input.mousePosition);
                RaycastHit hit;
                if (!Physics.Raycast(ray, out hit))
                {
                    if (null != _curSelectSticker)
                    {
                        Debug.LogError("隐藏sticker编辑框");
                        _curSelectSticker.HideEditImages(false,false);
                    }
                }
                downPos = Input.mousePosition; 
            }
            if (Input.GetMouseButtonUp(0))
            {
                upPos = Input.mousePosition;
                if (Vector2.Distance(upPos,downPos)<10)//点击
                {
                    Ray ray = RectTransformUtility.ScreenPointToRay(myCamera, Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        Debug.LogError("我点到你了！");
                        if (hit.collider.gameObject.name.Equals("Character1_Hips"))
                        {
                            if (_playMyHomeGreetinig._greetCount==0)
                            {
                                _playMyHomeGreetinig.InitData();
                            }
                            
                            _playMyHomeGreetinig.StartCoroutine(_playMyHomeGreetinig.PlayNextGreeting());
                        }
                        
                    }
                }

            }
            if (Input.GetKeyDown(KeyCode.I))
            {
                if (_ShapeGameObject)
                {
                    _ShapeGameObject.SetActive(true);
                    if ( _selfCharacter)
                    {
                        _selfCharacter.SetActive(false);
                    }
                }

                string ResPath = Application.dataPath+ "/Textures/save_share@3x.png";
                ResPath = "/Users/devuser/Documents/UnityJalneTro2018/Assets/Backup/MyHomePhoto/ip_mary_001_sp_h7v4c27.png";
                
                SelectDecoration(ResPath, "tsetName");
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                NativeSaveMyhomeData("1");
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                string ResPath ="/Users/devuser/Documents/UnityJalneTro2018/Assets/Textures/profile_show_bg.png";
                SelectWallGround(ResPath, "profile_show_bg.png");
            }

            if (Input.GetKeyDown(KeyCode.W))
            {
                string ResPath ="/Users/devuser/Documents/UnityJalneTro2018/Assets/Textures/profile_show_bg.png";
                SelectFloorGround(ResPath, "4534534.png");
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                startRecordVideo();
            }

            if (Input.GetKeyDown(KeyCode.T))
            {
                stopRecordVideo(string.Empty);
            }

            if (Input.GetKeyDown(KeyCode.K))
            {
                OpenOrCloseEditModle("1");
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                OpenOrCloseEditModle("0");
            }

            if (Input.GetKeyDown(KeyCode.J)){
                NativeResetMyHome(string.Empty);
            }
            // H and G set the background type before capturing, which GetMyHomeCharacterPhoto
            // needs; H captures on a transparent background, G on the room render.
            if (Input.GetKeyDown(KeyCode.H)) {
                NativeChangeGetPhotoBg("0");
                NativeGetPhotoTexture(string.Empty);
            }
            if (Input.GetKeyDown(KeyCode.G)) {
                NativeChangeGetPhotoBg("1");
                NativeGetPhotoTexture(string.Empty);
            }
            
            // Runs the change comparison only for its logs; the result is discarded.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                MyhomeDateIsChange();
            }
        }
    }
}
