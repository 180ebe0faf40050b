using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Jalnetro.NetWork;

/// <summary>
/// Relays one asset download at a time to NetworkService and passes its progress and result back to
/// the caller.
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
                // The instance is created with new, not added as a component.
                sInstance = new DownLoadAssetTypeBundle();
            }

            return sInstance;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// Only the most recent caller's handlers are kept. A second call before the first finishes
    /// sends both downloads' callbacks to the second caller.
    /// </summary>
    public void StartDownLoadAssetTyptBundle(string requestUrl, System.Action<Dictionary<string, object>> HanderRequestResult, System.Action<float> HanderRequestProgess,string assetBundleSaveName) {
        downLoadAssetTypeResultAction = HanderRequestResult;
        downLoadAssetTypeProgessAction = HanderRequestProgess;

        // The file is saved at the root of the body bundle folder under the name given by the
        // caller, with fulldose progress reporting.
        NetworkService.DownloadFileForAsset(requestUrl, null, AssetBunldeDownLoadResult,AssetBunldeLoadProgess, ProgessType.fulldose,Help.GetBodyABSaveFolder(string.Empty), assetBundleSaveName);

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
