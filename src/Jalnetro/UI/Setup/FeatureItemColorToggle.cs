/*
 * Color swatch for one feature type. When switched on, it stores its color text under sex plus
 * type plus "color", the key ColorGrid reads to preselect the swatch.
 */
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.Setup
{
    public class FeatureItemColorToggle : ColorToggle
    {
        public AssetType MyAssetType;

        public override void Init(ToggleGroup parent, Color color)
        {
            base.Init(parent, color);
        }

        protected override void OnValueChanged(bool isOn)
        {
           

            // Switching off stores nothing, so the last stored color stays in place.
            if (isOn)
            {
                
                string key = CharacterProfile.instance.sex.ToString() + 
                    MyAssetType.ToString() + "color";
                
                PlayerPrefs.SetString (key, mImage.color.ToString ());
            }
        }
    }
}
