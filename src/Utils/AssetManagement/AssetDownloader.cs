using System;
using System.Collections;
using System.Collections.Generic;
using QFrame;
using UnityEngine;
using UnityEngine.Networking;

namespace Utils.AssetManagement
{
    /// <summary>
    /// Downloads assets by ID from the content root (JalneTroInterface.BaseURL + ID) into
    /// AssetLoader.assetPath + ID, where AssetLoader finds them.
    /// </summary>
    public class AssetDownloader : MonoSingleton<AssetDownloader>
    {
        private readonly Dictionary<string, DownloadTask> mRunning = new Dictionary<string, DownloadTask>();

        /// <summary>
        /// Starts the download, tried again up to retryCount times after a failure; a download of
        /// the same ID already running is returned instead of a new one. Null for an empty ID.
        /// </summary>
        public DownloadTask DownloadAsset(string assetID, int retryCount)
        {
            if (string.IsNullOrEmpty(assetID))
            {
                return null;
            }
            DownloadTask task;
            if (mRunning.TryGetValue(assetID, out task))
            {
                return task;
            }
            task = new DownloadTask(assetID);
            mRunning.Add(assetID, task);
            StartCoroutine(DownloadRoutine(task, Math.Max(0, retryCount)));
            return task;
        }

        private IEnumerator DownloadRoutine(DownloadTask task, int retryCount)
        {
            string url = JalneTroInterface.BaseURL + task.assetID;
            bool success = false;
            for (int attempt = 0; attempt <= retryCount && !success; attempt++)
            {
                task.progress = 0f;
                using (UnityWebRequest request = UnityWebRequest.Get(url))
                {
                    var buffer = (DownloadHandlerBuffer)request.downloadHandler;
                    UnityWebRequestAsyncOperation operation = request.SendWebRequest();
                    while (!operation.isDone)
                    {
                        task.progress = request.downloadProgress;
                        yield return null;
                    }
                    if (request.isNetworkError || request.isHttpError)
                    {
                        Debug.LogWarning("AssetDownloader download failed : " + url + " " + request.error);
                    }
                    else
                    {
                        success = FileUtility.WriteBytes(AssetLoader.assetPath + task.assetID, buffer.data);
                    }
                }
            }
            mRunning.Remove(task.assetID);
            task.Complete(success);
        }
    }
}
