/*
 * Makes sure each asset named in a key-to-value dictionary is in the body asset folder, then
 * passes the dictionary to a handler and tells native code the data is ready. Values starting with
 * "http" are downloaded when their file (for suit keys, their unpacked folder) is missing; other
 * values are copied from local storage; keys containing "color" are skipped. Counters reset per
 * batch count the downloads started, sum progress for native reporting and count successes down
 * until autoCheckEnd fires. The shared instance subscribes NetWorkChange once, and on network loss
 * it cancels requests and reports failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Jalnetro.NetWork;
using UnityEngine;
using UnityEngine.Networking;

public class DownLoadOtherCharaterBundles : MonoBehaviour
{
    /// <summary>
    /// Sum of every progress value received in the batch, divided by DownLoadCout when reported.
    /// </summary>
    private float DownLoadProgess = 0;
    /// <summary>
    /// Number of downloads started in the current batch.
    /// </summary>
    private float DownLoadCout = 0;
    private float DownLoadAbCount = 0;
    /// <summary>
    /// Downloads still waiting for a successful result; completion fires when it reaches zero.
    /// </summary>
    private int iDownloadStartCount = 0;
    /// <summary>
    /// The batch's dictionary, passed whole to the handler, including skipped color keys.
    /// </summary>
    private Dictionary<string, string> otherCharacrDictionary;
    public delegate void OtherAssetBundleDownLoadDelegate(Dictionary<string, string> otherDictionary);
    public static event OtherAssetBundleDownLoadDelegate otherAssetBundleDownLoad;
    private static DownLoadOtherCharaterBundles sInstance;
    public Action<Dictionary<string, string>> otherAssetBundleDownLoadHander;

    /// <summary>
    /// The network listener is added only when the instance is first created, so it is subscribed
    /// once.
    /// </summary>
    public static DownLoadOtherCharaterBundles instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new DownLoadOtherCharaterBundles();
                NetWorkCheck.netWorkCheckDelegate += NetWorkChange;
            }
            return sInstance;
        }
    }

	/// <summary>
	/// Static, so it acts on requests in general rather than on one batch; the counters stay as
	/// they are, so the completion handler does not run after a failure.
	/// </summary>
	private static void NetWorkChange(int index)
    {
        Debug.Log("DownLoadOtherCharaterBundles NetWorkChange "+index);
        if (index == 0)
        {
            NetworkService.CancalRequest();
            HomeNative._unityDownloadDataStatus("failure");
        }

    }

    // Start is called before the first frame update
    void Start ()
    {

    }

    public void CancalDownLoad()
    {
    }

    /// <summary>
    /// The JSON path is parsed by Help.JsonCheck; the handler here is always replaced, even with
    /// null.
    /// </summary>
    public void DownLoadOtherWithJson (string jsonPath, Action<Dictionary<string, string>> myotherAssetBundleDownLoadHander)
    {
        Help.DebugLog("1 DownLoadOtherWithJson == " + jsonPath);
        otherAssetBundleDownLoadHander = myotherAssetBundleDownLoadHander;
        otherCharacrDictionary = Help.JsonCheck (jsonPath);
        DownLoadOrCopyAssetBundle (otherCharacrDictionary);
    }

    /// <summary>
    /// A null handerDownloadComplete keeps the handler set by an earlier call.
    /// </summary>
    public void DownLoadOrCopyAssetBundle(Dictionary<string, string> otherDictionary, Action<Dictionary<string, string>> handerDownloadComplete = null)
    {
        Help.DebugLog("1 DownLoadOrCopyAssetBundle == " + otherDictionary);
        // The handler gets this batch's dictionary.
        otherCharacrDictionary = otherDictionary;

        if (handerDownloadComplete != null) {
            otherAssetBundleDownLoadHander = handerDownloadComplete;
        }
        // Reset before the loop so counts from an earlier batch do not mix into this one.
        DownLoadProgess = 0;
        DownLoadCout = 0;
        DownLoadAbCount = 0;
        iDownloadStartCount = 0;

        // A null dictionary does nothing: no native report and no handler call.
        if (otherDictionary != null)
        {
            foreach (var item in otherDictionary)
            {
                Help.DebugLog("otherDictionary==" + otherDictionary.Count);
                var keyStr = item.Key;
                var tValue = item.Value;
                Help.DebugLog("valueStr==="+tValue);
                if (keyStr.Contains("color")) {
                    continue;
                }
                if (tValue.StartsWith("http"))
                {
                    // 服务器路径
                    string DownLoadUrlStr = Help.GetCurrentPlanfromAssetsBundleUrl(tValue);
                    string assetBundleSaveName = Help.GetCurrentAssetBunldeName(tValue);
                    // The save name used below comes from Help.GetSaveBundleName on the raw value.
                    assetBundleSaveName = Help.GetSaveBundleName(item.Value);
                    Help.DebugLog("saveName=="+assetBundleSaveName);
                    // Suits are zip archives unpacked into a folder, so a folder is looked for and
                    // the download is saved with ".zip" added.
                    if (keyStr.Equals("femalesuit") || keyStr.Equals("malesuit"))
                    {
                        if (!Directory.Exists(Help.GetBodyABSaveFolder(assetBundleSaveName) + assetBundleSaveName))
                        {
                            
                            DownLoadCout += 1;
                            DownLoadAbCount += 1;
                            Debug.LogError("suit need download url==="+DownLoadUrlStr);
                            // The dictionary entry goes with the request, so the result can be
                            // traced to its entry.
                            NetworkService.DownloadFileForOtherCharater(DownLoadUrlStr, item, AssetBunldeDownLoadResult,AssetBunldeLoadProgess, ProgessType.augmenter, Help.GetBodyABSaveFolder(string.Empty), assetBundleSaveName+".zip");
                        }
                        
                    }
                    else
                    {
                        if (!Help.HaveFileExistsWithPath(Help.GetBodyABSaveFolder(assetBundleSaveName) + assetBundleSaveName))
                        {
                            DownLoadCout += 1;
                            DownLoadAbCount += 1;
                            Debug.LogError("need download url==="+DownLoadUrlStr);
                            NetworkService.DownloadFileForOtherCharater(DownLoadUrlStr, item, AssetBunldeDownLoadResult,AssetBunldeLoadProgess, ProgessType.augmenter, Help.GetBodyABSaveFolder(string.Empty), assetBundleSaveName);
                        }
                    }
                }
                else
                {
                    // Local values are copied straight away and are not counted, so they never
                    // hold back completion.
                    if (keyStr.Equals("femalesuit") || keyStr.Equals("malesuit")){
                        Help.CopyZipFileToDocment(item.Value);
                    }else{
                        Help.DebugLog("拷贝FemaleInitDictionary222");
                        Help.CopyAssetbundleToDocment(item.Value);
                    }
                    
                }
            }
            
            // Snapshots the number of downloads started. Each successful result counts down from this value.
            iDownloadStartCount = (int)DownLoadCout;
            Help.DebugLog("2 DownLoadOrCopyAssetBundle == " + DownLoadCout);
            // Nothing to download means the batch completes at once; for example two local paths
            // and one color key give DownLoadCout 0, so "1", "true" and the handler follow at
            // once.
            if (DownLoadCout == 0)
            {
                Help.DebugLog("回传TRUE给native");
                HomeNative._unityDownloadProcess("1");
                HomeNative._unityDownloadDataStatus("true");
                if (otherAssetBundleDownLoadHander != null) {
                    otherAssetBundleDownLoadHander(otherCharacrDictionary);
                }
            }
        }
    }

    /// <summary>
    /// A result without RESULT, or a timeout, reports failure and returns before the count goes
    /// down; other failures first delete the saved file by its save name.
    /// </summary>
    private void AssetBunldeDownLoadResult(Dictionary<string, object> resultDic)
    {
        Help.DebugLog("1 AssetBunldeDownLoadResult == " + resultDic+ " iDownloadStartCount == "+ iDownloadStartCount);
        Help.DebugLog("2 AssetBunldeDownLoadResult == " + resultDic.ContainsKey(Help.RESULT));
        if (resultDic.ContainsKey(Help.RESULT))
        {
            Help.DebugLog("3 AssetBunldeDownLoadResult == " + resultDic[Help.RESULT]);
            if (resultDic[Help.RESULT].Equals(Help.TIMEOUT) || resultDic[Help.RESULT].Equals(Help.ConnectionTimedOut))
            {
                HomeNative._unityDownloadDataStatus("failure");
                Help.DebugLog("4 AssetBunldeDownLoadResult == Time Out");
                return;
            }
            else if (!resultDic[Help.RESULT].Equals(Help.SUCCES))
            {
                // 判断存在删除
                if (resultDic.ContainsKey(Help.SAVE_BUNDLE_NAME))
                {
                    string assetBundleName = resultDic[Help.SAVE_BUNDLE_NAME].ToString();
                    Help.DelAssetBundleWithSaveName(assetBundleName);
                }
                
                HomeNative._unityDownloadDataStatus("failure");
                Help.DebugLog("5 AssetBunldeDownLoadResult == Not SUCCES ");
                return;
            }
            else if (resultDic[Help.RESULT].Equals(Help.SUCCES))
            {
                Help.DebugLog("6 AssetBunldeDownLoadResult == SUCCES ");
                // A downloaded suit zip becomes the folder that the check above and the assembly look for.
                Help.CopyZipFileToDocment(resultDic[Help.SAVE_BUNDLE_NAME].ToString());
            }
        }
        else
        {
            HomeNative._unityDownloadDataStatus("failure");
            return;
        }

        Debug.Log ("下载count=="+iDownloadStartCount);
        // Only successes count down, so one failed download keeps the batch from completing.
        if (--iDownloadStartCount <= 0)
        {
            autoCheckEnd();
        }
    }

    /// <summary>
    /// The handler runs before native code is told, with progress "1" and status "true".
    /// </summary>
    private void autoCheckEnd()
    {
        Help.DebugLog("1 autoCheckEnd == ");
        if (otherAssetBundleDownLoadHander != null)
        {
            otherAssetBundleDownLoadHander(otherCharacrDictionary);
            Help.DebugLog("2 autoCheckEnd == 成功");
        }
        HomeNative._unityDownloadProcess("1");
        HomeNative._unityDownloadDataStatus("true");
    }

    /// <summary>
    /// With two downloads, values 0.5 and 0.5 sum to 1.0; divided by DownLoadCout 2 this sends
    /// "0.5", and the invariant culture keeps "." as the decimal mark.
    /// </summary>
    private void AssetBunldeLoadProgess(float progess)
    {
        DownLoadProgess += progess;
        Help.DebugLog("人物特征资源下载=="+DownLoadProgess);
        Help.DebugLog("DownLoadCout=="+DownLoadCout);
        HomeNative._unityDownloadProcess((DownLoadProgess / DownLoadCout).ToString(CultureInfo.InvariantCulture));
    }

    // Update is called once per frame
    void Update ()
    {
        
    }
}
