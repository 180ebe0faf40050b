using Jalnetro.Characters;
using Jalnetro.Resources;
using QFrame;
using UnityEngine;

namespace Jalnetro.AR
{
    /// <summary>
    /// Plays a scenario on the user's avatar. A scenario asset is a prefab with a Scenario (the
    /// avatar's clips) and an AudioSource holding its music; the playing one is a child of this
    /// object until the next one or the default replaces it.
    /// </summary>
    public class ScenarioPlayer : MonoSingleton<ScenarioPlayer>
    {
        private Scenario mScenario;
        private float mVolume = 1f;

        public float volume
        {
            get
            {
                return mVolume;
            }
            set
            {
                mVolume = value;
                AudioSource music = mScenario != null ? mScenario.GetComponent<AudioSource>() : null;
                if (music != null)
                {
                    music.volume = value;
                }
            }
        }

        public void Play(string assetID)
        {
            GameObject asset = ResourceManager.instance.LoadAsset(assetID).instance as GameObject;
            if (asset == null || asset.GetComponent<Scenario>() == null)
            {
                Debug.LogError("Scenario is missing, asset ID : " + assetID);
                return;
            }
            Clear();
            mScenario = Instantiate(asset, transform, false).GetComponent<Scenario>();
            volume = mVolume;
            Character.user.animationPlayer.Play(mScenario);
        }

        /// <summary>
        /// Ends the scenario and its music; the avatar goes back to its breathing.
        /// </summary>
        public void PlayDefault()
        {
            Clear();
            if (Character.user != null)
            {
                Character.user.animationPlayer.PlayDefaultBreathAnim(null);
            }
        }

        private void Clear()
        {
            if (mScenario != null)
            {
                Destroy(mScenario.gameObject);
                mScenario = null;
            }
        }
    }
}
