/*
 * Declares managed entry points into a native plugin library, plus a separate scene-load callback
 * contract. Every extern in HomeNative binds through P/Invoke to a native export with the same
 * name, since none sets an EntryPoint. Methods returning string pull paths, JSON text and flags
 * from the native host, while the void ones push events and results to it. No managed logic sits
 * between a caller and the native code, so any change to a name, parameter order or type here must
 * be matched exactly on the native side.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// P/Invoke resolves the library and each export lazily, so a missing library or export surfaces as
/// DllNotFoundException or EntryPointNotFoundException at the first call of that method, not at
/// startup.
/// </summary>
public static class HomeNative
{
    /// <summary>
    /// For every string-returning extern, the default marshaller copies the returned native char
    /// pointer into a managed string and then frees that pointer, so native code must return heap
    /// memory the runtime can release, never a static or stack buffer; a null pointer comes back as
    /// null.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentInitSenceName ();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentRecordVideoPath ();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _wantToBack();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _toast (string message);

    /// <summary>
    /// Flag-like values here and elsewhere, such as isChange or isLightOn, cross as strings rather
    /// than bool, so caller and native code must agree on their exact text.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _setUpComplete (string isChange);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _loadSceneComplete (string sceneName);

	/// <summary>
	/// String arguments are copied into a temporary native buffer that lives only for the duration
	/// of the call, so native code that keeps a path after returning must copy it.
	/// </summary>
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _setCurrentInitSenceName (string strName);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _setCurrentRecordVideoPath (string strVideoPath);
	/// <summary>
	/// Returns a plain int with no enum on this side; callers compare it against whatever status
	/// codes the native side produces.
	/// </summary>
	[DllImport("JalneTroUnityPlugin")]
	public static extern int _getNetworkStatus();
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _hideRecordBtn ();
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _showRecordBtn ();
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _reloadData ();

    /// <summary>
    /// These share methods take only a video file path and return nothing, so this side gets no
    /// success or failure result from the call itself.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityShareToMusiclly (string strVideoPath);

    [DllImport("JalneTroUnityPlugin")]
	public static extern void _unityShareToInstagram (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityShareToSnapchat (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityShareToFacebook (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityShareToTwitter (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityShareToMore (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unitySaveToAlbum (string strVideoPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityReloadData (string folderPath);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityGifCount (string gifCount);
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityAvatatPath (string avatatPath);
	[DllImport("JalneTroUnityPlugin")]
    public static extern void _switchFlashLights(string isLightOn);  
    /// <summary>
    /// With out int, the runtime passes the address of an int and the caller reads whatever the
    /// native code wrote there after the call returns.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _detectFacebookInstall(out int _iInstall);
   	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _detectMusicllyInstall(out int _iInstall);
   	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _detectInstagramInstall(out int _iInstall);
   	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _detectSnapchatInstall(out int _iInstall);
	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _unityFeatureInvariant();
	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _unityDownloadDataStatus(string status);
	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _unityGifMainfest(string mainfestJson);
   	[DllImport("JalneTroUnityPlugin")]
   	public static extern void _unityTakePhotePath(string photePath);
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityDownloadProcess(string process);
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityScenarioName(string scenarioName);
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityDialogCallback(string type);
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentRenderGifSaveFolder();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentGifBundlePath();

    /// <summary>
    /// Frame rate, width and height come back as strings, so callers must parse the numbers
    /// themselves and handle text that does not parse or a null result.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentGifFrameRate();
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentGifFrameWidth();
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentGifFrameHeight();
    /// <summary>
    /// The attribute still applies to the extern below it; the blank line in between does not
    /// detach it.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]

    public static extern string _getCurrentFeatureSaveBundleFolder();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentUserInfoFolder();
    /// <summary>
    /// Both strings are passed positionally, so the native export must take two char pointers in
    /// this same order.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityCallbacFeatureIsChanged(string isChange,string strCharatorJosn);

    /// <summary>
    /// The three _marge functions report to native code: a path for the single and double variants,
    /// or an error string for the failure case.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _margeGifFromNativeReceived(string path);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _margeDoubleGifFromNativeReceived(string path);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _margeGifFromNativeError(string strError);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityCallNativeAddPage();
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _loadSceneAssetsComplete (string name);

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCurrentDoubleLensBundlePath();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getRootUrl();
	/// <summary>
	/// Sends two strings, featureType then lockType, in that order; the native side must accept
	/// them positionally.
	/// </summary>
	[DllImport("JalneTroUnityPlugin")]
	public static extern void _unityFeatureItemLockToNative(string featureType,string lockType);

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getBooIsInstall();
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getFilmPath();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityVrFilmRecordDoneCallback(string vrFilmSavePath);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityFilmAllCharaterLoadDoneCallback();

    //照片馆
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getPhotoBoothOtherJson();

    //render config
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unitySenderPhotoBothJsonConfig(string ConfigJsonPath);

    /// <summary>
    /// Passes the saved image path first and the renderType string second.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityRenderResult(string imageSavePath, string renderType);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityCanNotAddSticker();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityStopPhotoBoothRenderSucces();

    /// <summary>
    /// The offset arrives as a string, so converting it to numbers is left to the caller.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetProfileCharacterOffset();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityGreetingRecordAudioFinish(string greetingAudioPath);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityGreetingRecordFinish(string greetingSavePath);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityGreetingPreRecordAudio();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityGreetingBackPreRecord();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetFriendJsonPath();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetFriendGreetJson();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityGreetPlayFinish(string greetID);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityExitFriendGreetScene();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getAppCurrentVersion();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getMyHomeJsonData();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityMyHomePhotoSaveDone(string saveSavePath);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unitySenderMyhomeJsonConfig(string ConfigJsonPath);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityAddStickerSuccess(string resName);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityDelStickerName(string resName);

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getFriendsCount();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityCanNotAddAinmSticker(string _str);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityAssembleCharacterFinish(string sceneName);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityMyhomeIsChange(string isChange);

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _getCharacterIsChange();

    /// <summary>
    /// Both character JSON getters take a type string and return JSON text, or null when the native
    /// side returns a null pointer.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetCharacterJson(string type);

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetDefaultCharacterJson(string type);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityLogError(string log);

    /// <summary>
    /// A bool parameter without MarshalAs is marshaled as a 4-byte Win32-style BOOL, so the native
    /// function must take an int-sized value, not a one-byte bool.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityCameraFrontNow(bool bFront);

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityVuforiaNotSupport();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityTapScreenAction();

    [DllImport("JalneTroUnityPlugin")]
    public static extern void _unityShowCurrentSceneSuccess(string resName);

    /// <summary>
    /// These three getters report their answers as strings, so callers compare text instead of
    /// receiving a bool.
    /// </summary>
    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityGetAppIsForeign();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityCheckBOtherHomeNow();

    [DllImport("JalneTroUnityPlugin")]
    public static extern string _unityARInitWithFrontCamera();

}

/// <summary>
/// Contract for an object a scene loader can poll with IsReady and notify around a load:
/// OnPreLoadScene is meant for before the load and OnPostLoadScene for after, each receiving the
/// scene name.
/// </summary>
public interface ISceneLoadEventHandler
{
    bool IsReady();

    void OnPreLoadScene(string sceneName);

    void OnPostLoadScene(string sceneName);

}
