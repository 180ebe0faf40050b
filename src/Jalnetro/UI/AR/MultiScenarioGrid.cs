/*
 * Scenario grid that differs only in asking for thumbnails of the multi-scenario asset type.
 */
using Jalnetro.Resources;
using UnityEngine;

namespace Jalnetro.UI.AR
{
    public class MultiScenarioGrid : ScenarioGrid
    {
        protected override string thumbnailType
        {
            get
            {
                return AssetType.multiscenario.ToString();
            }
        }
    }
}
