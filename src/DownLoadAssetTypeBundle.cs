using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Jalnetro.NetWork;

/// <summary>
/// Passes asset downloads to NetworkService; each download's progress and result go back to the
/// caller that started it.
/// </summary>
public class DownLoadAssetTypeBundle : MonoBehaviour
{
    private static DownLoadAssetTypeBundle sInstance;

    private System.Action<Dictionary<string, object>> downLoadAssetTypeResultAction;
    private System.Action<float> downLoadAssetTypeProgessAction;

    public static DownLoadAssetTypeBundle instance
    {
        get
        {
            if (sInstance == null)
            {
                // A MonoBehaviour lives on a GameObject, so the instance is added as a component.
                sInstance = new GameObject("DownLoadAssetTypeBundle").AddComponent<DownLoadAssetTypeBundle>();
            }

            return sInstance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// The most recent caller's handlers are kept, but each download reports to the handlers it was
    /// started with, so a second call before the first finishes does not take the first's callbacks.
    /// </summary>
    public void StartDownLoadAssetTyptBundle(string requestUrl, System.Action<Dictionary<string, object>> HanderRequestResult, System.Action<float> HanderRequestProgess,string assetBundleSaveName) {
        downLoadAssetTypeResultAction = HanderRequestResult;
        downLoadAssetTypeProgessAction = HanderRequestProgess;

        // The file is saved at the root of the body bundle folder under the name given by the
        // caller, with fulldose progress reporting.
        NetworkService.DownloadFileForAsset(requestUrl, null, HanderRequestResult, HanderRequestProgess, ProgessType.fulldose,Help.GetBodyABSaveFolder(string.Empty), assetBundleSaveName);

    }

    /// <summary>
    /// Progress is forwarded only while a handler is set.
    /// </summary>
    private void AssetBunldeLoadProgess(float progess)
    {
        if (downLoadAssetTypeProgessAction != null) {
            downLoadAssetTypeProgessAction(progess);
        }
    }

    private void AssetBunldeDownLoadResult(Dictionary<string, object> RequestResultDic)
    {
        if (downLoadAssetTypeResultAction != null)
        {
            downLoadAssetTypeResultAction(RequestResultDic);
        }
    }


    // Update is called once per frame
    void Update()
    {

    }   
}
