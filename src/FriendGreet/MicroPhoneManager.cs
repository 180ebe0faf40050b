using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace FriendGreet
{
    /// <summary>
    /// Loads recorded greeting audio. LoadAudioClip takes a URL (a local path goes through
    /// QFrame.Path.GetRemotePath first), reads it as WAV and hands the clip to cb, or null on failure.
    /// </summary>
    public class MicroPhoneManager : MonoBehaviour
    {
        public IEnumerator LoadAudioClip(string url, Action<AudioClip> cb)
        {
            AudioClip clip = null;
            using (UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
            {
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    Debug.LogErrorFormat("MicroPhoneManager::LoadAudioClip {0} => {1}", url, request.error);
                }
                else
                {
                    clip = DownloadHandlerAudioClip.GetContent(request);
                }
            }
            if (cb != null)
            {
                cb(clip);
            }
        }
    }
}
