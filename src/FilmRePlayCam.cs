/*
 * Records a camera's output to video through NatCorder, optionally with audio taken from an
 * AudioSource, and reports the result through HomeNative. StartRecording stops any active
 * recording, then RecordingWithCamera builds the formats, creates the camera recorder and, one
 * frame later when recordMicrophone is on, the audio recorder on the same clock. StopRecording and
 * StopRecordingMin both dispose the recorders and stop NatCorder; they differ only in isOk, which
 * FilmOnReplay reads to report either the file path or an empty string. The S and P keys start and
 * stop recording directly.
 */
using UnityEngine;
using System.Collections;
using NatCorderU.Core;
using NatCorderU.Core.Recorders;
using NatCorderU.Core.Timing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FilmRePlayCam : MonoBehaviour
{
    public AudioSource audioSource;
    
    public Camera NativeCamera;
    
    private CameraRecorder videoRecorder;
    private AudioRecorder audioRecorder;
    private IClock recordingClock;

    /// <summary>
    /// True when StopRecordingMin ended the recording; FilmOnReplay then reports an empty string
    /// instead of the file path.
    /// </summary>
    public bool isOk;
    
    private bool bHasInitMicrophone = false;
    #region --Op Vars--
    [Header("Recording")]
    public Container container = Container.MP4;

    [Header("Microphone")]
    public bool recordMicrophone = true;
    #endregion

    #region --Operations--
    void Start ()
    {
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            StartRecording();
        }

        if (Input.GetKeyDown(KeyCode.P))
        {
            StopRecording();   
        }
    }

    #region 第一种录制方式
    private void RecordingWithCamera(Camera cameraForRecord)
    {
        try
        {
            //Start recording
            recordMicrophone &= container == Container.MP4; // mic not supported in GIF recording
            // Frames are two thirds of the screen size: 1920×1080 gives 1280×720.
            int frameWidth = (int)(Screen.width * 0.6666667f);
            int frameHeight = (int)(Screen.height * 0.6666667f);

            int frameRate = container == Container.GIF ? 10 : 24;
            const int videoBitRate = 5909759;

            VideoFormat videoFormat = new VideoFormat(frameWidth, frameHeight, frameRate, videoBitRate, 3);

            // With the option on, audio comes from the Unity AudioSource through AudioRecorder,
            // not from a device.
            AudioFormat audioFormat = recordMicrophone ? AudioFormat.Unity : AudioFormat.None;


            if (cameraForRecord == null) {
                cameraForRecord = Camera.main;
            }
            Singleton.GetInstance().mBGIFRenderNow = false;
            recordingClock = new RealtimeClock();
            videoRecorder = CameraRecorder.Create(cameraForRecord, recordingClock);
            // GIF recordings keep only every fifth camera frame.
            if (container == Container.GIF)
                videoRecorder.recordEveryNthFrame = 5;
            NatCorder.StartRecording(container, videoFormat, audioFormat, FilmOnReplay);
            if (recordMicrophone)
            {
                startAudioSource();
            }
            // The audio recorder is created a frame later on the same clock as the video recorder,
            // so both share one timeline.
            StartCoroutine(DelayToStartAudio(recordingClock));
        }
        catch (Exception)
        {
        }
        finally
        {
            // Runs whether or not starting the recording threw.
            HomeNative._reloadData();
        }

    }

    #region 兼容组建
    IEnumerator DelayToStartAudio(IClock recordingClock)
    {
        yield return null; 
        if (recordMicrophone)
        {
            audioRecorder = AudioRecorder.Create(audioSource, false, recordingClock);
        }
    }
    #endregion
#endregion
    #endregion
    public void StartRecording()
    {

        try
        {
            // An active recording is ended through StopRecordingMin, so its callback reports an
            // empty path.
            if(NatCorder.IsRecording)
                StopRecordingMin();

            RecordingWithCamera(NativeCamera);
        }
        catch (Exception)
        {
        }
        finally
        {
            
        }
    }

    private void startAudioSource()
    {
        try
        {
            audioSource.loop = false;
            audioSource.Play();
            Debug.LogError("8888888播放声音=");
        }
        catch (Exception)
        {
        }
        finally
        {
            
        }
    }

    public void StopRecording()
    {
        
        Debug.LogError("StopRecording 停止film录制==="+NatCorder.IsRecording);
        try
        {
            if (NatCorder.IsRecording)
            {
                Debug.LogError("停止film录制111");
                // With the microphone option on, the source is stopped and its clip cleared, so
                // the clip has to be assigned again before the next recording.
                if (recordMicrophone)
                {
                    audioSource.Stop();
                    audioSource.clip = null;

                    if (audioRecorder != null)
                        audioRecorder.Dispose();
                }

                //正常结束
                isOk = false;
                videoRecorder.Dispose();
                NatCorder.StopRecording();
                Debug.LogError("停止film录制");
                
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // Unused assets are unloaded after every stop attempt, even when nothing was
            // recording.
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

                    if (audioRecorder != null)
                        audioRecorder.Dispose();
                }
                //异常结束
                isOk = true;
                videoRecorder.Dispose();
                NatCorder.StopRecording();
                Debug.Log("异常结束");
            }
        }
        catch (Exception)
        {
        }
        finally
        {

        }
    }
    
    private void FilmOnReplay(string path)
    {
        Debug.LogError("视频保存路径=="+path);
        
        Debug.LogError("film 视频保存路径: " + path+ " 异常 ： "+ isOk);
        // NatCorder calls this once the file is written; isOk decides whether the path or an empty
        // string is passed on.
        if (isOk)
        {
            HomeNative._unityVrFilmRecordDoneCallback(string.Empty);
        }
        else
        {
            HomeNative._unityVrFilmRecordDoneCallback(path); 
        }
    }

    

}
