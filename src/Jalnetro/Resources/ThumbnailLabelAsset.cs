/*
 * Editor-created asset that pairs one sprite with a set of label strings, kept under a fixed
 * resource path prefix.
 */
using UnityEngine;

namespace Jalnetro.Resources
{
    [CreateAssetMenu(menuName = "Jalnetro/ThumbnailLabelAsset")]
    public class ThumbnailLabelAsset : ScriptableObject
    {
        public const string PREFIX = "ui/thumbnail_label/";

        public Sprite sprite;
        public string[] label;
    }
}
