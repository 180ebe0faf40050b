/*
 * ScriptableObject, created from the editor's asset menu, pairing an integer index with a model
 * prefab for one eye shape.
 */
using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        [CreateAssetMenu(menuName = "Jalnetro/EyeShapeAsset")]
        public class EyeShapeAsset : ScriptableObject
        {
            public int index;
            public GameObject model;
        }
    }
}
