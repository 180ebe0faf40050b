using Jalnetro.Characters;
using QFrame;
using UnityEngine;

namespace Jalnetro.AR
{
    /// <summary>
    /// Holds the user's avatar in an AR scene: on Start it has the user made and dressed, and
    /// takes it as its child, so its transform places and scales the avatar. ScenarioGrid raises
    /// blockInput while its panel is open.
    /// </summary>
    public class CharacterController : MonoSingleton<CharacterController>
    {
        public bool blockInput;

        void Start()
        {
            MonoSingleton<CharacterSpawner>.instance.CreateUser();
            Character.user.GetComponent<InitAssembleCharacter>().StartAssembleSelfCharacter(null);
            Character.user.transform.SetParent(transform, false);
        }
    }
}
