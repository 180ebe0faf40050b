using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using QFrame;
using UnityEngine;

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
                using (var client = new WebClient())
                {
                    client.DownloadProgressChanged += (sender, e) =>
                    {
                        if (e.TotalBytesToReceive > 0)
                        {
                            task.progress = (float)e.BytesReceived / e.TotalBytesToReceive;
                        }
                    };
                    Task<byte[]> download = StartDownload(client, url);
                    while (!download.IsCompleted)
                    {
                        yield return null;
                    }
                    if (download.Status == TaskStatus.RanToCompletion)
                    {
                        success = FileUtility.WriteBytes(AssetLoader.assetPath + task.assetID, download.Result);
                    }
                    else
                    {
                        Debug.LogWarning("AssetDownloader download failed : " + url + " " +
                            (download.Exception != null ? download.Exception.GetBaseException().Message : "cancelled"));
                    }
                }
            }
            mRunning.Remove(task.assetID);
            task.Complete(success);
        }

        private static Task<byte[]> StartDownload(WebClient client, string url)
        {
            try
            {
                return client.DownloadDataTaskAsync(new Uri(url));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }
    }
}
