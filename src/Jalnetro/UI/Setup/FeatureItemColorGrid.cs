/*
 * Color swatch grid for the feature being edited. RegisterEvents waits one frame and then
 * subscribes to skin grid enable and disable, feature selection changes and profile asset updates.
 * It then builds swatches once for the current selection. An asset whose extra data has custom
 * colors gets its own colors. Otherwise the grid uses the common colors for the sex and selected
 * body part, and the head gets none. CreateColorWithColors builds from given colors and shows the
 * background only when there are any.
 */
using System.Collections;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.Setup
{
    public class FeatureItemColorGrid : ColorGrid
    {
        public GameObject background;

        /// <summary>
        /// True while the swatches are an asset's own colors. OnAssetUpdate uses it to rebuild
        /// common colors only when leaving custom ones.
        /// </summary>
        private bool mCustomColor = false;

        protected override void Start()
        {
            base.Start();

            if(background == null)
            {
                Debug.LogError("Background image is missing!");
            }
        }

        IEnumerator RegisterEvents()
        {
            // Wait for a while to make sure all UI elements are established
            yield return null;

            SkinColorItemGrid.onEnable.AddListener(Cleanup);
            SkinColorItemGrid.onDisable.AddListener(OnSelectedFeatureUpdate);

            FeatureToggle.onSelectionUpdate.AddListener(OnSelectedFeatureUpdate);
            OnSelectedFeatureUpdate();
            CharacterProfile.onAssetUpdate += OnAssetUpdate;
        }

        private void OnDestroy()
        {
            CharacterProfile.onAssetUpdate -= OnAssetUpdate;
        }

        private void Cleanup()
        {
        }

        private void OnSelectedFeatureUpdate()
        {
            // Head has no swatches here; only the cleanup hook runs.
            if(FeatureToggle.selectedFeature.bodyPart == AssetType.head)
            {
                Cleanup();
                return;
            }

            var feature = CharacterProfile.instance.GetSelectedFeature(FeatureToggle.selectedFeature.bodyPart);
            if(feature == null)
            {
                Debug.LogError("Selected feature is null! Asset type : " + FeatureToggle.selectedFeature.bodyPart.ToString());
                return;
            }
            var extraData = AssetExtraData.Create(feature.assetID);
            // Asset colors take precedence over the common colors whenever the extra data marks
            // them.
            if(extraData != null && extraData.hasCustomColors)
            {
                CreateAssetColorToggles(extraData);
            }
            else
            {
                CreateCommonColorToggles();
            }
        }

        // Here means selection menu items change
        private void OnAssetUpdate(AssetType part, string assetID)
        {
            // For example, switching from a custom-colored asset to a plain one rebuilds the
            // common colors, while plain to plain leaves the swatches as they are.
            var extraData = AssetExtraData.Create(assetID);
            if(extraData != null && extraData.hasCustomColors)
            {
                CreateAssetColorToggles(extraData);
            }
            else if(mCustomColor)
            {
                CreateCommonColorToggles();
            }
        }

        private void CreateCommonColorToggles()
        {
            mCustomColor = false;
            // Common colors depend on both the profile's sex and the selected body part.
            var colors = ResourceManager.instance.assetManifestExtra.GetColors(CharacterProfile.instance.sex, FeatureToggle.selectedFeature.bodyPart);
            CreateColorToggles(colors, FeatureToggle.selectedFeature.bodyPart);
        }

        private void CreateAssetColorToggles(AssetExtraData extraData)
        {
            mCustomColor = true;
            CreateColorToggles(extraData.colors, FeatureToggle.selectedFeature.bodyPart);
        }


        protected override void UpdateContentSize(RectTransform lastItem)
        {
            // For example, 5 swatches 80 wide with spacing 10 give a width of 450. The strip is
            // then moved back to x = 0.
            var itemWidth = lastItem.sizeDelta.x + GetComponent<HorizontalLayoutGroup>().spacing;
             var width = itemWidth * mCreatedToggles.Count;
            var rt = transform as RectTransform;
            rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
            rt.anchoredPosition = new Vector2(0,rt.anchoredPosition.y);
         }

        public void CreateColorWithColors(Color32[] colors, 
            AssetType currentAssetType)
        {
            // This calls the base build directly, so it skips any override.
            base.CreateColorToggles(colors, currentAssetType);
            if (colors != null && colors.Length > 0)
            {
                background.SetActive(true);
            }
            else
            {
                background.SetActive(false);
            }
        }
    }
}
