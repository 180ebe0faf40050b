/*
 * Applies a feature thumbnail to the character when its toggle turns on. It finds the character
 * under the feature anchor, shows the grid's mask, and shows or hides the eye ball or glass color
 * panel as the icon's downloader asks. It then has the downloader update the body mesh for the
 * grid's asset type.
 */
using Jalnetro.Characters;
using Jalnetro.Resources;
using Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Jalnetro.UI.Setup
{
	public class FeatureItemToggle : ThumbnailToggle
	{
		Character character;

        private AssetType currAssetType;
        public bool isUpdata;

        protected override bool IsSelected ()
		{
			// Always reports selected, whatever the profile holds.
			return true;
		}

		protected override void OnValueChanged (bool isOn)
		{
			Debug.Log("加载Ab资源！");

            // The character is found by scene object name on first use and then cached; the lookup
            // repeats on later calls until it succeeds.
            if (character == null)
			{
				character = GameObject.Find("Feature Selection Anchor").GetComponentInChildren<Character>();
            }

            // Turning the toggle off changes nothing.
            if (isOn)
			{
				var parentTransform = this.transform.parent;

				var featureItemInit = parentTransform.GetComponent<FeatureItemInit>();
				featureItemInit.MaskUiGameObject.SetActive(true);

                var currDownLoader = transform.GetComponent<DownLoadIconImage>();
                featureItemInit.ShowEyeBallOrGlassColorSelectPanel(currDownLoader.isShowColorPanel);
				// The asset type comes from the parent grid's FeatureItemInit, not from this
				// toggle.
				currAssetType = featureItemInit.assetType;
                _DownLoadIconImage.UpdateBodyMeshWithType(currAssetType, character);


            }

        }

        public DownLoadIconImage _DownLoadIconImage;
    }
}
