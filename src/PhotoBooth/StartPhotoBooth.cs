/*
 * Builds the photo booth editor on request. Each call destroys the previously created editor,
 * resets the shared entity and character state, and instantiates the prefab. It hides the loading
 * canvas once the characters have loaded.
 */
using UnityEngine;
using  QFrame;
using LitJson;
using  PhotoBooth;
using Jalnetro.Characters;
namespace PhotoBooth {
	public class StartPhotoBooth : MonoBehaviour {
		public GameObject loadingCanvas;
		public GameObject photoBoothPrefab;
		public RenderNeedTexture HomeRenderNeedTexture;
		private GameObject lastCreatPhotoBoothGameObject;
		void Start ()
		{
			Debug.Log("StartPhotoBooth Start");
		}
		public void CreatEditerPhotoBooth()
		{
            // Unity's bool conversion treats a destroyed object as false, so this destroys a
            // previous editor only if it is still alive.
            if (lastCreatPhotoBoothGameObject)
            {
                GameObject.Destroy(lastCreatPhotoBoothGameObject);
            }
			string json = HomeNative._getPhotoBoothOtherJson();
			// State is reset before the new prefab exists, so nothing from the previous session
			// ends up in later snapshot data.
			PhototBoothEntityManager.Instance.Clear();
			CharacterManager.instance.ClearCharacters();
			GameObject go = GameObject.Instantiate<GameObject> (photoBoothPrefab);
			go.transform.localPosition = Vector3.zero;
			go.name = photoBoothPrefab.name;
			PhotoBoothComponent photoBoothComponent = go.GetComponent<PhotoBoothComponent> ();
			// The callback runs when InitCharacters finishes, which may be after this method
			// returns. The new object is stored right away, so a repeat call can still destroy it.
			photoBoothComponent.InitCharacters (json, () => {
				photoBoothComponent.SetCharacterRoot ();
				loadingCanvas.SetActive (false);
				Home.instance.ShowCurrentSceneSuccess ();
			});
            lastCreatPhotoBoothGameObject = go;
		}
	}
}
