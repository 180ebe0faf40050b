using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;
using Utils.AssetManagement;

namespace Jalnetro.UI
{
    /// <summary>
    /// Base of the thumbnail toggles (parts, outfits, scenarios): the Toggle with its icon, the asset the
    /// thumbnail stands for, and the download overlay (a download button, and the progress shown while
    /// downloading). Toggles that IconContainer lists get their icon through OnLoaded and fetch a missing asset
    /// themselves; those that FeatureItemInit and SuitItemInit build are downloaded by DownLoadIconImage and
    /// DownLoadSuit, which drive the overlay through ShowStartDownloadAsset, SetProgess and SetReTry.
    /// </summary>
    public abstract class ThumbnailToggle : MonoBehaviour
    {
        public Toggle toggle;
        public RawImage rawImage;
        public GameObject downloadButton;
        public GameObject downloadProgress;
        public Text progressText;

        public static ThumbnailToggle selectedToggle { get; set; }

        public string iconAssetID { get; set; }
        public string assetID { get; set; }
        /// <summary>The bundle this item last started to download or found on disk.</summary>
        public string currentLoadAbPath { get; set; }

        private bool mListening;
        private DownloadTask mTask;
        private bool mFetching;

        protected abstract bool IsSelected();

        protected abstract void OnValueChanged(bool isOn);

        protected virtual float assetDownloadProgress
        {
            get { return mTask == null ? 1f : mTask.progress; }
        }

        protected virtual bool IsAssetDownloaded()
        {
            return ResourceManager.instance.HasLocalAsset(assetID);
        }

        protected virtual void DownloadAsset()
        {
            mTask = AssetDownloader.instance.DownloadAsset(assetID, 3);
            if (mTask != null)
            {
                mTask.onDownloadComplete += OnAssetDownloaded;
            }
        }

        protected virtual void OnAssetDownloaded(DownloadTask sender, bool success)
        {
            sender.onDownloadComplete -= OnAssetDownloaded;
            mTask = null;
            ResetDownloadUI(success);
        }

        /// <summary>
        /// The thumbnail has loaded: shows it, then starts fetching the asset when it is not on disk yet.
        /// </summary>
        public virtual void OnLoaded(LoadTask sender, bool success)
        {
            if (!success)
            {
                return;
            }
            UpdateIconTexture(sender);
            if (IsAssetDownloaded())
            {
                SetProgess(1f);
            }
            else
            {
                ShowStartDownloadAsset();
                mFetching = true;
                DownloadAsset();
            }
        }

        protected virtual void UpdateIconTexture(LoadTask task)
        {
            rawImage.texture = task.instance as Texture;
        }

        protected virtual void OnDestroy()
        {
            if (mTask != null)
            {
                mTask.onDownloadComplete -= OnAssetDownloaded;
            }
        }

        private void Update()
        {
            // Progress of a fetch started in OnLoaded; it ends in ResetDownloadUI, not at a share of 1.
            if (mFetching)
            {
                SetProgess(Mathf.Min(assetDownloadProgress, 0.99f));
            }
        }

        public void ResetDownloadUI(bool success)
        {
            mFetching = false;
            if (success)
            {
                SetProgess(1f);
            }
            else
            {
                SetReTry();
            }
        }

        /// <summary>
        /// Wires the Toggle to OnValueChanged, once; called after the list has set the saved pick on, so that
        /// setting it does not apply it again.
        /// </summary>
        public void SetUpToggle()
        {
            if (mListening)
            {
                return;
            }
            mListening = true;
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        public void ShowStartDownloadAsset()
        {
            SetActive(downloadButton, false);
            SetActive(downloadProgress, true);
            ShowProgress(0f);
        }

        /// <summary>
        /// Shows the share downloaded; at 1 the download is done: the overlay goes and the icon turns white.
        /// </summary>
        public void SetProgess(float progress)
        {
            ShowProgress(progress);
            if (progress >= 1f)
            {
                SetActive(downloadProgress, false);
                SetActive(downloadButton, false);
                if (rawImage != null)
                {
                    rawImage.color = Color.white;
                }
            }
        }

        /// <summary>
        /// A download broke off: the progress goes and the download button comes back to try again.
        /// </summary>
        public void SetReTry()
        {
            mFetching = false;
            SetActive(downloadProgress, false);
            SetActive(downloadButton, true);
        }

        private void ShowProgress(float progress)
        {
            if (progressText != null)
            {
                progressText.text = Mathf.RoundToInt(progress * 100f) + "%";
            }
        }

        private static void SetActive(GameObject go, bool active)
        {
            if (go != null)
            {
                go.SetActive(active);
            }
        }
    }
}
