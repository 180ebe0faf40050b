using UnityEngine;

namespace Jalnetro.AR
{
    /// <summary>
    /// The two sides of a double scene, the user's and the other's, each with the AudioSource
    /// that plays its sound.
    /// </summary>
    public class DoubleScenarioPlayer : MonoBehaviour
    {
        public GameObject selfGo;
        public GameObject otherGo;
    }
}
