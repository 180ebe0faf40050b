/*
 * ScriptableObject, created from the editor's asset menu, that holds an eye-makeup texture set as
 * a plain array.
 */
using UnityEngine;

namespace Jalnetro
{
    namespace Resources
    {
        [CreateAssetMenu(menuName = "Jalnetro/EyeMakeupAsset")]
        public class EyeMakeupAsset : ScriptableObject
        {
            public Texture2D[] textures;
        }
    }
}
