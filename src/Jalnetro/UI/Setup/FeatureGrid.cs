/*
 * Sets up the row of feature toggles for the current sex. Start gathers the child FeatureToggles
 * and hides each one whose body part is not in the serialized list for that sex. It then widens
 * the grid to fit the toggles still shown.
 */
using System;
using System.Collections.Generic;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Jalnetro.UI.Setup
{
    public class FeatureGrid : MonoBehaviour
    {
        [SerializeField]
        private List<AssetType> maleTypes;
        [SerializeField]
        private List<AssetType> femaleTypes;

        private FeatureToggle[] featureToggles;

        private void Start()
        {
            featureToggles = GetComponentsInChildren<FeatureToggle>();
            if(featureToggles == null || featureToggles.Length == 0)
            {
                Debug.LogError("Feature toggles are missing!");
            }

            // Hide unwanted toggle
            List<AssetType> available = null;
            // Female uses femaleTypes and every other value uses maleTypes.
            if (CharacterProfile.instance.sex == Sex.female)
            {
                available = femaleTypes;
            }
            else
            {
                available = maleTypes;
            }
            foreach(var toggle in featureToggles)
            {
                // A body part missing from the list hides its toggle, so both lists must be set in
                // the inspector.
                if(!available.Contains(toggle.bodyPart))
                {
                    toggle.gameObject.SetActive(false);
                }
            }
         
            // FeatureGrid 位置布局调整
            var parentRt = this.rectTransform();
            // Sizing expects at least one toggle, because it indexes the first and last. Every
            // toggle is assumed to be as wide as the first.
            var childRt = featureToggles[featureToggles.Length - 1].rectTransform();
            // Width counts the shown toggles, each with a 50-unit gap; e.g. 4 toggles of 100 give
            // 550.
            var shown = Array.FindAll(featureToggles, t => t.gameObject.activeSelf).Length;
            var width = shown * featureToggles[0].rectTransform().rect.width + 50 * (shown - 1);
            var height = parentRt.sizeDelta.y;
            parentRt.sizeDelta = new Vector2(width, height);
        }
    }
}
