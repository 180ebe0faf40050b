/*
 * Serves render requests that arrive as JSON. Each request instantiates a fresh copy of the photo
 * booth object away from the scene, rebuilds it from the given data, and then asks its
 * RenderPhotoBoothTexture to draw and save an image. The isRenderDone flag admits one request at a
 * time. It goes false when a request starts and true again when the render callback fires or a
 * Stop method tears the copy down. Debug keys in Update send sample requests built from paths
 * under the project folder.
 */
using UnityEngine;
using Utils;
using  QFrame;
using System;
using LitJson;
using PhotoBooth;
using System.Collections.Generic;
using System.Collections;
public class RenderNeedTexture : MonoBehaviour
{
	/// <summary>
	/// Used only to forward editor resets to StartPhotoBooth.
	/// </summary>
	public StartPhotoBooth _StartPhotoBooth;
	public GameObject PhotoBoothGameObject;
	/// <summary>
	/// The copy currently being rendered. It is destroyed before the next request builds a new one,
	/// and when rendering is stopped.
	/// </summary>
	private GameObject go;
	private RenderPhotoBoothTexture _renderPhotoBoothTexture;
	/// <summary>
	/// Gate for NativeRenderTextue: true means idle and ready for a request.
	/// </summary>
	public bool isRenderDone;
	private Dictionary<string, string> renderPhotoBoothDic;
	private void Start()
	{
		renderPhotoBoothDic = new Dictionary<string, string>();
		isRenderDone = true;
		AssetUtils.AddSearchPath(Help.GetBodyABSaveFolder(string.Empty)+"?",false);
	}
	public void RestEditerPhotoBooth()
	{
		if (_StartPhotoBooth)
		{
			_StartPhotoBooth.CreatEditerPhotoBooth();
		}
    }
	//imageSavePath
	//renderType
	//renderJson
	public void NativeRenderTextue (string renderJson)
	{
		// Requests that arrive while another is in progress, or when no template object is
		// assigned, are dropped without any reply.
		if (!isRenderDone)
		{
			return;
		}
        if (PhotoBoothGameObject == null)
        {
            return;
        }
		// The flag is cleared before the coroutine starts, so a second call in the same frame is
		// already rejected.
		isRenderDone = false ;
        // Started by name; StopAllCoroutines in either Stop method ends it along with WaitRender.
        StartCoroutine("StartRender", renderJson);
	}

	private IEnumerator  StartRender (string renderJson)
	{
		if (go != null)
		{
			Destroy(go);
			go = null;
		}
		// Destroy only takes effect at the end of the frame, so waiting one frame lets the old
		// copy go away before the new one is made.
		yield return null;
		// A missing key throws KeyNotFoundException from the dictionary indexer and ends this
		// coroutine.
		Dictionary<string, string> renderData = QFrame.Json.ToObject<Dictionary<string, string>> (renderJson);
		string _imageSavePath = renderData ["imageSavePath"];
		string _renderType = renderData ["renderType"];
		string _renderJson = renderData ["renderJson"];
		string _otherJson = renderData ["otherJsonPath"];

		GameObject currentgo = Instantiate(PhotoBoothGameObject);
		// The copy is placed at (1000, 1000, 1000), away from objects at the origin.
		currentgo.transform.position = new Vector3(1000, 1000, 1000);

        _renderPhotoBoothTexture = currentgo.GetComponentInChildren<RenderPhotoBoothTexture> ();
		// Type "1" is the full photo and shows the raw preview images; every other type keeps them
		// hidden. All four cameras start disabled in either case.
		if (_renderType.Equals("1")) {
			_renderPhotoBoothTexture.SetCameraHide (true);
		} else {
			_renderPhotoBoothTexture.SetCameraHide (false);
        }
		PhotoBoothComponent _photoBoothComponent = currentgo.GetComponent<PhotoBoothComponent>();
		go = currentgo;
        // The type string is also parsed to an int for the rebuild, so a non-numeric type throws
        // here.
        _photoBoothComponent.ReBuildPhotoBooth (_renderJson,_otherJson,Convert.ToInt32(_renderType), () => {
			// If a Stop method ran while the rebuild was loading, the flag is already true and
			// this late callback does nothing.
			if (isRenderDone) {
				return;
			}
			_renderPhotoBoothTexture.TextureSavePath = _imageSavePath;
			// WaitRender gives the rebuilt copy one frame before its cameras render.
			StartCoroutine(WaitRender(_renderType));
		});
    }

    public void RenderMyHomeGifIcon()
    {
        if (!isRenderDone)
        {
            return;
        }
        if (PhotoBoothGameObject == null)
        {
            return;
        }
    }

	/// <summary>
	/// Cancels any render in progress, removes the copy, reopens the gate and tells the native side
	/// the stop finished. StopIconRender does the same without the native reply.
	/// </summary>
	public void StopPhotoBoothTextueRender ()
	{
		StopAllCoroutines();
		if (go != null)
		{
			Destroy(go);
			go = null;
		}
		isRenderDone = true ;
		HomeNative._unityStopPhotoBoothRenderSucces();
    }
	public void StopIconRender ()
	{
		StopAllCoroutines();
		if (go != null)
		{
			Destroy(go);
			go = null;
		}
		isRenderDone = true ;
    }

	private IEnumerator WaitRender (string _myrenderType)
	{
		yield return null;
		// This callback reopens the gate once RenderPhotoBoothTexture has saved the image or
		// reported a failure.
		_renderPhotoBoothTexture.RenderTextureWithType (_myrenderType,()=>{
			isRenderDone = true;
		});
    }

	private void Update ()
	{
		// Debug shortcuts, each of which builds a request under the project's Assets folder: C
		// sends a type "3" pose request, V sends a type "2" request, and B sends a type "1"
		// request.
		if (Input.GetKeyUp(KeyCode.C))
		{
			string _imageSavePath = Application.dataPath + "/Backup/PhotoBooth/testRender.png";
			renderPhotoBoothDic.Clear();
			string _renderJson = Application.dataPath + "/Backup/PhotoBooth/pose_photobooth_004";
			renderPhotoBoothDic.Add ("imageSavePath", _imageSavePath);
			renderPhotoBoothDic.Add ("renderType", "3");
			renderPhotoBoothDic.Add ("renderJson", _renderJson);
			renderPhotoBoothDic.Add ("otherJsonPath", string.Empty);
			string dicJson = JsonMapper.ToJson (renderPhotoBoothDic);
			NativeRenderTextue(dicJson);
		}
		if (Input.GetKeyUp(KeyCode.V))
		{
			string _imageSavePath = Application.dataPath + "/Backup/emoji_photobooth_004/emoji_photobooth_004";
			renderPhotoBoothDic.Clear();
			string _renderJson = Application.dataPath + "/Backup/emoji_photobooth_004/female_emoji_photobooth_004";
			renderPhotoBoothDic.Add ("imageSavePath", _imageSavePath);
			renderPhotoBoothDic.Add ("renderType", "2");
			renderPhotoBoothDic.Add ("renderJson", _renderJson);
			renderPhotoBoothDic.Add ("otherJsonPath", string.Empty);
			string dicJson = JsonMapper.ToJson (renderPhotoBoothDic);
			NativeRenderTextue(dicJson);
		}
		if (Input.GetKeyUp(KeyCode.B))
		{
			var path = Application.dataPath;

			string _renderJson = "{'is_double':'','gender':'','character_rot':'144.337','character_pos':'0,0.000','character_sca':'-4.000','character_bg':'background','character_bg_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets/Backup/PhotoBooth/ViewBg.png','charater_config':[{'res':'emoji','res_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets/Backup/emoji_photobooth_004/female_emoji_photobooth_004','action':'1'},{'res':'pose','res_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets//Backup/PhotoBooth/pose_photobooth_004','action':'2'}],'sticker_config':[{'res':'decoration','res_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets//Textures/gender_back_click@3x.png','pos':'-0.301,-0.038','scale':'3.726','rotation':'0.000','isFlip':'False'},{'res':'decoration','res_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets/Textures/gender_back_click@3x.png','pos':'0.254,0.105','scale':'3.726','rotation':'0.000','isFlip':'False'},{'res':'decoration','res_url':'/Users/calrenia/Documents/UnityJalneTro2018/Assets/Textures/save_share@3x.png','pos':'0.218,-0.128','scale':'3.726','rotation':'0.000','isFlip':'False'},{'res':'decoration','res_url':'','pos':'-0.202,0.166','scale':'0.003','rotation':'0.000','isFlip':'False'}]}";
			string _imageSavePath = Application.dataPath + "/Backup/emoji_photobooth_004/emoji_photobooth_004";
			_renderJson = Application.dataPath + "/Backup/rendeJsonTest";
			if (renderPhotoBoothDic == null)
			{
				renderPhotoBoothDic = new Dictionary<string, string>();
			}
			renderPhotoBoothDic.Clear();
			string _otherJson = Application.dataPath + "/Backup/emoji_photobooth_004/female_emoji_photobooth_004";
			string _imagePath = string.Empty;
			renderPhotoBoothDic.Add ("imageSavePath", _imageSavePath);
			renderPhotoBoothDic.Add ("renderType", "1");
			renderPhotoBoothDic.Add ("renderJson", _renderJson);
			renderPhotoBoothDic.Add ("otherJsonPath", _imagePath);
			string dicJson = JsonMapper.ToJson (renderPhotoBoothDic);
			NativeRenderTextue(dicJson);

		}

	}

}
