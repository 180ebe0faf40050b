/*
 * Drives a two-step character setup: Start applies the inspector's sex to the profile, spawns the
 * user character and parents it under the feature anchor. The first OnOK swaps the feature panel
 * for the clothes panel and moves the character to the clothes anchor. A second OnOK saves the
 * profile and hands control back to the native side. OnBack undoes only the panel swap.
 */
using Jalnetro.Characters;
using Jalnetro.Resources;
using Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jalnetro.UI.Setup
{
    public class FeatureItemDebugger : MonoBehaviour
    {
        public Sex sex;
        public GameObject featureSelection;
        public GameObject clothesSelection;
        public Transform featureSelectionAnchor;
        public Transform clothesSelectionAnchor;

        void Start ()
        {
            // Missing references are only logged, and Start continues regardless.
            if (featureSelection == null)
            {
                Debug.LogError("Feature selection is missing!");
            }

            if (clothesSelection == null)
            {
                Debug.LogError("Clothes selection is missing!");
            }

            if (featureSelectionAnchor == null)
            {
                Debug.LogError("Feature selection anchor is missing!");
            }

            if (clothesSelectionAnchor == null)
            {
                Debug.LogError("Clothes selection anchor is missing!");
            }
            // Sex is updated before the user is spawned. SetParent with worldPositionStays false
            // keeps the character's local values, so it takes its placement from the anchor.
            CharacterProfile.UpdateSex(sex);
            CharacterSpawner.instance.CreateUser();
            Character.user.transform.SetParent(featureSelectionAnchor, false);
        }

        public void OnBack()
        {
            // Acts only while the clothes panel is showing; on the feature panel it does nothing.
            if (clothesSelection.activeSelf)
            {
                clothesSelection.SetActive(false);

                featureSelection.SetActive(true);
                Character.user.transform.SetParent(featureSelectionAnchor, false);
            }
        }

        public void OnOK()
        {
            // The active panel decides the step: if the feature panel is active, setup advances to
            // clothes; otherwise the clothes step is done, and the profile is saved before
            // leaving.
            if (featureSelection.activeSelf)
            {
                featureSelection.SetActive(false);

                clothesSelection.SetActive(true);
                Character.user.transform.SetParent(clothesSelectionAnchor, false);
            }
            else
            {
                CharacterProfile.instance.Save();
                HomeNative._wantToBack();
            }
        }

    }
}
