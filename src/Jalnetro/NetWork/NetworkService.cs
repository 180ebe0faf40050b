using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace Jalnetro.NetWork
{
    /// <summary>How download progress is reported: the running share (up to exactly 1), or the increments since the
    /// last report (adding up to exactly 1).</summary>
    public enum ProgessType { fulldose, augmenter }

    /// <summary>
    /// The app's client for the content server, over UnityWebRequest. Every request runs as a coroutine on a hidden
    /// runner object, so every callback comes on the main thread in the frame loop.
    /// Server answers are JSON: {"message": "...", "data": ...}; "data" is handed on under JalneTroInterface.REQUESTRS.
    /// </summary>
    public static class NetworkService
    {
        const int TimeoutSeconds = 30;
        // Progress is reported in steps of 1/128, which floats add up exactly, so augmenter increments sum to 1.
        const float ProgressStep = 128f;

        class Runner : MonoBehaviour { }

        class Call
        {
            public UnityWebRequest request;
            public bool cancelled;
        }

        static Runner runner;
        static readonly List<Call> calls = new List<Call>();

        public static void PostHttpRequest(string path, Dictionary<string, string> form, Action<Dictionary<string, object>> ok, Action<Dictionary<string, string>> fail)
        {
            var data = new WWWForm();
            if (form != null)
            {
                foreach (var field in form) data.AddField(field.Key, field.Value);
            }
            Send(UnityWebRequest.Post(JalneTroInterface.BaseURL + path, data), call => PostDone(call.request, ok, fail));
        }

        static void PostDone(UnityWebRequest request, Action<Dictionary<string, object>> ok, Action<Dictionary<string, string>> fail)
        {
            JsonData answer = null;
            try { answer = JsonMapper.ToObject(((DownloadHandlerBuffer)request.downloadHandler).text); }
            catch (Exception) { }
            bool hasData = answer != null && answer.IsObject && answer.ContainsKey("data");
            if (!request.isNetworkError && !request.isHttpError && hasData)
            {
                if (ok != null) ok(new Dictionary<string, object> { { JalneTroInterface.REQUESTRS, answer["data"] } });
                return;
            }
            string reason;
            if (request.isNetworkError)
            {
                reason = request.error == "Request timeout" ? Help.TIMEOUT : Help.NotNetWork;
            }
            else if (answer != null && answer.IsObject && answer.ContainsKey(Help.MESSAGE))
            {
                reason = answer[Help.MESSAGE].ToString();
            }
            else
            {
                reason = Help.REQUEST_ERROR;
            }
            if (!request.isNetworkError)
            {
                // The server's own error is shown as no network is, so the user gets the retry.
                NetWorkCheck.HandleErrorLikeNoNet();
            }
            if (fail != null) fail(new Dictionary<string, string> { { JalneTroInterface.ERRORMESSAGE, reason } });
        }

        public static void DownloadFileForAsset(string url, Dictionary<string, string> userData, Action<Dictionary<string, object>> result, Action<float> progress, ProgessType type, string folder, string saveName)
        {
            DownloadFile(url, userData, result, progress, type, folder, saveName);
        }

        public static void DownloadFileForOtherCharater(string url, object userData, Action<Dictionary<string, object>> result, Action<float> progress, ProgessType type, string folder, string saveName)
        {
            DownloadFile(url, userData, result, progress, type, folder, saveName);
        }

        /// <summary>
        /// Saves url to folder/saveName through a ".download" file that takes the final name only when the whole body
        /// has arrived. The result carries Help.RESULT and the save name without a ".zip" ending (Help.SAVE_BUNDLE_NAME).
        /// </summary>
        static void DownloadFile(string url, object userData, Action<Dictionary<string, object>> result, Action<float> progress, ProgessType type, string folder, string saveName)
        {
            string target = Path.Combine(folder, saveName);
            string part = target + ".download";
            string bundleName = saveName.EndsWith(".zip") ? saveName.Substring(0, saveName.Length - 4) : saveName;
            UnityWebRequest request = UnityWebRequest.Get(url);
            request.downloadHandler = new DownloadHandlerFile(part) { removeFileOnAbort = true };
            float reported = 0f;
            Action<float> report = share =>
            {
                share = (float)Math.Floor(share * ProgressStep) / ProgressStep;
                if (share <= reported || progress == null) return;
                progress(type == ProgessType.fulldose ? share : share - reported);
                reported = share;
            };
            Send(request, call =>
            {
                string outcome = Help.SUCCES;
                if (call.request.isNetworkError && call.request.error == "Request timeout")
                {
                    outcome = call.request.responseCode == 0 ? Help.ConnectionTimedOut : Help.TIMEOUT;
                }
                else if (call.request.isNetworkError || call.request.isHttpError)
                {
                    outcome = Help.Fail;
                }
                else
                {
                    try
                    {
                        if (File.Exists(target)) File.Delete(target);
                        File.Move(part, target);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("NetworkService: cannot save " + target + ": " + e.Message);
                        outcome = Help.Fail;
                    }
                }
                if (File.Exists(part)) File.Delete(part);
                if (outcome == Help.SUCCES) report(1f);
                if (result != null)
                {
                    result(new Dictionary<string, object>
                    {
                        { Help.RESULT, outcome }, { Help.SAVE_BUNDLE_NAME, bundleName }, { Help.REQUEST_PAR, userData }
                    });
                }
            }, p => report(Math.Min(p, 0.999f)), part);
        }

        /// <summary>
        /// Fills target with the image at url, kept in folder under a name made from the URL so that it is fetched once.
        /// The result's JalneTroInterface.REQUESTRS is "1" when the texture holds the image, else "0".
        /// </summary>
        public static void ImageDownLoad(string url, Dictionary<string, string> userData, Action<Dictionary<string, object>> result, Texture2D target, string folder)
        {
            string ext = ".png";
            try { ext = Path.GetExtension(new Uri(url).AbsolutePath); }
            catch (Exception) { }
            string cached = Path.Combine(folder, "icon_" + Help.StringToHashCode(url) + ext);
            Action<bool> finish = loaded =>
            {
                if (result != null)
                {
                    result(new Dictionary<string, object> { { JalneTroInterface.REQUESTRS, loaded ? "1" : "0" }, { Help.REQUEST_PAR, userData } });
                }
            };
            if (File.Exists(cached))
            {
                Send(null, call => finish(target != null && target.LoadImage(File.ReadAllBytes(cached))));
                return;
            }
            Send(UnityWebRequest.Get(url), call =>
            {
                bool loaded = false;
                if (!call.request.isNetworkError && !call.request.isHttpError)
                {
                    byte[] image = ((DownloadHandlerBuffer)call.request.downloadHandler).data;
                    loaded = target != null && target.LoadImage(image);
                    if (loaded)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(cached)));
                        File.WriteAllBytes(cached, image);
                    }
                }
                finish(loaded);
            });
        }

        /// <summary>Aborts every request in flight; their callbacks are not called and their partial files are removed.</summary>
        public static void CancalRequest()
        {
            foreach (Call call in calls.ToArray())
            {
                call.cancelled = true;
                if (call.request != null) call.request.Abort();
            }
            calls.Clear();
        }

        static Runner GetRunner()
        {
            if (runner == null)
            {
                // A runner destroyed with the world it lived in takes its coroutines with it.
                CancalRequest();
                var go = new GameObject("NetworkService");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }

        /// <summary>Runs request (none: just waits a frame, for answers read from the cache) and then done, unless cancelled.</summary>
        static void Send(UnityWebRequest request, Action<Call> done, Action<float> progress = null, string partFile = null)
        {
            if (request != null) request.timeout = TimeoutSeconds;
            var call = new Call { request = request };
            Runner r = GetRunner();
            calls.Add(call);
            r.StartCoroutine(Run(call, done, progress, partFile));
        }

        static IEnumerator Run(Call call, Action<Call> done, Action<float> progress, string partFile)
        {
            if (call.request == null)
            {
                yield return null;
            }
            else
            {
                UnityWebRequestAsyncOperation op = call.request.SendWebRequest();
                while (!op.isDone)
                {
                    yield return null;
                    if (progress != null && !call.cancelled && !call.request.isHttpError) progress(call.request.downloadProgress);
                }
            }
            calls.Remove(call);
            try
            {
                if (!call.cancelled) done(call);
                else if (partFile != null && File.Exists(partFile)) File.Delete(partFile);
            }
            finally
            {
                if (call.request != null) call.request.Dispose();
            }
        }
    }
}
