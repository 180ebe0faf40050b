// Scene stand-in for "Home", the first scene: Home, the ResourceManager with its AssetLoader, and a SceneLoader.
using Jalnetro.Resources;
using UnityEngine;

namespace Player
{
    public static partial class Scenes
    {
        static void BuildHome()
        {
            Make("Home", null, typeof(Home)).GetComponent<Home>().Set("permanent", true);
            Make("ResourceManager", null, typeof(ResourceManager)).GetComponent<ResourceManager>().Set("permanent", true);
            Make("SceneLoader", null, typeof(SceneLoader));
            BuildHomeNetwork();
        }
    }
}
