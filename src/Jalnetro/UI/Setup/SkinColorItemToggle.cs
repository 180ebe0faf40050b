/*
 * A skin color swatch that, when turned on, stores its image color's text form in PlayerPrefs
 * under a per-sex key, such as femaleskincolor for female.
 */
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.Setup
{
	public class SkinColorItemToggle : ColorToggle
	{
		Color mColor;

		public override void Init (ToggleGroup parent, Color color)
		{
			base.Init (parent, color);
		}

		protected override void OnValueChanged (bool isOn)
		{
			if (isOn) {
				// The key joins the profile's sex name with skincolor.
				var key = CharacterProfile.instance.sex.ToString() + AssetType.skincolor.ToString();
				var colorStr = mImage.color.ToString();
				PlayerPrefs.SetString(key, colorStr);
			}

		}
	}
}
