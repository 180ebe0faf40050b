/*
 * Captures the screen to a PNG in persistent storage and then hands the file path to the native
 * side. TakeScreenshot only starts a coroutine. That coroutine waits for the end of the frame,
 * captures and saves the image, then starts a second coroutine that reports the path after a short
 * delay. Start must have run first, because it builds the file path that both coroutines use.
 */
using System.Collections;
using UnityEngine;

namespace Jalnetro.UI.AR
{
    public class PhotoTaker : MonoBehaviour
    {
        // const
        private const float TAKE_PHOTO_DELAY = 0.1f;
        private const string FILE_NAME = "screenshot.png";

        // private
        private string filePathName;

        // Use this for initialization
        void Start()
        {
            // Every capture uses this same fixed path.
            filePathName = Application.persistentDataPath + "/" + FILE_NAME;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// 再仪器颗显示的画面后截取当前屏幕并保存到本地，方便在iOS中分享
        /// </summary>
        /// <param name="path"></param>
        public void TakeScreenshot(string path)
        {
            Help.DebugLog("TakeScreenshot invoked, path : " + path);

            StartCoroutine(DelayToTakeScreenshot (path));

        }

        private IEnumerator DelayToTakeScreenshot(string path)
        {
            // Take screenshot
            yield return new WaitForEndOfFrame();

            // Only a null or empty path leads to a capture; a supplied path is logged as an error
            // and nothing is saved.
            if(string.IsNullOrEmpty(path))
            {
            	Help.DebugLog("Start to take screenshot...");

                // The pixels are read after WaitForEndOfFrame so the finished frame is captured.
                // The PNG bytes are taken before Compress and Apply change the texture.
                Texture2D screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, true);
                byte[] dataToSave = screenTexture.EncodeToPNG();
                screenTexture.Compress(true);
                screenTexture.Apply();
                Utils.FileUtility.WriteBytes(filePathName, dataToSave);
                Destroy(screenTexture);
            	Help.DebugLog("Screenshot has been taken, path : " + filePathName);
                StartCoroutine(backScreenImagePath());

            }
            else
            {
                Debug.LogError("Path is not empty, should not be here, path : " + path);
            }
        }

    	private IEnumerator backScreenImagePath()
    	{

    		// The native side receives the path TAKE_PHOTO_DELAY seconds after the file is
    		// written.
    		yield return new WaitForSeconds(TAKE_PHOTO_DELAY);
    		
        	HomeNative._unityTakePhotePath(filePathName);
        	
    	}

    }
}
