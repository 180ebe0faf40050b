/*
 * Runs one selectable item's thumbnail: it fetches the icon image, checks the disk for the item's
 * saved asset bundle, downloads that bundle on request and applies it to the character. Start
 * works out the save name; StartDownImage shows a placeholder, and DownLoadImageResult then
 * recomputes the save name and hides the download button when the bundle file already exists.
 * DownLoadAssetBunldeWith hands the download to DownLoadAssetTypeBundle and listens for network
 * changes until the result or a disconnect clears isDownLoading and unsubscribes.
 * UpdateBodyMeshWithType does nothing while the download button is showing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalnetro.Characters;
using Jalnetro.NetWork;
using Jalnetro.Resources;
using Jalnetro.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnetro;

public class DownLoadIconImage : MonoBehaviour {
    public Texture2D IconTexture2D;
    public RawImage IconRawImage;
    public string imageUrl;
    public string imageName;
    public GameObject DownLoadBtObj;
    public GameObject StatusObj;
    public GameObject DownLoadBgObj;
    public string rs_version;
    public string last_version;
    public string assetBundleUrl;
    /// <summary>
    /// Full bundle URL; Help.GetCurrentPlanfromAssetsBundleUrl turns it into the download URL. It
    /// is also stored as the first half of the "url,name" string saved by UpdateBodyMeshWithType.
    /// </summary>
    public string assetBundleUrlAll;
    /// <summary>
    /// Also picks the save folder and is matched against the default icon and default bundle name
    /// lists.
    /// </summary>
    public string assetBundleName;
    public string isShowColorPanel;

    [SerializeField] public Text titleLb;
    private ThumbnailToggle _thumbnailToggle;

    /// <summary>
    /// Blocks a second download while one runs; cleared by the result, by a progress of 1 or by
    /// network loss.
    /// </summary>
    private bool isDownLoading;
    /// <summary>
    /// Name of the bundle file on disk; for names in Help.DEFAULT_AB_NAMES it is the bundle name
    /// itself.
    /// </summary>
    private string assetBundleSaveName;
    public string isBooLock;
    public GameObject BooLockBtObj = null;
    public AssetType CurrentAssetType;

    // Start is called before the first frame update
    void Start () {
        _thumbnailToggle = GetComponent<ThumbnailToggle> ();
        if (_thumbnailToggle != null) {
            _thumbnailToggle.SetUpToggle ();
        }

        isDownLoading = false;
        // Computed here as well, so a download started before the icon result arrives still has a
        // save name.
        assetBundleSaveName = Help.GetItemResSaveNameWith (Help.GetCurrentPlanfromAssetsBundleUrl (assetBundleUrlAll), assetBundleName);
    }

    public void StartDownImage () {
        if (!IconRawImage) {
            return;
        }

        // Default items use the parent FeatureItemInit's icon for the profile's sex and hide both
        // download visuals, so no image is fetched and no bundle is checked.
        if (Help.DEFULT_IMAGE_ICON_NAME.Contains (assetBundleName)) {
            FeatureItemInit featureItemInit = transform.parent.GetComponent<FeatureItemInit> ();
            if(CharacterProfile.instance.sex==Sex.female){
                IconRawImage.texture=featureItemInit.female_defaultIcon;
            }else{
                IconRawImage.texture=featureItemInit.male_defaultIcon;
            }
            DownLoadBgObj.SetActive(false);
            DownLoadBtObj.SetActive(false);
            return;
        }

        // A blank 128x128 texture is shown at once, tinted with the download color, and is also
        // handed to ImageDownLoad, which receives the image.
        Texture2D TexDemo = new Texture2D (128, 128);
        IconRawImage.texture = TexDemo;
        IconRawImage.color = Help.DOWNLOAD_COLOR;

        if (imageUrl.Equals (string.Empty)) {
            return;
        }

        Help.DebugLog ("图片icon下载路径" + Help.GetBodyABSaveFolder (assetBundleName));
        // The icon image is stored in the same folder as the bundle.
        NetworkService.ImageDownLoad (imageUrl, null, DownLoadImageResult, TexDemo, Help.GetBodyABSaveFolder (assetBundleName));
    }

    void DownLoadImageResult (Dictionary<string, object> DownImgResultDic) {
        // Success is a REQUESTRS value of "1"; other values only log, and a result without that
        // key is ignored.
        if (DownImgResultDic.ContainsKey (JalneTroInterface.REQUESTRS)) {
            string requestResult = DownImgResultDic[JalneTroInterface.REQUESTRS].ToString ();
            if (requestResult.Equals ("1")) {
                Help.DebugLog ("图片加载成功！");
                // The button is shown first; the file check below hides it again when the bundle
                // is already saved. The background is hidden only when the button object is set.
                if (DownLoadBtObj) {
                    DownLoadBtObj.SetActive (true);
                    DownLoadBgObj.SetActive (false);
                }

                assetBundleSaveName = Help.GetItemResSaveNameWith (Help.GetCurrentPlanfromAssetsBundleUrl (assetBundleUrlAll), assetBundleName);
                if (Help.DEFAULT_AB_NAMES.Contains (assetBundleName)) {
                    assetBundleSaveName = assetBundleName;
                }

                // A saved bundle restores the white tint and sets the toggle's currentLoadAbPath,
                // which marks the item as ready to apply.
                if (Help.HaveFileExistsWithPath (Help.GetBodyABSaveFolder (assetBundleName) + assetBundleSaveName)) {
                    if (DownLoadBtObj) {
                        DownLoadBtObj.SetActive (false);
                    }
                    IconRawImage.color = Color.white;
                    _thumbnailToggle = GetComponent<ThumbnailToggle> ();
                    if (_thumbnailToggle) {
                        _thumbnailToggle.currentLoadAbPath = assetBundleName;
                    }
                }
            } else {
                Help.DebugLog ("图片下载失败！");
            }

        }
    }

    public void DownLoadAssetBunldeWith () {
        // Checks run in order: version mismatch (a return of 1), icon still loading (background
        // active), no network (a toast), a download in progress, then an empty name or URL.
        if (Help.ShowResVersionNotMatch (last_version) == 1) {
            return;
        }

        if (DownLoadBgObj.active) {
            return;
        }

        if (!Help.checkNetworkReachability ()) {
            HomeNative._toast ("Network disconnected.Check your network.");
            return;
        }
        // 当没有网络时不可下载
        if (isDownLoading) {
            return;
        }

        Help.DebugLog ("DownLoadAssetBunldeWith==");
        if (assetBundleName.Equals (string.Empty) || assetBundleUrlAll.Equals (string.Empty)) {
            return;
        }

        _thumbnailToggle.ShowStartDownloadAsset ();
        _thumbnailToggle.currentLoadAbPath = assetBundleName;
        Help.DebugLog ("DownLoadAssetBunldeWith==------" + assetBundleName);
        
        string DownLoadUrlStr = Help.GetCurrentPlanfromAssetsBundleUrl (assetBundleUrlAll);
        Help.DebugLog("not suit==="+Help.GetCurrentPlanfromAssetsBundleUrl (assetBundleUrlAll));
        // Subscribed before the request starts, so a disconnect during the download reaches
        // NetWorkChange.
        NetWorkCheck.netWorkCheckDelegate += NetWorkChange;
        DownLoadAssetTypeBundle.instance.StartDownLoadAssetTyptBundle (DownLoadUrlStr, AssetBunldeDownLoadResult, AssetBunldeLoadProgess, assetBundleSaveName);
        isDownLoading = true;
    }

    private void AssetBunldeDownLoadResult (Dictionary<string, object> resultDic) {
        // The download is over either way, so the item may download again and a later network
        // loss no longer concerns it.
        isDownLoading = false;
        NetWorkCheck.netWorkCheckDelegate -= NetWorkChange;
         // 判断存在删除
        if (!resultDic[Help.RESULT].Equals (Help.SUCCES)) {
            // A failed download deletes any partial file, so the existence check on the next icon
            // load does not take it for a finished bundle, and offers the download again.
            _thumbnailToggle.SetReTry ();
            // The partial file's path is built from the save name the result reports.
            if (resultDic.ContainsKey (Help.SAVE_BUNDLE_NAME)) {
                string saveBundleName = resultDic[Help.SAVE_BUNDLE_NAME].ToString ();
                string fullPath = Help.GetBodyABSaveFolder (saveBundleName) + saveBundleName;
                if (File.Exists (fullPath)) {
                    File.Delete (fullPath);
                    Debug.LogError ("删除坏的资源文件");
                }
            }
        }
    }

    private void AssetBunldeLoadProgess (float progess) {
        // The flag also clears when the result arrives, whatever the progress reached.
        if (progess == 1) {
            isDownLoading = false;
        }
        if (_thumbnailToggle) {
            _thumbnailToggle.SetProgess (progess);
        }
    }

    /// <summary>
    /// A visible download button means the bundle is not on disk, so there is nothing to assemble.
    /// </summary>
    public void UpdateBodyMeshWithType (AssetType currentType, Character _character) {
        if (DownLoadBtObj.active) {
            return;
        }
        Help.DebugLog ("currentType==" + currentType);
        Help.DebugLog ("_character==" + _character);
        BodyTypeData _bodyTypeData = new BodyTypeData ();
        _bodyTypeData._assetType = currentType;
        _bodyTypeData._character = _character;
        _bodyTypeData._assetBundleName = assetBundleName;
        _bodyTypeData._assetBundleSaveName = assetBundleSaveName;
        _bodyTypeData._sex = CharacterProfile.instance.sex.ToString ();
        _bodyTypeData._assetBundleslist = null;
        // The color comes from the asset type, the profile's sex and the character.
        _bodyTypeData._color = Help.GetTypeColor (currentType, CharacterProfile.instance.sex, _character);
        
        
        StartCoroutine (Help.StartAssembleCharacter (_bodyTypeData));
        // The choice is saved as "url,name"; for example URL "U" and name "N" give "U,N", saved
        // with the sex and type.
        Help.SaveInitAssets (assetBundleUrlAll + "," + assetBundleName, CharacterProfile.instance.sex.ToString(), currentType);
    }

    void GetUpdateMesh (string sex) {
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Index 0 counts as network loss: the download is abandoned, retry is offered and the request
    /// is cancelled. Other values change nothing.
    /// </summary>
    private void NetWorkChange (int index) {
        Debug.LogError("网络回调==="+assetBundleName);
        Debug.LogError("indexindex==="+index);
        if (index == 0) {
            isDownLoading = false;
            NetWorkCheck.netWorkCheckDelegate -= NetWorkChange;
            _thumbnailToggle.SetReTry ();
            NetworkService.CancalRequest ();
        }

    }

    public void FeatureItemLock(){
        Debug.LogError("我被锁了");
        // Sends this item's asset type name with "1" to native code.
        HomeNative._unityFeatureItemLockToNative(CurrentAssetType.ToString(),"1");
    }
}
