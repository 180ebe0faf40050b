using System;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// A slot whose part is a prefab instance, its only child.
    /// </summary>
    public class MeshUpdater : FeatureUpdater
    {
        /// <summary>
        /// Puts the prefab assetName of the bundle at bundlePath in this slot in place of the last
        /// part, its renderers tinted with color; a missing bundle or asset leaves the slot as it
        /// was. done, when given, runs after either way.
        /// </summary>
        public void UpdateMesh(string bundlePath, string assetName, Action done, Color color)
        {
            GameObject prefab = Load<GameObject>(bundlePath, assetName);
            if (prefab != null)
            {
                foreach (Transform old in transform)
                {
                    Destroy(old.gameObject);
                }
                GameObject part = Instantiate(prefab, transform, false);
                part.name = prefab.name;
                foreach (Renderer r in part.GetComponentsInChildren<Renderer>(true))
                {
                    if (r.sharedMaterial != null)
                    {
                        r.material.color = color;
                    }
                }
            }
            if (done != null)
            {
                done();
            }
        }
    }
}
