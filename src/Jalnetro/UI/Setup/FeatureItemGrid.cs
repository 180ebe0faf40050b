/*
 * A thumbnail grid for one asset type: the type's enum name is the thumbnail category, and
 * enabling the grid makes the scroll view scroll it.
 */
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.Setup
{
	public class FeatureItemGrid : IconContainer<FeatureItemToggle>
	{
		public AssetType assetType;

		public ScrollRect scroll;

		protected override void OnEnable()
		{
			base.OnEnable();
			// Points the scroll view at this grid each time it becomes active, after the base
			// setup has run.
			scroll.content = GetComponent<RectTransform>();
		}

		protected override string thumbnailType{
			get {
				return assetType.ToString();
			}
		}
	}
}
