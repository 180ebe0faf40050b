/*
 * Icon container of clothes suit toggles that requests thumbnails of the fixed type "suit" rather
 * than an asset type name.
 */
using Jalnetro.Characters;
using Jalnetro.Resources;
using UnityEngine;
using Utils.AssetManagement;

namespace Jalnetro.UI.Setup
{
    public class ClothesSuitGrid : IconContainer<ClothesSuitToggle>
    {
        private const string THUMBNAIL_TYPE = "suit";

        protected override string thumbnailType
        {
            get
            {
                return THUMBNAIL_TYPE;
            }
        }
    }
}
