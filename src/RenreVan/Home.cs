/*
 * Home is a scene-switching singleton that survives scene changes and reports each stage of a load
 * back to the native side through HomeNative. LoadScene records the target in currentScene and
 * starts an async load. The sceneLoaded callback frees resources and then runs a coroutine that
 * notifies the registered ISceneLoadEventHandlers. It then polls their IsReady until all report
 * ready or a timeout passes, and only after that reports the scene's assets as complete. The rest
 * of the code handles touch-drag rotation of a character, picks label text by system language,
 * stops stickers on 2D collisions, and holds plain data classes for a home layout.
 */
using UnityEngine;
using QFrame;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using Jalnetro.Characters;
using Jalnetro.NetWork;
using Jalnetro.Resources;
using UnityEngine.UI;
using RenreVan;


public class Home : MonoSingleton<Home>
{
    public const string SCENE_HOME = "Home";
    public const string SCENE_AR_SINGLE = "AR Kundan Single";
    public const string SCENE_AR_SINGLE_ARKIT = "ARCameraSingle";
    public const string SCENE_AR_MULTI = "AR Kudan Double";
    public const string SCENE_AR_MULTI_ARKIT = "ARCameraDouble";
    public const string SCENE_SEX_SEL = "Sex Selection";
    public const string SCENE_CHAR_SETUP = "Character Setup"; //捏脸界面
    public const string SCENE_TEST_AR_SINGLE = "Test AR Single";
    public const string SCENE_TEST_AR_MULTI = "Test AR Multiple";
    [HideInInspector]
    public string currentScene = SCENE_HOME;
    
    private const float WAIT_SCENE_TIMEOUT = 3f;
    private const float EXTRA_WAIT_TIME = 0.2f;


    public String loadParam { get; private set; }

    // 只作为其他人的信息使用，如果是自己的数据，必须从SDK中读取
    public String otherCharDescJSON { get; private set; }

    public UnityEvent onLogout;
    public UnityEvent onLoadComplete;
	public FocusEvent onFocus;
    public bool mMyEditNow = false;

    [Serializable]
    public class FocusEvent : UnityEvent<bool> {}

    protected override void Awake()
    {
        base.Awake();
        
        // Only the object that is the singleton instance subscribes to sceneLoaded and registers
        // the ResourceManager, so a second Home does not add the same callbacks twice.
        // DontDestroyOnLoad still runs for every instance.
        if (this == instance)
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            RegisterLoadEvent(MonoSingleton<ResourceManager>.instance);
        }
        
        DontDestroyOnLoad(gameObject);

        AssetUtils.AddSearchPath("?");
        AssetUtils.AddSearchPath(Application.persistentDataPath + "/?");
        AssetUtils.AddSearchPath(Help.GetBodyABSaveFolder(string.Empty) + "?");

        // Turns off all Unity logging from here on, so the Debug.Log, LogWarning and LogError
        // calls in this code print nothing unless logging is turned back on.
        Debug.unityLogger.logEnabled = false;
    }
    private float lastTime ;
    private float curTime;
    void Start()
    {
        lastTime = Time.time;
        // characterIsChange is "0" at start and only becomes "1" through CharacterIsChange.
        characterIsChange = "0";
    }

    void Update()
    {
       
    }

    void OnApplicationFocus(bool focus) { onFocus.Invoke(focus); }

    private void Logout()
    {
        Help.DebugLog("Logout invoked.");
        onLogout.Invoke();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
		Debug.LogFormat("load complete => {0}",scene.name);

		// Cached resources are cleared and unused assets unloaded before listeners and handlers
		// run, so the new scene starts from freed memory.
		MonoSingleton<ResourceManager>.instance.Clear (false);
		Resources.UnloadUnusedAssets ();
		GC.Collect ();

		onLoadComplete.Invoke();
        StartCoroutine(LoadScenePostProcess(scene.name));
        Debug.LogFormat("Native Scene Complepte {0}", scene.name);
        // The native side is told the scene finished loading only when the loaded scene is the one
        // LoadScene asked for. Any other scene still gets the post-process coroutine.
        if (currentScene.Equals(scene.name))
        {
            HomeNative._loadSceneComplete(scene.name);
        }
    }

    /// <summary>
    /// Registration order is the order handlers get OnPostLoadScene and IsReady calls. A handler
    /// already in the list is not added again and only causes a warning.
    /// </summary>
    public void RegisterLoadEvent(ISceneLoadEventHandler handler)
    {
        if (!sceneLoadEventHandlers.Contains(handler))
        {
            sceneLoadEventHandlers.Add(handler);
        }
        else
        {
            Debug.LogWarning("Handler already registered");
        }
    }
    
    /// <summary>
    /// A handler that is not in the list is left alone and only causes a warning.
    /// </summary>
    public void UnregisterLoadEvent(ISceneLoadEventHandler handler)
    {
        if (sceneLoadEventHandlers.Contains(handler))
        {
            sceneLoadEventHandlers.Remove(handler);
        }
        else
        {
            Debug.LogWarning("Handler already registered");
        }
    }

    public void SetLoadParam(string param)
    {
        loadParam = param;
    }

    public void LoadScene(String sceneName)
    {
        Debug.Log("unityLoadSceneCompletion : Unity Receive 1 == "+ sceneName);
        // Asking for the scene that is already current does not reload it. Completion and success
        // are reported to the native side right away.
        if (currentScene.Equals(sceneName))
        {
            Help.DebugLog("4 LoadScene =="+ currentScene);
            HomeNative._loadSceneComplete(currentScene);
            ShowCurrentSceneSuccess();
            return;
        }
        
        // Stops a running LoadScenePostProcess or WaitForAllHandlerReady from the previous load,
        // so it cannot report assets-complete for a scene being replaced.
        StopAllCoroutines();
        
        PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, 1);
        Help.DebugLog("LoadScene started, scene : " +sceneName);
        // currentScene must be set before the async load begins, because OnSceneLoaded and the
        // handlers compare against it when the load finishes.
        currentScene = sceneName;
        Debug.Log("unityLoadSceneCompletion : Unity Receive 2 == "+ currentScene);
        SceneManager.LoadSceneAsync(currentScene);
        Debug.Log("unityLoadSceneCompletion : Unity Receive 3 == "+ currentScene);
        Help.DebugLog("3 LoadScene == "+ sceneName);
    }

    /// <summary>
    /// Handlers first get OnPostLoadScene, then the coroutine waits for them to be ready, and only
    /// after that are assets reported complete. The report is sent even if the wait timed out.
    /// </summary>
    IEnumerator LoadScenePostProcess(String sceneName)
    {
        Help.DebugLog("LoadScenePostProcess invoked, current scene : " + sceneName);
        OnPostLoadScene();
        yield return StartCoroutine(WaitForAllHandlerReady());
        HomeNative._loadSceneAssetsComplete(sceneName);
    }

    /// <summary>
    /// Each frame the loop counts as ready only if every handler returns IsReady. It stops checking
    /// at the first handler that is not ready. With no handlers it is ready at once, so it costs
    /// one frame plus the extra wait.
    /// </summary>
    IEnumerator WaitForAllHandlerReady()
    {
        Help.DebugLog("Waiting for all load scene handlers ready");
        bool ready = true;
        float passedTime = 0;
        do
        {
            ready = true;
            foreach (var handler in sceneLoadEventHandlers)
            {
                ready = ready && handler.IsReady();
                if (!ready)
                {
                    break;
                }
            }

            yield return null;
            // Timeout uses accumulated frame time: at 60 fps, 3 seconds is about 180 frames. After
            // that, an error is logged and the wait ends anyway.
            passedTime += Time.deltaTime;
            if (passedTime > WAIT_SCENE_TIMEOUT)
            {
                Debug.LogError("Wait scene handlers timeout, scene : " + currentScene);
                break;
            }
        } while (!ready);

        // A fixed 0.2 second pause follows every wait, whether it ended by readiness or by
        // timeout.
        yield return new WaitForSeconds(EXTRA_WAIT_TIME);
    }

    private void OnPreLoadScene()
    {
        foreach (var handler in sceneLoadEventHandlers)
        {
            handler.OnPreLoadScene(currentScene);
        }
    }

    private void OnPostLoadScene()
    {
        foreach (var handler in sceneLoadEventHandlers)
        {
            handler.OnPostLoadScene(currentScene);
        }
    }

     /// <summary>
     /// Also sets the CHARATER_IS_CHANGE preference to 1, as LoadScene does on a real scene change.
     /// </summary>
     public void ClearCharacterDefaultAssetBundle()
    {
        CharacterSpawner.instance.DestroyUser();
        PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, 1);
    }
    public void CancalRequest()
    {
        NetworkService.CancalRequest();
    }
    public string characterIsChange = null;
    public void CharacterIsChange()
    {
        characterIsChange = "1";
    }
    public string myhomePlayAnimTag = string.Empty;

    //通知原生界面跳转ShowCurrentSceneSuccess
    public void ShowCurrentSceneSuccess()
    { 
        // Nothing is sent to the native side unless Unity's active scene already matches
        // currentScene, for example while an async load is still running.
        if(currentScene.Equals(SceneManager.GetActiveScene().name))
        {
            HomeNative._unityShowCurrentSceneSuccess(SceneManager.GetActiveScene().name);
        } 
    }

    private List<ISceneLoadEventHandler> sceneLoadEventHandlers = new List<ISceneLoadEventHandler>();
}
namespace RenreVan
{
    /// <summary>
    /// Sets alphaHitTestMinimumThreshold to 0.5, so clicks on this Image count only where the
    /// sprite's alpha is at least 0.5 and pass through more transparent pixels.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class RectBtnClick : Image
    {
        float alp = 0.5f;
        override protected void Start()
        {
            alphaHitTestMinimumThreshold = alp;
        }
    }
}
/// <summary>
/// A touch that begins over any 3D collider turns on rotation, a touch that ends turns it off, and
/// moving touches turn characterRoot around the world up axis.
/// </summary>
public class CharacterRotationContr : MonoBehaviour
{
    public Camera myCamera;
    private bool isEnableRot;
    public GameObject characterRoot;
    private float speed;
    // Use this for initialization
    void Start()
    {
        isEnableRot = false;
        speed = 0.008f;
    }

    // Update is called once per frame
    void Update()
    {

        //鼠标按下时
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began && isHit())
            {
                isEnableRot = true;
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                isEnableRot = false;
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved&&isEnableRot)
            {
                // The horizontal mouse axis is scaled by -360 and then by speed. For example, a
                // Mouse X of 0.5 gives -180 × 0.008 = -1.44 degrees for that frame.
                float turn = Input.GetAxis("Mouse X") * 360 * (-1);
                characterRoot.transform.Rotate(Vector3.up, turn * speed);
            }
        }

    }

    private bool isHit()
    {
        // The ray goes from myCamera through the mouse position. A hit on any collider counts, not
        // only colliders on characterRoot.
        Ray mouseRay = RectTransformUtility.ScreenPointToRay(myCamera, Input.mousePosition);
        RaycastHit hitInfo;
        if (Physics.Raycast(mouseRay, out hitInfo))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
public class SetLanguage : MonoBehaviour {

    private string currentLanguage;
    public Text recordTx;              //Tap to Record
    public Text recordingTx;           //Recording...
    public Text noMoreGreetingTx;      //No more greetings.
    private string s_tap_record = "Tap to Record";
    private string s_recording = "Recording...";
    private string s_no_more_greetings = "No more greetings.";
    void Start () {
        Debug.LogError("Application.systemLanguage=="+Application.systemLanguage);
        // Only Simplified Chinese and the generic Chinese setting switch to the Chinese strings.
        // Every other language, Traditional Chinese included, keeps the English defaults.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.Chinese)
        {
            s_tap_record = "点击录音";
            s_recording = "录音中...";
            s_no_more_greetings = "没有更多招呼啦~";
        }

        // Each label is optional; a label left unassigned is skipped rather than throwing.
        if (recordingTx)
        {
            recordingTx.text = s_recording;
        }

        if (recordTx)
        {
            recordTx.text = s_tap_record;
        }
 
        if (noMoreGreetingTx)
        {
           noMoreGreetingTx.text = s_no_more_greetings;
        }
    }
	
	// Update is called once per frame
	void Update () {

	}
}
// 碰撞测试
public class ColloderTest : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
        // Screen.height / 2 is integer division, then reduced by 44%. For a height of 1920, half
        // is 960 - 422.4 = 537.6. For 1081 it is 540 - 237.6 = 302.4. The object sits that far
        // below its parent's origin.
        float half = Screen.height / 2 - Screen.height / 2 * 0.44f;
        this.gameObject.transform.localPosition = new Vector3(0, -half,0); 
    }
    /**主角与贴纸碰撞**/
    void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.Log("-------开始碰撞------------");
		Debug.Log(coll.gameObject.name);
		GameObject _colliderObj = coll.gameObject;
        // Both first contact and continued contact set stickerIsMove to false, so a sticker stays
        // stopped for as long as it touches this collider.
        MyHomeStickerOpreation _stickerOpreation = getMyHomeStickerOpreation(_colliderObj);
        if(_stickerOpreation!=null)
        {
            _stickerOpreation.stickerIsMove = false;
        }
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        GameObject _colliderObj = coll.gameObject;
        MyHomeStickerOpreation _stickerOpreation = getMyHomeStickerOpreation(_colliderObj);
        if (_stickerOpreation != null)
        {
            _stickerOpreation.stickerIsMove = false;
        }
    }
    void OnCollisionExit2D(Collision2D coll)
    {
        
    }

    /// <summary>
    /// Only an object named "MoveAndRotation" is handled. It is moved under the parentObj of its
    /// MyHomeStickerMoveImage, and the MyHomeStickerOpreation on that new parent is returned. Any
    /// other object gives null.
    /// </summary>
    private MyHomeStickerOpreation getMyHomeStickerOpreation(GameObject _colliderObj)
    {
        MyHomeStickerOpreation opreation = null;
        if (_colliderObj.name.Equals("MoveAndRotation"))
        {
            //将控制图片设置成为贴纸的子控件
            _colliderObj.transform.parent = _colliderObj.GetComponent<MyHomeStickerMoveImage>().parentObj.transform;
            opreation = _colliderObj.transform.parent.GetComponent<MyHomeStickerOpreation>();
        }
        return opreation;
    }
}
// 捏脸头模贴纸 数据
namespace MyHome{
   public class MyHomeDefine
    {
        /// <summary>
        /// Built once, when the class is first used, from Application.persistentDataPath.
        /// </summary>
        public static readonly string savePath = Application.persistentDataPath + "/myHomeConfig.json";
        public static readonly int stickerLimit = 20;
    }
}
namespace MyHome{
    // 最终解析出来的数据
    public class MyHomeData
    {
        public string gender = string.Empty;
        public string create_date = string.Empty;
        public string home_wall = string.Empty;
        public string home_wall_url = string.Empty;
        public string home_floor = string.Empty;
        public string home_floor_url = string.Empty;
        /// <summary>
        /// Starts as an empty list instead of null, so code can add or loop over it without
        /// checking for null.
        /// </summary>
        public List<StickerData> sticker_config = new List<StickerData>();
    }
}
 
namespace MyHome{
    public class CharacterConfig
    {
        public string res = string.Empty;                        // 资源名（带路径+文件名）
        public string res_url = string.Empty;                    // 下载地址
        public string action = string.Empty;
    }
}
namespace MyHome {
    public class StickerData{
        public string res = string.Empty;                          // 资源名称
        public string res_url = string.Empty;                      // 贴纸下载地址
        public string pos = string.Empty;                                  // {x:2,y:3,z:4}
        public string scale = string.Empty;                                // {x:2,y:3,z:4}
        public string rotation = string.Empty;                             // {x:2,y:3,z:4}
        public string isFlip = string.Empty;                               // 1:是 0:否
    }
}
 
namespace MyHome {
    /// <summary>
    /// These entity classes only hold references or names. They have no logic of their own.
    /// </summary>
    public class CharacterRootEntity
    {
        public GameObject characterRootGo;
    }
 
 
    public class MyHomeWallEntity
    {
        public string resName;
    }
    public class MyHomeFloorEntity
    {
        public string resName;
    }
    public class StickerEntity
    {
        public string resName;
        public GameObject stickGo;
    }
    public class PhotoEntity
    {
        public string resName;
        public int type;
    }
}
