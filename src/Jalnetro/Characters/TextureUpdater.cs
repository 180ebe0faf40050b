using System;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// A slot whose part is a texture on the renderer of the slot's own object.
    /// </summary>
    public class TextureUpdater : FeatureUpdater
    {
        /// <summary>
        /// Sets the texture assetName of the bundle at bundlePath on this slot's material, tinted
        /// with color; a missing bundle or asset leaves it as it was. done, when given, runs after
        /// either way.
        /// </summary>
        public void UpdateTexture(string bundlePath, string assetName, Action done, Color color)
        {
            Texture2D texture = Load<Texture2D>(bundlePath, assetName);
            Renderer target = GetComponent<Renderer>();
            if (texture != null && target != null)
            {
                target.material.mainTexture = texture;
                target.material.color = color;
            }
            if (done != null)
            {
                done();
            }
        }
    }
}
