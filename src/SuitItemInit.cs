using System.Collections.Generic;
using Jalnetro.NetWork;
using Jalnetro.Resources;
using Jalnetro.UI;
using Jalnetro.UI.Setup;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The clothes panel's list, the outfit twin of FeatureItemInit: the suits of the current sex from the server
/// (v1/get_suit_list_info), one ClothesSuitToggle with its DownLoadSuit each, the saved suit switched on.
/// </summary>
public class SuitItemInit : MonoBehaviour
{
    public GameObject ToggleItemObj;

    public ScrollRect scroll;

    public GameObject ReqestLoadingGameObject;

    public GameObject MaskUiGameObject;

    public GameObject TapTORetryBtObj;

    public Texture2D female_defaultIcon;
    public Texture2D male_defaultIcon;

    private ToggleGroup itemToggleGroup;

    private JsonData ResultjsonData;

    private TopBar _topBar;

    private bool isalreadyStart;

    /// <summary>
    /// "0" once a lock is shown, "1" when none is; UpdateCurrentFeatureData compares it with the install flag.
    /// </summary>
    private string lastIsLock = "0";

    void Start()
    {
        itemToggleGroup = GetComponent<ToggleGroup>();
        if (!showRetryBt())
        {
            requestFeatureItemData();
        }
        isalreadyStart = true;
    }

    void OnEnable()
    {
        // The first activation is left to Start; later ones make this list the top bar's again.
        if (isalreadyStart && !showRetryBt() && ResultjsonData == null)
        {
            requestFeatureItemData();
        }
        if (scroll)
        {
            scroll.content = GetComponent<RectTransform>();
        }
    }

    /// <summary>
    /// Registers this list as the top bar's only retry target; true when there is neither network nor a list,
    /// and then only the retry button shows.
    /// </summary>
    bool showRetryBt()
    {
        if (!_topBar)
        {
            _topBar = GameObject.Find("Top bar").GetComponent<TopBar>();
        }
        _topBar.currentFeatureItemInit = null;
        _topBar.CurrentSkinColorItemGrid = null;
        _topBar.CurrentSuitItemInit = this;

        if (!Help.checkNetworkReachability() && ResultjsonData == null)
        {
            TapTORetryBtObj.SetActive(true);
            ReqestLoadingGameObject.SetActive(false);
            return true;
        }
        TapTORetryBtObj.SetActive(false);
        return false;
    }

    public void requestFeatureItemData()
    {
        if (ResultjsonData == null)
        {
            ReqestLoadingGameObject.SetActive(true);
            TapTORetryBtObj.SetActive(false);
        }
        // The sex goes as FeatureTypeInit sends it: "0" for female, "1" for male.
        Dictionary<string, string> MyDicParam = new Dictionary<string, string>();
        MyDicParam.Add("sex", ((int)CharacterProfile.instance.sex).ToString());
        NetworkService.PostHttpRequest(JalneTroInterface.GET_SUIT_LIST_INFO, MyDicParam, RequestSucces, RequestFail);
    }

    void RequestSucces(Dictionary<string, object> RequestResultDic)
    {
        ReqestLoadingGameObject.SetActive(false);
        JsonData data = RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS) ? RequestResultDic[JalneTroInterface.REQUESTRS] as JsonData : null;
        if (data != null)
        {
            ResultjsonData = data;
            StartInitItem();
        }
    }

    void RequestFail(Dictionary<string, string> RequestFailDic)
    {
        ReqestLoadingGameObject.SetActive(false);
        showRetryBt();
    }

    void StartInitItem()
    {
        // DestroyImmediate, so the layout below sees only the new items.
        foreach (DownLoadSuit item in GetComponentsInChildren<DownLoadSuit>(true))
        {
            DestroyImmediate(item.gameObject);
        }
        lastIsLock = "1";
        JsonData info = ResultjsonData["info"];
        for (int i = 0; i < info.Count; i++)
        {
            CreatIconWith(info[i]);
        }
        MixedLayoutGroup layout = GetComponent<MixedLayoutGroup>();
        if (layout != null)
        {
            layout.UpdateLayout();
        }
    }

    void CreatIconWith(JsonData currentData)
    {
        GameObject toggleItemObj = Instantiate(ToggleItemObj);
        toggleItemObj.transform.SetParent(transform, false);
        Toggle toggle = toggleItemObj.GetComponent<Toggle>();
        toggle.group = itemToggleGroup;

        DownLoadSuit suit = toggleItemObj.GetComponent<DownLoadSuit>();
        suit.imageUrl = currentData["icon_url"].ToString();
        suit.assetBundleName = currentData["res_name"].ToString();
        suit.rs_version = currentData["res_version"].ToString();
        suit.last_version = currentData["last_sup_app_version"].ToString();
        suit.assetBundleUrlAll = currentData["download_url_all"].ToString();
        suit.isBooLock = currentData["lock_type"].ToString();
        suit.StartDownImage();

        // A locked suit shows its lock, dimmed, unless the host says the unlocking app is installed.
        bool locked = suit.isBooLock.Equals("1") && !HomeNative._getBooIsInstall().Equals("1");
        suit.lock_status = locked ? "1" : "0";
        if (locked)
        {
            suit.IconRawImage.color = new Color(1f, 1f, 1f, 0.6f);
            lastIsLock = "0";
        }
        suit.BooLockBtObj.SetActive(locked);

        // The saved suit is stored under sex + "suit" as "iosUrl,androidUrl,name" or a default name.
        string savedSuit = Help.GetCurrentAssetBunldeName(PlayerPrefs.GetString(CharacterProfile.instance.sex + AssetType.suit.ToString()));
        if (suit.assetBundleName.Equals(savedSuit))
        {
            toggle.isOn = true;
        }
    }

    /// <summary>
    /// Rebuilds the list only when the install flag no longer matches the locks shown.
    /// </summary>
    public void UpdateCurrentFeatureData()
    {
        if (!HomeNative._getBooIsInstall().Equals(lastIsLock) && ResultjsonData != null)
        {
            StartInitItem();
        }
    }
}
