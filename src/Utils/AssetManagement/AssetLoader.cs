using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QFrame;
using UnityEngine;

namespace Utils.AssetManagement
{
    /// <summary>
    /// Loads assets stored under assetPath by ID. The asset with ID "assets/female/top/t1" is the
    /// asset bundle file assetPath + ID, holding one asset named after the ID's file name ("t1");
    /// its extra information is the text of the optional side file assetPath + ID + ".json".
    /// Also keeps the bundles loaded in this run, one per file, as the engine loads a bundle
    /// file only once at a time.
    /// </summary>
    public class AssetLoader : MonoSingleton<AssetLoader>
    {
        private const string EXTRA_INFO_SUFFIX = ".json";

        /// <summary>
        /// The folder local assets and the character profile live in, ending in "/".
        /// </summary>
        public static string assetPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        private static readonly Dictionary<string, AssetBundle> sBundles = new Dictionary<string, AssetBundle>();
        private static readonly Dictionary<string, AssetBundleCreateRequest> sRequests = new Dictionary<string, AssetBundleCreateRequest>();

        /// <summary>
        /// Metadata of the asset when its file is present, else null.
        /// </summary>
        public AssetMetaData GetLocalAssetMetaData(string assetID)
        {
            if (string.IsNullOrEmpty(assetID))
            {
                return null;
            }
            string file = assetPath + assetID;
            if (!File.Exists(file))
            {
                return null;
            }
            string extraFile = file + EXTRA_INFO_SUFFIX;
            string extraInfo = File.Exists(extraFile) ? FileUtility.ReadText(extraFile) : null;
            return new AssetMetaData { ID = assetID, extraInfo = string.IsNullOrEmpty(extraInfo) ? "{}" : extraInfo };
        }

        /// <summary>
        /// Loads the asset now; the returned task holds the result.
        /// </summary>
        public LoadTask LoadAsset(string assetID)
        {
            var task = new LoadTask(assetID, null);
            AssetMetaData metaData = GetLocalAssetMetaData(assetID);
            if (metaData != null)
            {
                AssetBundle bundle = GetBundle(assetPath + assetID);
                if (bundle != null)
                {
                    Finish(task, metaData, bundle.LoadAsset<UnityEngine.Object>(AssetName(assetID)));
                    return task;
                }
            }
            Finish(task, null, null);
            return task;
        }

        /// <summary>
        /// A task that StartLoadAsset runs; the callback gets the task and whether it loaded.
        /// </summary>
        public LoadTask CreateTask(string assetID, LoadCallback callback)
        {
            return new LoadTask(assetID, callback);
        }

        /// <summary>
        /// Loads the task's asset over the next frames, then calls its callback.
        /// </summary>
        public void StartLoadAsset(LoadTask task)
        {
            StartCoroutine(LoadRoutine(task));
        }

        private IEnumerator LoadRoutine(LoadTask task)
        {
            AssetMetaData metaData = GetLocalAssetMetaData(task.assetID);
            UnityEngine.Object asset = null;
            if (metaData != null)
            {
                AssetBundle bundle = null;
                yield return LoadBundleAsync(assetPath + task.assetID, b => bundle = b);
                if (bundle != null)
                {
                    AssetBundleRequest request = bundle.LoadAssetAsync<UnityEngine.Object>(AssetName(task.assetID));
                    yield return request;
                    asset = request.asset;
                }
            }
            Finish(task, metaData, asset);
        }

        private static void Finish(LoadTask task, AssetMetaData metaData, UnityEngine.Object asset)
        {
            bool success = asset != null;
            if (success)
            {
                task.assetMetaData = metaData;
                task.instance = asset;
            }
            else
            {
                Debug.LogWarning("AssetLoader load failed, asset ID : " + task.assetID);
            }
            if (task.callback != null)
            {
                task.callback(task, success);
            }
        }

        private static string AssetName(string assetID)
        {
            return QFrame.Path.GetFileName(assetID, true);
        }

        /// <summary>
        /// The bundle in the file, loaded now or taken from those already loaded (an asynchronous
        /// load in flight is completed at once); null when the file is missing or is no bundle.
        /// </summary>
        internal static AssetBundle GetBundle(string file)
        {
            AssetBundle bundle;
            if (sBundles.TryGetValue(file, out bundle) && bundle != null)
            {
                return bundle;
            }
            AssetBundleCreateRequest request;
            if (sRequests.TryGetValue(file, out request))
            {
                sRequests.Remove(file);
                bundle = request.assetBundle;
            }
            else
            {
                bundle = File.Exists(file) ? AssetBundle.LoadFromFile(file) : null;
            }
            if (bundle != null)
            {
                sBundles[file] = bundle;
            }
            return bundle;
        }

        /// <summary>
        /// Coroutine body giving the bundle in the file to done (null on failure), loading it over
        /// the next frames unless it is loaded already; routines asking for a file whose load is
        /// in flight wait for that same load.
        /// </summary>
        internal static IEnumerator LoadBundleAsync(string file, Action<AssetBundle> done)
        {
            AssetBundle bundle;
            if (sBundles.TryGetValue(file, out bundle) && bundle != null)
            {
                done(bundle);
                yield break;
            }
            AssetBundleCreateRequest request;
            if (!sRequests.TryGetValue(file, out request))
            {
                if (!File.Exists(file))
                {
                    done(null);
                    yield break;
                }
                request = AssetBundle.LoadFromFileAsync(file);
                sRequests[file] = request;
            }
            yield return request;
            if (sBundles.TryGetValue(file, out bundle) && bundle != null)
            {
                done(bundle);
                yield break;
            }
            sRequests.Remove(file);
            bundle = request.assetBundle;
            if (bundle != null)
            {
                sBundles[file] = bundle;
            }
            done(bundle);
        }

        /// <summary>
        /// Unloads every kept bundle; with true the objects loaded from them are destroyed too.
        /// </summary>
        internal static void UnloadBundles(bool unloadAllLoadedObjects)
        {
            foreach (var bundle in sBundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(unloadAllLoadedObjects);
                }
            }
            sBundles.Clear();
        }
    }
}
