/*
 * Shows another user's character from a JSON profile. showProfile clears any previous model and
 * asks the bundle downloader to fetch its assets. The download callback instantiates a male or
 * female template under the anchor. The template assembles itself and is then moved into view at a
 * height the native side provides. Only one model is kept, in currCreatTf, and each clearing path
 * destroys it and sets the character-changed flag.
 */
using Jalnetro.Characters;
using Jalnetro.Resources;
using Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Jalnetro.NetWork;

namespace Jalnetro.UI.Setup
{
    public class ProfileShowTopBar : MonoBehaviour
    {
        private float DownLoadProgess;
        private float DownLoadCout;
        private float DownLoadAbCount;
        

        public GameObject DownloadImageObj;
        
        public Transform featureSelectionAnchor;
        public Transform othermaleTemplatePrefab;
        public Transform otherfemaleTemplatePrefab;
        /// <summary>
        /// The model now shown, or null; created by CreateOtherUser and destroyed by
        /// ClearOtherUesr.
        /// </summary>
        private Transform currCreatTf;
        
        private Dictionary<string, string> otherCharacrDictionary;

        void Start()
        {
            if (featureSelectionAnchor == null)
            {
                Debug.LogError("Feature selection anchor is missing!");
            }

        }

        /// <summary>
        /// Serializable record of a sex and its key/value features.
        /// </summary>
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

        public void ClearOtherUesr()
        {
            if (currCreatTf)
            {
          
                // Moved far away first so it vanishes this frame, since Destroy takes effect only
                // at the end of the frame.
                currCreatTf.transform.localPosition = new Vector3(1000f, 1000f, 1000f);

                Destroy(currCreatTf.gameObject);

                currCreatTf = null;
                // Each removal sets the change flag in PlayerPrefs to 1.
                PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, 1);
            }
        }

        public void CancalRequest()
        {
            NetworkService.CancalRequest();
        }

        public void showProfile(string json)
        {           
            Help.DebugLog("showProfile json:::" + json);
            // Clearing here drops the old model while the new download runs; the callback clears
            // again before creating.
            ClearOtherUesr();
            DownLoadOtherCharaterBundles.instance.DownLoadOtherWithJson(json,HanderOtherAssetBundleDownLoad);

            

        }

        private void HanderOtherAssetBundleDownLoad(Dictionary<string,string> otherDictionary)
        {
            Help.DebugLog("CCCCCCCCCCC====");
            // A null dictionary means the download gave nothing to show, so no model is created.
            if (otherDictionary != null)
            {
                ClearOtherUesr();

                CreateOtherUser(otherDictionary);
            }
        }
        

        //创建model
        private void CreateOtherUser(Dictionary<string,string> otherDictionary)
        {
            // Nothing is created unless the download image object is assigned; that object is
            // hidden first.
            if (DownloadImageObj)
            {
                DownloadImageObj.SetActive(false);

                // A femalehead key selects the female template; any other dictionary gets the male
                // one.
                if (otherDictionary.ContainsKey("femalehead"))
                {
                    currCreatTf = Instantiate(otherfemaleTemplatePrefab);
                }
                else
                {
                    currCreatTf = Instantiate(othermaleTemplatePrefab);
                }

                currCreatTf.SetParent(featureSelectionAnchor, false);
                // Parked at (100, 100, 100) while it assembles; the assembly callback moves it
                // into view.
                currCreatTf.localPosition = new Vector3(100f, 100f, 100f);

                OtherInitAssembleCharacter initOtherCharacter = currCreatTf.GetComponent<OtherInitAssembleCharacter>();
                initOtherCharacter.StartAssembleOtherCharater(otherDictionary, HanderAssembleOtherAction);
            }
        }

        private void HanderAssembleOtherAction()
        {
            float profileCharacterOffset = 0f;
            string charaterOffSetStr = HomeNative._unityGetProfileCharacterOffset();
            // The native offset is parsed independently of culture, with thousands separators
            // allowed, so "1,250.5" gives 1250.5; any unparsable text gives 0.
            if (!float.TryParse(charaterOffSetStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out profileCharacterOffset))
            {
                profileCharacterOffset = 0f;
            }

            // The model may have been cleared before assembly finished.
            if (currCreatTf)
            {
                currCreatTf.localPosition = new Vector3(0f, profileCharacterOffset, 0f);
            }
        }

        private IEnumerator WaitShowOtherUser()
        {
            // Waits 0.3 seconds, then puts the model at the anchor's origin if it still exists.
            yield return new WaitForSeconds(0.3f);

            if (currCreatTf)
            {
                currCreatTf.localPosition = new Vector3(0f, 0f, 0f);
            }
        }



        public void OnBack()
        {
            ClearOtherUesr();

            Help.DebugLog("Topbar OnBack invoked");
            HomeNative._wantToBack();
        }

    }
}
