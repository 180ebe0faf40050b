/*
 * Does the same job as the feature icon item for suits, which arrive as zip archives: presence is
 * checked as a folder, the download is saved as "<saveName>.zip", and a successful result unpacks
 * it into a folder with the save name and deletes the archive. StartDownImage shows a default icon
 * or a placeholder, DownLoadImageResult sets the save name and hides the download button when the
 * folder exists, and DownLoadAssetBunldeWith starts the download and listens for network changes
 * until the result or a disconnect. UpdateBodyMeshWithType builds assembly data from the save name
 * and saves the choice.
 */
using System;
using System.Collections;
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
using UnityEngine.Networking;

public class DownLoadSuit : MonoBehaviour
{
    public Texture2D IconTexture2D;
    public RawImage IconRawImage;
    public string imageUrl;
    public string imageName;
    public GameObject DownLoadBtObj = null;
    public GameObject StatusObj=null;
    public GameObject DownLoadBgObj = null;
    public string rs_version;
    public string last_version;
    /// <summary>
    /// Full suit URL; turned into the download URL and saved as the first half of the "url,name"
    /// string.
    /// </summary>
    public string assetBundleUrlAll;
    public string assetBundleName;

    [SerializeField]
    public Text titleLb;
    ThumbnailToggle _thumbnailToggle;

    Dictionary<string, string> asDictionary;
    private bool isDownLoading;

    private int zipRes;

    /// <summary>
    /// Set only in DownLoadImageResult, so the download, unpacking and assembly all use the value
    /// worked out when the icon arrived.
    /// </summary>
    private string assetBundleSaveName;
    /// <summary>
    /// Passed as it stands to native code by SuitItemLock.
    /// </summary>
    public string isBooLock;
    public string lock_status;
    public GameObject BooLockBtObj = null;

    // Start is called before the first frame update
    void Start() {
        _thumbnailToggle = GetComponent<ThumbnailToggle>();
        if (_thumbnailToggle != null)
        {
            _thumbnailToggle.SetUpToggle();
        }

        isDownLoading = false;
        
    }

    public void StartDownImage() {
        if (!IconRawImage)
        {
            return;
        }

        // Default suits take the parent SuitItemInit's icon for the profile's sex and hide both
        // download visuals, with no fetch.
        if (Help.DEFULT_IMAGE_ICON_NAME.Contains(assetBundleName)){
            SuitItemInit suitItemInit = transform.parent.GetComponent<SuitItemInit>();
            if (CharacterProfile.instance.sex == Sex.female)
            {
                IconRawImage.texture = suitItemInit.female_defaultIcon;
            }
            else
            {
                IconRawImage.texture = suitItemInit.male_defaultIcon;
            }
            DownLoadBgObj.SetActive(false);
            DownLoadBtObj.SetActive(false);
            return;
        }

        // A blank 128x128 texture, tinted with the download color, shows until the image arrives
        // and also receives it.
        Texture2D TexDemo = new Texture2D(128, 128);
        IconRawImage.texture = TexDemo;
        IconRawImage.color = Help.DOWNLOAD_COLOR;
        if (imageUrl.Equals(string.Empty))
        {
            return;
        }
        NetworkService.ImageDownLoad(imageUrl, null, DownLoadImageResult, TexDemo,
            Help.GetBodyABSaveFolder(assetBundleName));
    }


    void DownLoadImageResult(Dictionary<string, object> DownImgResultDic)
    {

        if (DownImgResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
        {
            string requestResult = DownImgResultDic[JalneTroInterface.REQUESTRS].ToString();
            // Success is a REQUESTRS value of "1"; anything else only logs, and a result without
            // the key is ignored.
            if (requestResult.Equals("1"))
            {
                Help.DebugLog("图片加载成功！");
                if (DownLoadBtObj)
                {
                    DownLoadBtObj.SetActive(true);
                    DownLoadBgObj.SetActive(false);
                }

                // For names in Help.DEFAULT_AB_NAMES the save name is the bundle name itself.
                assetBundleSaveName = Help.GetItemResSaveNameWith(Help.GetCurrentPlanfromAssetsBundleUrl(assetBundleUrlAll), assetBundleName);
                if (Help.DEFAULT_AB_NAMES.Contains(assetBundleName)){
                    assetBundleSaveName = assetBundleName;
                }

                // A suit counts as present when its unpacked folder exists; then the button hides,
                // the tint is restored and the toggle's currentLoadAbPath is set.
                if (Directory.Exists(Help.GetBodyABSaveFolder(assetBundleName) + assetBundleSaveName))
                {
                    Help.DebugLog("资源文件存在！");
                    if (DownLoadBtObj)
                    {
                        DownLoadBtObj.SetActive(false);
                    }
                    IconRawImage.color = Color.white;
                    _thumbnailToggle = GetComponent<ThumbnailToggle>();
                    if (_thumbnailToggle)
                    {
                        _thumbnailToggle.currentLoadAbPath = assetBundleName;
                    }
                }

            }
            else
            {
                Help.DebugLog("图片下载失败！");
            }
        }
    }
    

    public void DownLoadAssetBunldeWith() {
        // Same checks in the same order as the feature item: version mismatch, icon still loading,
        // no network, a download in progress, then an empty name or URL.
        if (Help.ShowResVersionNotMatch(last_version) == 1){
            return;
        }

        if (DownLoadBgObj.active)
        {
            return;
        }
        if (!Help.checkNetworkReachability())
        {
            HomeNative._toast("Network disconnected.Check your network.");
            return;
        }
        // 当没有网络时不可下载
        if (isDownLoading) {
            return;
        }
        Help.DebugLog("DownLoadAssetBunldeWith==");
        if (assetBundleName.Equals (string.Empty) || assetBundleUrlAll.Equals (string.Empty)){
            return;
        }
        _thumbnailToggle.ShowStartDownloadAsset();
        _thumbnailToggle.currentLoadAbPath = assetBundleName;
        // Subscribed before the request, so a disconnect during the download reaches
        // NetWorkChange.
        NetWorkCheck.netWorkCheckDelegate += NetWorkChange;
        // The archive is saved as "<saveName>.zip". It is unpacked and removed once a successful
        // result arrives.
        DownLoadAssetTypeBundle.instance.StartDownLoadAssetTyptBundle(Help.GetCurrentPlanfromAssetsBundleUrl(assetBundleUrlAll), AssetBunldeDownLoadResult, AssetBunldeLoadProgess, assetBundleSaveName + ".zip");
        isDownLoading = true;
    }

    private void AssetBunldeDownLoadResult(Dictionary<string, object> resultDic)
    {
        // The download is over either way, so the item may download again and a later network
        // loss no longer concerns it.
        isDownLoading = false;
        NetWorkCheck.netWorkCheckDelegate -= NetWorkChange;
        // On failure the partial zip is removed, retry is offered and nothing is unpacked. The save
        // name from the result is given the ".zip" suffix to match the file on disk.
        if (!resultDic[Help.RESULT].Equals(Help.SUCCES))
        {
            if (resultDic.ContainsKey(Help.SAVE_BUNDLE_NAME))
            {
                string SaveNameRes = resultDic[Help.SAVE_BUNDLE_NAME].ToString()+".zip";
                string fullPath = Help.GetBodyABSaveFolder(SaveNameRes) + SaveNameRes;
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                    Debug.LogError("删除坏的资源文件");
                }
            }
            _thumbnailToggle.SetReTry();
            return;
        }
        Debug.LogError("assetBundleSaveName11111111==="+assetBundleSaveName);
        // With folder F and save name S, the archive F+S.zip is unpacked into F+S, the folder that
        // DownLoadImageResult checks for.
        Help.Unzip(Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName+".zip",//压缩文件路径
         Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName,//解压
         null
         );

        // The archive is deleted after unpacking, so only the folder stays.
        File.Delete(Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName+".zip");
    }

    /// <summary>
    /// Unlike the feature item, progress never clears isDownLoading; only the result or network
    /// loss does.
    /// </summary>
    private void AssetBunldeLoadProgess(float progess) {
        if (_thumbnailToggle)
        {
            _thumbnailToggle.SetProgess(progess);
        }
    }
    /// <summary>
    /// Unpacks and deletes the archive like the success branch, then half a second later sends
    /// progress 1 to the toggle; the passed value is overwritten before use.
    /// </summary>
    IEnumerator UnzipSuit(float Progess){
        
        Help.Unzip(Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName+".zip",//压缩文件路径
             Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName,//解压
         null);

        File.Delete(Help.GetBodyABSaveFolder(assetBundleName)+assetBundleSaveName+".zip");
        
        Progess = 1;

        yield return new WaitForSeconds(0.5f);
        _thumbnailToggle.SetProgess(Progess);
    }
    

    /// <summary>
    /// Unlike the feature item, nothing is checked first, and the color is always looked up for
    /// AssetType.suit whatever currentType is.
    /// </summary>
    public void UpdateBodyMeshWithType(AssetType currentType, Character _character)
    {
        Help.DebugLog ("currentType=="+currentType);
        Help.DebugLog("_character=="+_character);
        BodyTypeData _bodyTypeData = new BodyTypeData();
        _bodyTypeData._assetType = currentType;
        _bodyTypeData._character = _character;
        _bodyTypeData._assetBundleName = assetBundleName;
        _bodyTypeData._assetBundleSaveName = assetBundleSaveName;
        _bodyTypeData._sex = Jalnetro.Resources.CharacterProfile.instance.sex.ToString();
        _bodyTypeData._color = Help.GetTypeColor(AssetType.suit, Jalnetro.Resources.CharacterProfile.instance.sex, _character);
        _bodyTypeData._assetBundleslist = null;

        StartCoroutine(Help.StartAssembleCharacter(_bodyTypeData));
        // Saved as "url,name" along with the sex and the given type.
        Help.SaveInitAssets(assetBundleUrlAll+ "," + assetBundleName, CharacterProfile.instance.sex.ToString(), currentType);
    }

    void GetUpdateMesh(string sex)
    {
    }

    /// <summary>
    /// Index 0 counts as network loss: the download is abandoned, retry is offered if the toggle
    /// exists, and the request is cancelled.
    /// </summary>
    private void NetWorkChange(int index) {
        if (index == 0) {
            Debug.LogError("网络回调==="+assetBundleName);
            Debug.LogError("indexindex==="+index);
            isDownLoading = false;
            NetWorkCheck.netWorkCheckDelegate -= NetWorkChange;
            if (_thumbnailToggle != null) {
                _thumbnailToggle.SetReTry();
            }            
            NetworkService.CancalRequest();
        }

    }

    public void SuitItemLock(){
        Debug.LogError("我是衣服我被锁了");
        
        // Reports the fixed type "suit" and the isBooLock string to native code.
        HomeNative._unityFeatureItemLockToNative("suit",isBooLock);
    }
}
