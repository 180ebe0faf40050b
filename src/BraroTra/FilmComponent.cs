/*
 * Loads a film from a folder path supplied by HomeNative, instantiates its animated scene, and
 * fills each configured position with an assembled character driven by a per-position animation
 * Scenario. It then loops or records the result. Start registers the folder as an asset search
 * path and, one frame later, NativeSelectFilm reads the config, seeds per-position state and loads
 * the film prefab asynchronously; its callback stops playback and spawns the default characters.
 * Each character is assembled asynchronously and bound to a cached or newly loaded Scenario; once
 * enough roles are ready, a delayed RePlayFilm restarts film animation, character animations and
 * sound together. _isCheckFilmPlayOver is the shared switch: while a recording through
 * FilmRePlayCam runs, the clip end stops the recording instead of looping. Friends replace the
 * character at a position through addCharaterWithIndex, and FilmReadyFinish tells HomeNative when
 * every position has a friend loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalnetro.Characters;
using Jalnetro.Resources;
using QFrame;
using Utils;
using UnityEngine;

namespace BraroTra
{
    public class FilmComponent : MonoBehaviour
    {
        /// <summary>
        /// film gameObject
        /// </summary>
        [SerializeField]
        private GameObject _filmGameObject;

        /// <summary>
        /// light gameObject
        /// </summary>
        [SerializeField]
        private GameObject _lightGameObject;
            
        /// <summary>
        /// film Animation
        /// </summary>
        [SerializeField]
        private Animation _filmAnim;

        /// <summary>
        /// film config
        /// </summary>
        private FilmConfig _filmConfig;

        /// <summary>
        /// film fold path
        /// </summary>
        private string _filmFoldPath;

        private Camera _filmCamera;
        
        /// <summary>
        /// Recorder on another object; it receives the film's audio clip and is started and stopped
        /// by the recording methods of this component.
        /// </summary>
        public FilmRePlayCam _filmRePlayCam;
        
        /// <summary>
        /// Holds one FilmRole per position: HandAssembleCharacter destroys and removes any earlier
        /// role at the same position before adding the new one.
        /// </summary>
        private List<FilmRole> _filmRoleLst = new List<FilmRole>();

        /// <summary>
        /// Cache of instantiated Scenario objects keyed by position and sex, reused when a
        /// character of the same sex is placed at that position again; the objects are destroyed
        /// only in Clear.
        /// </summary>
        private List<FilmRoleAnim> _filmRoleAnimLst = new List<FilmRoleAnim>();

        /// <summary>
        /// Keys are positions 1..FilmRoleCount, all false after InitFilmData; an entry turns true
        /// only when a friend character at that position finishes loading, and CheckAddFriendFinish
        /// needs every entry true.
        /// </summary>
        public Dictionary<int, bool> _friendFinishDic;

        /// <summary>
        /// True from the start of a recording until the clip ends or recording is stopped; while
        /// true, OnAnimationEnd ends the recording instead of looping and ReplayFilmAnims starts
        /// the clip without its delay and frame offset.
        /// </summary>
        private bool _isCheckFilmPlayOver;
        
        public GameObject _logoImage;
            
        public AudioSource _filmAudio;
        
        /// <summary>
        /// State of the film clip whose name equals the film folder's asset name; ReplayFilmAnims
        /// sets its normalized time.
        /// </summary>
        private AnimationState _filmAnimationState;

        /// <summary>
        /// All cameras under the film object in GetComponentsInChildren order;
        /// FindActiveCameraGameObject picks the first active one.
        /// </summary>
        private Camera[] _filmCameraArr;

        public GameObject _loadingUIObj;
        
        /// <summary>
        /// Counts default characters whose animation has been bound; when it reaches FilmRoleCount
        /// it is reset to 0 and the film replays.
        /// </summary>
        public int _loadDefaultCount = 0;
        
         void  Start()
        {
            // Clear runs first so any earlier characters, scenarios and film object are destroyed
            // before a new film is selected.
            Clear();
            // 24 fps matches the frame rate FilmRePlayCam uses for MP4 recordings.
            Application.targetFrameRate = 24;
            _isCheckFilmPlayOver = false;
            _logoImage.SetActive(false);
            //调用方法
            _filmFoldPath = HomeNative._getFilmPath();
            // OnDestroy removes exactly this string, so the "/?" suffix must stay identical in
            // both places.
            AssetUtils.AddSearchPath(_filmFoldPath + "/?", false);
            // The film is selected in a coroutine so that NativeSelectFilm runs one frame after
            // Start.
            StartCoroutine(StartFilm());
        }

        IEnumerator StartFilm()
        {
            yield return null;
            NativeSelectFilm(_filmFoldPath);
        }
        
        void setAudioSourceClipToReCorder(AudioClip myAudioClip)
        {
            // Unity's object-to-bool test skips a null or destroyed clip, so the recorder then
            // keeps whatever clip it already had.
            if (myAudioClip)
            {
                _filmRePlayCam.audioSource.clip = myAudioClip;
            }
        }
            
        // Update is called once per frame
        void Update ()
        {
        }

         void LateUpdate()
         {
             // Done in LateUpdate so the light follows the camera pose after this frame's
             // animation has moved it.
             SetLightPos();
         }

        public GameObject FindActiveCameraGameObject()
        {
            // Returns null before LoadFilmObject has filled the camera array or when the film has
            // no cameras.
            if (null == _filmCameraArr || _filmCameraArr.Length <= 0)
            {
                return null;
            }

            for (int i = 0; i < _filmCameraArr.Length; i++)
            {
                // activeSelf checks only the camera's own object, not its parents; the first match
                // in array order wins.
                if (null != _filmCameraArr[i] && _filmCameraArr[i].gameObject.activeSelf)
                {
                    return _filmCameraArr[i].gameObject;
                }
            }
            return null;
        }

        public void SetLightPos()
        {
            GameObject camObj = FindActiveCameraGameObject();
            if (null == camObj || null == _lightGameObject)
            {
                return;
            }
            // Local, not world, values are copied, so the light matches the camera only as far as
            // both parents share the same space.
            Vector3 posV = camObj.transform.localPosition;
            Vector3 eulerAnglesV = camObj.transform.localEulerAngles;
            _lightGameObject.transform.localPosition = posV;
            _lightGameObject.transform.localEulerAngles = eulerAnglesV;
        }

        void OnApplicationFocus(bool hasFocus)
        {
            Debug.Log("stopRecordVrFilm === now + " + hasFocus );

            if (!hasFocus)
            {
                Debug.Log("进入 stopRecordVrFilm === now + " + hasFocus);
            }
        }

        public void stopRecordVrFilm()
        {
            // StopRecordingMin marks the recording as ended early, so FilmRePlayCam reports an
            // empty path; clearing the flag lets the clip loop again.
            Debug.Log("stopRecordVrFilm === now");
            _logoImage.SetActive(false);
            _filmRePlayCam.StopRecordingMin();
            _isCheckFilmPlayOver = false;
        }

        public void startRecordVrFilm()
        {
            // The logo is shown at once, while recording itself begins 0.1 s later in
            // DelayToRecord.
            _logoImage.SetActive(true);
            StartCoroutine(DelayToRecord());
        }

        IEnumerator DelayToRecord()
        {
            yield return new WaitForSeconds(0.1f);
            // Set before RePlayFilm so ReplayFilmAnims skips its start delay and offset, and so
            // the next clip end stops the recording.
            _isCheckFilmPlayOver = true;
            RePlayFilm();
            if (_filmAudio)
            {
                // The clip is assigned again because stopping a recording with the microphone
                // option on sets the recorder's clip to null.
                setAudioSourceClipToReCorder(_filmAudio.clip);
            }
            _filmRePlayCam.StartRecording();
        }

        public void StopFilm(string status)
        {
            // Status "0" stops film animation, character animation and sound; any other value
            // replays the film from the start after 0.1 s.
            if(status.Equals("0"))
            {
                StopFilmAnims();
                StopFilmSound();
                return;
            }
            StartCoroutine(DelayToRePlay());
        }

        public void NativeSelectFilm(string filmFoldPath)
        {
            if (string.IsNullOrEmpty(filmFoldPath))
            {
                Log.Error("FimComponent::NativeSelectFilm param fimFoldPath is empty");
                return;
            }
            Log.Info("FimComponent::NativeSelectFilm fimFoldPath {0}", filmFoldPath);
            // Order matters: InitFilmData sizes per-position state from the config that
            // InitFilmConfig loads, and the LoadFilmObject callback relies on both.
            InitFilmConfig();
            InitFilmData();
            LoadFilmObject();
        }

        private void HideLoadingUI()
        {
            _loadingUIObj.SetActive(false);
        }
        
        
        #region InitFilmConfigAndData
        private void InitFilmConfig()
        {
            // The config file sits directly inside the film folder under the name held in
            // FilmDefine.
            string path = Path.GetCombinePath(_filmFoldPath, FilmDefine.FilmConfigFileName);
            _filmConfig = new FilmConfig();
            _filmConfig.LoadFilmCharacterConfig(path);
        }

        private void InitFilmData()
        {
            // Positions are numbered from 1; with FilmRoleCount 3 the keys are 1, 2 and 3, all
            // false.
            _friendFinishDic = new Dictionary<int, bool>(_filmConfig.FilmRoleCount);
            for (int i = 1; i <= _filmConfig.FilmRoleCount; i++)
            {
                _friendFinishDic.Add(i, false);
            }

            // Only the list reference is replaced here; destroying earlier characters is left to
            // Clear.
            _filmRoleLst = new List<FilmRole>();
            _loadDefaultCount = 0;
        }
        
        #endregion
        
        #region loader film object and animation and sound

        private void LoadFilmObject()
        {
            // One name, from Path.GetFileName of the folder, serves as the asset name, as the
            // bundle name inside the folder and as the key of the film's AnimationState.
            string assetName = Path.GetFileName(_filmFoldPath, true);
            string abName = Path.GetCombinePath(_filmFoldPath, assetName);
            ResourceManager.instance.LoadAssetAsync<GameObject>(abName, assetName, asset =>
            {
                // On a null asset only an error is logged: no characters load and Home is not told
                // of success.
                if (null != asset)
                {
                    _filmGameObject = GameObject.Instantiate(asset, transform);
                    // The first Animation found under the film object drives the whole film;
                    // QAnimation reports its clip end to OnAnimationEnd.
                    _filmAnim = _filmGameObject.GetComponentInChildren<Animation>();
                    QAnimation qAnim = _filmGameObject.AddComponent<QAnimation>();
                    if(null != qAnim)
                    {
                        qAnim.OnAnimationEnd = OnAnimationEnd;
                        qAnim.SetAnimEvent(_filmAnim.clip);
                    }

                    _filmAnimationState = _filmAnim[assetName];
                    // 加载完成 获取声音
                    _filmAudio = _filmGameObject.GetComponent<AudioSource>();
                    if (null == _filmAudio)
                    {
                        _filmAudio = _filmGameObject.GetComponentInChildren<AudioSource>();
                    }
        
                    if (_filmAudio != null)
                    {
                        setAudioSourceClipToReCorder(_filmAudio.clip);
                    }
                    _filmCameraArr = _filmGameObject.GetComponentsInChildren<Camera>();
                    if (null != _filmCameraArr && _filmCameraArr.Length > 0)
                    {
                        _filmCamera = _filmCameraArr[0];
                        for (int i = 0; i < _filmCameraArr.Length; i++)
                        {
                            if (null != _filmCameraArr[i])
                            {
                                // Every film camera gets the same clip planes and has physical
                                // camera properties turned off.
                                _filmCameraArr[i].farClipPlane = 2000;
                                _filmCameraArr[i].nearClipPlane = 0.1f;
                                _filmCameraArr[i].usePhysicalProperties = false;
                            }
                        }
                    }
                    
                    HideLoadingUI();
                    // Playback is stopped right after loading, so nothing plays until the
                    // characters are ready and DelayToRePlay restarts everything in step.
                    StopFilmAnims();
                    StopFilmSound();

                    LoadDefaultCharacters();
                    // Success is reported once the film object is in place, before the characters
                    // finish assembling.
                    MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
                    
                    
                }
                else
                {
                    Log.Error("LoadFilmObject is error => {0}", abName);
                }
            });
        }
        
        /// <summary>
        /// video 播放完成 通知播放
        /// </summary>
        /// <param name="clipName"></param>
        public void OnAnimationEnd(string clipName)
        {
            Debug.LogWarning("OnAnimationEnd");
            // While recording, the first clip end closes the recording through StopRecording,
            // which reports the saved path, and clears the flag; otherwise the film loops by
            // replaying from the start.
            if (_isCheckFilmPlayOver)
            {
                _isCheckFilmPlayOver = false;
                _filmRePlayCam.StopRecording();
                _logoImage.SetActive(false);
            }
            else
            {
                RePlayFilm();
            }
        }
        #endregion
        
        #region AddCharacter

        private void LoadDefaultCharacters()
        {
            // Each entry is keyed by a position string, and its sex, default animation and
            // optional outfit file describe one default character.
            Dictionary<string, FilmConfig.FilmCharacterConfig> filmCharacterConfig = _filmConfig.GetFilmCharacterConfig();
            if (filmCharacterConfig == null)
            {
                Log.Error("FlimComponent::LoadDefaultCharacters filmCharacterConfig is error");
                return;
            }

            foreach (var kv in filmCharacterConfig)
            {
                if (kv.Value == null)
                {
                    continue;
                }

                // int.Parse throws on a non-numeric key or default_sex, which ends the loop for
                // the remaining entries.
                int pos = int.Parse(kv.Key);
                FilmConfig.FilmCharacterConfig roleConfig = kv.Value;
                int sexTemp = int.Parse(roleConfig.default_sex);
                //组合角色信息
                Sex sex = Sex.male;
                // default_sex "1" selects male; any other number selects female.
                if (sexTemp == 1)
                {
                    sex = Sex.male;
                }
                else
                {
                    sex = Sex.female;
                }

                string defaultAim = roleConfig.default_aim;

                // Example: position 2, female, default_aim "walk" gives "2_female_walk", which
                // HandAssembleCharacter loads as an asset of that name from the film folder.
                string animName = pos.ToString() + "_" + Enum.GetName(typeof(Sex), sex) + "_" + defaultAim;
                CharacterData defaultCharacterData = null;
                CharacterData infoCharacterData = null;
                CharacterData combineCharacterData = null;

                string defaultJsonConfig = string.Empty;
                // HomeNative returns a file path for the sex code; the file is read and parsed as
                // the base character.
                defaultJsonConfig = HomeNative._unityGetDefaultCharacterJson(sexTemp.ToString());
                string defaultJsonStr = FileUtility.ReadText(defaultJsonConfig);
                Debug.LogFormat("FilmComponents::LoadDefaultCharacters defaultJsonConfig => {0}", defaultJsonStr);
                defaultCharacterData = QFrame.Json.ToObject<CharacterData>(defaultJsonStr);

                // Without configure_json the base character is used as is; otherwise the file is
                // registered for this position, so a later friend placed there gets the same data
                // merged in.
                if (string.IsNullOrEmpty(roleConfig.configure_json))
                {
                    combineCharacterData = defaultCharacterData;
                }
                else
                {
                    string infoJsonConfig = Path.GetCombinePath(_filmFoldPath, roleConfig.configure_json);
                    FilmConfig.CharacterInfoConfig infoConfig =
                        _filmConfig.AddCharacterInfoConfig(pos, infoJsonConfig);
                    if (sex == Sex.female)
                    {
                        infoCharacterData = infoConfig.female;
                    }
                    else
                    {
                        infoCharacterData = infoConfig.male;
                    }

                    // CombineCharacterData changes defaultCharacterData in place and returns that
                    // same object.
                    combineCharacterData =
                        CombineCharacterData(defaultCharacterData, infoCharacterData);
                }

                Character character = CharacterManager.instance.CreateNewCharacter(sex);
                // Parked at (1000, 1000, 1000) until AddAnimToCharacter reparents it under the
                // scenario and resets its local position to zero.
                character.SetLocalPosition(new Vector3(1000, 1000, 1000));
                UpdateRole(character, combineCharacterData, pos, animName);
            }
        }

        private void UpdateRole(Character character, CharacterData characterData, int pos, string animName, bool isFriend = false)
        {
            // Assembly completes asynchronously; the callback works on the captured character, not
            // on its own argument.
            CharacterManager.instance.AssembleCharacter(character, characterData, chara =>
            {
                HandAssembleCharacter(character, pos,animName, isFriend);
            });
        }

        private void HandAssembleCharacter(Character character, int pos, string animName, bool isFriend = false)
        {
            Log.Warning("FilmComponent::HandassetmbleCharacter Complete {0}  {1}  {2}",pos,animName,isFriend);
            FilmRole filmRole = GetFilmRole(pos);
            // A position holds one role: an earlier character there is hidden, destroyed and
            // removed before the new one is added.
            if (null != filmRole)
            {
                Character oldCharacter = filmRole.Character;
                oldCharacter.SetActive(false);
                GameObject.Destroy(oldCharacter.gameObject);
                _filmRoleLst.Remove(filmRole);
            }
            FilmRole newFilmRole = new FilmRole(pos, character);
            
            _filmRoleLst.Add(newFilmRole);

            // A scenario already loaded for this position and sex is reused instead of
            // instantiating the prefab again.
            FilmRoleAnim filmRoleAnim = GetFilmRoleAnim(pos,character.CharacterSex);
            if (null != filmRoleAnim)
            {
                LoadRoleAnimComplete(character, pos, filmRoleAnim, isFriend);
            }
            else
            {
                string assetName = Path.GetCombinePath(_filmFoldPath, animName);
                // Synchronous load of the asset named animName from the bundle of the same name in
                // the film folder; if it returns null, LoadRoleAnimComplete is not called for this
                // character.
                GameObject animObj = ResourceManager.instance.LoadAsset<GameObject>(assetName, animName);
                if (null != animObj)
                {
                    GameObject copyAnimObj = GameObject.Instantiate(animObj, this.gameObject.transform);
                    Scenario scenario = copyAnimObj.GetComponent<Scenario>();
                    FilmRoleAnim roleAnim = new FilmRoleAnim(pos, character.CharacterSex, scenario);
                    _filmRoleAnimLst.Add(roleAnim);
                    LoadRoleAnimComplete(character, pos, roleAnim, isFriend);
                }
            }
        }

        private void LoadRoleAnimComplete(Character character, int pos, FilmRoleAnim filmRoleAnim, bool isFriend = false)
        {
            //add anim
            AddAnimToCharacter(character, filmRoleAnim);

            //play film
            if (isFriend)
            {
                // The friend's position is marked ready and the character hidden; the delayed
                // replay sets every role's object active again.
                _friendFinishDic[pos] = true;
                Debug.Log("_friendFinishDic[pos] == " + _friendFinishDic[pos]);
                
                character.gameObject.SetActive(false);
                StartCoroutine(DelayToRePlay());
                // The ready notice fires only when every position set up by InitFilmData, plus any
                // added by AddFriendToFilm, has a loaded friend, since default characters never
                // set these flags.
                if (CheckAddFriendFinish())
                {
                    FilmReadyFinish();
                }
            }
            else
            {
                // Replay waits until FilmRoleCount defaults have bound; with 3 roles the third
                // completion resets the count to 0 and starts DelayToRePlay.
                _loadDefaultCount++;
                if (_loadDefaultCount == _filmConfig.FilmRoleCount)
                {
                    _loadDefaultCount = 0;
                    StartCoroutine(DelayToRePlay());
                }
            }
        }

        IEnumerator DelayToRePlay()
        {
            // When several DelayToRePlay calls overlap, the first to finish runs RePlayFilm, whose
            // StopAllCoroutines cancels the rest.
            yield return new WaitForSeconds(0.1f);
            RePlayFilm();
        }

        private void AddAnimToCharacter(Character character, FilmRoleAnim filmRoleAnim)
        {
            if (null == filmRoleAnim || null == character)
            {
                Log.Error("AddAnimToCharacter is error");
                return;
            }

            Scenario scenario = filmRoleAnim.Scenario;
            if (scenario != null)
            {
                Debug.LogFormat("FilmComponent::AddAnimToCharacter finish");
                // The character moves under the parent of the first scenario entry, keeping its
                // local values, and is placed at that parent's origin.
                character.transform.SetParent(scenario.animations[0].parent, false);
                character.SetLocalPosition(Vector3.zero);
                character.SetDynamicBoneEnable(true);

                // character.index selects this character's body clip and eye clips from the
                // scenario's animation list.
                int index = character.index;
                AnimationClip bodyAnimationClip = scenario.animations[index].bodyClip;
                AnimationClip[] eyeAnimationClip = scenario.animations[index].eyeAnimations;
                character.animationPlayer.SetAnimationData(bodyAnimationClip, eyeAnimationClip);
            }
        }
        #endregion
        
        /// <summary>
        /// 新增角色 
        /// </summary>
        /// <param name="infoJson"></param>
        private void AddFriendToFilm(string infoJson)
        {
            if (string.IsNullOrEmpty(infoJson))
            {
                Debug.Log("AddFriendToFilm Path error");
                return;
            }
            //Parse json 
            Debug.Log("FilmComponent infoJson => " + infoJson);

            string infoJsonStr = infoJson;
            // infoJson is JSON text, not a path: field r holds the position and field p the path
            // of the character file.
            FilmConfig.FriendSelectConfig friendConfig =
                QFrame.Json.ToObject<FilmConfig.FriendSelectConfig>(infoJsonStr);
            if (friendConfig == null)
            {
                Debug.Log("AddFriendToFilm Parse json error => " + infoJsonStr);
                return;
            }

            int pos = int.Parse(friendConfig.r);
            string friendJsonConfig = friendConfig.p;
            Debug.Log("friendConfig " + pos + friendJsonConfig);
            // A missing character file ends the call before any per-position state changes.
            if (!FileUtility.Exists(friendConfig.p))
            {
                Debug.Log("AddFriendToFilm Path error => " + friendConfig.p);
                return;
            }
            infoJsonStr = FileUtility.ReadText(friendJsonConfig);
            Debug.LogFormat("AddFriendToFilm friend jsonstr => {0}", infoJsonStr);
            CharacterData selectCharacterData =
                QFrame.Json.ToObject<CharacterData>(infoJsonStr);
            // gender 1 means male; any other value means female.
            Sex selectSex = selectCharacterData.gender == 1 ? Sex.male : Sex.female;

            //查找信息
            FilmConfig.CharacterInfoConfig infoCharacterConfigs = _filmConfig.GetCharacterInfoConfig(pos);
            CharacterData infoCharacterData = null;
            // Outfit data exists for a position only if its configure_json was set when the
            // defaults loaded; then it is merged into the selected character, otherwise the
            // selected character is used unchanged.
            if (infoCharacterConfigs == null)
            {
                infoCharacterData = selectCharacterData;
            }
            else
            {
                if (selectSex == Sex.female)
                {
                    infoCharacterData = CombineCharacterData(selectCharacterData, infoCharacterConfigs.female);
                }
                else
                {
                    infoCharacterData = CombineCharacterData(selectCharacterData, infoCharacterConfigs.male);
                }
            }

            // Indexer assignment adds the key if it is missing, so a new position becomes one more
            // entry that CheckAddFriendFinish waits on.
            _friendFinishDic[pos] = false;
            FilmConfig.FilmCharacterConfig filmCharacterConfig = _filmConfig.GetFilmCharacterConfig(pos.ToString());
            // The animation name combines the position's default_aim with the friend's own sex, so
            // a friend of the other sex loads that sex's animation asset.
            string defaultAim = filmCharacterConfig.default_aim;
            string animName = pos.ToString() + "_" + Enum.GetName(typeof(Sex), selectSex) + "_" + defaultAim;
            Character character = CharacterManager.instance.CreateNewCharacter(selectSex);
            character.SetLocalPosition(new Vector3(1000, 1000, 1000));
            UpdateRole(character, infoCharacterData, pos, animName, true);
        }
        
        private FilmRole GetFilmRole(int pos)
        {
            FilmRole filmRole = null;

            // Linear search that returns the first role at pos, or null.
            for (int i = 0; i < _filmRoleLst.Count; i++)
            {
                filmRole = _filmRoleLst[i];
                if (null != filmRole && filmRole.Pos == pos)
                {
                    return filmRole;
                }
            }

            return null;
        }
        
        private FilmRoleAnim GetFilmRoleAnim(int pos, Sex sex)
        {
            FilmRoleAnim filmRoleAnim = null;

            for (int i = 0; i < _filmRoleAnimLst.Count; i++)
            {
                filmRoleAnim = _filmRoleAnimLst[i];
                // Both position and sex must match, so one position can cache one scenario per
                // sex.
                if (null != filmRoleAnim && filmRoleAnim.Pos == pos && filmRoleAnim.Sex == sex)
                {
                    return filmRoleAnim;
                }
            }

            return null;
        }
        
        private bool CheckAddFriendFinish()
        {
            Debug.Log("CheckAddFriendFinish == " + _friendFinishDic.MapToString());
            // True only when every entry is true; an empty dictionary also gives true.
            bool allFinished = true;
         foreach (var kv in _friendFinishDic)
            {
                if (!kv.Value)
                {
                    allFinished = false;
                    break;
                }
            }

            return allFinished;
        }
        
        /// <summary>
        /// Returns the other sex: female maps to 1 (male) and male to 0 (female), cast to Sex.
        /// </summary>
        private Sex GetRelativeSex(Sex sex)
        {
            int sexTemp = 0;
            if (sex == Sex.female)
            {
                sexTemp = 1;
            }
            else
            {
                sexTemp = 0;
            }

            //取反
            return (Sex)sexTemp;
        }
        
        #region ControlFilm
        private void RePlayFilm()
        {
            // StopAllCoroutines cancels pending delayed replays, the recording delay and a running
            // ReplayFilmAnims, so the film clip, characters and sound begin together.
            StopAllCoroutines();
            StopFilmAnims();
            StopFilmSound();
            
            
            // Characters and sound restart at once; the film clip itself starts in the coroutine.
            ReplayPlayerFilmAnims();
            StartCoroutine(ReplayFilmAnims());

            Debug.Log("RePlayFilm == ");
        }

        void ReplayPlayerFilmAnims()
        {
            for (int i = 0; i < _filmRoleLst.Count; i++)
            {
                FilmRole filmRole = _filmRoleLst[i];
                if (null != filmRole && filmRole.Character != null)
                {
                    // Reactivates friend characters that LoadRoleAnimComplete hid.
                    filmRole.Character.gameObject.SetActive(true);
                    CharacterManager.instance.RePlayCharacterAnim(filmRole.Character);
                }
            }

            PlayFilmSound();
        }

        private IEnumerator ReplayFilmAnims()
        {
            // Outside recording the clip starts 1/12 s later, two frames in: a 10 s clip at 24 fps
            // has 240 frames, so normalizedTime becomes 2/240 ≈ 0.0083.
            if (!_isCheckFilmPlayOver)
            {
                float delay = (float)(1.0 / 12.0);
                yield return new WaitForSeconds(delay);
                float fTime = 2.0f / (_filmAnim.clip.length * _filmAnim.clip.frameRate);
                if (_filmAnimationState)
                {
                    Debug.Log("_filmAnimationState -- " + fTime + " == " + _filmAnim.clip.frameRate);
                    _filmAnimationState.normalizedTime = fTime;
                }
            }
            
            // Play is called only if the clip is not already running, so a running clip is not
            // restarted here.
            if (null != _filmAnim && !_filmAnim.isPlaying)
            {
                _filmAnim.Play();
            }
            
            
        }
        
        #region stop film 

        private void StopFilmAnims()
        {

            // Also runs from Start through Clear before any film exists, which is why every
            // reference is null-checked.
            if (null != _filmAnim && _filmAnim.isPlaying)
            {
                _filmAnim.Stop();    
            }
            
            if (null != _filmRoleLst)
            {
                for (int i = 0; i < _filmRoleLst.Count; i++)
                {
                    FilmRole filmRole = _filmRoleLst[i];
                    if (null != filmRole)
                    {
                        CharacterManager.instance.StopCharacterAnim(filmRole.Character);
                    }
                }
            }
        }

        private void PlayFilmSound()
        {
            // Playing only when the source is idle keeps a running track from restarting.
            if (null != _filmAudio && !_filmAudio.isPlaying)
            {
                _filmAudio.Play();
            }
        }

        private void StopFilmSound()
        {
            if (null != _filmAudio && _filmAudio.isPlaying)
            {
                _filmAudio.Stop();
            }
        }

        #endregion
        
        #endregion

        #region ClearCode
        private CharacterData CombineCharacterData(CharacterData characterData1, CharacterData characterData2)
        {
            // Returns null if either input is null, and characterData1 unchanged when
            // characterData2 has no features; otherwise characterData1 itself is changed in place
            // and returned.
            if (characterData1 == null || characterData2 == null)
            {
                return null;
            }

            if (characterData2.feature == null || characterData2.feature.Count <= 0)
            {
                return characterData1;
            }

            List<FeatureData> useFeatureDatas = characterData1.feature;
            List<FeatureData> infoFeatureDatas = characterData2.feature;

            int i = 0, j = 0;
            FeatureData trouserFeatureData = null;
            FeatureData skirtFeatureData = null;
            FeatureData weatherFeatureData = null;
            i = 0;
            // For each incoming feature, the first base feature of the same type takes its path,
            // name and color; if none matches, j ends at Count and the incoming feature object
            // itself is appended.
            for (; i < infoFeatureDatas.Count; i++)
            {
                for (j = 0; j < useFeatureDatas.Count; j++)
                {
                    if (infoFeatureDatas[i].type == useFeatureDatas[j].type)
                    {
                        useFeatureDatas[j].path = infoFeatureDatas[i].path;
                        useFeatureDatas[j].name = infoFeatureDatas[i].name;
                        useFeatureDatas[j].color = infoFeatureDatas[i].color;
                        //使用信息数据替换穿搭数据 然后跳出循环
                        break;
                    }
                }

                if (j == useFeatureDatas.Count)
                {
                    useFeatureDatas.Add(infoFeatureDatas[i]);
                }

                // Incoming features of types 301, 302 and 303 are remembered so their exclusions
                // can be applied after the merge.
                if (infoFeatureDatas[i].type == 301)
                {
                    trouserFeatureData = infoFeatureDatas[i];
                }

                if (infoFeatureDatas[i].type == 302)
                {
                    skirtFeatureData = infoFeatureDatas[i];
                }

                if (infoFeatureDatas[i].type == 303)
                {
                    weatherFeatureData = infoFeatureDatas[i];
                }
            }

            // An incoming 301 removes the last 302 and the last 303 from the merged list; for
            // example base {302} plus incoming {301} becomes {302, 301}, then {301}.
            if (trouserFeatureData != null)
            {
                i = 0;
                for (; i < useFeatureDatas.Count; i++)
                {
                    if (useFeatureDatas[i].type == 302)
                    {
                        skirtFeatureData = useFeatureDatas[i];
                    }

                    if (useFeatureDatas[i].type == 303)
                    {
                        weatherFeatureData = useFeatureDatas[i];
                    }
                }

                if (skirtFeatureData != null)
                {
                    useFeatureDatas.Remove(skirtFeatureData);
                }

                if (weatherFeatureData != null)
                {
                    useFeatureDatas.Remove(weatherFeatureData);
                }
            }
            else
            {
                // Without an incoming 301, the first 301 in the merged list is removed only when
                // both 302 and 303 came in; for example base {301} plus incoming {302, 303} ends
                // as {302, 303}.
                if (skirtFeatureData != null && weatherFeatureData != null)
                {
                    i = 0;
                    for (; i < useFeatureDatas.Count; i++)
                    {
                        if (useFeatureDatas[i].type == 301)
                        {
                            trouserFeatureData = useFeatureDatas[i];
                            break;
                        }
                    }
                }

                if (trouserFeatureData != null)
                {
                    useFeatureDatas.Remove(trouserFeatureData);
                }
            }

            return characterData1;
        }

        #endregion
        
        
        #region clearFilm

        public void Clear()
        {
            // Destroys role characters, cached scenario objects and the film object, and empties
            // the lists and the dictionary so a new film starts from nothing.
            Debug.LogWarning("FlimComponent::Clear");
            StopFilmAnims();
            StopFilmSound();

            if (null != _filmRoleLst)
            {
                for (int i = 0; i < _filmRoleLst.Count; i++)
                {
                    FilmRole filmRole = _filmRoleLst[i];
                    if (null != filmRole && filmRole.Character != null)
                    {
                        filmRole.Character.SetActive(false);
                        GameObject.Destroy(filmRole.Character.gameObject);
                    }
                }
                _filmRoleLst.Clear();
            }

            if (null != _filmRoleAnimLst)
            {
                for (int i = 0; i < _filmRoleAnimLst.Count; i++)
                {
                    FilmRoleAnim filmRoleAnim = _filmRoleAnimLst[i];
                    if (null != filmRoleAnim && filmRoleAnim.Scenario != null)
                    {
                        filmRoleAnim.Scenario.gameObject.SetActive(false);
                        GameObject.Destroy(filmRoleAnim.Scenario.gameObject);
                    }
                }
                _filmRoleAnimLst.Clear();
            }

            if (null != _filmGameObject)
            {
                GameObject.Destroy(_filmGameObject);
            }

            if (null != _friendFinishDic)
            {
                _friendFinishDic.Clear();
            }

            StartCoroutine(ClearBundles());
        }

        private IEnumerator ClearBundles()
        {
            yield return null;

            
        }

        public void OnDestroy()
        {
            if (!String.IsNullOrEmpty(_filmFoldPath))
            {
                // Removes the search path added in Start, using the same "/?" suffix.
                AssetUtils.RemoveSearchPath(_filmFoldPath + "/?");
            }
        }

        private string GetFilmPath()
        {
            return string.Empty;
        }
        #endregion
        
        #region outCall

        //film准备工作准备完成
        private void FilmReadyFinish()
        {
            Log.Warning("FilmReadyFinish");
            // Tells HomeNative that every position has a friend character loaded.
            HomeNative._unityFilmAllCharaterLoadDoneCallback();
        }
        
        #endregion

        public void addCharaterWithIndex(string infoJson)
        {
            // Public entry for adding a friend; the JSON text is passed unchanged to
            // AddFriendToFilm.
            AddFriendToFilm(infoJson);
        }
    }
}
