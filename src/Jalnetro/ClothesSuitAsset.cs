/*
 * ScriptableObject, created from the editor's asset menu, that groups three asset IDs (top, bottom
 * and shoes) into one outfit with a thumbnail texture.
 */
using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        [CreateAssetMenu(menuName = "Jalnetro/ClothesSuitAsset")]
        public class ClothesSuitAsset : ScriptableObject
        {
            public string topAssetID;
            public string bottomAssetID;
            public string shoeAssetID;
            public Texture thumbnail;
        }
    }
}
