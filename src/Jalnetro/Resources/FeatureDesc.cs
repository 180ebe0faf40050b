using System;
using UnityEngine;

namespace Jalnetro.Resources
{
    /// <summary>
    /// 描述颜文字（特征）的信息
    ///
    /// 包含信息：特征的部位（左眼/右眼...）/ 选用的资源ID (如Pupil_Cat_Black_001) / 颜色
    /// </summary>
    [Serializable]
    public class FeatureDesc
    {
        public AssetType part;
        public string assetID;
        /// <summary>
        /// Color32 stores each channel as a byte, 0..255.
        /// </summary>
        public Color32 color;
    }
}
