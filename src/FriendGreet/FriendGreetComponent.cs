using System;
using Jalnetro.Base;
using Jalnetro.Characters;
using Jalnetro.Config;
using Jalnetro.Modules;
using Jalnetro.Resources;
using CrazyMinnow.SALSA;
using CrazyMinnow.SALSA.Sync;
using Newtonsoft.Json;
using QFrame;
using UnityEngine;
using System.IO;
using Utils;
using System.Collections;
using System.Collections.Generic;

namespace FriendGreet
{
    /// <summary>
    /// Plays the friend's greetings in list order. _curGreetIndex points at the current greeting,
    /// and _checkGreetDic records by id which greetings have already been reported to the host.
    /// </summary>
    public class FriendGreetComponent : MonoBehaviour
    {
        // read property
        public LoadingView loadingView;
        // inner property
        private FriendGreetView _friendGreetView;
        private Transform _characterRootTf;
        private Character _friendCharacter;
        private MicroPhoneManager _microPhoneManager;
        private List<FriendGreetItem> _friendGreetItemLst;
        private int _curGreetIndex;
        /// <summary>
        /// Starts at the list count and drops by one the first time each id finishes.
        /// </summary>
        private int _greetCount;//红点数量
        private Dictionary<string, bool> _checkGreetDic;//是否检测播放过
        private Salsa3D _salsa3D;
        private CM_SalsaSync _salsaSync;
        private Vector3 _orgPos;
        private GameObject _greetingEffectGo;
        private Animation _greetingEffectAnim;
        private string _curCharacterAnimPath;

        //1 生命周期相关
        /// <summary>
        /// 获取相关组件
        /// </summary>
        void Awake()
        {
            if (this._friendGreetView == null)
            {
                this._friendGreetView = this.transform.FindComponent<FriendGreetView>("FriendGreetView");
            }
            if (this._characterRootTf == null)
            {
                this._characterRootTf = this.transform.FindComponent<Transform>("CharacterRoot");
            }
            
            if (this._microPhoneManager == null)
            {
                this._microPhoneManager = this.transform.FindComponent<MicroPhoneManager>("MicroPhone");
            }
        }

        // Use this for initialization
        void Start()
        {
            string friendJsonPath = string.Empty;
            friendJsonPath = this.UnityGetFriendJsonPath();
            Debug.LogFormat("FriendGreetComponent::Start friendJsonPath => {0}", friendJsonPath);
            // The order matters here. InitView shows the count that InitData sets, and the
            // character callback reads the list that InitData fills.
            this.InitData();
            this.InitView();
            this.InitCharacter(friendJsonPath, this.HandleInitCharacterFinish);
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        void InitData()
        {
            this._curGreetIndex = 0;
            string friendGreetJsonStr = string.Empty;
            //获取机器人配置信息
            friendGreetJsonStr = this.UnityGetFriendGreetJson();
            Debug.LogFormat("FriendGreetComponent::InitData friendGreetJsonStr => {0}", friendGreetJsonStr);
            // With empty or unparsable JSON, the list stays null. PlayNextGreet and
            // HandleInitCharacterFinish then skip greeting playback.
            if (string.IsNullOrEmpty(friendGreetJsonStr))
            {
                Debug.LogErrorFormat("FriendGreetComponent::InitData greetJsonStr is null");
                return;
            }
            FriendGreetConfig friendGreetConfig = null;
            try
            {
                friendGreetConfig = Json.ToObject<FriendGreetConfig>(friendGreetJsonStr);
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("FriendGreetComponent::InitData parse json error => {0}", e.ToString());
            }
            if (friendGreetConfig == null)
            {
                Debug.LogErrorFormat("FriendGreetComponent::InitData friendGreetC\u001Bonfig is null");
                return;
            }
            this._friendGreetItemLst = friendGreetConfig.friendGreetItemLst;
            if (this._friendGreetItemLst == null)
            {
                Debug.LogErrorFormat("FriendGreetComponent::InitData json prase error");
                return;
            }
            this._greetCount = this._friendGreetItemLst.Count;
            if (this._checkGreetDic == null)
            {
                // Ids must be unique and non-null, because Dictionary.Add throws on a duplicate or
                // null key.
                this._checkGreetDic = new Dictionary<string, bool>(this._greetCount);
                for (int index = 0; index < this._greetCount; index++)
                {
                    this._checkGreetDic.Add(this._friendGreetItemLst[index].id, false);
                }
            }
        }
        /// <summary>
        /// 初始化页面
        /// </summary>
        void InitView()
        {
            this._friendGreetView.handleCloseCallBack = this.HandleExitScene;
            this._friendGreetView.InitView();
            this._friendGreetView.UpdateGreetCount(this._greetCount);
            this._friendGreetView.SetBgGreetCountActive(this._greetCount > 0);
        }
        /// <summary>
        /// 点击角色播放下一个问候
        /// </summary>
        void Update()
        {
            //左键点击
            if (Input.GetMouseButtonDown(0))
            {
                // A tap counts only if press and release are within 5 pixels. A 12-pixel move is
                // treated as a drag and ignored.
                this._orgPos = Input.mousePosition;
            }
            //左键抬起
            if (Input.GetMouseButtonUp(0))
            {
                float distance = Vector3.Distance(Input.mousePosition, this._orgPos);
                if (distance > 5f)
                {
                    return;
                }
                //射线检测
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (Physics.Raycast(ray, out hitInfo))
                {
                    // Any collider whose GameObject name contains "Character" counts as a hit on
                    // the avatar.
                    if (hitInfo.collider.gameObject.name.Contains("Character"))
                    {
                        this.PlayNextGreet();
                    }
                }
            }
        }
        /// <summary>
        /// 初始化角色
        /// </summary>
        void InitCharacter(string characterJsonPath, Action<Jalnetro.Characters.Character> handleInitCharacter)
        {
            // The loading view is only removed in HandleInitCharacterFinish, which runs only after
            // assembly.
            if (string.IsNullOrEmpty(characterJsonPath))
            {
                Debug.LogFormat("FriendGreetComponent::InitCharacter parame error");
                return;
            }
            if (this._friendCharacter == null)
            {
                MonoSingleton<CharacterManager>.instance.AssembleCharacter(characterJsonPath, CharacterType.Salsa, handleInitCharacter);
            }
        }
        /// <summary>
        /// 初始化角色完成
        /// </summary>
        void HandleInitCharacterFinish(Jalnetro.Characters.Character chara)
        {
            loadingView.DestroySelf();
            Debug.Log("FriendGreetComponent::HandleInitCharacterFinish");
            this._friendCharacter = chara;
            this._friendCharacter.transform.SetParent(this._characterRootTf);
            this._friendCharacter.transform.localPosition = Vector3.zero;
            this._friendCharacter.transform.localEulerAngles = Vector3.zero;
            this._friendCharacter.transform.localScale = Vector3.one;
            this._friendCharacter.SetDynamicBoneEnable(true);
            this._salsa3D = this._friendCharacter.animationPlayer.gameObject.GetOrAddComponent<Salsa3D>();
            this._salsaSync = this._friendCharacter.animationPlayer.gameObject.GetOrAddComponent<CM_SalsaSync>();
            this._salsaSync.enabled = false;
            // Once the character exists, the greeting at index 0 starts playing automatically. It
            // is marked heard only when PlayGreetFinish runs.
            if (this._friendGreetItemLst != null && this._friendGreetItemLst.Count > 0)
            {
                //获取记录播放过的greet
                FriendGreetItem friendGreetItem = this._friendGreetItemLst[this._curGreetIndex];
                this.LoadAndPlayGreet(friendGreetItem);
            }
            // 通知原生
            this.UnityAssembleCharacterFinish();
            MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
        }
        /// <summary>
        /// 加载greet资源
        /// </summary>
        void LoadAndPlayGreet(FriendGreetItem friendGreetItem)
        {
            if (friendGreetItem == null)
            {
                Debug.LogError("FriendGreetComponent::LoadGreetRes param is error");
                return;
            }
            Debug.LogFormat("FriendGreetComponent::LoadGreetRes audioPath => {0} | animPath => {1}", friendGreetItem.audioPath, friendGreetItem.animPath);

            // This must be set before LoadAndPlayGreetingEffect, because the prop path is derived
            // from it.
            _curCharacterAnimPath = friendGreetItem.animPath;
            // The prop is loaded first and left hidden. ReplayGreeting shows it once the audio is
            // ready.
            LoadAndPlayGreetingEffect(() =>
            {
                this.StartCoroutine(this.ReplayGreeting(friendGreetItem.animPath, friendGreetItem.audioPath));
            });
        }
        /// <summary>
        /// 加载greet动画
        /// </summary>
        void LoadGreetAnim(string animPath, Action<bool> handleLoadAnimFinish = null)
        {
            if (string.IsNullOrEmpty(animPath))
            {
                Debug.LogError("FriendGreetComponent::LoadGreetAnim param is error");
                return;
            }
            //加载动画
            string abName = animPath;
            // The bundle name is the full animPath, and the asset inside it is named after the
            // file name.
            string assetName = QFrame.Path.GetFileName(abName, true);
            MonoSingleton<ResourceManager>.instance.LoadAssetAsync(abName, assetName, (GameObject asset) =>
            {
                if (asset != null)
                {
                    Scenario scenario = asset.GetComponent<Scenario>();
                    if (scenario == null)
                    {
                        Debug.LogErrorFormat("bundle  the script PlayGreeting is null  => {0}", abName);
                        if(handleLoadAnimFinish != null)
                        {
                            handleLoadAnimFinish(false);
                        }
                        return;
                    }
                    int characterIndex = this._friendCharacter.index;
                    // scenario.animations must have an entry at this character's index.
                    AnimationClip bodyClip = scenario.animations[characterIndex].bodyClip;
                    AnimationClip[] eyeAnimations = scenario.animations[characterIndex].eyeAnimations;
                    QAnimation animEvent = this._friendCharacter.animationPlayer.gameObject.GetOrAddComponent<QAnimation>();
                    if (animEvent != null)
                    {
                        //播放完成设置事件（新的模型会根据动画变化）
                        animEvent.OnAnimationEnd = this.OnCharacterAnimationEnd;
                        animEvent.SetAnimEvent(bodyClip);
                    }
                    //播放动画
                    this._friendCharacter.animationPlayer.PlayBodyAnimation(bodyClip);
                    this._friendCharacter.animationPlayer.PlayEyeAnimation(eyeAnimations);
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
        /// 加载greet音频
        /// </summary>
        void LoadGreetAudio(string audioPath, Action<AudioClip> handleLoadAudioFinish = null)
        {
            if (string.IsNullOrEmpty(audioPath))
            {
                Debug.LogError("FriendGreetComponent::LoadGreetAudio param is error");
                return;
            }
            // Only paths whose extension contains "wav" are loaded. For any other path the
            // callback never runs, so that greeting gets no audio, lip-sync or effect.
            if (!System.IO.Path.GetExtension(audioPath).Contains("wav"))
            {
                Debug.LogError("FriendGreetComponent::LoadGreetAudio load file Extension is wav");
                return;
            }
            audioPath = QFrame.Path.GetRemotePath(audioPath);
            this.StartCoroutine(this._microPhoneManager.LoadAudioClip(audioPath, (AudioClip audioClip) =>
            {
                
                // A failed load skips the callback, with the same result.
                if (audioClip == null)
                {
                    Debug.LogError("FriendGreetComponent::LoadGreetAudio load audio error");
                    return;
                }
                if(handleLoadAudioFinish != null)
                {
                    handleLoadAudioFinish(audioClip);
                }
            }));
        }
        /// <summary>
        /// 角色动画播放完成
        /// </summary>
        /// <param name="clipName"></param>
        void OnCharacterAnimationEnd(string clipName)
        {
            // When the body animation ends naturally, the greeting counts as heard, just as a tap
            // would.
            this.PlayGreetFinish();
        }
        /// <summary>
        /// 重新播放动画和问候
        /// </summary>
        void RePlayAnimAndGreeting()
        {
            if (this._friendCharacter == null)
            {
                return;
            }
            MonoSingleton<CharacterManager>.instance.StopCharacterAnim(this._friendCharacter);
            MonoSingleton<CharacterManager>.instance.RePlayCharacterAnim(this._friendCharacter);
        }
        /// <summary>
        /// 播放下一个Greet
        /// </summary>
        void PlayNextGreet()
        {
            if (this._friendGreetItemLst == null)
            {
                return;
            }
            // Finish must run before the increment, because PlayGreetFinish reads the id at
            // _curGreetIndex. With 3 greetings and index 2, a tap finishes item 2, moves to 3 and
            // shows the no-greeting view. Later taps land in the else branch.
            if (this._curGreetIndex < this._friendGreetItemLst.Count)
            {
                this.PlayGreetFinish();
                this._curGreetIndex++;
                if (this._curGreetIndex >= this._friendGreetItemLst.Count)
                {
                    this.ShowNoGreetView();
                    return;
                }
                //获取记录播放过的greet
                FriendGreetItem friendGreetItem = this._friendGreetItemLst[this._curGreetIndex];
                this.LoadAndPlayGreet(friendGreetItem);
            }
            else
            {
                ShowNoGreetView();
            }
        }
        /// <summary>
        /// 显示没有问候
        /// </summary>
        void ShowNoGreetView()
        {
            this._friendGreetView.SetBgGreetCountActive(false);
            this._friendGreetView.SetNoMoreGreetActive(true);
            if (this._salsa3D != null)
            {
                this._salsa3D.Stop();
            }
            if (this._salsaSync != null)
            {
                this._salsaSync.enabled = false;
            }
            MonoSingleton<CharacterManager>.instance.StopCharacterAnim(this._friendCharacter);
            // Plays the no-message animation once, then returns to the breathing idle.
            this._friendCharacter.animationPlayer.PlayDefalutNoMessageAnim((string clipName) =>
            {
                this.StartCoroutine(this._friendCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));
            });
        }
        /// <summary>
        /// 播放greet完成
        /// </summary>
        void PlayGreetFinish()
        {
            if (this._salsa3D != null)
            {
                this._salsa3D.Stop();
            }
            if (this._salsaSync != null)
            {
                this._salsaSync.enabled = false;
            }
            this._friendCharacter.animationPlayer.Stop();
            QAnimation animEvent = this._friendCharacter.animationPlayer.gameObject.GetComponent<QAnimation>();
            if (animEvent != null)
            {
                animEvent.OnAnimationStart = null;
                animEvent.OnAnimationEnd = null;
            }

            this.DestoryGreetingEffect();
            // Runs one frame later, then disables lip-sync again and stops the player before the
            // breathing idle.
            this.StartCoroutine(this.DelayPlayDefaultAnim());
            string greetId = this._friendGreetItemLst[this._curGreetIndex].id;
            // Each id is reported and counted only once, even if both the animation end and a tap
            // finish it.
            if (this._checkGreetDic[greetId])
            {
                return;
            }
            this._checkGreetDic[greetId] = true;
            this._greetCount--;

            this._friendGreetView.UpdateGreetCount(this._greetCount);
            this._friendGreetView.SetBgGreetCountActive(this._greetCount > 0);
            this.UnityGreetPlayFinish(greetId);
        }
        /// <summary>
        /// 延迟播放默认动画
        /// </summary>
        IEnumerator DelayPlayDefaultAnim()
        {
            yield return null;
            this._salsaSync.enabled = false;
            this._friendCharacter.animationPlayer.Stop();
            this._friendCharacter.animationPlayer.PlayDefaultBreathAnim(null);
        }
        /// <summary>
        /// 重播greeting
        /// </summary>
        IEnumerator ReplayGreeting(string animPath, string audioPath = "", Action<AudioClip> handleCallBack = null)
        {
            // Loading starts one frame later.
            yield return null;
            this.LoadGreetAnim(animPath, (bool ret) =>
            {
                if (!ret)
                {
                    return;
                }
                //停止动画
                MonoSingleton<CharacterManager>.instance.StopCharacterAnim(this._friendCharacter);

                // The prop stays hidden while the audio loads.
                this.HideAndStopGreetingEffect();

                this.LoadGreetAudio(audioPath, (AudioClip audioClip) =>
                {
                    audioClip.name = "greeting";

                    // The steps follow a fixed order: the clip is assigned first, then the body
                    // animation restarts, then the prop appears, then SALSA plays. Sync is enabled
                    // last, so mouth, body and prop start together.
                    this._salsa3D.SetAudioClip(audioClip);

                    this._salsa3D.Stop();
                    MonoSingleton<CharacterManager>.instance.RePlayCharacterAnim(this._friendCharacter);


                    this.LoadAndPlayGreetingEffect();

                    this._salsa3D.Play();

                    this._salsaSync.enabled = true;
                });
            });
        }

        /// <summary>
        /// Every path through this method calls handleLoadEffectFinish exactly once, so greeting
        /// playback waits for it but never blocks on a missing prop.
        /// </summary>
        private void LoadAndPlayGreetingEffect(Action handleLoadEffectFinish = null)
        {
            Debug.Log("LoadAndPlayEffect");
            
            if(string.IsNullOrEmpty(this._curCharacterAnimPath))
            {
                if(handleLoadEffectFinish != null)
                {
                    handleLoadEffectFinish();
                }

                return;
            }

            // A live prop is reused and restarted. Only when none exists is one loaded.
            if(this._greetingEffectGo == null)
            {
                if(this._greetingEffectGo != null)
                {
                    this._greetingEffectGo.SetActive(false);
                    GameObject.Destroy(this._greetingEffectGo);
                    this._greetingEffectGo = null;
                }
                //这个名字是固定的格式
                string propAssetPath = this._curCharacterAnimPath.Substring(0, this._curCharacterAnimPath.Length - this._friendCharacter.CharacterSex.ToString().Length) + "prop";
                // If the prop file is missing, the greeting still plays without a prop.
                if (Utils.FileUtility.Exists(propAssetPath))
                {
                    string assetName = QFrame.Path.GetFileName(propAssetPath, true);

                    MonoSingleton<ResourceManager>.instance.LoadAssetAsync(propAssetPath, assetName, (GameObject effectPrefab) =>
                    {
                        if(effectPrefab == null)
                        {
                            Debug.LogErrorFormat("LoadAndPlayGreetingEffect load error abName => {0}", propAssetPath);
                            if (handleLoadEffectFinish != null)
                            {
                                handleLoadEffectFinish();
                            }
                            return;
                        }
                        this._greetingEffectGo = GameObject.Instantiate(effectPrefab, this._characterRootTf);
                        this._greetingEffectGo.transform.localPosition = Vector3.zero;
                        this._greetingEffectGo.transform.localScale = Vector3.one;
                        this._greetingEffectAnim = this._greetingEffectGo.GetComponent<Animation>();
                        // With autoplay off and the prop hidden, it starts only when this method
                        // runs again and finds it present.
                        this._greetingEffectAnim.playAutomatically = false;
                        this.HideAndStopGreetingEffect();
                        //如果有相机，把相机对象干掉
                        Camera[] cameraArr = this._greetingEffectGo.GetComponentsInChildren<Camera>(true);
                        if(cameraArr != null && cameraArr.Length > 0)
                        {
                            for (int index = 0; index < cameraArr.Length; index++)
                            {
                                if(cameraArr[index] != null)
                                {
                                    cameraArr[index].gameObject.SetActive(false);
                                    GameObject.Destroy(cameraArr[index].gameObject);
                                }
                            }
                        }
                        if (handleLoadEffectFinish != null)
                        {
                            handleLoadEffectFinish();
                        }
                    });
                    return;
                }
                Debug.LogErrorFormat("LoadAndPlayGreetingEffect file not exit => {0}", propAssetPath);
                if (handleLoadEffectFinish != null)
                {
                    handleLoadEffectFinish();
                }
                return;
            }
            if (this._greetingEffectGo != null)
            {
                this._greetingEffectGo.SetActive(true);
                this._greetingEffectAnim.Stop();
                this._greetingEffectAnim.Play();
            }
            if (handleLoadEffectFinish != null)
            {
                handleLoadEffectFinish();
            }
        }

        /// <summary>
        /// The prop is kept for reuse here. DestoryGreetingEffect removes it.
        /// </summary>
        private void HideAndStopGreetingEffect()
        {
            if (this._greetingEffectGo != null)
            {
                if(this._greetingEffectAnim != null)
                {
                    this._greetingEffectAnim.Stop();
                }
                this._greetingEffectGo.SetActive(false);
            }
        }

        private void DestoryGreetingEffect()
        {
            if (this._greetingEffectGo != null)
            {
                if (this._greetingEffectAnim != null)
                {
                    this._greetingEffectAnim.Stop();
                }
                this._greetingEffectGo.SetActive(false);
                GameObject.Destroy(this._greetingEffectGo);
                this._greetingEffectGo = null;
            }
        }

        /// <summary>
        /// 退出当前场景
        /// </summary>
        void HandleExitScene()
        {
            // Lip-sync is stopped before the host is told. The character itself is destroyed only
            // in NativeExitFriendGreetScene.
            if (this._salsa3D != null)
            {
                this._salsa3D.Stop();
            }
            if (this._salsaSync != null)
            {
                this._salsaSync.enabled = false;
            }
            this.UnityExitFriendGreetScene();
        }

        //2 提供给原生接口

        public void NativeSendGreetFinish()
        {
            Debug.LogFormat("FriendGreetComponent::NativeSendGreetFinish");
            if (this._friendCharacter != null)
            {
                if (this._salsaSync != null)
                {
                    this._salsaSync.enabled = false;
                }
                this._friendCharacter.animationPlayer.PlayDefalutRecMsgAnim((string clipName) =>
                {
                    this.StartCoroutine(this._friendCharacter.animationPlayer.PlayDefalutWithClipName("PlayDefaultBreathAnim"));
                });
            }
        }

        //3 调用原生接口

        public void NativeExitFriendGreetScene()
        {
            Debug.LogFormat("FriendGreetComponent::NativeExitFriendGreetScene");
            if (this._salsa3D != null)
            {
                this._salsa3D.Stop();
            }
            if (this._friendCharacter != null)
            {
                //停止动画
                MonoSingleton<CharacterManager>.instance.StopCharacterAnim(this._friendCharacter);
                // Stopping the animation runs before the character's GameObject is destroyed.
                GameObject.Destroy(this._friendCharacter.gameObject);
            }
        }

        //4 调用原生相关

        /// <summary>
        /// Unity获取朋友Json路径
        /// </summary>
        /// <returns></returns>
        string UnityGetFriendJsonPath()
        {
            Debug.LogFormat("FriendGreetComponent::UnityGetFriendJsonPath");
            return HomeNative._unityGetFriendJsonPath();
        }
        /// <summary>
        /// Unity获取朋友问候数据
        /// </summary>
        /// <returns></returns>
        string UnityGetFriendGreetJson()
        {
            Debug.LogFormat("FriendGreetComponent::UnityGetFriendGreetJson");
            return HomeNative._unityGetFriendGreetJson();
        }
        /// <summary>
        /// 通知原生Unity组装模型完成
        /// </summary>
        void UnityAssembleCharacterFinish()
        {
            Debug.LogFormat("FriendGreetComponent::UnityAssembleCharacterFinish");
            HomeNative._unityAssembleCharacterFinish("FriendGreet");
        }
        /// <summary>
        /// Unity通知原生greet播放完成
        /// </summary>
        /// <param name="id"></param>
        void UnityGreetPlayFinish(string id)
        {
            Debug.LogFormat("FriendGreetComponent::UnityGreetPlayFinish greet 播放完成 {0}", id);
            HomeNative._unityGreetPlayFinish(id);
        }
        /// <summary>
        /// 通知原生Unity退出朋友问候场景
        /// </summary>
        void UnityExitFriendGreetScene()
        {
            Debug.LogFormat("FriendGreetComponent::UnityExitFriendGreetScene 退出场景");
            HomeNative._unityExitFriendGreetScene();
        }
    }
    /// <summary>
    /// 朋友问候配置
    /// </summary>
    public class FriendGreetConfig
    {
        public List<FriendGreetItem> friendGreetItemLst;
    }
    /// <summary>
    /// 朋友问候配置子项
    /// </summary>
    public class FriendGreetItem
    {
        public string id = string.Empty;
        public string animPath = string.Empty;//动画路径
        public string audioPath = string.Empty;//音频路径
    }
}
