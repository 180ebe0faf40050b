/*
 * Runs the feature and clothes pages of character setup. Start opens a modification session,
 * spawns and assembles the user's character, and opens the feature page, or the clothes page when
 * the scene was loaded with the Select Clothes parameter. OnOK and OnBack move between the pages,
 * and the RESET_CHAR flag set by sex selection decides whether back leaves to sex selection or to
 * the native side. Finishing compares the saved character JSON with the assembled one and reports
 * the result to the native side. Grids register in the current fields so retry and data updates
 * reach the one showing.
 */
using Jalnetro.Characters;
using Jalnetro.Resources;
using Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections.Generic;
using Jalnetro.NetWork;

namespace Jalnetro.UI.Setup
{
    public class TopBar : MonoBehaviour
    {
        public GameObject featureSelection;
        public GameObject clothesSelection;
        public Transform featureSelectionAnchor;
        public Transform clothesSelectionAnchor;

        /// <summary>
        /// Grids register themselves here, as SkinColorItemGrid does; ClickRetry and the Update
        /// methods forward only to those not null.
        /// </summary>
        public FeatureItemInit currentFeatureItemInit;
        public SuitItemInit CurrentSuitItemInit;
        public SkinColorItemGrid CurrentSkinColorItemGrid;
        

        /// <summary>
        /// The page now open, featureSelection or clothesSelection; the back and OK branches
        /// compare against it.
        /// </summary>
        private GameObject currentSelection;

        private float waitTime;

        [System.Serializable]
        public class CharacterStatistics
        {
            public string sex;
            public Feature[] features;
        }

        [System.Serializable]
        public class Feature
        {
            public string key;
            public string value;
        }

        void Start()
        {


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

            // The modification session opens before the character is spawned; OnBack cancels it.
            CharacterProfile.StartModification();

            CharacterSpawner.instance.CreateUser();
            InitAssembleCharacter initAssembleCharacter = Character.user.GetComponent<InitAssembleCharacter>();
            initAssembleCharacter.StartAssembleSelfCharacter(HanderAssembleSelfAction);
            // The character starts under the feature anchor, and SelectCloth and OnBack move it
            // between the two anchors.
            Character.user.transform.SetParent(featureSelectionAnchor, false);
            if (Home.instance.loadParam == "Select Clothes")
            {
                SelectCloth();
                Home.instance.myhomePlayAnimTag = "Suit";
            }
            else
            {
                currentSelection = featureSelection;
                Home.instance.myhomePlayAnimTag = "Feature";
            }
        }

        private void HanderAssembleSelfAction()
        {
            
        }

        public void OnBack()
        {
            Help.DebugLog("Topbar OnBack invoked");

            if (Character.user != null)
            {
                // Moved out of view at once, before the page changes or control passes to the
                // native side.
                Character.user.transform.localPosition = new Vector3(1000f, 1000f, 1000f);
            }

            // Flag 0 means setup was not entered from sex selection, so back discards the changes,
            // restores the saved sex and returns to the native side.
            if (PlayerPrefs.GetInt("RESET_CHAR") == 0)
            {
                CharacterProfile.CancelModification();
                setOldSex();
                StartCoroutine(Help.ClearSelfCharater2());
                HomeNative._wantToBack();
            }
            else
            {
                // Entered from sex selection: back on the feature page discards changes and loads
                // the sex screen, while back on the clothes page only returns to the feature page.
                if (currentSelection == featureSelection)
                {
                    CharacterProfile.CancelModification();
                    setOldSex();
                    StartCoroutine(Help.ClearSelfCharater2());
                    Home.instance.LoadScene("Sex Selection");

                }
                else
                {
                    //显示以前的界面
                    featureSelection.SetActive(true);
                    clothesSelection.SetActive(false);
                    currentSelection = featureSelection;
                    Character.user.transform.SetParent(featureSelectionAnchor, false);
                    // Scale and position are reset so the character sits exactly at the feature
                    // anchor.
                    Character.user.transform.localScale = Vector3.one;
                    Character.user.transform.localPosition = new Vector3(0f, 0f, 0f);
                }
            }

            // Pending requests are cancelled whichever branch ran.
            NetworkService.CancalRequest();
        }

        private void setOldSex()
        {
            // The saved character's keys decide the sex: a femalehaircut key means female,
            // anything else male.
            Dictionary<string, string> dic = Help.JsonSelfCheck();

            if (dic.ContainsKey("femalehaircut"))
            {
                CharacterProfile.instance.sex = Sex.female;
            }
            else
            {
                CharacterProfile.instance.sex = Sex.male;
            }
        }

        public void OnOK()
        {
            NetworkService.CancalRequest();

            // When entered from sex selection, OK on the feature page moves on to clothes; every
            // other case finishes setup.
            if (currentSelection == featureSelection && PlayerPrefs.GetInt("RESET_CHAR") == 1)
            {
                SelectCloth();
            }
            else
            {
                waitTime = 0f;
                int charaterIsChange = 0;

                Dictionary<string, string> savedCharacter = Help.JsonSelfCheck();

                Transform avatarTransform;

                // The character sits under whichever anchor holds it, so the feature anchor's
                // first child is used if it has one, else the clothes anchor's.
                if (featureSelectionAnchor.childCount > 0)
                {
                    avatarTransform = featureSelectionAnchor.GetChild(0);
                }
                else
                {
                    avatarTransform = clothesSelectionAnchor.GetChild(0);
                }

                InitAssembleCharacter initAssembleCharacter = avatarTransform.GetComponent<InitAssembleCharacter>();

                Help.DebugLog("initAssembleCharacter！！==" + initAssembleCharacter);
                // A change is detected only when both the assembler and a saved character exist;
                // otherwise the change flag stays 0.
                if (initAssembleCharacter != null && savedCharacter != null)
                {
                    string oldCharater = LitJson.JsonMapper.ToJson(savedCharacter);

                    string newCharater = LitJson.JsonMapper.ToJson(initAssembleCharacter.SaveCharacterJson());
                    Help.DebugLog("oldCharater==" + oldCharater);
                    Help.DebugLog("newCharater==" + newCharater);
                    // Old and new characters are compared as serialized JSON text, so any
                    // differing value counts as a change; the character is then saved again and
                    // the native side is asked to add a page.
                    if (!oldCharater.Equals(newCharater))
                    {
                        Help.DebugLog("有变化！！");
                        charaterIsChange = 1;
                        initAssembleCharacter.SaveCharacterJson();
                        HomeNative._unityCallNativeAddPage();
                    }
                }

                // The flag is cleared so a later entry that skips sex selection starts with 0.
                PlayerPrefs.SetInt("RESET_CHAR", 0);
                backHome(charaterIsChange);
            }
        }

        public void ClickRetry()
        {
            // Offline, only a toast is shown and nothing is requested.
            if (!Help.checkNetworkReachability())
            {
                HomeNative._toast("Network disconnected.Check your network.");
                return;
            }
            if (currentFeatureItemInit)
            {
                currentFeatureItemInit.requestFeatureItemData();
            }
            if (CurrentSuitItemInit)
            {
                CurrentSuitItemInit.requestFeatureItemData();
            }
            if (CurrentSkinColorItemGrid)
            {
                CurrentSkinColorItemGrid.requestFeatureItemData();
            }
            
        }

        private void backHome(int characterIsChange)
        {

            PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, characterIsChange);

            StartCoroutine(Help.ClearSelfCharater2());

            // The step tag is 2 for female and 1 for male.
            string stepTag = "0";
            if (CharacterProfile.instance.sex == Sex.female)
            {
                stepTag = "2";
            }
            else
            {
                stepTag = "1";
            }

            string isChangeStr = characterIsChange.ToString();

            // The character JSON is sent only when it changed; otherwise the text stays empty.
            string result = string.Empty;
            if (isChangeStr.Equals("1"))
            {
                result = Help.GetCurrentCharacterJsonStr();
            }

            HomeNative._unityCallbacFeatureIsChanged(isChangeStr, result);
            HomeNative._setUpComplete(stepTag);

            // Ends by passing an empty statistics string, which logs it and returns to the native
            // side.
            OnSetupComplete(string.Empty);
        }

        public void SelectCloth()
        {
            featureSelection.SetActive(false);
            clothesSelection.SetActive(true);
            currentSelection = clothesSelection;
            Character.user.transform.SetParent(clothesSelectionAnchor, false);
        }

        void OnSetupComplete(string json)
        {
            Help.DebugLog("Character setup complete, statistics json : \n" + json);

            HomeNative._wantToBack();
        }

        /// <summary>
        /// Builds a sex plus key/value list for JsonUtility: a suit entry first if one is selected,
        /// then each selected feature that has an asset, except skin color, bottom and shoe. Values
        /// are file names with the timestamp suffix removed, so a path ending in hair01 gives a
        /// value built from hair01.
        /// </summary>
        string GetCharacterStatisticsJSON()
        {
            CharacterStatistics statistics = new CharacterStatistics();
            Feature f = null;
            List<Feature> features = new List<Feature>();
            statistics.sex = CharacterProfile.instance.sex.ToString();

            if (!string.IsNullOrEmpty(ClothesSuitToggle.selectedSuit))
            {
                f = new Feature();
                f.key = "suit";
                f.value = Path.GetFileName(ClothesSuitToggle.selectedSuit);
                features.Add(f);
            }

            foreach (FeatureDesc desc in CharacterProfile.instance.selectedFeatures)
            {
                if (desc.part == AssetType.skincolor || desc.part == AssetType.bottom || desc.part == AssetType.shoe)
                    continue;

                if (!string.IsNullOrEmpty(desc.assetID))
                {
                    f = new Feature();
                    f.key = desc.part.ToString();
                    f.value = Path.GetFileName(desc.assetID).RemoveTimeStampSuffix();
                    features.Add(f);
                }
            }
            statistics.features = features.ToArray();

            return JsonUtility.ToJson(statistics);
        }

        public void UpdateCurrentFeatureData()
        {
            // Forwards to the registered feature grid, if one is set.
            if (currentFeatureItemInit)
            {
                currentFeatureItemInit.UpdateCurrentFeatureData();
            }
        }

        //记录衣服
        public void UpdateCurrentSuitData()
        {
            // Forwards to the registered suit grid, if one is set.
            if (CurrentSuitItemInit)
            {
                CurrentSuitItemInit.UpdateCurrentFeatureData();
            }
        }

    }
}
