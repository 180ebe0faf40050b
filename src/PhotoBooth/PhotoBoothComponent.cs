/*
 * Runs a photo-booth scene. It assembles one or two characters under a shared root, applies emoji
 * and pose assets to them, sets a background image and spawns editable stickers, and records each
 * choice through PhototBoothEntityManager so SavaPhotoData can write it out as JSON. Character
 * loading is asynchronous: InitCharacters starts one coroutine per character, and
 * HandleAssembleComplete counts the arrivals before it fires the init callback. ReBuildPhotoBooth
 * replays a saved PhotoBoothData, or a single emoji or motion resource, then applies the saved
 * character assets inside that init callback and counts finished loads in HandleLoadCompelte.
 * Emoji and pose requests need the characters to exist, because they read _selfCharacter and test
 * _otherCharacter to choose between single and paired asset names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QFrame;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using Jalnetro.Resources;
using Jalnetro.Characters;
using Utils;

namespace PhotoBooth
{
    /// <summary>
    /// Awake runs Init once, and Init resets all tracking state through Clear. The component
    /// expects characterRoot, or a child named "CharacterRoot", to carry a CharacterControl;
    /// without one, Init throws.
    /// </summary>
    public class PhotoBoothComponent : MonoBehaviour
    {
        /// <summary>
        /// Target of SelectBackGround. Its sprite is replaced on each call.
        /// </summary>
        public Image backGround;

        /// <summary>
        /// Parent for assembled characters. Each character is reparented here with zero local
        /// position and rotation and unit scale, so placement comes entirely from moving this root
        /// through CharacterControl.
        /// </summary>
        public GameObject characterRoot;
        private CharacterControl _characterCtr;

        public GameObject stickerEditPrefab;
        public GameObject stickerParent;

        public Camera mainCamera;
        /// <summary>
        /// Turns mouse positions into rays in Update. If left unassigned, Init takes the world
        /// camera of the Canvas on stickerParent.
        /// </summary>
        public Camera uiCamera;

        /// <summary>
        /// Receives the background texture only during ReBuildPhotoBooth with renderType 1.
        /// Interactive background choices go to backGround instead.
        /// </summary>
        public RawImage  bgRenderImg;
        public Sprite BgSprite;

        /// <summary>
        /// Starting slider values. Init and ResetCharacter copy them into the current values, and
        /// SetDefaultScaleValue overwrites the scale default with 0.2 or 0.3 depending on single or
        /// paired mode.
        /// </summary>
        private float _defaultRotateValue = 0.5f;
        private float _defaultScaleValue = .2f;

        /// <summary>
        /// Last slider values received. ChangeCharacterRotate and ChangeCharacterScale send the
        /// difference from these rather than the absolute value, so they have to track whatever
        /// slider feeds the Native methods.
        /// </summary>
        [SerializeField] private float _curSlidreRoateValue;
        [SerializeField] private float _curSlidreScaleValue;

        /// <summary>
        /// A non-null _otherCharacter is what makes SelectCharacterEmoji and SelectCharacterMotion
        /// take their paired branch.
        /// </summary>
        private Character _selfCharacter;
        private Character _otherCharacter;

        /// <summary>
        /// Body clips played on the self character (left) and the other character (right) when two
        /// are loaded.
        /// </summary>
        public AnimationClip leftPoseClip;
        public AnimationClip rightPoseClip;

        /// <summary>
        /// Sticker whose edit images may be showing. SelectSticker hides the previous one before
        /// replacing it, and ReBuildPhotoBooth compares this field before and after
        /// SelectDecoration to find the sticker just created.
        /// </summary>
        private StickerOpreation _curSelectSticker;

        /// <summary>
        /// Completion tracking for InitCharacters. Each assembled character is appended to the
        /// list, and the callback runs when the list size equals the count.
        /// </summary>
        private Action _handleInitComplete;
        private List<Character> _loadingCharacterLst;
        private int _loadCharacterCount = 0;

        /// <summary>
        /// Same tracking pattern for ReBuildPhotoBooth asset loads, with HandleLoadCompelte
        /// appending resource paths.
        /// </summary>
        private Action _handleLoadComplete;
        private List<string> _loadingPhotoAssetLst;
        private int _loadPhotoAssetCount = 0;

        /// <summary>
        /// Counted against PhotoBoothDefine.stickerLimit. It rises only when SelectDecoration
        /// receives a non-empty resName and falls in DeleteStickerGo.
        /// </summary>
        private int _stickerCount = 0;

        /// <summary>
        /// Eye clip sets that PlayDefaltEyeAnim plays by sex. They are assigned in the inspector or
        /// filled by SetCharacerDefaultEyeAnimClip.
        /// </summary>
        [SerializeField]
        private AnimationClip[] _defaultMaleEyeClip;
        [SerializeField]
        private AnimationClip[] _defaultFemaleEyeClip;

        private void Awake()
        {
            Init();
        }
        private void Init()
        {
            // Clear runs first so counters, callbacks and character references start empty before
            // the scene references below are resolved.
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
            // A root without CharacterControl is fatal, because every rotate, scale, reset and
            // root-position call goes through _characterCtr.
            if(null == _characterCtr ){
                throw new Exception("丢失角色控制脚本");
            }
            // This runs before any InitCharacters call, so the scale value here is the field
            // initializer 0.2 even if paired mode later raises the default.
            _curSlidreRoateValue = _defaultRotateValue;
            _curSlidreScaleValue = _defaultScaleValue;

        }

        /// <summary>
        /// 设置默认缩放值
        /// </summary>
        /// <param name="isDouble"></param>
        private void SetDefaultScaleValue(bool isDouble)
        {
           // Paired mode uses 0.3 and single mode 0.2. Only the default changes here; the current
           // slider value picks it up on the next ResetCharacter.
           _defaultScaleValue = isDouble ? 0.3f:0.2f;
            
        }

        private void Update()
        {
            // A left click whose ray hits no physics collider counts as a click on empty space and
            // hides the selected sticker's edit images. Clicks that hit a collider leave the
            // selection unchanged.
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = RectTransformUtility.ScreenPointToRay(uiCamera, Input.mousePosition);
       
                RaycastHit hit;
                if (!Physics.Raycast(ray, out hit))
                {
                    if (null != _curSelectSticker)
                    {
                        _curSelectSticker.HideEditImages(false, false);
                    }
                }
            }


            if (Input.GetKeyDown(KeyCode.I))
            {
                string savePath = Application.dataPath + "/Textures/save_share@3x.png"; 
                SelectDecoration(savePath, "tsetName");
            }
            if (Input.GetKeyDown(KeyCode.P))
            {
                NativeSavePhotoData();
            }

        }

        public void SetCharacterRoot()
        {
            ResetCharacter();
            PhototBoothEntityManager.Instance.SetCharacterRootEntiy(characterRoot);
        }

        /// <summary>
        /// A null or empty otherJsonPath means single mode with one character, and any non-empty
        /// value means paired mode. The value itself is not read: both JSON paths come from
        /// Help.GetCharacterJsonWithType, with "0" for self and "1" for the other. The callback is
        /// stored for HandleAssembleComplete.
        /// </summary>
        public void InitCharacters(string otherJsonPath = null, Action handleInitComplete = null)
        {
            _handleInitComplete = handleInitComplete;

            bool isDouble = !string.IsNullOrEmpty(otherJsonPath);
            SetDefaultScaleValue(isDouble);
            _characterCtr.SetRootDefaultDeep(isDouble);

            if (!isDouble)
            {
                // The count must be set before the coroutine can finish, because
                // HandleAssembleComplete compares the list size against it.
                _loadCharacterCount = 1;
                string selfjsonPath = Help.GetCharacterJsonWithType("0");
                StartCoroutine(StartAssetmbleCharacter(selfjsonPath, (Jalnetro.Characters.Character chara) =>
                {

                    _selfCharacter = chara;
                    // The local transform is reset after reparenting so the character sits exactly
                    // on the root. Position, angle and scale are then driven only by the root.
                    _selfCharacter.transform.SetParent(characterRoot.transform);
                    _selfCharacter.transform.localPosition = Vector3.zero;
                    _selfCharacter.transform.localEulerAngles = Vector3.zero;
                    _selfCharacter.transform.localScale = Vector3.one;

                    // Single mode plays no body clip, only the default eye animation.
                    PlayDefaltEyeAnim(_selfCharacter);
                    
                    HandleAssembleComplete(chara);
                }));

            }
            else
            {
                // The two coroutines run independently, so self and other can finish in either
                // order. The init callback waits until both have been counted.
                _loadCharacterCount = 2;

                string selfjsonPath = Help.GetCharacterJsonWithType("0");
                StartCoroutine(StartAssetmbleCharacter(selfjsonPath, (Jalnetro.Characters.Character chara) =>
                {

                    _selfCharacter = chara;

                    _selfCharacter.transform.SetParent(characterRoot.transform);
                    _selfCharacter.transform.localPosition = Vector3.zero;
                    _selfCharacter.transform.localEulerAngles = Vector3.zero;
                    _selfCharacter.transform.localScale = Vector3.one;

                    // In paired mode the self character takes the left pose and the other
                    // character the right pose, before the default eye animation starts.
                    _selfCharacter.animationPlayer.PlayBodyAnimation(leftPoseClip);

                    PlayDefaltEyeAnim(_selfCharacter);

                    HandleAssembleComplete(chara);
                }));

                string otherjsonPath = Help.GetCharacterJsonWithType("1");
                StartCoroutine(StartAssetmbleCharacter(otherjsonPath, (Jalnetro.Characters.Character chara) =>
                {

                    _otherCharacter = chara;
          
                    _otherCharacter.transform.SetParent(characterRoot.transform);
                    _otherCharacter.transform.localPosition = Vector3.zero;
                    _otherCharacter.transform.localEulerAngles = Vector3.zero;
                    _otherCharacter.transform.localScale = Vector3.one;

                    _otherCharacter.animationPlayer.PlayBodyAnimation(rightPoseClip);

                    PlayDefaltEyeAnim(_otherCharacter);

                    HandleAssembleComplete(chara);
                }));
            }

        }

        /// <summary>
        /// Waits for the end of the current frame before assembling. An empty path logs and stops
        /// without calling handleAssembleCharacter, so that character is never counted. An
        /// assembled character is registered with CharacterManager before the caller's callback
        /// runs.
        /// </summary>
        IEnumerator StartAssetmbleCharacter(string jsonPath, Action<Character> handleAssembleCharacter)
        {
            yield return new WaitForEndOfFrame();

            if (string.IsNullOrEmpty(jsonPath))
            {
                Log.Error("PhotoBoothComponent::StartAssetmbleCharacter jsonPath is empty");
                yield break;
            }

            MonoSingleton<CharacterManager>.instance.AssembleCharacter(jsonPath, CharacterType.Split, (Jalnetro.Characters.Character chara) =>
            {

                MonoSingleton<CharacterManager>.instance.AddCharacter(chara);
                handleAssembleCharacter(chara);

            });

        }

        /// <summary>
        /// Copies the clip of every state in the eye-shape Animation under the character into the
        /// male or female default array, replacing that array. A null character returns at once,
        /// and any other sex value leaves both arrays as they are.
        /// </summary>
        private void SetCharacerDefaultEyeAnimClip(Jalnetro.Characters.Character character,Sex sex){
            if(null == character){
                return;
            }
            EyeShapeUpdater eyeUpdater = character.GetComponentInChildren<EyeShapeUpdater>();
            Animation anim = eyeUpdater.eyeShapeAnimation;

            List<AnimationClip> clipArray = new List<AnimationClip>();
            if(sex == Sex.male){
                foreach(AnimationState iter in anim)
                {
                    Debug.LogWarning("male state => " + iter.name);

                    clipArray.Add(iter.clip);
                }
                _defaultMaleEyeClip = clipArray.ToArray();
            }else if(sex == Sex.female){
                foreach(AnimationState iter in anim)
                {
                    Debug.LogWarning("female state => " + iter.name);

                    clipArray.Add(iter.clip);
                }
                _defaultFemaleEyeClip = clipArray.ToArray(); 
            }
        }

        /// <summary>
        /// Plays the array matching CharacterSex. A sex other than male or female plays nothing.
        /// </summary>
        private void PlayDefaltEyeAnim(Jalnetro.Characters.Character character){
          
            if(character.CharacterSex == Sex.female){
                 character.animationPlayer.PlayEyeAnimation(_defaultFemaleEyeClip);
            }else if(character.CharacterSex == Sex.male){
                 character.animationPlayer.PlayEyeAnimation(_defaultMaleEyeClip);
            }
        }

        /// <summary>
        /// The list is created on first use and discarded only by Clear. The callback fires at the
        /// moment the list size equals _loadCharacterCount, for example after the second arrival in
        /// paired mode.
        /// </summary>
        private void HandleAssembleComplete(Jalnetro.Characters.Character chara)
        {
            if (null == _loadingCharacterLst)
            {
                _loadingCharacterLst = new List<Character>();
            }
            _loadingCharacterLst.Add(chara);

            if (_loadingCharacterLst.Count == _loadCharacterCount)
            {
                if (null != _handleInitComplete)
                {
                    _handleInitComplete();
                }
              
            }

     
        }

        /// <summary>
        /// 改变角色旋转
        /// </summary>
        /// <param name="value"></param>
        private void ChangeCharacterRotate(float value)
        {
            // Sends the change rather than the new value, computed as previous minus new. Moving
            // from 0.5 to 0.7 sends -0.2 to OnCharacterRotate.
            float diffValue = _curSlidreRoateValue - value;
            _curSlidreRoateValue = value;

            _characterCtr.OnCharacterRotate(diffValue);
        }


        /// <summary>
        /// 改变角色缩放
        /// </summary>
        /// <param name="value"></param>
        private void ChangeCharacterScale(float value)
        {
            // Uses the same difference rule as rotation, but also passes the new absolute value.
            // Moving from 0.2 to 0.35 sends (-0.15, 0.35).
            float diffValue = _curSlidreScaleValue - value;

            _curSlidreScaleValue = value;

            _characterCtr.OnCharacterScale(diffValue, _curSlidreScaleValue);
        }

        /// <summary>
        /// 重置角色
        /// </summary>
        private void ResetCharacter()
        {
            // The current values return to the defaults so the next slider change is measured from
            // them. The scale default depends on the mode last set by InitCharacters.
            _curSlidreRoateValue = _defaultRotateValue;
            _curSlidreScaleValue = _defaultScaleValue;
            _characterCtr.OnResetCharacter();
        }


        /// <summary>
        /// Needs characters to exist, since _selfCharacter is read in both branches. In paired mode
        /// each character gets its own asset, but the self load runs without a callback.
        /// Registration under kind 1 and the reported result therefore reflect only the other
        /// character's load.
        /// </summary>
        public void SelectCharacterEmoji(string resPath, string resName = "",Action<bool> handleLoadComplete = null)
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectCharacterEmoji resPath is empty");
                return;
            }
            Log.Info("PhotoBoothComponent::SelectCharacterEmoji resPath => {0} resName => {1}", resPath, resName);
            if (null != _otherCharacter)
            {
                string assetName = QFrame.Path.GetFileName(resPath,true);
                // Paired asset names add side and sex prefixes to the resource's file name. With
                // file name "smile", a female self and a male other, this yields "l_female_smile"
                // and "r_male_smile", each loaded from resPath combined with that name.
                string selfAssetName = "l_" + Enum.GetName(typeof(Sex), _selfCharacter.CharacterSex) + "_" + assetName;
                string otherAseetName = "r_" + Enum.GetName(typeof(Sex), _otherCharacter.CharacterSex) + "_" + assetName;

                string selfResPath = QFrame.Path.GetCombinePath(resPath, selfAssetName);
                string otherResPath = QFrame.Path.GetCombinePath(resPath, otherAseetName);

                LoadAndPlayCharacterEmoji(_selfCharacter, selfResPath, selfAssetName, null);

                LoadAndPlayCharacterEmoji(_otherCharacter, otherResPath, otherAseetName, (bool ret) =>
                {

                    if (ret && !string.IsNullOrEmpty(resName))
                    {
                        PhototBoothEntityManager.Instance.AddPhotoEntity(resName, 1);
                    }
                    if(handleLoadComplete != null){
                        handleLoadComplete(ret);
                    }
                });

            }
            else
            {
                string selfResPath = resPath;
                string selfAssetName = QFrame.Path.GetFileName(resPath,true);

                // 主要根据性别替换 映射关系
                if(selfAssetName.Contains("female")){
                    if(_selfCharacter.CharacterSex == Sex.male){
                        selfResPath = selfResPath.Replace("female",Sex.male.ToString());
                        selfAssetName = selfAssetName.Replace("female",Sex.male.ToString());
                    }
                }else if(_selfCharacter.CharacterSex == Sex.female){
                    selfResPath = selfResPath.Replace("male",Sex.female.ToString());
                    selfAssetName = selfAssetName.Replace("male",Sex.female.ToString());
                }
                Debug.LogWarningFormat("abName {0} assetName {1}",selfResPath,selfAssetName);

                LoadAndPlayCharacterEmoji(_selfCharacter, selfResPath, selfAssetName, (bool ret) =>
                {
                    if (ret && !string.IsNullOrEmpty(resName))
                    {
                        PhototBoothEntityManager.Instance.AddPhotoEntity(resName, 1);
                    }
                    if(handleLoadComplete != null){
                        handleLoadComplete(ret);
                    }

                });
            }
        }

        /// <summary>
        /// Validation failures log and return without calling handleLoadComplete. Otherwise the
        /// asset is loaded asynchronously from bundle abName. The callback gets true only when the
        /// asset exists and has a PhotoEmojiScenario whose head and eye clips were started.
        /// </summary>
        private void LoadAndPlayCharacterEmoji(Jalnetro.Characters.Character character, string abName, string assetName, Action<bool> handleLoadComplete = null)
        {
            if(null == character){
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
            MonoSingleton<ResourceManager>.instance.LoadAssetAsync<GameObject>( abName, assetName, (GameObject asset) =>
            {
                bool isSuccess = false;
                if (null != asset)
                {
                    
                    PhotoEmojiScenario cenario = asset.GetComponent<PhotoEmojiScenario>();

                    if (null == cenario)
                    {
                        Log.Error("bundle  the script Photoemojiscenario is null  => {0}",abName);
                        if(handleLoadComplete != null){
                            handleLoadComplete(false);
                        }
                        return;
                    }

                    // Head and eye clips both come from the same scenario component, so one asset
                    // sets the whole facial expression.
                    character.animationPlayer.PlayHeadAnimation(cenario.photoEmojiAnim.headAnimClip);
                    character.animationPlayer.PlayEyeAnimation(cenario.photoEmojiAnim.eyeAnimClips);

                    isSuccess = true;

                }
                else
                {

                    Log.Error("LoadAndPlayCharacterEmoji load bundle is error  => {0}", abName);
                }
                if(handleLoadComplete != null){
                    handleLoadComplete(isSuccess);
                }
                   
            });
        }

        /// <summary>
        /// Mirrors SelectCharacterEmoji, with three differences. Paired names carry only the side
        /// prefix, so "wave" becomes "l_wave" and "r_wave". Single mode uses resPath unchanged,
        /// with no sex swap. resName is registered under kind 2.
        /// </summary>
        public void SelectCharacterMotion(string resPath, string resName = "",Action<bool> handleLoadComplete = null)
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectCharacterMotion resPath is empty");
                return;
            }
            Log.Info("PhotoBoothComponent::SelectCharacterMotion resPath => {0} resName => {1}", resPath, resName);

            if (null != _otherCharacter)
            {

                string assetName = QFrame.Path.GetFileName(resPath,true);
                string selfAssetName ="l_" + assetName;
                string otherAseetName ="r_"  + assetName;

                string selfResPath = QFrame.Path.GetCombinePath(resPath, selfAssetName);
                string otherResPath = QFrame.Path.GetCombinePath(resPath, otherAseetName);

                LoadAndPlayCharacterPose(_selfCharacter, selfResPath, selfAssetName, null);

                LoadAndPlayCharacterPose(_otherCharacter, otherResPath, otherAseetName, (bool ret) =>
                {

                    if (ret && !string.IsNullOrEmpty(resName))
                    {
                        PhototBoothEntityManager.Instance.AddPhotoEntity(resName, 2);
                    }

                    if(handleLoadComplete != null){
                        handleLoadComplete(ret);
                    }
                });


            }
            else
            {
                string selfResPath = resPath;
                string selfAssetName = QFrame.Path.GetFileName(resPath,true);

                LoadAndPlayCharacterPose(_selfCharacter, selfResPath, selfAssetName, (bool ret) =>
                {
                    if (ret && !string.IsNullOrEmpty(resName))
                    {
                        PhototBoothEntityManager.Instance.AddPhotoEntity(resName, 2);
                    }

                    if(handleLoadComplete != null){
                        handleLoadComplete(ret);
                    }
                });
            }
        }

        /// <summary>
        /// Same contract as LoadAndPlayCharacterEmoji, but the asset must carry a
        /// PhotoPoseScenario, whose body clip is played.
        /// </summary>
        private void LoadAndPlayCharacterPose(Jalnetro.Characters.Character character, string abName, string assetName, Action<bool> handleLoadComplete = null)
        {
             if(null == character){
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
            MonoSingleton<ResourceManager>.instance.LoadAssetAsync<GameObject>( abName, assetName, (GameObject asset) =>
            {
                bool isSuccess = false;
                if (null != asset)
                {

                    PhotoPoseScenario cenario = asset.GetComponent<PhotoPoseScenario>();
                    if (null == cenario)
                    {
                        Log.Error("bundle  the script PhotoPoseScenario is null  => {0}", abName);
                        if(handleLoadComplete != null){
                            handleLoadComplete(false);
                        }
                        return;
                    }
                    character.animationPlayer.PlayBodyAnimation(cenario.bodyAnimClip);

                    isSuccess = true;
                }
                else
                {

                    Log.Error("LoadAndPlayCharacterPose load bundle is error  => {0}", abName);
                }
                if(handleLoadComplete != null){
                    handleLoadComplete(isSuccess);
                }
                        
            });
        }


        /// <summary>
        /// 选择背景图
        /// </summary>
        /// <param name="resPath"></param>
        public void SelectBackGround(string resPath, string resName = "")
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectBackGround resPath is empty");
                return;
            }

            Log.Info("PhotoBoothComponent::SelectBackGround resPath => {0} {1}", resPath, resName);
            // Reads the image from a local file path. A null read logs and leaves the current
            // background unchanged. The sprite spans the texture's own width and height with a
            // centered pivot, so it follows whatever size Help.CreateTexture produced.
            byte[] bytes = FileUtility.ReadBytes(resPath);
            if (null == bytes)
            {
                Debug.Log("PhotoBoothComponent::SelectBackGround read error");
                return;
            }

            Texture2D texture = Help.CreateTexture(100, 100, bytes);

            if (null != texture)
            {

                Sprite SelectSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));


                backGround.sprite = SelectSprite;

                // Unloading after the swap lets Unity release assets that are no longer
                // referenced, such as the texture behind the replaced sprite. resName is
                // registered only when it is non-empty.
                Resources.UnloadUnusedAssets();
                if (!string.IsNullOrEmpty(resName))
                {
                    PhototBoothEntityManager.Instance.SetBackGroundEntity(resName);
                }
            }
        }

        /// <summary>
        /// 选择贴纸
        /// </summary>
        /// <param name="resPath"></param>
        public void SelectDecoration(string resPath, string resName = "")
        {
            if (string.IsNullOrEmpty(resPath))
            {
                Log.Error("PhotoBoothComponent::SelectDecoration resPath is empty");
                return;
            }
            Log.Info("PhotoBoothComponent::SelectDecoration resPath => {0} {1}", resPath, resName);
            // The limit is checked before any file read. Once 10 stickers are counted, this logs,
            // notifies the native side through HomeNative._unityCanNotAddSticker and adds nothing.
            if(_stickerCount >= PhotoBoothDefine.stickerLimit)
            {
                Log.Warning("PhotoBoothComponent::SelectDecoration add sticker limit");
                HomeNative._unityCanNotAddSticker();
                return;
            }
            byte[] bytes = FileUtility.ReadBytes(resPath);
            if (null == bytes)
            {
                Debug.Log("PhotoBoothComponent::SelectDecoration read error");
                return;
            }
            Texture2D texture = Help.CreateTexture(100, 100, bytes);

            // If no texture comes back, no sticker is created and nothing is counted.
            if (null != texture)
            {

                Sprite SelectSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));


                // The new sticker's delete and select callbacks route back to this component,
                // which keeps the count and selection consistent. It becomes the selection
                // immediately, which hides the previous sticker's edit images.
                StickerOpreation opreation = CreateStickerOpreation();
                if (null != opreation)
                {

                    opreation.SetContentImage(SelectSprite);
                    opreation.DelSelfAction = DeleteStickerGo;
                    opreation.CallBackSelectSticker = SelectSticker;

                    SelectSticker(opreation);

                }


                Resources.UnloadUnusedAssets();

                // Only named stickers are counted and registered. ReBuildPhotoBooth passes
                // string.Empty, so restored stickers neither count toward the limit nor enter the
                // entity manager.
                if (!string.IsNullOrEmpty(resName))
                {
                    _stickerCount++;
                    PhototBoothEntityManager.Instance.AddStickerEntity(resName, opreation.gameObject);
                }

            }
        }

        /// <summary>
        /// Instantiates under stickerParent. If the prefab has no StickerOpreation, this returns
        /// null and the instantiated object stays in the hierarchy.
        /// </summary>
        private StickerOpreation CreateStickerOpreation()
        {
            GameObject stickerGo = GameObject.Instantiate<GameObject>(stickerEditPrefab, stickerParent.transform);


            return stickerGo.GetComponent<StickerOpreation>();
        }

        /// <summary>
        /// Invoked by the sticker through DelSelfAction. It decrements the count, unregisters the
        /// sticker, clears the selection and destroys the object, then unloads assets that are no
        /// longer referenced.
        /// </summary>
        private void DeleteStickerGo(GameObject sticketGo)
        {
            _stickerCount--;
            PhototBoothEntityManager.Instance.RemoveStickerEntity(sticketGo);
            _curSelectSticker = null;
          GameObject.Destroy(sticketGo);
          Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Each sticker's CallBackSelectSticker, also called directly by SelectDecoration. Hiding
        /// the previous sticker first means a newly selected sticker never leaves the old one
        /// showing its edit images.
        /// </summary>
        private void SelectSticker(StickerOpreation stickerOpreation)
        {
            if (null != _curSelectSticker)
            {
                _curSelectSticker.HideEditImages(false, false);
            }
            _curSelectSticker = stickerOpreation;
        }
        /// <summary>
        /// 保存配置
        /// </summary>
        public void SavaPhotoData()
        {
            // Serializes the entity manager's snapshot and writes it to PhotoBoothDefine.savePath.
            // The native side receives the path on success and an empty string if the write fails.
            // An empty serialization aborts before the write and sends nothing.
            PhotoBoothData data = PhototBoothEntityManager.Instance.GetPhotoConfigData();

            string json = Json.ToJson(data);

            if(string.IsNullOrEmpty(json)){
                Debug.LogError("photobooth json data is error");
                return;
            }

            Debug.LogWarningFormat("SavePhotoData => {0}",json);
            bool isSave = Utils.FileUtility.WriteText(PhotoBoothDefine.savePath, json);

            string savePath = string.Empty;
            if (isSave)
            {
                savePath = PhotoBoothDefine.savePath;
            }
            HomeNative._unitySenderPhotoBothJsonConfig(savePath);
        }

        /// <summary>
        /// 重新构建
        /// </summary>
        /// <param name="renderJson"></param>
        /// <param name="otherJson"></param>
        /// <param name="renderType"></param>
        public void ReBuildPhotoBooth(string renderJson, string otherJson,int renderType,Action handleComplete = null)
        {
            // renderType 1 restores a saved layout from the JSON file at renderJson, while 2 and 3
            // treat renderJson as one emoji or motion resource path. Any other value does nothing
            // and never calls handleComplete.
            Debug.LogFormat("PhotoBoothComponent::ReBuildPhotoBooth {0} {1} {2}", renderJson, otherJson, renderType);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            if(1 == renderType){
                
                // handleComplete is stored so HandleLoadCompelte can call it once the saved
                // character assets have loaded. Read and parse failures call it immediately
                // instead.
                _handleLoadComplete = handleComplete;
                string renderMoji = Utils.FileUtility.ReadText(renderJson);
                if(string.IsNullOrEmpty(renderMoji))
                {
                    Debug.LogErrorFormat("PhotoBoothComponent::ReBuildPhotoBooth read jsonfile is error");
                    if(handleComplete != null){
                        handleComplete();
                    }
                    return;
                }
                PhotoBoothData data = Json.ToObject<PhotoBoothData>(renderMoji);

                if(null == data){
                    Debug.LogErrorFormat("PhotoBoothComponent::ReBuildPhotoBooth parse json is error");
                    if(handleComplete != null){
                        handleComplete();
                    }
                    return;
                }

                //  图片结果位置大小 原始数据放大了1000倍
                if (!string.IsNullOrEmpty(data.character_pos))
                {


                    // With stored values "250,-120" and scale "900", this gives a root position of
                    // (0.25, -0.12) with 0.9 carried in z. The rotation string is used unscaled.
                    // float.Parse throws on malformed numbers.
                    string[] posValueAry = data.character_pos.Split(',');
                  
                    float posX = float.Parse(posValueAry[0]) / 1000f;
                    float posY = float.Parse(posValueAry[1]) / 1000f;

                    float scaleValue = float.Parse(data.character_sca) / 1000f;

                    Vector3 rootPos = new Vector3(posX, posY, scaleValue);
                    Debug.LogWarningFormat("Rebulid world rootpos {0}", rootPos);
                    _characterCtr.SetCharacterRootPos(rootPos);

                    float angle = float.Parse(data.character_rot);
                    _characterCtr.SetCharacterRootAngle(angle);

                }
                   
                if(!string.IsNullOrEmpty(data.character_bg_url))
                {
                    // The background file is decoded into a texture shown through bgRenderImg. An
                    // unreadable file only logs, and the rebuild continues.
                    byte[] bytes = FileUtility.ReadBytes(data.character_bg_url);
                    if(null != bytes){
                        //width = 1242,height = 1242
                        Texture2D texture = Help.CreateTexture(1242,1242,bytes);
                        bgRenderImg.texture = texture;
                    }else{
                         Debug.LogError("PhotoBoothComponent::ReBuildPhotoBooth bg_url is error");
                    }
                }
                
                if (null != data.sticker_config)
                {
                    foreach (var iter in data.sticker_config)
                    {

                        if (null != iter)
                        {
                            StickerOpreation lastSticker = _curSelectSticker;
                            SelectDecoration(iter.res_url, string.Empty);

                            string[] posValueAry = iter.pos.Split(',');

                            // Sticker position and scale are stored per 1000 of screen width, and
                            // both axes use Screen.width. "500,300" on a 1080-wide screen gives
                            // (540, 324), and scale "800" gives 864. Rotation and flip are parsed
                            // as stored.
                            float posX = float.Parse(posValueAry[0]) * Screen.width / 1000f;
                            float posY = float.Parse(posValueAry[1]) * Screen.width / 1000f;

                            float rotValue = float.Parse(iter.rotation);

                            float scaleValue = float.Parse(iter.scale) * Screen.width / 1000f;

                            bool isFlip = bool.Parse(iter.isFlip);

                            // If SelectDecoration returned early (read error or limit reached),
                            // _curSelectSticker is still the previous sticker, so the status is
                            // not applied.
                            if (null != _curSelectSticker && lastSticker != _curSelectSticker)
                            {
                                _curSelectSticker.InitStickerStatus(new Vector2(posX, posY), rotValue, scaleValue, isFlip);
                            }

                        }
                    }

                    // After the replay, the last restored sticker is still selected, so its edit
                    // images are hidden and no handles show on the rebuilt layout.
                    if (null != _curSelectSticker)
                    {
                        _curSelectSticker.HideEditImages(false, false);
                    }

                }
                
                // Characters are assembled first, and saved emoji and motion assets are applied
                // only in the init callback because both select methods need the characters.
                // _loadPhotoAssetCount is set to the number of config entries. A null or empty
                // config calls handleComplete at once.
                InitCharacters(otherJson, () =>
                {
                    if (null != data.charater_config && data.charater_config.Count > 0)
                    {
                        _loadPhotoAssetCount = data.charater_config.Count;
                        foreach (var iter in data.charater_config)
                        {
                            if (null != iter)
                            {

                                if (!string.IsNullOrEmpty(iter.res_url))
                                {

                                    // Action "1" loads an emoji and "2" a motion.
                                    // HandleLoadCompelte runs whether the load succeeded or not,
                                    // so failures still count toward completion.
                                    if (iter.action.Equals("1"))
                                    {
                                        SelectCharacterEmoji(iter.res_url, string.Empty, (bool ret) =>
                                        {
                                            this.HandleLoadCompelte(iter.res_url);
                                        });
                                    }
                                    else if (iter.action.Equals("2"))
                                    {
                                        SelectCharacterMotion(iter.res_url, string.Empty, (bool ret) =>
                                        {
                                                        this.HandleLoadCompelte(iter.res_url);
                                        });
                                    }

                                }
                            }

                        }


                    }
                    else
                    {

                        if(handleComplete != null){
                            handleComplete();
                        }
                    }

                });
                

         
            }else if(2 == renderType){
                //体素表情
                InitCharacters(otherJson, () => {
                     // A paired scene places the root at the origin, while a single character uses
                     // (0, -0.1, 0.9). The emoji is applied only after that placement.
                     bool isDouble = !string.IsNullOrEmpty(otherJson);
                    if(isDouble){
                         _characterCtr.SetCharacterRootPos(Vector3.zero);
                    }else{
                        _characterCtr.SetCharacterRootPos(new Vector3(0,-0.1f,0.9f));
                    }

                    SelectCharacterEmoji(renderJson, string.Empty,(bool ret) => {
                        if(handleComplete != null){
                            handleComplete();
                        }
                    });
                });
            }else if(3 == renderType){
                //体素动作
                InitCharacters(otherJson, () => {
                     // The motion preview places the root at the origin in both single and paired
                     // mode.
                     _characterCtr.SetCharacterRootPos(Vector3.zero);
                     SelectCharacterMotion(renderJson, string.Empty,(bool ret) => {
                        if(handleComplete != null){
                            handleComplete();
                        }
                    });
                });
            }    
        }

        /// <summary>
        /// Records one finished asset load and fires _handleLoadComplete when the number recorded
        /// equals _loadPhotoAssetCount. The list is created on first use and discarded only by
        /// Clear.
        /// </summary>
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
        /// Clear the specified data.
        /// </summary>
        private void Clear()
        {
            // Drops the character references, sticker count, both tracking lists with their target
            // counts, and the init callback, so a later load starts counting from zero.
            _selfCharacter = null;
            _otherCharacter = null;
            _stickerCount = 0;

            if(null != _curSelectSticker){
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

            if(null != _handleInitComplete){
                _handleInitComplete = null;
            }
            if(null != _handleLoadComplete){
                _handleLoadComplete();
            }
        }

        /// <summary>
        /// 原生代码改变json
        /// </summary>
        /// <param name="changeJson"></param>
        public void ChangePhotoBoothWhatWithJson(string changeJson)
        {
            Debug.LogFormat("ChangePhotoBoothWhatWithJson => {0}", changeJson);
            // Expects a JSON object with string entries "type", "resPath" and "resName"; an absent
            // key makes the dictionary indexer throw. Type "1" selects an emoji, "2" a motion, "3"
            // a background and "4" a sticker. Any other type is ignored.
            Dictionary<string, string> argaData = Json.ToObject<Dictionary<string, string>>(changeJson);
            string type = argaData["type"];

            string resPath = argaData["resPath"];

            string resName = argaData["resName"];

            if (type.Equals("1"))
            {
                SelectCharacterEmoji(resPath, resName);
            }
            else if (type.Equals("2"))
            {
                SelectCharacterMotion(resPath, resName);
            }
            else if (type.Equals("3"))
            {
                SelectBackGround(resPath, resName);
            }
            else if (type.Equals("4"))
            {
                SelectDecoration(resPath, resName);
            }
        }

        public void NativeChangeRotate(string rotateStr)
        {
            float rotValue;
            // Unparseable strings are ignored. float.TryParse without a culture argument follows
            // the current culture, so the decimal separator must match it.
            if (float.TryParse(rotateStr, out rotValue))
            {
                ChangeCharacterRotate(rotValue);
            }
        }

        public void NativeChangeScale(string scaleStr)
        {
            float scaleValue;
            if (float.TryParse(scaleStr, out scaleValue))
            {
                ChangeCharacterScale(scaleValue);
            }
        }

        public void NativeSavePhotoData()
        {
            SavaPhotoData();
        }

        public void NativeResetCharacter()
        {
            ResetCharacter();
        }

    }

    /// <summary>
    /// Shared constants: the save file location under Application.persistentDataPath and the
    /// maximum of 10 counted stickers.
    /// </summary>
    public class PhotoBoothDefine
    {
        public static readonly string savePath = Application.persistentDataPath + "/photoBoothConfig.json";
        public static readonly int stickerLimit = 10;
         
    }
    /// <summary>
    /// Saved booth layout, built by the entity manager for SavaPhotoData and read back by
    /// ReBuildPhotoBooth. Numbers are kept as strings, with positions and scales multiplied by
    /// 1000.
    /// </summary>
    public class PhotoBoothData
    {
        public List<CharacterConfig> charater_config;

        public List<StickerData> sticker_config;

        public string is_double = string.Empty;

        public string gender = string.Empty;

        public string create_date = string.Empty;
        /// <summary>
        /// character_rot is parsed as a float and used as is. character_pos holds "x,y" and
        /// character_sca one number, both multiplied by 1000, and they are applied only when
        /// character_pos is non-empty.
        /// </summary>
        public string character_rot = string.Empty;

        public string character_pos = string.Empty;

        public string character_sca = string.Empty;

        public string character_bg = string.Empty;

        /// <summary>
        /// Local file path of the background image, which ReBuildPhotoBooth decodes into
        /// bgRenderImg.
        /// </summary>
        public string character_bg_url = string.Empty;

    }

    /// <summary>
    /// One saved character asset. res_url is the resource path passed to SelectCharacterEmoji when
    /// action is "1" or to SelectCharacterMotion when it is "2".
    /// </summary>
    public class CharacterConfig
    {
        public string res = string.Empty;
        public string res_url = string.Empty;
        public string action = string.Empty;

    }
}
