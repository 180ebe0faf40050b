/*
 * Reads and merges JSON extra info for assets. AssetExtraData is parsed from one asset's local
 * metadata, fetched through the AssetLoader singleton. AssetManifestExtraData holds common, male
 * and female color lists keyed by AssetType. GetColors looks up the colors for a sex and type and
 * falls back to the common list. UpdateManifestExtra parses two JSON strings, merges their color
 * lists by type and serializes the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QFrame;
using Utils.AssetManagement;

namespace Jalnetro.Resources
{
    [Serializable]
    public class AssetExtraData
    {
        public bool hasCustomColors;

        public Color32[] colors;

        /// <summary>
        /// Returns null, after logging, when the loader has no local metadata for the ID; otherwise
        /// the metadata's extraInfo string is parsed as JSON into a new instance.
        /// </summary>
        public static AssetExtraData Create(string assetID)
        {
            var metadata = MonoSingleton<AssetLoader>.instance.GetLocalAssetMetaData(assetID);

            if (metadata == null)
            {
                Debug.LogError("Get AssetMetaData failed, ID : " + assetID);
                return null;
            }

            return JsonUtility.FromJson<AssetExtraData>(metadata.extraInfo);
        }
    }

    [Serializable]
    public class AssetManifestExtraData
    {
        [Serializable]
        public class FeatureColor
        {
            public AssetType type;
            public Color32[] colors;
        }

        public string[] assetOrder;

        public FeatureColor[] commonFeatureColors;
        public FeatureColor[] maleFeatureColors;
        public FeatureColor[] femaleFeatureColors;

        public Color32[] GetColors(Sex sex, AssetType type)
        {
            Color32[] featureColors = null;

            // Only Sex.female picks the female list; every other value picks the male list.
            if(sex == Sex.female)
            {
                featureColors = GetColors(femaleFeatureColors, type);
            }
            else
            {
                 featureColors = GetColors(maleFeatureColors, type);
            }

            // An unmatched type gives null, and a matched entry may hold an empty array; both fall
            // through to the common list, and null comes back if that list has no match either.
            if(featureColors == null || featureColors.Length == 0)
            {
                featureColors = GetColors(commonFeatureColors, type);
            }

            return featureColors;
        }

        private Color32[] GetColors(FeatureColor[] colors, AssetType type)
        {
            Color32[] result = null;
            // Linear scan where the first entry of the matching type wins, so a later duplicate of
            // the same type is never returned.
            foreach (var item in colors)
            {
                if(item.type == type)
                {
                    result = item.colors;
                    break;
                }
            }
            return result;
        }

        public static string UpdateManifestExtra(string oldExtraInfo, string newExtraInfo)
        {
            // 获取旧/新数据
            var oldData = JsonUtility.FromJson<AssetManifestExtraData>(oldExtraInfo);
            // assetOrder and any other fields come from the new data unchanged; only the three
            // color lists are merged.
            var newData = JsonUtility.FromJson<AssetManifestExtraData>(newExtraInfo);
            

            // 更新颜色信息
            newData.commonFeatureColors = UpdateColors(oldData.commonFeatureColors, newData.commonFeatureColors);
            newData.maleFeatureColors = UpdateColors(oldData.maleFeatureColors, newData.maleFeatureColors);
            newData.femaleFeatureColors = UpdateColors(oldData.femaleFeatureColors, newData.femaleFeatureColors);

            return JsonUtility.ToJson(newData);
        }

        private static FeatureColor[] UpdateColors(FeatureColor[] oldColors, FeatureColor[] newColors)
        {
            // Old entries keep their order and new types are appended. Example: old [eye:A,
            // hair:B] with new [hair:C, nose:D] gives [eye:A, hair:C, nose:D].
            List<FeatureColor> result = new List<FeatureColor>();
            // 添加旧数据
            if(oldColors != null && oldColors.Length > 0)
            {
                foreach(var item in oldColors)
                {
                    result.Add(item);
                }
            }

            // 更新旧数据
            if(newColors != null && newColors.Length > 0)
            {
                foreach (var item in newColors)
                {
                    UpdateColor(result, item);
                }
            }

            return result.ToArray();
        }

        private static void UpdateColor(List<FeatureColor> colors, FeatureColor newColor)
        {
            foreach(var item in colors)
            {
                if(item.type == newColor.type)
                {
                    // Overwrites the colors of the first existing entry of the same type in place,
                    // so a type already present is not added a second time.
                    item.colors = newColor.colors;
                    return;
                }
            }
            colors.Add(newColor);
        }
    }
}
