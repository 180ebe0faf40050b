/*
 * First screen of character setup. Each sex button records the choice in the profile and in
 * PlayerPrefs, then loads the setup scene one frame later. The back button shows only when a saved
 * character file exists, and leaving sets the reset flag back to 0.
 */
using Utils;
using Jalnetro.Characters;
using Jalnetro.Resources;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

namespace Jalnetro.UI.Setup
{
    public class SexSelection : MonoBehaviour
    {
        /// <summary>
        /// Set by the first tap and never reset here, so later taps on either button are ignored.
        /// </summary>
        bool sexSelected = false;

        [SerializeField]
        private GameObject backButton;

        private void Start()
        {
            // No saved character file means there is nothing to return to, so back is hidden.
            if (!File.Exists(Help.GetCurrentUserInfoFolder() + Help.CharacterJsonName))
            {
                backButton.SetActive(false);
            }

        }

        public void OnClickFemale()
        {
            if (sexSelected)
                return;

            sexSelected = true;

            // A value of 1 tells the setup scene's top bar that the flow came from sex selection,
            // which changes what its back and OK buttons do.
            PlayerPrefs.SetInt("RESET_CHAR", 1);


            CharacterProfile.UpdateSex(Sex.female);

            Help.DebugLog("OnClickFemale invoked, start coroutine");
            PlayerPrefs.SetString(Help.IS_FORM_SEX, "1");

            StartCoroutine(LoadFeatureSelectionScene());
        }

        public void OnClickMale()
        {
            if (sexSelected)
                return;

            sexSelected = true;

            PlayerPrefs.SetInt("RESET_CHAR", 1);

            CharacterProfile.UpdateSex(Sex.male);


            Help.DebugLog("OnClickMale invoked, start coroutine");

            PlayerPrefs.SetString(Help.IS_FORM_SEX, "1");
            StartCoroutine(LoadFeatureSelectionScene());
        }

        private IEnumerator LoadFeatureSelectionScene()
        {
            // Waits one frame before loading the setup scene.
            yield return null;
            Home.instance.LoadScene(Home.SCENE_CHAR_SETUP);
        }

        public void BackToNative()
        {
            PlayerPrefs.SetInt("RESET_CHAR", 0);

            HomeNative._wantToBack();
        }
    }
}
