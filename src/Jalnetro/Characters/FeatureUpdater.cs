using Jalnetro.Resources;
using QFrame;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// One part slot of an avatar, a child of its root. Parts load through the ResourceManager (so
    /// the AssetUtils search paths apply) and are in place when the update call returns.
    /// </summary>
    public abstract class FeatureUpdater : MonoBehaviour
    {
        protected static T Load<T>(string bundlePath, string assetName) where T : UnityEngine.Object
        {
            return MonoSingleton<ResourceManager>.instance.LoadAsset<T>(bundlePath, assetName);
        }
    }
}
