using Jalnetro.Resources;
using QFrame;
using UnityEngine;

namespace Jalnetro.Characters
{
    /// <summary>
    /// Makes and removes the user's avatar (Character.user) from the scene's prefab for the
    /// profile's sex.
    /// </summary>
    public class CharacterSpawner : MonoSingleton<CharacterSpawner>
    {
        public GameObject femalePrefab;
        public GameObject malePrefab;

        public void CreateUser()
        {
            DestroyUser();
            GameObject prefab = CharacterProfile.instance.sex == Sex.female ? femalePrefab : malePrefab;
            Character.user = Instantiate(prefab).GetComponent<Character>();
        }

        public void DestroyUser()
        {
            if (Character.user != null)
            {
                Destroy(Character.user.gameObject);
            }
            Character.user = null;
        }
    }
}
