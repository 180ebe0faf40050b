/*
 * Records what one camera renders, together with live microphone audio, into a video file through
 * NatCorder. Recording is driven by the public start and stop methods or by the S and T keys. Each
 * start first stops any recording in progress and waits 0.1 s. It then builds video and audio
 * recorders that share one realtime clock. The isOk flag, set by whichever stop path runs, tells
 * OnReplay whether to pass the file path to native code or to delete the file.
 */
namespace NatCorderU.Examples {

	using UnityEngine;
	using UnityEngine.UI;
	using Core;
    using Core.Recorders;
    using Core.Timing;
	using System.IO;
    using NatMicU.Core;
    using System.Collections;
    using Dispatch;

    public class ARReplayCam : MonoBehaviour
    {
        private bool bHasInitMicrophone = false;
        /// <summary>
        /// Unix time in milliseconds of the last start request. Both stop coroutines compare
        /// against it.
        /// </summary>
        private double dTimeStartRecord = 0;
        private string mMicrophoneName = null;

        public bool bForARRecord = false;

        [Header("Recording")]
        public Container container = Container.MP4;

        /// <summary>
        /// Created for each recording and disposed by the stop coroutines. Both are driven by
        /// recordingClock so that video and audio share one timeline.
        /// </summary>
        private CameraRecorder videoRecorder;
        private IClock recordingClock;

        public Camera NativeCamera;

        public AudioSource microphoneSource; //核心播放类音乐播放/UnityEngine/AudioSource 
        private AudioRecorder audioRecorder;
        /// <summary>
        /// When true, OnReplay deletes the next finished file. RealStopRecording1 sets it;
        /// RealStopRecording and OnReplay clear it.
        /// </summary>
        public bool isOk = false;

        public GameObject logoGameObject;




        void Start()
        {
            Help.DebugLog("devtester -- replay cam start");
            SetLogoActive(false);
        }

        void RecordingWithCamera(Camera cameraForRecord)
        {
            Help.DebugLog("booreplaycam -- RecordingWithCamera start == " + getDateTimeReturn());

            Singleton.GetInstance().mBGIFRenderNow = false;
            // GIF output uses 10 fps; every other container uses 24.
            int fps = container == Container.GIF ? 10 : 24;
            // Records at two thirds of the screen size, capped at 480 wide with the aspect ratio
            // kept. Example: a 1080x1920 screen gives 720x1280, then a scale of 0.6667 gives
            // 480x853.
            int recordW = (int)(Screen.width * 0.6666667f);
            int recordH = (int)(Screen.height * 0.6666667f);

            if (recordW > 480)
            {
                float scale = 480.0f / recordW;
                recordH = (int)(scale * recordH);
                recordW = 480;
            }

            var videoFormat = new VideoFormat(recordW, recordH, fps, 5909759, 3);

            //Start recording
            if(cameraForRecord == null)
            {
                cameraForRecord = Camera.main;
            }
            if (cameraForRecord == null)
            {
                cameraForRecord = NativeCamera;
            }

            recordingClock = new RealtimeClock();


            Help.DebugLog("booreplaycam -- RecordingWithCamera start 3 == " + getDateTimeReturn());
            dTimeStartRecord = getDateTimeReturn();

            var audioFormat = AudioFormat.Unity;

            // The microphone is started before AudioRecorder reads from microphoneSource. This
            // call may block for up to a second.
            StartMicrophone();
            audioRecorder = AudioRecorder.Create(microphoneSource, true, recordingClock);

            // NatCorder passes the finished file's path to OnReplay after StopRecording.
            NatCorder.StartRecording(container, videoFormat, audioFormat, OnReplay);
            videoRecorder = CameraRecorder.Create(cameraForRecord, recordingClock);


            HomeNative._unityReloadData("");


            Help.DebugLog("booreplaycam -- RecordingWithCamera start 4 == " + getDateTimeReturn());
        }

        /// <summary>
        /// Runs the same audio steps as RecordingWithCamera, one frame later.
        /// </summary>
        IEnumerator DelayToRecordAudio(IClock recordingClock)
        {


            yield return null;
            StartMicrophone();
            audioRecorder = AudioRecorder.Create(microphoneSource, true, recordingClock);


            HomeNative._unityReloadData("");

        }


        /// <summary>
        /// Records from NativeCamera without showing the watermark. Stopping all coroutines first
        /// drops any pending start or stop sequence.
        /// </summary>
        public void StartFristRecording()
        {
            dTimeStartRecord = getDateTimeReturn();
            Help.DebugLog("booreplaycam -- StartFristRecording start == " + getDateTimeReturn());

            base.StopAllCoroutines();
            base.StartCoroutine(RealStartRecording1());

            Help.DebugLog("booreplaycam -- StartFristRecording start 1 == " + getDateTimeReturn());
        }

        IEnumerator RealStartRecording1()
        {
            Help.DebugLog("booreplaycam -- RealStartRecording1 start == " + getDateTimeReturn());

            // A recording already in progress is stopped through RealStopRecording1, which marks
            // it for deletion. The nested coroutine is awaited, then 0.1 s passes before the new
            // session starts.
            if (NatCorder.IsRecording)
            {
                Help.DebugLog("booreplaycam -- RealStartRecording1 start 2 == " + getDateTimeReturn());

                yield return base.StartCoroutine(RealStopRecording1());
                Help.DebugLog("booreplaycam -- RealStartRecording1 start 3 == " + getDateTimeReturn());

                yield return new WaitForSeconds(0.1f);
            }

            RecordingWithCamera(NativeCamera);
            Help.DebugLog("booreplaycam -- RealStartRecording1 start 4 == " + getDateTimeReturn());
        }

        /// <summary>
        /// Records from Camera.main with the watermark shown. A recording already running is
        /// discarded, as in RealStartRecording1.
        /// </summary>
        public void StartRecording()
        {
            dTimeStartRecord = getDateTimeReturn();
            Help.DebugLog("booreplaycam -- StartRecording start == " + getDateTimeReturn());

            base.StopAllCoroutines();


            SetLogoActive(true);


            base.StartCoroutine(RealStartRecording());


            Help.DebugLog("booreplaycam -- StartRecording start 1 == " + getDateTimeReturn());
        }

        IEnumerator RealStartRecording()
        {
            Help.DebugLog("booreplaycam -- RealStartRecording start == " + getDateTimeReturn());

            if (NatCorder.IsRecording)
            {
                Help.DebugLog("booreplaycam -- RealStartRecording start 1 == " + getDateTimeReturn());

                yield return base.StartCoroutine(RealStopRecording1());
                Help.DebugLog("booreplaycam -- RealStartRecording start 2 == " + getDateTimeReturn());

                yield return new WaitForSeconds(0.1f);
            }

            RecordingWithCamera(UnityEngine.Camera.main);
            Help.DebugLog("booreplaycam -- RealStartRecording start 3 == " + getDateTimeReturn());
        }

        /// <summary>
        /// Stops and keeps the recording: isOk false makes OnReplay send the path to native code. A
        /// stop within 250 ms of the start request first waits 0.25 s. For example, a stop at 100
        /// ms finishes at about 350 ms.
        /// </summary>
        IEnumerator RealStopRecording()
        {
            double dTimeStopRecord = getDateTimeReturn();
            if (dTimeStopRecord - dTimeStartRecord < 250)
            {
                yield return new WaitForSeconds(0.25f);
            }

            Help.DebugLog("booreplaycam -- StopRecording start == " + getDateTimeReturn());

            if (NatCorder.IsRecording)
            {

                isOk = false;

                // The microphone and its playback stop first, then both recorders are disposed,
                // and only after that is NatCorder told to finish the file.
                Microphone.End(mMicrophoneName);
                microphoneSource.Stop();

                audioRecorder.Dispose();

                //Stop the recording
                videoRecorder.Dispose();
                NatCorder.StopRecording();
                Help.DebugLog("booreplaycam -- StopRecording start 4 == " + getDateTimeReturn());
            }
        }
        public void StopRecording()
        {

            SetLogoActive(false);

            base.StartCoroutine(RealStopRecording());

        }

        /// <summary>
        /// Stops and discards the recording: isOk true makes OnReplay delete the file. If nothing
        /// is recording, native code is sent an empty path right away.
        /// </summary>
        IEnumerator RealStopRecording1()
        {
            double dTimeStopRecord = getDateTimeReturn();
            if (dTimeStopRecord - dTimeStartRecord < 250)
            {
                yield return new WaitForSeconds(0.25f);
            }

            Help.DebugLog("booreplaycam -- StopRecording1 start == " + getDateTimeReturn());

            if (NatCorder.IsRecording)
            {
                isOk = true;

                Microphone.End(mMicrophoneName);
                microphoneSource.Stop();

                audioRecorder.Dispose();

                //Stop the recording
                videoRecorder.Dispose();
                NatCorder.StopRecording();
                Help.DebugLog("booreplaycam -- StopRecording1 start 4 == " + getDateTimeReturn());
            }
            else
            {
                HomeNative._switchFlashLights("");
                Help.DebugLog("booreplaycam -- StopRecording1 start 5 == " + getDateTimeReturn());
            }
        }
        public void StopRecordingMin()
        {
            base.StartCoroutine(RealStopRecording1());

        }

        /// <summary>
        /// Called by NatCorder with the finished file. A kept recording goes to native code by
        /// path. A discarded one is deleted, native code gets an empty string, and isOk is reset
        /// for the next recording.
        /// </summary>
        void OnReplay(string path)
        {
            Help.DebugLog("booreplaycam -- OnReplay start");

            if (!isOk)
            {
                HomeNative._switchFlashLights(path);
                Help.DebugLog("booreplaycam -- OnReplay start 1");
            }
            else
            {
                File.Delete(path);
                Debug.Log("Delete===" + path);

                HomeNative._switchFlashLights("");
                isOk = false;
                Help.DebugLog("booreplaycam -- OnReplay start 2");
            }

            Debug.Log("Saved recording to: " + path);
            Help.DebugLog("booreplaycam -- OnReplay start 3");

        }

        /// <summary>
        /// Losing focus stops and keeps the recording, and hides the watermark.
        /// </summary>
        void OnApplicationFocus(bool focusStatus)
        {
            Help.DebugLog("devtester -- OnApplicationFocus == " + focusStatus);
            if (!focusStatus)
            {
                StopRecording();
            }
        }

        /// <summary>
        /// Milliseconds since the Unix epoch in UTC, rounded to a whole number. Used by the 250 ms
        /// stop guard and the microphone timeout.
        /// </summary>
        static double getDateTimeReturn()
        {
            return System.Math.Round((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds);
        }



        void OnSampleBuffer(AudioEvent audioEvent, float[] sampleBuffer, long timestamp, Format format) { }//麦克风数据监听


        void StartMicrophone()
        {
            // Picks the last device listed. With no devices the name stays null, which Unity's
            // Microphone API treats as the default device.
            mMicrophoneName = null;
            foreach (string device in Microphone.devices)
            {
                Debug.Log("StartMicrophone Name: " + device);
                mMicrophoneName = device;
            }

            int minFreq = 0;
            int maxFreq = 0;

            Microphone.GetDeviceCaps(mMicrophoneName, out minFreq, out maxFreq);
            // The clip is a 60 s looping buffer recorded at the highest rate the device reports.
            microphoneSource.clip = Microphone.Start(mMicrophoneName, true, 60, maxFreq);

            // This spins on the main thread until the microphone delivers its first samples, for at
            // most a second, as a missing or failed microphone never does. The playback position
            // then starts at the live write point to keep latency low.
            double dTimeStartMicrophone = getDateTimeReturn();
            while (Microphone.GetPosition(mMicrophoneName) <= 0 && getDateTimeReturn() - dTimeStartMicrophone < 1000) { }
            microphoneSource.timeSamples = Microphone.GetPosition(mMicrophoneName);

            // Looping playback keeps following the looping microphone clip, so the AudioSource
            // carries live input for the audio recorder.
            microphoneSource.loop = true;
            microphoneSource.Play();
            microphoneSource.volume = 1.0f;
        }

        void Update()
        {
            // S starts a recording from Camera.main; T stops it and keeps the file.
            if (Input.GetKeyDown(KeyCode.S))
            {
                StartRecording();
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                StopRecording();
            }




        }


        /// <summary>
        /// Shows or hides the watermark if one is set. The watermark must have a parent, because
        /// the parent's name is logged.
        /// </summary>
        public void SetLogoActive(bool isActive)
        {
            Debug.LogError("我被隐藏了00000===" + isActive);

            if (logoGameObject != null)
            {
                Debug.LogError("我被隐藏了===" + isActive);
                Debug.LogError("我被隐藏了===" + logoGameObject.transform.parent.name);
                logoGameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// Finds an active object named WaterMark and hides it until StartRecording shows it. If
        /// none is found, logoGameObject becomes null and SetLogoActive does nothing.
        /// </summary>
        public void SetLogoObject()
        {
            Debug.LogError("logoObject==我来了");
            logoGameObject = GameObject.Find("WaterMark");
            if (logoGameObject)
            {
                logoGameObject.SetActive(false);
                Debug.LogError("logoObject==我来了隐藏我");
            }
        }
    }
}
