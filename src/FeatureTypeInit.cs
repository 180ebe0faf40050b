/*
 * Builds the row of type tabs for the current sex. Awake posts one request, and a successful
 * answer with a body_type array becomes one toggle per entry, the first switched on, all in this
 * object's ToggleGroup. A failure is only logged, which leaves the row empty.
 */
using UnityEngine;
using Jalnetro.Resources;
using System.Collections.Generic;
using Jalnetro.NetWork;
using LitJson;
using UnityEngine.UI;

public class FeatureTypeInit : MonoBehaviour {

	GameObject go;

	public GameObject featurePrefab;

	/// <summary>
	/// The request is sent once, whatever the ISCHANGE pref says, so the grid is built once.
	/// </summary>
	void Awake()
	{
		string isChange = PlayerPrefs.GetString (JalneTroInterface.ISCHANGE);
		Help.DebugLog ("isChange:" + PlayerPrefs.GetString (JalneTroInterface.ISCHANGE));
		requestFeatureType ();
	}
	
	void Start()
	{
			
	}

	void Update ()
	{	
	}

  void requestFeatureType()
  {
		Help.DebugLog ("sex:" + CharacterProfile.instance.sex);
		string sexstring;
		// Female is sent as "0" and any other value as "1".
		if (CharacterProfile.instance.sex == Sex.female) {
			sexstring = "0";
		}else{
			sexstring = "1";
		}
      Dictionary<string, string> MyDicParam = new Dictionary<string, string>();
      MyDicParam.Add("sex",sexstring);
      NetworkService.PostHttpRequest(JalneTroInterface.GET_BODY_TYPE_LIST_INFO, MyDicParam, GetNewRsVersion, RequestFail);
  }

  void GetNewRsVersion(Dictionary<string, object> RequestResultDic)
  {
	if (RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
	{
		// A REQUESTRS value that is not JsonData is skipped; body_type is copied by a text round
		// trip.
		JsonData jsonDataDic = RequestResultDic[JalneTroInterface.REQUESTRS] as JsonData;
		if(jsonDataDic != null)
		{
			Help.DebugLog("BodyTypeData:"+jsonDataDic["body_type"].ToString());
			JsonData feature_of_type =  JsonMapper.ToObject(jsonDataDic["body_type"].ToJson());
			initFeatureGrid(feature_of_type);
		}
	}
  }

  void RequestFail(Dictionary<string, string> RequestFailDic) {
		Help.DebugLog(RequestFailDic);
  }
	
	public	void initFeatureGrid(JsonData jd)
	{
        for (int i = 0; i < jd.Count; i++)
        {
            Help.DebugLog(jd[i]["normal_icon"] + "-" +  jd[i]["pressed_icon"] + "-" + jd[i]["type"]);

            // Each tab is parented under this object, and the row widens by one cell plus one
            // spacing from its current width; for example, cell 100 and spacing 10 over three
            // entries add 330.
            go = Instantiate(featurePrefab, transform.position, Quaternion.identity);
            go.transform.SetParent(transform);
            // Every tab starts off, and only the first is turned on, before the group is assigned.
            go.transform.GetComponent<Toggle>().isOn = false;

            if (i == 0)
            {
                go.transform.GetComponent<Toggle>().isOn = true;
            }
            go.transform.GetComponent<Toggle>().group = gameObject.GetComponent<ToggleGroup>();

            gameObject.GetComponent<RectTransform>().sizeDelta
                = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x + GetComponent<GridLayoutGroup>().cellSize.x + GetComponent<GridLayoutGroup>().spacing.x, gameObject.GetComponent<RectTransform>().sizeDelta.y);
        }
    }
}
