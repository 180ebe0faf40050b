/*
 * Draws a photo booth copy through its cameras and saves the result as a PNG at TextureSavePath.
 * RenderTextureWithType chooses the path by type. Type "1" renders the 3D view into a screen-wide
 * texture, shows it on a raw image, and a frame later renders the composed scene at 1024 by 1024.
 * Type "2" saves the 3D view alone, and type "3" saves the pose camera image. RenderTextureDone
 * writes the file, fires the completion callback, destroys the parent object and reports the path
 * to the native side; failures report empty strings instead. isRendering refuses overlapping
 * requests on the same instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class RenderPhotoBoothTexture : MonoBehaviour
{
    public Camera RenderCamera;
    public Camera View3DCamera;
    public Camera BgCamera;
    public Camera PoseRenderCamera;

	public RawImage view3d_rawImage;
	public RawImage  viewBg_rawImage;
	public Image BgCamera_bg_image;

	/// <summary>
	/// _renderTexture, view3DRenderTexture and _poseRenderTexture are created on first use and then
	/// reused, so each one's size is fixed at that moment. OnDestroy releases all four textures.
	/// </summary>
	private RenderTexture  _renderTexture;
    private RenderTexture view3DRenderTexture;
    private RenderTexture viewBgRenderTexture;
    private RenderTexture _poseRenderTexture;
	private float Offset ;
	public string TextureSavePath ;
	public string renderType;
	private bool isRendering;
	private Action PhotoBoothRenderDown;
    /// <summary>
    /// Defaults to 200 by 200 for icon renders; the type "1" path overwrites both values with the
    /// screen width.
    /// </summary>
    private int renderWidth = 200;
    private int renderHeight = 200;
    /// <summary>
    /// Runs before any render, so the raw images start out hidden and sized.
    /// </summary>
    private void Awake()
    {
        SetInit(false);
    }
    void Start ()
	{
		renderWidth = 200;
		renderHeight = 200;
		isRendering = false;
	}
    private void SetInit(bool showRawImages)
    {
        // Clamps the render size to a square no wider than the screen. On a 180-pixel-wide screen,
        // both values become 180.
        if (Screen.width < renderWidth)
        {
            renderWidth = Screen.width;
            renderHeight = renderWidth;
        }
        if (view3d_rawImage)
        {
            view3d_rawImage.rectTransform.sizeDelta = new Vector2(renderWidth, renderHeight);
            view3d_rawImage.gameObject.SetActive(showRawImages);
        }
        if (viewBg_rawImage)
        {
            viewBg_rawImage.rectTransform.sizeDelta = new Vector2(renderWidth, renderHeight);
            viewBg_rawImage.gameObject.SetActive(showRawImages);
        }
    }
	/// <summary>
	/// The argument only controls the raw preview images. All four cameras are switched off so that
	/// each render path can enable just the camera it needs.
	/// </summary>
	public void SetCameraHide (bool showRawImages)
	{
        SetInit(showRawImages);
		RenderCamera.gameObject.SetActive (false);
		View3DCamera.gameObject.SetActive (false);
		BgCamera.gameObject.SetActive (false);
        PoseRenderCamera.gameObject.SetActive(false);
    }
    void Render3dViewTexture(Action handleComplete=null)
    {
        // A missing camera ends the request at once: the native side gets empty strings, and the
        // callback still fires so the caller's gate reopens.
        if (!View3DCamera)
        {
            HomeNative._unityRenderResult(string.Empty, string.Empty);
            isRendering = false;
            PhotoBoothRenderDown();
            return;
        }
        View3DCamera.gameObject.SetActive(true);
        // The size is fixed on first creation. In the type "1" path, renderWidth has already been
        // set to the screen width by this point.
        if (view3DRenderTexture == null)
        {
            view3DRenderTexture = new RenderTexture(renderWidth, renderHeight, 24);
        }
        View3DCamera.targetTexture = view3DRenderTexture;
        View3DCamera.Render();
        // ReadPixels reads from the active render texture, so the texture is made active before
        // reading.
        RenderTexture.active = view3DRenderTexture;

        if (renderType.Equals("2"))
        {
            // The icon is square, using the width for both sides.
            Texture2D tex = new Texture2D(renderWidth, renderWidth, TextureFormat.RGBA32, true);
            tex.filterMode = FilterMode.Trilinear;
            tex.ReadPixels(new Rect(0, 0, view3DRenderTexture.width, view3DRenderTexture.width), 0, 0);
            tex.Apply();
            RenderTextureDone(tex, renderType);
        }
        // Only the type "1" path passes a continuation here.
        if (handleComplete != null)
        {
            handleComplete();
        }
    }
    void RenderPoseIconImage()
    {
        if (!PoseRenderCamera)
        {
            HomeNative._unityRenderResult(string.Empty, string.Empty);
            isRendering = false;
            PhotoBoothRenderDown();
            return;
        }
        PoseRenderCamera.gameObject.SetActive(true);
        if (_poseRenderTexture == null)
        {
            _poseRenderTexture = new RenderTexture(renderWidth, renderHeight, 24);
        }
        PoseRenderCamera.targetTexture = _poseRenderTexture;
        PoseRenderCamera.Render();
        RenderTexture.active = _poseRenderTexture;
        Texture2D tex = new Texture2D(renderWidth, renderHeight, TextureFormat.RGBA32, true);
        tex.ReadPixels(new Rect(0, 0, _poseRenderTexture.width, _poseRenderTexture.width), 0, 0);
        tex.Apply();
        // The pose image is saved only for type "3".
        if (renderType.Equals("3"))
        {
            RenderTextureDone(tex, renderType);
        }
        
    }
    void getPhotoBoothTexture()
    {
        // The photo is square at screen width. On a 1080 by 1920 screen, renderWidth and
        // renderHeight become 1080 and scaleValue is about 1.778, so each raw image is sized to
        // 1920 by 1920.
        renderWidth = Screen.width;
        renderHeight = Screen.width;
        if (!RenderCamera)
        {
            HomeNative._unityRenderResult(string.Empty, string.Empty);
            isRendering = false;
            if (PhotoBoothRenderDown != null)
            {
                PhotoBoothRenderDown();
            }
            return;
        }
        float scaleValue = Screen.height * 1.0f / Screen.width;
        RenderCamera.gameObject.SetActive(true);
        if (view3d_rawImage)
        {
            view3d_rawImage.rectTransform.sizeDelta = new Vector2(renderWidth * scaleValue, renderHeight * scaleValue);
            view3d_rawImage.gameObject.SetActive(true);
        }
        if (viewBg_rawImage)
        {
            viewBg_rawImage.rectTransform.sizeDelta = new Vector2(renderWidth* scaleValue, renderHeight * scaleValue);
            viewBg_rawImage.gameObject.SetActive(true);
        }
        InitPhotoBooCamereRect _InitPhotoBooCamereRect = View3DCamera.GetComponent<InitPhotoBooCamereRect>();
        _InitPhotoBooCamereRect.enabled = false;
        // The coroutine that composes the final picture starts only after the 3D view has been
        // rendered.
        Render3dViewTexture(() =>
        {
            StartCoroutine(DelayRenderPhotoBooth());
        });
    }
    IEnumerator DelayRenderPhotoBooth()
    {
        Debug.LogWarningFormat("DelayRenderPhotoBooth {0}"  ,renderType);
        yield return new WaitForEndOfFrame();
        // 重新渲染的时候有可能丢失
        view3d_rawImage.texture = view3DRenderTexture;
        view3d_rawImage.gameObject.SetActive(true);
        View3DCamera.gameObject.SetActive(false);
        int renderSize = 1024;
        if (_renderTexture == null)
        {
            _renderTexture = new RenderTexture(renderSize, renderSize, 24);
        }
        RenderCamera.targetTexture = _renderTexture;
        // RenderCamera draws after the 3D texture has been placed on the raw image and the 3D
        // camera is off, so the saved picture shows the 3D view through that image.
        RenderCamera.Render();
        RenderTexture.active = _renderTexture;
        // RGB565 drops alpha and uses 16 bits per pixel for the 1024 by 1024 photo.
        Texture2D tex = new Texture2D(renderSize, renderSize, TextureFormat.RGB565, true);
        tex.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
        tex.Apply();
        if (renderType.Equals("1"))
        {
            RenderTextureDone(tex, renderType);
        }
    }

    /// <summary>
    /// Order matters here. The callback fires before the parent object is destroyed, and
    /// DestroyImmediate removes that object at once, which runs OnDestroy and releases the render
    /// textures.
    /// </summary>
    void RenderTextureDone(Texture2D tex,string _renderType)
    {
        Debug.LogWarning("RenderTextureDone");
        byte[] bytesNormal= tex.EncodeToPNG ();
        // The texture is no longer needed once it has been encoded.
        Destroy(tex);
		Utils.FileUtility.WriteBytes(getSaveImagePath(), bytesNormal);
		isRendering = false;
		if (PhotoBoothRenderDown != null)
		{
			PhotoBoothRenderDown();  
		}
		DestroyImmediate (transform.parent.gameObject);
		Debug.LogWarning ("RenderTextureDone Native Result");
        HomeNative._unityRenderResult(getSaveImagePath(),_renderType);
    }

    void RenderBgViewTexture()
    {

        renderWidth = Screen.width;
        renderHeight = Screen.width;
        float scaleValue = Screen.height * 1.0f / Screen.width;
        BgCamera.gameObject.SetActive(true);
        BgCamera_bg_image.rectTransform.sizeDelta = new Vector2(renderWidth * scaleValue, renderHeight* scaleValue);
        string _texturesavepath = Application.dataPath + "/Backup/PhotoBooth/ViewBg.png";
        // Unlike the other paths, this one makes a new render texture on every call.
        viewBgRenderTexture = new RenderTexture(renderWidth, renderHeight, 24);
        BgCamera.targetTexture = viewBgRenderTexture;
        BgCamera.Render();
        RenderTexture.active = viewBgRenderTexture;
        Texture2D tex = new Texture2D(renderWidth, renderHeight, TextureFormat.RGBA32, true);
        tex.filterMode = FilterMode.Trilinear;
        tex.ReadPixels(new Rect(0, 0, viewBgRenderTexture.width, viewBgRenderTexture.height), 0, 0);
        tex.Apply();
        BgCamera.targetTexture = null;
        RenderTexture.active = null;
    }
	IEnumerator GetPhotoImage(){

        Render3dViewTexture();
		yield return new WaitForEndOfFrame();
		Help.DebugLog ("Start to take screenshot...");
		Texture2D texture = new Texture2D(Screen.width,Screen.width,TextureFormat.RGB24,true);
		// Reads a square as wide as the screen from the current frame, starting Offset times the
		// screen height from the bottom.
		texture.ReadPixels(new Rect(0, Screen.height * Offset, Screen.width,Screen.width), 0, 0);  
		texture.Compress (true);
		texture.Apply();
		view3d_rawImage.gameObject.SetActive (false);

		byte[] bytes = texture.EncodeToPNG ();
		Utils.FileUtility.WriteBytes(getSaveImagePath(), bytes);
    }
    string getSaveImagePath()
	{
        return TextureSavePath;
	}
	 
    IEnumerator StartRenderTexture() {

        yield return null;
        string savePath = Application.dataPath + "/Backup/PhotoBooth/0001.png";
        _renderTexture = new RenderTexture(512, 512, 24);
        RenderCamera.targetTexture = _renderTexture;
        RenderTexture.active = _renderTexture;
        Texture2D tex = new Texture2D(512, 512);
        tex.filterMode = FilterMode.Trilinear;
        tex.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
        tex.Apply();
        byte[] bytes = tex.EncodeToPNG();
        Utils.FileUtility.WriteBytes(savePath, bytes);
    }

    private void OnDestroy()
    {
        // The render textures belong to this render copy and are released with it.
        foreach (RenderTexture rt in new[] { _renderTexture, view3DRenderTexture, viewBgRenderTexture, _poseRenderTexture })
        {
            if (rt != null)
            {
                rt.Release();
                Destroy(rt);
            }
        }
    }

	/// <summary>
	/// A null callback keeps the previous one. A request made while a render is running reports
	/// empty strings and leaves the running render alone. Type values other than "1", "2" and "3"
	/// start no render.
	/// </summary>
	public void RenderTextureWithType (string _renderType,Action RenderDone)
	{
		if(RenderDone != null){
			PhotoBoothRenderDown = RenderDone;
		}
		if (isRendering)
		{
			HomeNative._unityRenderResult(string.Empty,string.Empty);
			return;
		}
		isRendering = true;
        renderType = _renderType;
		if (renderType.Equals("1"))
		{
			getPhotoBoothTexture();
		}
		else if (renderType.Equals("2"))
		{
             Render3dViewTexture();
		}
        else if (renderType.Equals("3"))
        {
            RenderPoseIconImage();
        }
    }
    private void Update()
    {
        // Debug keys use GetKey, so they fire on every frame while held: S renders type "2", A
        // renders type "1", and D renders type "3".
        if (Input.GetKey(KeyCode.S))
        {
            renderType = "2";
            Render3dViewTexture();
        }
        if (Input.GetKey(KeyCode.A))
        {
            renderType = "1";
            getPhotoBoothTexture();
        }
        if (Input.GetKey(KeyCode.D))
        {
            renderType = "3";
            RenderPoseIconImage();
        }
    }

}
