/*
 * Builds the editable photo booth scene from JSON supplied by HomeNative, on Start and again on
 * each reset, which the F key also triggers. Each build destroys the previous booth instance and
 * clears the entity and character managers. It then instantiates the prefab, assembles the home
 * from the home JSON and initialises characters from the "other" JSON. Only when characters are
 * ready does the loading canvas hide and Home and the native side hear of it.
 */
using Jalnetro.Characters;
using QFrame;
using MyHome;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace PhotoBooth
{
    public class StartMyHome : MonoBehaviour
    {
        public GameObject loadingCanvas;
        public GameObject photoBoothPrefab;

        private string otherJson=string.Empty;

        public RenderNeedTexture HomeRenderNeedTexture;
        /// <summary>
        /// Kept between builds so the next build can remove the previous booth before it creates a
        /// new one.
        /// </summary>
        private GameObject lastCreatPhotoBoothGameObject;

        void Start()
        {
            CreatEditerPhotoBooth();
        }

        /// <summary>
        /// 重载photoBooth预制体
        /// </summary>
        public void ResetMyhome()
        {
            // Clearing the edit flag first matters to PlayMyHomeGreetinig.PlayNextGreet, which
            // finishes greetings instead of playing them while mMyEditNow is true.
            MonoSingleton<Home>.instance.mMyEditNow = false;
            CreatEditerPhotoBooth();
        }

        /// <summary>
        /// 创建编辑状态的photoBooth
        /// </summary>
        public void CreatEditerPhotoBooth()
        {
            // Hidden on every build and shown again only when the other JSON is non-empty, so a
            // rebuild without it doesn't keep the old state.
            doubleStickerRenderObj.SetActive(false);
            string myhomeJson = HomeNative._getMyHomeJsonData();
            UnityEngine.Debug.LogError("myhomeJson == " + myhomeJson);
            // Only an exactly empty string falls back to the default home JSON.
            if (myhomeJson ==string.Empty)
            {
                myhomeJson = Help.GetDefalutHomeJsonStr();
            }

            if (lastCreatPhotoBoothGameObject != null)
            {
                // Deactivating first hides the old booth at once, because Destroy only takes
                // effect at the end of the frame.
                lastCreatPhotoBoothGameObject.SetActive(false);
                Destroy(lastCreatPhotoBoothGameObject);
                lastCreatPhotoBoothGameObject = null;
            }

            otherJson = HomeNative._getPhotoBoothOtherJson();
            if (!otherJson.Equals(string.Empty))
            {
                doubleStickerRenderObj.SetActive(true);
            }
            Singleton<MyHomeEntityManager>.Instance.Clear();
            MonoSingleton<CharacterManager>.instance.ClearCharacters();
            var MyhomePhotoGO = GameObject.Instantiate(photoBoothPrefab);
            MyhomePhotoGO.transform.localPosition = Vector3.zero;
            MyhomePhotoGO.name = photoBoothPrefab.name;
            UnityEngine.Debug.LogError("MyhomePhotoGO localPosition==" + MyhomePhotoGO.transform.localPosition);
            UnityEngine.Debug.LogError("MyhomePhotoGO position==" + MyhomePhotoGO.transform.position);
            MyHomeComponent myHomeComponent = MyhomePhotoGO.GetComponent<MyHomeComponent>();
            if (!myhomeJson.Equals(string.Empty))
            {
                myHomeComponent.AssetmbleHome(myhomeJson);
            }
            lastCreatPhotoBoothGameObject = MyhomePhotoGO;
            // This callback is the only place the loading canvas is hidden, so the canvas stays up
            // until character initialisation reports completion.
            myHomeComponent.InitCharacters(otherJson, () =>
            {
                loadingCanvas.SetActive(false);
                HomeNative._unityAssembleCharacterFinish("Myhome");
                MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
            });
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                ResetMyhome();
            }
        }

        public GameObject doubleStickerRenderObj;

    }
}
