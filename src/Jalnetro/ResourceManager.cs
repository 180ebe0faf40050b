/*
 * A MonoSingleton component, requiring an AssetLoader on the same object, that forwards asset-ID
 * loads to AssetLoader.instance. It keeps a list of IDs being loaded, which the async load's
 * completion callback trims. It also loads typed assets straight from bundles found by AssetUtils,
 * either at once or through a coroutine with a callback. It lists gif scenario IDs for the current
 * CharacterProfile sex in manifest order. Its bookkeeping is reset through Cleanup after each
 * scene load, on destroy and in Clear, with preCleanup fired first.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using DG.Tweening;
using QFrame;
using Utils;
using Utils.AssetManagement;
namespace Jalnetro
{
    namespace Resources
    {
        /// <summary>
        /// 资源管理器
        /// </summary>
        [RequireComponent(typeof(AssetLoader))]
        public class ResourceManager : MonoSingleton<ResourceManager>, ISceneLoadEventHandler
        {
            public const string RESET_CHAR = "RESET_CHAR";
            /// <summary>
            /// GetAssetID strips exactly this many leading characters: "thumbnails/assets/female/x"
            /// becomes "assets/female/x".
            /// </summary>
            public const string THUMBNAIL_PREFIX = "thumbnails/";
            /// <summary>
            /// JSON text assets parsed by CharacterProfile.LoadDefault; the first one whose sex
            /// matches supplies the default parts.
            /// </summary>
            public TextAsset[] defaultProfiles;
            /// <summary>
            /// Invoked at the start of Cleanup, before the task lists are emptied.
            /// </summary>
            public UnityEvent preCleanup;
            /// <summary>
            /// Set only through UpdateManifestExtra; GetGifScenarios reads its assetOrder, so it
            /// must be set before that call.
            /// </summary>
            public AssetManifestExtraData assetManifestExtra { get; private set; }

            private LoadTask mPreviousGIFLoadTask;
            /// <summary>
            /// Asset IDs in flight. LoadThumbnail adds an ID only once, LoadAssetAsnyc adds on
            /// every call, OnAssetLoaded removes one occurrence, and Cleanup empties the list.
            /// </summary>
            private List<string> mLoadingTasks = new List<string>();
            private List<LoadTask> mLoadedThumbnails = new List<LoadTask>();

            public const string ROOT_DIR = "assets/";

            void Start()
            {
    
            }
            private void OnDestroy()
            {
                // Destroying the manager runs the same cleanup as a scene change, so preCleanup
                // listeners fire then too.
                Cleanup();
            }
            /// <summary>
            /// Merges the old and new extra info into one JSON string, caches the parsed result and
            /// returns the merged text.
            /// </summary>
            private string UpdateManifestExtra(string oldExtraInfo, string newExtraInfo)
            {
                string jsonString = AssetManifestExtraData.UpdateManifestExtra(oldExtraInfo, newExtraInfo);
                assetManifestExtra = JsonUtility.FromJson<AssetManifestExtraData>(jsonString);

                return jsonString;
            }

            public bool IsReady()
            {
                return true;
            }

            public void OnPreLoadScene(string sceneName)
            {
                
            }

            public void OnPostLoadScene(string sceneName)
            {
                // Runs after every scene load, so the in-flight and thumbnail lists never carry
                // over between scenes.
                Cleanup();
            }

            public bool HasLocalAsset(string assetID)
            {
                // True when AssetLoader has local metadata for the ID; no load is started.
                return AssetLoader.instance.GetLocalAssetMetaData(assetID) != null;
            }

            private void OnLogout()
            {
                // Logging out deletes the saved avatar profile and clears the cached one.
                CharacterProfile.Reset();
            }

            public string[] GetThumbnailIDs(string type)
            {
                List<string> list = new List<string>();
                return list.ToArray();
            }

            /// <summary>
            /// 加载缩略图
            /// </summary>
            /// <param name="assetID"></param>
            public LoadTask LoadThumbnail(string assetID)
            {
                // The ID is recorded at most once, then loaded through the same path as LoadAsset.
                if (!mLoadingTasks.Contains(assetID))
                {
                    mLoadingTasks.Add(assetID);
                }
                return LoadAsset(assetID);
            }

            public void UnloadThumbnails()
            {
            }

            /// <summary>
            /// 加载资源
            /// </summary>
            /// <param name="assetID"></param>
            /// <returns></returns>
            public LoadTask LoadAsset(string assetID)
            {
                return AssetLoader.instance.LoadAsset(assetID);
            }

            /// <summary>
            /// 异步加载资源
            /// </summary>
            /// <param name="assetID"></param>
            /// <returns></returns>
            public LoadTask LoadAssetAsnyc(string assetID)
            {
                // The task is created with OnAssetLoaded as its callback before the ID is recorded
                // and loading starts, so completion removes the ID again.
                LoadTask task = AssetLoader.instance.CreateTask(assetID, OnAssetLoaded);
                mLoadingTasks.Add(assetID);
                AssetLoader.instance.StartLoadAsset(task);
                return task;
            }

            public void UnloadAsset(LoadTask task)
            {
            }

            /// <summary>
            /// 返回当前性别的所有gif场景
            /// </summary>
            /// <returns></returns>
            public string[] GetGifScenarios()
            {
                // Builds a prefix such as "assets/female/gif" from the current profile's sex and
                // keeps matching IDs in manifest order. Reading CharacterProfile.instance may load
                // or create the profile.
                List<string> list = new List<string>();
                string[] assetOrder = assetManifestExtra.assetOrder;
                string prefix = ROOT_DIR + CharacterProfile.instance.sex.ToString() + "/" + AssetType.gif.ToString();

                Debug.Log("我的==" + prefix);

                foreach (var assetId in assetOrder)
                {
                    if (assetId.StartsWith(prefix))
                    {
                        list.Add(assetId);
                    }
                }
                return list.ToArray();
            }

            /// <summary>
            /// 加载gif场景
            /// </summary>
            /// <param name="gifScenairoID"></param>
            /// <returns></returns>
            public LoadTask LoadGIFScenario(string gifScenairoID)
            {
                return null;
            }

            public void Cleanup()
            {
                // Listeners run first, while the lists still hold their entries.
                preCleanup.Invoke();
                mPreviousGIFLoadTask = null;
                mLoadedThumbnails.Clear();
                mLoadingTasks.Clear();
            }

            /// <summary>
            /// Cleanup plus unloading the asset bundles kept by this run; with true the objects
            /// loaded from them are destroyed too, with false they stay usable.
            /// </summary>
            public void Clear(bool unloadAllLoadedObjects)
            {
                // Runs Cleanup first, then releases the bundles; with false, assets already loaded
                // from them stay usable.
                Cleanup();
                AssetLoader.UnloadBundles(unloadAllLoadedObjects);
            }

            /// <summary>
            /// The asset named assetName in the bundle that bundlePath resolves to through the
            /// AssetUtils search paths; null when either is missing.
            /// </summary>
            public T LoadAsset<T>(string bundlePath, string assetName) where T : Object
            {
                // Each stage may yield null (path not resolved, bundle not held, asset not in
                // bundle). Any such failure gives a warning and a null result, never an exception
                // from this method.
                string file = AssetUtils.ResolvePath(bundlePath);
                AssetBundle bundle = file == null ? null : AssetLoader.GetBundle(file);
                T asset = bundle == null ? null : bundle.LoadAsset<T>(assetName);
                if (asset == null)
                {
                    Debug.LogWarning("ResourceManager load failed : " + bundlePath + " / " + assetName);
                }
                return asset;
            }

            /// <summary>
            /// LoadAsset over the next frames; the callback gets the asset, or null on failure.
            /// </summary>
            public void LoadAssetAsync<T>(string bundlePath, string assetName, System.Action<T> callback) where T : Object
            {
                // Runs as a coroutine on this component, so it stops if the object is disabled or
                // destroyed, and the callback then never fires.
                StartCoroutine(LoadAssetRoutine(bundlePath, assetName, callback));
            }

            private System.Collections.IEnumerator LoadAssetRoutine<T>(string bundlePath, string assetName, System.Action<T> callback) where T : Object
            {
                string file = AssetUtils.ResolvePath(bundlePath);
                AssetBundle bundle = null;
                if (file != null)
                {
                    // Waits for the bundle load; the lambda stores the bundle, which may be null
                    // if loading failed.
                    yield return AssetLoader.LoadBundleAsync(file, b => bundle = b);
                }
                T asset = null;
                if (bundle != null)
                {
                    AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetName);
                    yield return request;
                    // The as cast gives null when the loaded object is not a T, which is then
                    // handled like a missing asset.
                    asset = request.asset as T;
                }
                if (asset == null)
                {
                    Debug.LogWarning("ResourceManager load failed : " + bundlePath + " / " + assetName);
                }
                // The callback runs on failure too, with null, so callers must check the result.
                if (callback != null)
                {
                    callback(asset);
                }
            }

            public string GetAssetID(string thumbnailID)
            {
                // No prefix check: any ID shorter than the prefix throws, and any other ID just
                // loses its first 11 characters.
                return thumbnailID.Substring(ResourceManager.THUMBNAIL_PREFIX.Length);
            }

            /// <summary>
            /// 拼接SubAssetId
            /// </summary>
            /// <param name="eyeShapeID"></param>
            /// <param name="eyeMakeupID"></param>
            /// <returns></returns>
            private string CombineSubAssetID(string eyeShapeID, string eyeMakeupID)
            {
                // Keeps the makeup ID's folder and swaps in the shape's file name: shape
                // "a/shape/s1" with makeup "b/makeup/m2" gives "b/makeup/s1".
                string eyeShapeName = System.IO.Path.GetFileName(eyeShapeID);
                string eyeMakeupName = System.IO.Path.GetFileName(eyeMakeupID);
                string eyeDir = eyeMakeupID.Substring(0, eyeMakeupID.Length - eyeMakeupName.Length);

                return eyeDir + eyeShapeName;
            }

            /// <summary>
            /// 资源加载完成
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="success"></param>
            private void OnAssetLoaded(LoadTask sender, bool success)
            {
                //加载失败的时候，sender.assetMetaData 为null
                if (sender.assetMetaData != null)
                {
                    // When metadata is null (failed load), the ID stays in the list until Cleanup.
                    mLoadingTasks.Remove(sender.assetMetaData.ID);
                }
            }
        }
    }
}
