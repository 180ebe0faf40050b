/*
 * Records a camera to a video file through NatCorder, optionally with audio taken from an
 * AudioSource, and hands the finished file path to a native host. StartRecording stops any running
 * session first, then RecordingWithCamera sets the format, creates the camera recorder on a fresh
 * realtime clock and starts the audio recorder one frame later on the same clock. StopRecording
 * and StopRecordingMin tear down audio, video recorder and session in the same order and differ
 * only in the isOk value they leave. FilmOnReplay, the completion callback, reads isOk and
 * isRecordStopCallBackNative to decide what the host receives.
 */
using UnityEngine;
using DG.Tweening;
using NatCorderU.Core;
using System.Collections;
using Newtonsoft.Json;
using NatCorderU.Core.Recorders;
using NatCorderU.Core.Timing;

public class MyHomeRePlayCam : MonoBehaviour {
    public AudioSource audioSource;
    public AudioListener audioListener;
    
    public Camera NativeCamera;
    CameraRecorder videoRecorder;
    AudioRecorder audioRecorder;
    IClock recordingClock;
    /// <summary>
    /// Set true by StopRecordingMin and false by StopRecording; when true, FilmOnReplay reports an
    /// empty path instead of the file.
    /// </summary>
    public bool isOk = false;
    bool bHasInitMicrophone = false;
    
    /// <summary>
    /// The value "1" makes FilmOnReplay return without notifying the host.
    /// </summary>
    public string isRecordStopCallBackNative;
    [Header("Recording")]
    public Container container = Container.MP4; // The container to record to
    [Header("Microphone")]
    public bool recordMicrophone = true;

    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
        if (Input.GetKeyDown(KeyCode.S))
        {
            StartRecording();
        }


        if (Input.GetKeyDown(KeyCode.X))
        {
            StopRecording();
        }
    }

    void RecordingWithCamera(Camera cameraForRecord)
    {
        try 
        {
            // Because this is a field and uses &=, once a non-MP4 container clears it, it stays
            // false for later recordings too.
            recordMicrophone &= container == Container.MP4; // We only support microphone recording on MP4
        
            int width = (int)(Screen.width * 0.6666667f);
            int height = (int)(Screen.height * 0.6666667f);
            // The final size is 720 wide, with height keeping the screen aspect; a 1080x1920
            // screen gives screenRatio 1.5 and height 1280.
            float screenRatio = Screen.width / 720f;
            width = 720;
            height = (int)(Screen.height/ screenRatio);
            int framerate = container == Container.GIF ? 10 : 24; // GIF is slow so we probably want a lower frame rate
            VideoFormat videoFormat = new VideoFormat(width, height,framerate,5909759,3);
            AudioFormat audioFormat = recordMicrophone ? AudioFormat.Unity : AudioFormat.None;
            // Start recording
            if (!cameraForRecord)
            cameraForRecord = Camera.main; // Default to main

            Singleton.GetInstance().mBGIFRenderNow = false;
            // The same clock is passed to the audio recorder in DelayToStartAudio so both streams
            // share timestamps.
            recordingClock = new RealtimeClock();

            videoRecorder = CameraRecorder.Create(cameraForRecord, recordingClock);
            if (container == NatCorderU.Core.Container.GIF) { // Appease the compiler gods
                // For GIF only every fifth rendered frame is captured.
                videoRecorder.recordEveryNthFrame = 5;
            }
            // FilmOnReplay receives the result when this session ends.
            NatCorder.StartRecording(container, videoFormat, audioFormat, FilmOnReplay);
            StartCoroutine(DelayToStartAudio(recordingClock));
        }
        catch
        {

        }
        finally
        {
            // Runs whether setup succeeded or threw.
            HomeNative._reloadData();
        }
        
    }

    IEnumerator DelayToStartAudio(IClock recordingClock)
    {
        // Waits one frame so the audio starts after NatCorder has begun recording; a recording
        // already stopped by then gets no audio.
        yield return null;
        if (recordMicrophone && NatCorder.IsRecording)
        {
            startAudioSource();
            audioRecorder = AudioRecorder.Create(audioSource, false, recordingClock);
        }
    }

    public void StartRecording()
    {
        try
        {
            if(NatCorder.IsRecording)
            {
                // Sets isOk, so the interrupted session's callback reports an empty path rather
                // than its file.
                StopRecordingMin();
            }
            RecordingWithCamera(NativeCamera);
        }
        catch
        {

        }
        finally
        {
        }

    }

    void startAudioSource()
    {
        try
        {
            // Played once; StopRecording stops it and clears its clip.
            audioSource.loop = false;
            audioSource.Play();
        }
        catch
        {

        }
        finally
        {

        }
    }


    public void StopRecording()
    {
        Debug.LogError("StopRecording 停止film录制==="+ NatCorder.IsRecording);
        try
        {
            if (NatCorder.IsRecording)
            {
                if (recordMicrophone)
                {
                    
                    audioSource.Stop();
                    audioSource.clip = null;
                    // Null-conditional because the coroutine may not have created the recorder yet
                    // if the stop comes within the first frame.
                    audioRecorder?.Dispose();
                }
                isOk = false;
                // Both recorders are released before the NatCorder session itself is stopped.
                videoRecorder.Dispose();
                NatCorder.StopRecording();             
            }
        }
        catch
        {

        }
        finally
        {
            // Runs even if teardown threw, releasing assets such as the clip just cleared.
            Resources.UnloadUnusedAssets();
        }
    }


    public void StopRecordingMin()
    {
        Debug.Log("StopRecordingMin 停止film录制");
        try
        {
            if (NatCorder.IsRecording)
            {
                if (recordMicrophone)
                {
                    
                    audioSource.Stop();
                    audioSource.clip = null;
                    audioRecorder?.Dispose();
                }
                isOk = true;
                videoRecorder.Dispose();
                NatCorder.StopRecording();
                Debug.Log("异常结束");
            }
        }
        catch
        {

        }
        finally
        {
        }
    }
    void FilmOnReplay(string path)
    {
        if(isRecordStopCallBackNative.Equals("1"))//replay模式下的拍摄按钮
        {
            return;
        }
        // A session ended by StopRecordingMin reports an empty string instead of its path.
        if (isOk)
        {
            HomeNative._unityVrFilmRecordDoneCallback(string.Empty);
            return;
        }
       
        HomeNative._unityVrFilmRecordDoneCallback(path);
    }
}
