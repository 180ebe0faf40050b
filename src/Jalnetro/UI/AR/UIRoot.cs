/*
 * Handles the AR screen's native-facing controls: torch, back navigation and music. The torch is
 * switched off when the app regains focus, when playback starts and when this object is destroyed.
 * OnBack clears the user's character and hands control back to native. Music messages set the
 * ScenarioPlayer volume. In the two double-character scenes, they instead enable or disable the
 * AudioSources on both character objects.
 */
using Jalnetro.AR;
using Vuforia;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jalnetro.UI.AR
{
	public class UIRoot : MonoBehaviour
	{
		private const float LOST_TRACKING_TIMEOUT = 1.0f;
		private float mLostTrackingTime;

		public ScenarioPlayer scenarioPlayer;
		private bool mMute;

		// Use this for initialization
		void Awake()
		{

		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Whenever the app regains focus, the torch is turned off.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (focus)
			{
				TurnOffFlashLight();
			}
		}

		private void OnDestroy()
		{
			TurnOffFlashLight();
		}

		private void SetVisible(string strVisible)
		{

		}

		private void OnStartPlaying()
		{
			Help.DebugLog("OnStartPlaying invoked");
			Mute("true");
			TurnOffFlashLight();
		}

		private void OnStopPlaying()
		{
			Help.DebugLog("OnStopPlaying invoked");
			Mute("false");
		}

		private void Mute(string command)
		{

		}

		private void TurnOffFlashLight()
		{
			setTorchOn("0");
		}

		public void OnBack()
		{
			// The character clear runs as a coroutine on this object. The native record button is
			// hidden and native is told to go back right away, without waiting for the coroutine.
			StartCoroutine (Help.ClearSelfCharater2 ());
			HomeNative._hideRecordBtn ();
			HomeNative._wantToBack ();
		}

		public void OnFlashlightValueChanged(bool isOn)
		{
		}

		public void OnMusicValueChange(bool isOn)
		{
			mMute = isOn;
			// isOn true gives volume 0 and false gives volume 1.
			ScenarioPlayer.instance.volume = isOn ? 0 : 1;
		}

		//IOS设置背景声音 静音
		public void OnMusicValueSet(string isOn)
		{
			Help.DebugLog ("OnMusicValueSet " + isOn);

		    // The string "0" gives volume 0 and disables the double-scene AudioSources. Any other
		    // string gives volume 1 and enables them.
		    var musicValue = 0;
            if (isOn.Equals ("0"))
			{
				mMute = false;
                musicValue = 0;
			}
			else
			{
				mMute = true;
                musicValue = 1;
			}

            //模仿双人动画
            if (SceneManager.GetActiveScene().name.Equals("MemojiDouble") || SceneManager.GetActiveScene().name.Equals("ARCameraDouble"))
            {
                // These scenes need an object named DoubleScenario Player carrying a
                // DoubleScenarioPlayer. Either character object may be absent, and each one is
                // checked separately.
                DoubleScenarioPlayer sp = GameObject.Find("DoubleScenario Player").GetComponent<DoubleScenarioPlayer>();
                Debug.Log("双人doubleScenarioPlayer===" + sp);
                if (sp.selfGo != null)
                {
                    var selfPlayer = sp.selfGo.GetComponent<AudioSource>();
                    Debug.Log("双人selfPlayer===" + selfPlayer);
                    if (selfPlayer != null)
                    {
                        selfPlayer.enabled = mMute;
                    }

                }
                if (sp.otherGo != null)
                {
                    var otherPlayer = sp.otherGo.GetComponent<AudioSource>();
                    Debug.Log("双人otherPlayer===" + otherPlayer);
                    if (otherPlayer != null)
                    {
                        otherPlayer.enabled = mMute;
                    }
                }

                
            }
            else
            {
                ScenarioPlayer.instance.volume = musicValue;
            }

		}

		//for ios flash light On
		public void setTorchOn(string bTorchOn)
		{
			// The torch only changes while an object named JalnetroDance exists. "1" turns it on
			// and any other string turns it off.
			GameObject m_JalnetroCamera = GameObject.Find("JalnetroDance");
			if (m_JalnetroCamera)
			{
				if ("1".Equals(bTorchOn))
				{
					CameraDevice.Instance.SetFlashTorchMode(true);
				}
				else
				{
					CameraDevice.Instance.SetFlashTorchMode(false);
				}
			}
		}
	}
}
