using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Utils
{
    public static class UtilExtensions
    {
        /// <summary>
        /// The component's RectTransform (a UI object's transform).
        /// </summary>
        public static RectTransform rectTransform(this Component component)
        {
            return component.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Component T on the descendant at the "/" separated path below the transform; null when
        /// either is missing.
        /// </summary>
        public static T FindComponent<T>(this Transform transform, string path) where T : Component
        {
            Transform child = transform.Find(path);
            return child == null ? null : child.GetComponent<T>();
        }

        /// <summary>
        /// The entries as text, e.g. {1: True, 2: False}.
        /// </summary>
        public static string MapToString<K, V>(this Dictionary<K, V> map)
        {
            if (map == null)
            {
                return "null";
            }
            var sb = new StringBuilder("{");
            foreach (var kv in map)
            {
                if (sb.Length > 1)
                {
                    sb.Append(", ");
                }
                sb.Append(kv.Key).Append(": ").Append(kv.Value);
            }
            return sb.Append('}').ToString();
        }

        private static readonly Regex sTimeStampSuffix = new Regex(@"_(\d{13}|\d{10})$");

        /// <summary>
        /// Drops a trailing "_" plus a Unix timestamp (10 digits for seconds or 13 for
        /// milliseconds, as TimeUtils.GetTimeStamp writes them): "hair01_1533000000" gives
        /// "hair01", while a short serial such as "Pupil_Cat_Black_001" is kept.
        /// </summary>
        public static string RemoveTimeStampSuffix(this string name)
        {
            return string.IsNullOrEmpty(name) ? name : sTimeStampSuffix.Replace(name, string.Empty);
        }
    }
}
