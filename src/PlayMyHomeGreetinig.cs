/*
 * Plays a list of friend greetings on one character. Each greeting is a bundled body and eye
 * animation, a remote audio clip driven through Salsa lip sync, and an optional effect prefab.
 * PlayNextGreet re-reads the list from HomeNative, stops what is playing and starts the effect
 * load. It then loads the animation and, once that plays, the audio, and advances _curGreetIndex.
 * SetFriendCharacter must run before any playback, since it supplies the character and its Salsa
 * components. When QAnimation reports the end of an animation, the audio stops and the effect is
 * removed; past the last item, the index wraps to the first after 0.1 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QFrame;
using UnityEngine;
using Jalnetro.Characters;
using CrazyMinnow.SALSA;
using Utils;
using Jalnetro.Resources;
using FriendGreet;
using CrazyMinnow.SALSA.Sync;
using AnimationState = UnityEngine.AnimationState;

public class PlayMyHomeGreetinig : MonoBehaviour
{
    FriendGreetView _friendGreetView;

    /// <summary>
    /// Parent given to a newly instantiated effect; LoadAndPlayGreet later moves the effect under
    /// the character's parent.
    /// </summary>
    private Transform _characterRootTf;
    public Jalnetro.Characters.Character _friendCharacter;
    public MicroPhoneManager _microPhoneManager;


    // 播放列表
    [SerializeField] private List<FriendGreetItem> _friendGreetItemLst;
    /// <summary>
    /// Index of the next item to play. It advances only when a greeting actually starts, so a call
    /// made in edit mode leaves the same item to play next time.
    /// </summary>
    [SerializeField] private int _curGreetIndex;
    public int _greetCount;
    /// <summary>
    /// Built once, on the first successful parse, with every id mapped to false; later parses don't
    /// rebuild it even if the list changes.
    /// </summary>
    private Dictionary<string, bool> _checkGreetDic;


    // Salsa
    private Salsa3D _salsa3D;
    /// <summary>
    /// Enabled only while a greeting's audio is playing; StopGreetingAudio and CloseMouthIsOpen
    /// turn it off again.
    /// </summary>
    public CM_SalsaSync _salsaSync;
    //录音回访播放
    public MyHomeRePlayCam _myHomeRePlayCam;

    // 当前音频的动画
    private string _lastCharacterAnimPath = string.Empty;
    // 视距特效
    private GameObject _greetingEffectGo;
    private Animation _greetingEffectAnim;
    // 缓存的角色动画 看是否需要重新加载
    string _recordAudioSavePath;
    /// <summary>
    /// Animation path of the item being played. LoadAndPlayGreetingEffect compares it with
    /// _lastCharacterAnimPath to decide whether the effect must be reloaded.
    /// </summary>
    string _curCharacterAnimPath;
    string _curCharacterAudioPath;

    void Start()
    {
        _curGreetIndex = 0;
        InitData();
    }

    /// <summary>
    ///  初始化
    /// </summary>
    public void InitData()
    {
        // 获取视距播放数据
        #region Native
        string friendGreetJsonStr = string.Empty;
        // InitData runs at every PlayNextGreet as well as at Start, so the list is re-read from
        // the native side before each greeting while _curGreetIndex is kept.
        friendGreetJsonStr = HomeNative._unityGetFriendGreetJson();
        Debug.LogFormat("PlayMyHomeGreetinig::InitData friendGreetJsonStr => {0}", friendGreetJsonStr);
        #endregion
        // An empty JSON string leaves an empty list. Once the index is 0, PlayNextGreet answers
        // that with the default no-greeting animation.
        if (string.IsNullOrEmpty(friendGreetJsonStr) || _friendGreetItemLst == null)
        {
            Debug.LogErrorFormat("PlayMyHomeGreetinig::InitData greetJsonStr is null");
            _friendGreetItemLst = new List<FriendGreetItem>();
            return;
        }
        FriendGreetConfig friendGreetConfig = null;
        try
        {
            friendGreetConfig = QFrame.Json.ToObject<FriendGreetConfig>(friendGreetJsonStr);

        }
        catch (Exception exception)
        {
            Debug.LogErrorFormat("PlayMyHomeGreetinig::InitData parse json error => {0}", exception);
        }
        // A parse failure returns here and keeps the previously loaded list rather than clearing
        // it.
        if (friendGreetConfig == null)
        {
            Debug.LogErrorFormat("PlayMyHomeGreetinig::InitData friendGreetConfig is null");
            return;
        }
        _friendGreetItemLst = friendGreetConfig.friendGreetItemLst;

        if (_friendGreetItemLst == null)
        {
            Debug.LogErrorFormat("PlayMyHomeGreetinig::InitData json prase error");
            return;
        }
        _greetCount = _friendGreetItemLst.Count;
        //存储检测
        if (_checkGreetDic == null)
        {
            _checkGreetDic = new Dictionary<string, bool>(_greetCount);
            for (int i = 0; i < _greetCount; i++)
            {
                // Ids must be distinct, because Dictionary.Add throws on a repeated key.
                _checkGreetDic.Add(_friendGreetItemLst[i].id, false);
            }
        }
    }


    #region 播放表情

    /// <summary>
    /// 加载播放表情
    /// </summary>
    /// <param name="friendGreetItem">表情数据</param>
    void LoadAndPlayGreet(FriendGreetItem friendGreetItem)
    {
        Debug.Log("PlayNextGreet55555===");

        if (friendGreetItem == null)
        {
            Debug.LogError("PlayMyHomeGreetinig::LoadGreetRes param is error");
            return;
        }
        Debug.LogFormat(
            "PlayMyHomeGreetinig::LoadGreetRes audioPath => {0} | animPath => {1}",
            friendGreetItem.audioPath,
            friendGreetItem.animPath
        );

        // The animation loads first. Audio is fetched only after the body and eye clips are
        // playing, and not at all if the bundle or its Scenario component is missing.
        LoadGreetAnim(friendGreetItem.animPath, (animLoaded) =>
        {
            // If the effect from LoadAndPlayGreetingEffect has arrived by now, it is placed at the
            // origin of the character's parent and its one-shot animation is restarted.
            if (_greetingEffectGo != null)
            {
                _greetingEffectGo.transform.parent = _friendCharacter.transform.parent;
                _greetingEffectGo.transform.localPosition = Vector3.zero;
                _greetingEffectGo.transform.localEulerAngles = Vector3.zero;
                _greetingEffectGo.SetActive(true);
                _greetingEffectAnim.Stop();
                _greetingEffectAnim.Play();
            }
            if (animLoaded)
            {
                string remoteAudioUrl = friendGreetItem.audioPath;
                remoteAudioUrl = Path.GetRemotePath(remoteAudioUrl);
                StartCoroutine(_microPhoneManager.LoadAudioClip(remoteAudioUrl, (audioClip) =>
                {
                    if (audioClip == null)
                    {
                        return;
                    }
                    //外部加载完成的远程声音 传入到录音回放播放类中
                    if (_myHomeRePlayCam)
                    {
                        _myHomeRePlayCam.audioSource.clip = audioClip;
                    }

                    // The clip is set and the sync enabled before Salsa3D is stopped and played
                    // again, so lip sync restarts on the new clip.
                    _salsa3D.SetAudioClip(audioClip);
                    _salsaSync.enabled = true;
                    MonoSingleton<CharacterManager>.instance.RePlayCharacterAnim(_friendCharacter);
                    _salsa3D.Stop();
                    _salsa3D.Play();
                }));
            }
        });

    }

    /// <summary>
    /// 播放表情的动画
    /// </summary>
    /// <param name="animPath">动画路径</param>
    void LoadGreetAnim(string animPath, Action<bool> handleLoadAnimFinish = null)
    {
        // An empty path returns without calling handleLoadAnimFinish, so LoadAndPlayGreet never
        // goes on to load the audio.
        if (string.IsNullOrEmpty(animPath))
        {
            Debug.LogError("PlayMyHomeGreetinig::LoadGreetAnim param is error");
            return;
        }
        string abName = animPath;
        string fileName = Path.GetFileName(abName, true);
        MonoSingleton<ResourceManager>.instance.LoadAssetAsync<GameObject>(abName, fileName, (asset) =>
        {
            if (asset != null)
            {
                Scenario scenarioAnim = asset.GetComponent<Scenario>();
                if (scenarioAnim == null)
                {
                    Debug.LogErrorFormat("bundle  the script PlayGreeting is null  => {0}", abName);
                    if (handleLoadAnimFinish != null)
                    {
                        handleLoadAnimFinish(false);
                    }
                    return;
                }
                // The character's index selects its entry in the Scenario's animations array, so
                // the array must hold an entry at that index.
                int index = _friendCharacter.index;
                AnimationClip animationClip = scenarioAnim.animations[index].bodyClip;
                AnimationClip[] animationClipEye = scenarioAnim.animations[index].eyeAnimations;
                QAnimation qanimation = _friendCharacter.animationPlayer.gameObject.GetOrAddComponent<QAnimation>();
                if (qanimation != null)
                {
                    // OnAnimationEnd leads to PlayGreetFinish, which stops the audio and removes
                    // the effect when QAnimation reports the end.
                    qanimation.OnAnimationEnd = OnCharacterAnimationEnd;
                    qanimation.SetAnimEvent(animationClip);
                }
                _friendCharacter.animationPlayer.PlayBodyAnimation(animationClip);
                _friendCharacter.animationPlayer.PlayEyeAnimation(animationClipEye);
                if (handleLoadAnimFinish != null)
                {
                    handleLoadAnimFinish(true);
                }
            }
            else
            {
                if (handleLoadAnimFinish != null)
                {
                    handleLoadAnimFinish(false);
                }
                Debug.LogErrorFormat("PlayGreeting load bundle is error  => {0}", abName);
            }
        });
    }

    /// <summary>
    /// 加载网络音频
    /// </summary>
    /// <param name="audioPath"></param>
    void LoadGreetAudio(string audioPath, Action<AudioClip> handleLoadAudioFinish = null)
    {

        // Neither an empty path nor a failed load calls handleLoadAudioFinish, so the callback
        // only ever receives a non-null clip.
        if (string.IsNullOrEmpty(audioPath))
        {
            Debug.LogError("PlayMyHomeGreetinig::LoadGreetAudio param is error");
            return;
        }
        StartCoroutine(_microPhoneManager.LoadAudioClip(audioPath, (audioClip) =>
        {
            if (audioClip == null)
            {
                Debug.LogError("PlayMyHomeGreetinig::OnShareGreeting load audio error");
                return;
            }

            if (handleLoadAudioFinish != null)
            {
                handleLoadAudioFinish(audioClip);
            }
        }));
    }

    /// <summary>
    /// 动画播放完成
    /// </summary>
    /// <param name="clipName"></param>
    void OnCharacterAnimationEnd(string clipName)
    {
        // Ending the animation only tidies up; moving to the next greeting needs another
        // PlayNextGreet call.
        PlayGreetFinish();
    }

    void RePlayAnimAndGreeting()
    {
        if (_friendCharacter == null)
        {
            return;
        }
        MonoSingleton<CharacterManager>.instance.StopCharacterAnim(_friendCharacter);
        MonoSingleton<CharacterManager>.instance.RePlayCharacterAnim(_friendCharacter);
    }

    /// <summary>
    /// 设置当前朋友角色
    /// </summary>
    /// <param name="_character"></param>
    public void SetFriendCharacter(Jalnetro.Characters.Character _character)
    {
        // 判断是否为空
        if (_friendCharacter == null)
        {
            // Only the first character is kept; later calls are ignored while _friendCharacter is
            // set.
            _friendCharacter = _character;
            if (_salsa3D == null)
            {
                // Both components go on the character's animation player object, with sync left
                // off until a greeting's audio is ready.
                _salsa3D = _friendCharacter.animationPlayer.gameObject.GetOrAddComponent<Salsa3D>();
                _salsaSync = _friendCharacter.animationPlayer.gameObject.GetOrAddComponent<CM_SalsaSync>();
                _salsaSync.enabled = false;
            }
        }
    }

    #endregion


    // 循环播放表情
    public IEnumerator PlayNextGreeting()
    {
        // The short wait runs the wrap-around on a later frame instead of recursing inside
        // PlayNextGreet.
        yield return new WaitForSeconds(0.1f);
        PlayNextGreet();
    }

    public void PlayNextGreet()
    {
        Debug.Log("PlayNextGreet11111===");
        // 初始化表情播放数据
        InitData();
        // There are three cases. An index past the end is reset to 0 without playing, and an index
        // inside the list plays that item. An index equal to the count either plays the default
        // animation for an empty list or wraps to the start. With three items, indices 0, 1 and 2
        // play and the index reaches 3; the next call resets it to 0 and plays item 0 after 0.1 s.
        if (_curGreetIndex > _friendGreetItemLst.Count)
        {
            Debug.Log("PlayNextGreet22222===");
            this._curGreetIndex = 0;

        }
        else if (_curGreetIndex < _friendGreetItemLst.Count)
        {
            Debug.Log("PlayNextGreet33333===");
            // Cancels this component's pending audio loads and delayed calls, so an older greeting
            // can't start its audio over the new one.
            this.StopAllCoroutines();
            // 停止动画播放
            MonoSingleton<CharacterManager>.instance.StopCharacterAnim(_friendCharacter);
            // PlayGreetFinish also empties _lastCharacterAnimPath, so for any non-empty animation
            // path the effect is reloaded below.
            PlayGreetFinish();

            FriendGreetItem friendGreetItem = _friendGreetItemLst[_curGreetIndex];
            _curCharacterAnimPath = friendGreetItem.animPath;
            LoadAndPlayGreetingEffect(() =>
            {
                // In edit mode the greeting is finished instead of played, and the index stays
                // where it is.
                if (MonoSingleton<Home>.instance.mMyEditNow)
                {
                    PlayGreetFinish();
                }
                else
                {
                    LoadAndPlayGreet(friendGreetItem);
                    _curGreetIndex++;
                }
            });
           
            Debug.LogError("-- _curGreetIndex < _friendGreetItemLst.Count in");
        }
        else
        {
            Debug.LogError("-- _curGreetIndex < _friendGreetItemLst.Count else");
            if (_friendGreetItemLst.Count == 0)
            {
                // With no greetings, the character plays the default no-greeting clip and then its
                // breathing animation, run as a coroutine on the animation player itself.
                _friendCharacter.animationPlayer.StopAllCoroutines();
                _friendCharacter.animationPlayer.PlayDefaultNoGreetingAnim((clipName) =>
                {
                    _friendCharacter.animationPlayer.StartCoroutine(_friendCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));

                });
            }
            else
            {
                _curGreetIndex = 0;
                StartCoroutine(PlayNextGreeting());
            }

        }

    }

    /// <summary>
    /// 播放表情完成
    /// </summary>
    void PlayGreetFinish()
    {
        // 停止播放音频
        StopGreetingAudio();

        // 隐藏表情视距特效        
        DestoryGreetingEffect();
    }


    public void StopGreetingAudio()
    {
        if (_salsa3D != null)
        {
            _salsa3D.Stop();
            _salsa3D.SetAudioClip(null);
        }
        // Turning the sync off and clearing the clip ends lip sync; the character then falls back
        // to its default breathing animation.
        if (_salsaSync)
        {
            _salsaSync.enabled = false;
        }
        if (_friendCharacter)
        {
            _friendCharacter.animationPlayer.Stop();
            //播放
            _friendCharacter.animationPlayer.PlayDefaultBreathAnim(null);
        }
    }

    public void CloseMouthIsOpen()
    {
        // Unlike StopGreetingAudio, only lip sync is turned off; Salsa3D and the character
        // animation are left as they are.
        if (_salsaSync != null)
        {
            _salsaSync.enabled = false;
        }
    }

    #region 播放视距特效
    /// <summary>
    /// 播放特效
    /// </summary>
    public void LoadAndPlayGreetingEffect(Action handleLoadEffectFinish = null)
    {
        if (_greetingEffectGo == null || _curCharacterAnimPath != _lastCharacterAnimPath)
        {
            _lastCharacterAnimPath = _curCharacterAnimPath;
            string loadingAnimPath = _curCharacterAnimPath;
            if (_greetingEffectGo != null)
            {
                _greetingEffectGo.SetActive(false);
                Destroy(_greetingEffectGo);
                _greetingEffectGo = null;
            }
            // 需要播放的特效prefab路径(去掉动画路径末尾的性别后加上prop)
            string bgAssetPath = _curCharacterAnimPath.Substring(0, _curCharacterAnimPath.Length - _friendCharacter.CharacterSex.ToString().Length) + "prop";
            // 如果该路径存在
            if (FileUtility.Exists(bgAssetPath))
            {
                // 获取路径的文件名
                string fileName = Path.GetFileName(bgAssetPath, true);
                // 通过资源管理器到指定的路径下  按照名字到bundles里面查找
                MonoSingleton<ResourceManager>.instance.LoadAssetAsync<GameObject>(bgAssetPath, fileName, (effectPrefab) =>
                {
                    // A load that a later greeting or a finish has overtaken is dropped.
                    if (loadingAnimPath != _lastCharacterAnimPath)
                    {
                        return;
                    }
                    if (effectPrefab == null)
                    {
                        Debug.LogErrorFormat("LoadAndPlayGreetingEffect load error abName => {0}", bgAssetPath);
                        return;
                    }
                    _greetingEffectGo = Instantiate<GameObject>(effectPrefab, _characterRootTf);
                    _greetingEffectGo.transform.localPosition = Vector3.zero;
                    _greetingEffectGo.transform.localScale = Vector3.one;
                    _greetingEffectAnim = _greetingEffectGo.GetComponent<Animation>();
                    // With playAutomatically off and WrapMode.Once, the effect animation runs
                    // once, and only when Play is called.
                    _greetingEffectAnim.playAutomatically = false;
                    _greetingEffectAnim.wrapMode = WrapMode.Once;
                    // The new effect stays hidden until LoadAndPlayGreet reparents it, shows it
                    // and plays it.
                    HideAndStopGreetingEffect();

                    // Cameras inside the effect prefab are removed, so the effect adds no cameras
                    // of its own to the scene.
                    Camera[] cameraComponentArr = _greetingEffectGo.GetComponentsInChildren<Camera>();
                    if (cameraComponentArr != null && cameraComponentArr.Length > 0)
                    {
                        for (int i = 0; i < cameraComponentArr.Length; i++)
                        {
                            if (cameraComponentArr[i] != null)
                            {
                                cameraComponentArr[i].gameObject.SetActive(false);
                                Destroy(cameraComponentArr[i].gameObject);
                            }
                        }
                    }
                });
            }
        }
        else
        {
            // When the animation path is the same and an effect is already loaded, the existing
            // instance is reused and restarted instead of reloaded.
            if (_greetingEffectGo != null)
            {
                _greetingEffectGo.SetActive(true);
                _greetingEffectAnim.Stop();
                _greetingEffectAnim.Play();
            }
        }
        // Runs right after the load is started, whether or not the effect prefab has arrived, so a
        // greeting can begin before its effect exists.
        if (handleLoadEffectFinish != null)
        {
            handleLoadEffectFinish();
        }
    }

    // 隐藏特效
    void HideAndStopGreetingEffect()
    {
        // Hides and stops the effect but keeps the instance for reuse, unlike
        // DestoryGreetingEffect.
        if (_greetingEffectGo != null)
        {
            if (_greetingEffectAnim != null)
            {
                _greetingEffectAnim.Stop();
            }
            _greetingEffectGo.SetActive(false);
        }
    }

    /// <summary>
    /// 释放播放下一个表情的特效
    /// </summary>
    public void DestoryGreetingEffect()
    {
        if (_greetingEffectGo != null)
        {
            if (_greetingEffectAnim != null)
            {
                _greetingEffectAnim.Stop();
            }
            _greetingEffectGo.SetActive(false);
            Destroy(_greetingEffectGo);
        }
        // Emptying the path forces the next LoadAndPlayGreetingEffect call to reload the effect.
        // It also makes an effect load still in flight drop its result, unless a later call has
        // set the same path again.
        _lastCharacterAnimPath = string.Empty;
    }
    #endregion

    private void Update()
    {
        // Pressing X stops the current greeting's audio and animation through StopGreetingAudio,
        // but leaves the effect.
        if (Input.GetKeyDown(KeyCode.X))
        {
            StopGreetingAudio();
        }
    }

    #region 与Unity交互
    /// <summary>
    /// These wrappers log their call and then forward it to HomeNative.
    /// </summary>
    string UnityGetFriendJsonPath()
    {
        Debug.LogFormat("PlayMyHomeGreetinig::UnityGetFriendJsonPath");
        return HomeNative._unityGetFriendJsonPath();
    }

    string UnityGetFriendGreetJson()
    {
        Debug.LogFormat("PlayMyHomeGreetinig::UnityGetFriendGreetJson");
        return HomeNative._unityGetFriendGreetJson();
    }

    void UnityGreetPlayFinish(string id)
    {
        Debug.LogFormat("PlayMyHomeGreetinig::UnityGreetPlayFinish greet 播放完成 {0}", id);
        // Reports the finished greeting's id to the native side.
        HomeNative._unityGreetPlayFinish(id);
    }
    #endregion
}
