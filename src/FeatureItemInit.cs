/*
 * Builds the scrolling grid of choosable items for one asset type, with its colour swatches, from
 * a server list that is also cached as a JSON file per sex and type. Start and later OnEnable
 * calls register the grid with the top bar and show a retry button when offline with no cache.
 * Otherwise they draw any cached list at once and post a request. RequestSucces draws the answer
 * only when nothing is drawn yet, and otherwise only caches it. StartInitItem builds colours first
 * and items second; each item's lock state feeds lastIsLock, which UpdateCurrentFeatureData
 * compares with the native install flag to decide on a rebuild. OnDisable destroys the icons, so
 * each enable has to rebuild them.
 */
using UnityEngine;
using System.Collections;
using Jalnetro.NetWork;
using System.Collections.Generic;
using Jalnetro.Resources;
using LitJson;
using UnityEngine.UI;
using System;
using System.IO;
using Jalnetro.UI.Setup;
using DG.Tweening;
using Jalnetro.UI;

public class FeatureItemInit : MonoBehaviour {


	public GameObject ToggleItemObj;

	public GameObject LabelItemObj;

	/// <summary>
	/// Taken from this object in Start; every toggle item joins it, so at most one item is on at a
	/// time.
	/// </summary>
	private ToggleGroup itemToggleGroup;

	/// <summary>
	/// Found under the colour panel's second child; CreatColorWithJsonData looks it up again,
	/// including inactive objects.
	/// </summary>
	public FeatureItemColorGrid _featureItemColorGrid;

	public AssetType assetType;

    ClearItem _clearItem;

    public ScrollRect scroll;

	/// <summary>
	/// Parsed list in memory, read from the cache file or taken from the first successful answer;
	/// null or empty means nothing can be drawn yet.
	/// </summary>
	JsonData ResultjsonData;

	Dictionary<string, object> resultDictionary;

	public GameObject colorSelectionPanelObj;

    /// <summary>
    /// Last is_color value ("1" shows the panel) for glass, eyeball and beard grids;
    /// ShowColorSelectPanal replays it on each enable.
    /// </summary>
    private string mIsShowColor;

    public GameObject ReqestLoadingGameObject;
    /// <summary>
    /// False until Start has run. The first OnEnable, which Unity calls before Start, therefore
    /// skips the loading work that Start does itself.
    /// </summary>
    bool isalreadyStart;
    public GameObject MaskUiGameObject;

    public GameObject TapTORetryBtObj;

    /// <summary>
    /// Found by the object name "Top bar" on first use.
    /// </summary>
    TopBar _topBar;

    public Texture female_defaultIcon;
    public Texture male_defaultIcon;
   

    void Start() {
        // Reset to "0" here; initFeatureItemGrid sets it to "1", and any item shown as locked sets
        // it back to "0".
        lastIsLock = "0";
        itemToggleGroup = gameObject.GetComponent<ToggleGroup> ();

        // GetComponentInChildren without includeInactive finds nothing under an inactive panel, so
        // the grid is fetched again before colours are built.
        _featureItemColorGrid = colorSelectionPanelObj.transform.GetChild (1).GetComponentInChildren<FeatureItemColorGrid>();

        if (!showRetryBt()) {
            ReqestLoadingGameObject.SetActive(false);
            mIsShowColor = string.Empty;
            Help.DebugLog("itemToggleGroup=" + itemToggleGroup);
            // The cache is read right after the request is posted, so a cached list is drawn at
            // once while the answer is pending; RequestSucces then only refreshes the file.
            if (ResultjsonData == null) {
                requestFeatureItemData();
                ResultjsonData = ReadJsonDataWithName();

                if(ResultjsonData != null)
                {
                    StartInitItem();
                }
            }
        }
        isalreadyStart = true;
    }

    /// <summary>
    /// Points the top bar at this grid and clears its suit and skin-colour grids. The retry button
    /// is shown, with the spinner and colour panel hidden, only when the network is unreachable and
    /// no readable cache exists. Returns true in that case, so callers skip loading.
    /// </summary>
    bool showRetryBt()
    {
        if (!_topBar)
        {
            _topBar = GameObject.Find("Top bar").GetComponent<TopBar>();
        }

        _topBar.CurrentSuitItemInit = null;
        _topBar.currentFeatureItemInit = this;
        _topBar.CurrentSkinColorItemGrid = null;

        if (!Help.checkNetworkReachability() && ReadJsonDataWithName() == null) {
            TapTORetryBtObj.SetActive(true);
            ReqestLoadingGameObject.SetActive(false);
            colorSelectionPanelObj.SetActive(false);
            return true;
        }
        TapTORetryBtObj.SetActive(false);
        return false;
    }


	void OnEnable()
    {
        // Unity calls OnEnable before Start, so mIsShowColor can still be null here; for glass,
        // eyeball and beard, ShowEyeBallOrGlassColorSelectPanel calls Equals on it and would
        // throw.
        if (mIsShowColor == null)
        {
            mIsShowColor = string.Empty;
        }
        ShowColorSelectPanal();

        if (isalreadyStart)
        {

            if (!showRetryBt())
            {
                // A list kept in memory from an earlier enable is redrawn without a request; only
                // a missing or empty list asks the server again.
                if (ResultjsonData == null || ResultjsonData.Count == 0)
                {
                    requestFeatureItemData();
                }
                else
                {
                    StartInitItem();
                }

            }
        }
        // Points the shared scroll view at this grid, so the grid that is enabled is the one
        // scrolled.
        scroll.content = GetComponent<RectTransform>();
    }

    void ShowColorSelectPanal()
    {
		// Haircut, mouth, eyebrow and beard turn the panel on. The call below can turn it off
		// again for glass, eyeball and beard, so for beard the stored is_color wins; for example,
		// beard with mIsShowColor "" ends hidden.
		if (assetType.Equals (AssetType.haircut) ||  
			assetType.Equals ( AssetType.mouth) ||
			assetType.Equals ( AssetType.eyebrow) || assetType.Equals(AssetType.beard)) {
            colorSelectionPanelObj.SetActive(true);
		} else {
			colorSelectionPanelObj.SetActive(false);
		}
        ShowEyeBallOrGlassColorSelectPanel(mIsShowColor);
	}

    void OnDisable()
    {
        NetworkService.CancalRequest();
        // Icons are destroyed on disable, so OnEnable has to rebuild them from ResultjsonData.
        ClearItemIcon();
    }

    void ClearItemIcon()
    {

        // Both toggle and label items carry DownLoadIconImage, so this removes all active items;
        // GetComponentsInChildren does not return inactive ones.
        foreach (DownLoadIconImage singleIcon in gameObject.transform.GetComponentsInChildren<DownLoadIconImage>())
        {
            // DestroyImmediate removes the old items before new ones are added in the same frame,
            // so childCount is already zero when the rebuild starts.
            DestroyImmediate(singleIcon.gameObject);
        }
        // Frees the destroyed icons' textures that no other object still references.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void Update () {
	
	}

	public void requestFeatureItemData()
  {
      UnityEngine.Debug.LogError("requestFeatureItemData 1 : ");
        
        // The spinner shows only when there is no readable cache to draw in the meantime.
        if (ReadJsonDataWithName() == null)
        {
            ReqestLoadingGameObject.SetActive (true);
			TapTORetryBtObj.SetActive(false);
        }
      UnityEngine.Debug.LogError("requestFeatureItemData 2 : ");

      Dictionary<string, string> MyDicParam = new Dictionary<string, string>();
      // The server is asked for the list of this grid's asset type, passed by its enum name.
      MyDicParam.Add("type", assetType.ToString());
      NetworkService.PostHttpRequest(JalneTroInterface.GET_BODY_LIST_INFO, MyDicParam, RequestSucces, RequestFail);
  }

  /// <summary>
  /// When data is already on screen, the new answer is not drawn; it is written to the cache, to be
  /// drawn the next time.
  /// </summary>
  void RequestSucces(Dictionary<string, object> RequestResultDic)
  {
      UnityEngine.Debug.LogError("requestFeatureItemData 3 : == " + RequestResultDic);
        ReqestLoadingGameObject.SetActive(false);
	// Answers without the REQUESTRS key are ignored, and the spinner stays hidden.
	if (RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
	{
        resultDictionary = new Dictionary<string, object>(RequestResultDic);
	
        // With a list already drawn, the screen is left as it is and only the file is refreshed;
        // ResultjsonData keeps the older list.
        if (ResultjsonData != null && ResultjsonData.Count > 0)
		{
			SaveReqeustDataWithJsonData (resultDictionary[JalneTroInterface.REQUESTRS] as JsonData);
		}else{
			ResultjsonData = resultDictionary[JalneTroInterface.REQUESTRS] as JsonData;
			if (ResultjsonData != null) {
				ClearItemIcon();
				StartInitItem ();
				SaveReqeustDataWithJsonData (ResultjsonData);
			}	
		}	
	}
 }
	/// <summary>
	/// Reads the cache named sex + type + "jsonData.json" in persistentDataPath, for example
	/// "femalehaircutjsonData.json". A missing, empty or unparseable file all return null, so
	/// callers treat each of them as no cache.
	/// </summary>
	JsonData ReadJsonDataWithName()
	{
		JsonData jsonDatadic = new JsonData ();
		string jsonfileName = CharacterProfile.instance.sex.ToString () + assetType + "jsonData.json";
        string fullPath = string.Empty;
		fullPath = Application.persistentDataPath + "/" + jsonfileName;
		if (File.Exists (fullPath)) {
			FileStream readFileStream = new FileStream (fullPath, FileMode.Open);
			StreamReader reader = new StreamReader (readFileStream);
			string jsonText = reader.ReadToEnd ();
            if (!jsonText.Equals(string.Empty))
            {
                // A cache that does not parse (a cut-off write) counts as none, and the file is
                // still closed below.
                try
                {
                    jsonDatadic = JsonMapper.ToObject(jsonText);
                }
                catch (JsonException)
                {
                    jsonDatadic = null;
                }
            }
            else
            {
                jsonDatadic = null;
            }
			
			if (readFileStream != null) {
				readFileStream.Close ();
			}
			
			if (reader != null) {
				reader.Close();
			}
            return jsonDatadic;
		}
		return null;
	}

	void SaveReqeustDataWithJsonData(JsonData myDataDic)
	{
		// Serialises the list back to text and writes it as UTF-8, replacing the file of the same
		// name that ReadJsonDataWithName reads.
		string jsonText = JsonMapper.ToJson (myDataDic);
		Debug.LogError ("requestFeatureItemData 4 : == " + jsonText);

        string jsonfileName = CharacterProfile.instance.sex.ToString () + assetType + "jsonData.json";
        string fullPath = string.Empty;
		fullPath = Application.persistentDataPath + "/" + jsonfileName;
		if (File.Exists (fullPath)) {
			File.Delete(fullPath);
		}

		FileStream writeFileStream = new FileStream (fullPath, FileMode.Create);
		byte[] info = System.Text.Encoding.UTF8.GetBytes (jsonText);
		try {
			writeFileStream.Write (info, 0, info.Length);
		} finally {
			if (writeFileStream != null) {
				writeFileStream.Close ();
				Debug.LogError ("requestFeatureItemData 5 : == ");
			}
		}
		Debug.LogError ("requestFeatureItemData 6 : == ");
	}

  void StartInitItem()
  {
      // The list needs an "info" array of items and a "color" array, each copied by a text round
      // trip. Colours go first because CreatColorWithJsonData can show the panel from the stored
      // is_color; the item matching the saved choice then sets the final panel state.
      JsonData jsonDataitem_feature = JsonMapper.ToObject(ResultjsonData["info"].ToJson());
      JsonData jsonDatacolor = JsonMapper.ToObject(ResultjsonData["color"].ToJson());
	
			CreatColorWithJsonData(jsonDatacolor);
		
      initFeatureItemGrid(jsonDataitem_feature,jsonDatacolor);
  }

    JsonData HandleRData(JsonData requesJsonData)
    {
        JsonData formatJsonData = string.Empty;


        return formatJsonData;
    }

  /// <summary>
  /// Hides the spinner. The retry button appears only if the network is down and no cache exists;
  /// otherwise the grid stays as it is.
  /// </summary>
  void RequestFail(Dictionary<string, string> RequestFailDic) {
		ReqestLoadingGameObject.SetActive(false);
        showRetryBt();
   }

  void initFeatureItemGrid(JsonData jd_item,JsonData jd_color)
	{
		// Old items are removed before the new ones are added.
		if (transform.childCount > 0) {
			ClearItemIcon();
		}
        // Assumes no item is shown locked; ShowLockButton sets it to "0" as soon as one is.
        lastIsLock = "1";

        for (int i=0; i < jd_item.Count; i++)
		{
			CreatIconWith(jd_item[i]);
		}
	
		 // The layout is updated once, after all items exist, rather than once per item.
		 MixedLayoutGroup mixedLayoutGroup = GetComponent<MixedLayoutGroup>();
		if(mixedLayoutGroup != null)
		{
			mixedLayoutGroup.UpdateLayout();
		}
	}

	void CreatColorWithJsonData(JsonData jsonData)
	{
		Help.DebugLog ("创建底部颜色");
		// The colour list is copied into an ArrayList; a non-empty list re-runs
		// ShowColorSelectPanal, so the panel state follows the current type.
		ArrayList ColorEditAssetarray = new ArrayList (jsonData);

		Help.DebugLog ("颜色数组==" + ColorEditAssetarray.Count);
		if(ColorEditAssetarray.Count != 0)
		{
			ShowColorSelectPanal ();
		}
		
		object[] ColorEditAssetList=ColorEditAssetarray.ToArray(); 
		Color32[] color32list =new Color32[ColorEditAssetList.Length];
		for(int j=0;j<ColorEditAssetList.Length;j++) {
			
			JsonData jsondatacolor = ColorEditAssetList[j] as JsonData;
			// Each channel is read as a number and cast to byte, which drops any fraction; for
			// example, "127.6" gives 127, and values from 0 to 255 map directly.
			float colorR = Convert.ToSingle( jsondatacolor["r"].ToString());
			float colorG = Convert.ToSingle( jsondatacolor["g"].ToString());
			float colorB = Convert.ToSingle( jsondatacolor["b"].ToString());
			float colorA = Convert.ToSingle( jsondatacolor["a"].ToString());
			Color32 myColor32 =new Color32((byte)colorR,(byte)colorG,(byte)colorB,(byte)colorA);  
			color32list[j] = myColor32;
			
		}

        // Looked up again with includeInactive true, since the panel may be hidden at this point.
        _featureItemColorGrid = colorSelectionPanelObj.transform.GetChild(1).GetComponentInChildren<FeatureItemColorGrid>(true);
        _featureItemColorGrid.CreateColorWithColors(color32list , assetType);
		
	}
	
/// <summary>
/// Holds "1" when no item of the last build was shown locked and "0" once one was;
/// UpdateCurrentFeatureData compares it with the native install flag.
/// </summary>
private string lastIsLock;
	
    /// <summary>
    /// The lock shows unless lock_type is "0" or the native install flag is "1"; any other flag
    /// value keeps the lock_type result. For example, lock_type "1" with flag "0" shows the lock,
    /// dims the icon to 60% alpha and sets lastIsLock to "0".
    /// </summary>
    void ShowLockButton(string showStr , DownLoadIconImage currentIconImage)
    {
        bool ShowLockStatus = true;

        if (showStr.Equals("0"))
        {
            ShowLockStatus = false;
        }
        else if (showStr.Equals("1"))
        {
            ShowLockStatus = true;
        }

        if (HomeNative._getBooIsInstall().Equals("1"))
        {
            ShowLockStatus = false;
        }else if (HomeNative._getBooIsInstall().Equals ("0")) {
			if(showStr.Equals("0"))
			{
				ShowLockStatus = false;
			}else if(showStr.Equals("1"))
			{
				ShowLockStatus = true;
			}
		}

        if (ShowLockStatus ) {

			currentIconImage.IconRawImage.color = new UnityEngine.Color(1.0f,1.0f,1.0f,0.6f);

			lastIsLock = "0";
        }

        currentIconImage.BooLockBtObj.SetActive(ShowLockStatus);
    }

    void CreatIconWith(JsonData currentData)
    {
        DownLoadIconImage currentIconImage = null;
		// An empty platform bundle URL turns the entry into a plain label item with a title and
		// icon only, and that item gets no lock handling.
		string assetBundleUrl = Help.GetCurrentPlanfromAssetsBundleUrl (currentData ["download_url_all"].ToString ());
		
		if(!assetBundleUrl.Equals(string.Empty))
		{
		
        GameObject toggleItemObj = Instantiate(ToggleItemObj);

		toggleItemObj.transform.SetParent (transform);
		
		// SetParent keeps the world position and scale, so the local scale is reset to one under
		// the grid.
		toggleItemObj.transform.localScale = new Vector3 (1, 1, 1);
		
		// The group is set before isOn below, so turning the saved item on turns any other item in
		// the group off.
		toggleItemObj.GetComponent<Toggle>().group = itemToggleGroup;
        currentIconImage = toggleItemObj.GetComponent<DownLoadIconImage>();
        currentIconImage.imageUrl = currentData["icon_url"].ToString();
        currentIconImage.assetBundleName = currentData["res_name"].ToString();
        currentIconImage.rs_version = currentData["res_version"].ToString();
        currentIconImage.assetBundleUrlAll = currentData["download_url_all"].ToString();
        currentIconImage.isBooLock = currentData["lock_type"].ToString();
        currentIconImage.last_version = currentData["last_sup_app_version"].ToString();

        currentIconImage.CurrentAssetType = assetType;

        if (assetType.Equals(AssetType.glass) || assetType.Equals(AssetType.eyeball) || assetType.Equals(AssetType.beard))
        {
            string isShowColorStr = currentData["is_color"].ToString();
            // The _glasses_a000 and b_beard_a000 entries never show the colour panel, whatever
            // is_color says.
            if (currentIconImage.assetBundleName.Contains("_glasses_a000") || currentIconImage.assetBundleName.Equals ("b_beard_a000"))
            {
                isShowColorStr = "0";
            }
            currentIconImage.isShowColorPanel = isShowColorStr;
        }
        else {
            currentIconImage.isShowColorPanel = string.Empty;
        }

		currentIconImage.StartDownImage ();
			// The saved choice lives in PlayerPrefs under sex + type, for example "femalehaircut",
			// and is mapped by Help.GetCurrentAssetBunldeName before it is compared with res_name.
			string currentItemName = PlayerPrefs.GetString(CharacterProfile.instance.sex+
                assetType.ToString());

			currentItemName = Help.GetCurrentAssetBunldeName(currentItemName);

		if (currentIconImage.assetBundleName.Equals(currentItemName)) {
			FeatureItemToggle itemToggle = toggleItemObj.GetComponent<FeatureItemToggle>();
			Toggle selectTog = toggleItemObj.GetComponent<Toggle>();
			selectTog.isOn = true;

            // Only the item that matches the saved choice sets the colour panel, so the panel
            // follows the current selection.
            if (assetType.Equals(AssetType.glass) || assetType.Equals(AssetType.eyeball) || assetType.Equals(AssetType.beard))
            {
                string isShowColorStr = currentData["is_color"].ToString();
                if (currentIconImage.assetBundleName.Contains("_glasses_a000") || currentIconImage.assetBundleName.Equals ("b_beard_a000"))
                {
                    isShowColorStr = "0";
                }
				ShowEyeBallOrGlassColorSelectPanel(isShowColorStr);
            }

          }
		}else {
			GameObject labelItemObj = Instantiate(LabelItemObj);
			labelItemObj.transform.SetParent (transform);
			labelItemObj.transform.localScale = new Vector3 (1, 1, 1);
            DownLoadIconImage labelIconImage = labelItemObj.GetComponent<DownLoadIconImage>();
            labelIconImage.imageUrl = currentData["icon_url"].ToString();
            labelIconImage.titleLb.text = currentData["res_name"].ToString();
            labelIconImage.assetBundleUrl = currentData["download_url_all"].ToString();
			labelIconImage.StartDownImage ();
		}

        // Label items leave currentIconImage null, so only toggle items get a lock state.
        if(currentIconImage != null)
        {
            ShowLockButton(currentIconImage.isBooLock, currentIconImage);
        }

    }
	
	/// <summary>
	/// The value is stored for every type so ShowColorSelectPanal can replay it on the next enable,
	/// but only glass, eyeball and beard grids act on it; "1" shows the panel and anything else
	/// hides it.
	/// </summary>
	public void ShowEyeBallOrGlassColorSelectPanel(string isShowColor)
	{
		mIsShowColor = isShowColor;
        if (assetType.Equals(AssetType.glass) || assetType.Equals(AssetType.eyeball) || assetType.Equals(AssetType.beard))
        {
            if (mIsShowColor.Equals("1"))
            {
                colorSelectionPanelObj.SetActive(true);
            }
            else
            {
                colorSelectionPanelObj.SetActive(false);
            }
        }
	}

    void ClearItem()
    {
        Help.DebugLog("ClearItem==" + gameObject.name);
    }

    void DeletItem()
    {
        Help.DebugLog("DeletItem==" + gameObject.name);
    }

    /// <summary>
    /// Rebuilds the items when the native install flag differs from lastIsLock and a list is in
    /// memory. For example, flag "1" after a build with a locked item (lastIsLock "0") redraws
    /// every item without locks.
    /// </summary>
    public void UpdateCurrentFeatureData()
    {
        string currentLockStr = HomeNative._getBooIsInstall();

        Debug.Log("UpdateCurrentFeatureData == currentLockStr == " + currentLockStr);
        Debug.Log("UpdateCurrentFeatureData == lastIsLock == " + lastIsLock);

        if (!currentLockStr.Equals(lastIsLock) && ResultjsonData != null)
        {
            ClearItemIcon();
            StartInitItem();
        }
    }
}
