/*
 * On Start, sends the stored resource version, or "0" if none was saved, to the version-check
 * endpoint. A successful answer stores its is_change flag under JalneTroInterface.ISCHANGE and its
 * res_version for the next start; a failure is only logged.
 */
using UnityEngine;
using Jalnetro.NetWork;
using Jalnetro.Resources;
using LitJson;
using System.Collections.Generic;


public class VersionCheck : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Help.GetRootUrl();

        Dictionary<string, string> parames = new Dictionary<string, string>();
        if (PlayerPrefs.HasKey("res_version"))
        {
            parames.Add("res_version", PlayerPrefs.GetString("res_version"));
        }
        else
        {
            parames.Add("res_version", "0");
        }

        Help.DebugLog("PlayerPrefs.GetString(==" + PlayerPrefs.GetString("res_version"));

        NetworkService.PostHttpRequest(JalneTroInterface.GET_VERSION_CHECK, parames, GetNewRsVersion, RequestFail);
    }

    private void GetNewRsVersion(Dictionary<string, object> RequestResultDic)
    {
        // An answer without the result key, or with a result that is not JsonData, changes nothing
        // in PlayerPrefs.
        if (RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
        {
            Help.DebugLog(RequestResultDic[JalneTroInterface.REQUESTRS]);

            var mRequestJsonData = RequestResultDic[JalneTroInterface.REQUESTRS] as JsonData;
            if (mRequestJsonData != null)
            {
                string isChange = mRequestJsonData["is_change"].ToString();

                // The version is kept, so the next check is against what this one answered.
                PlayerPrefs.SetString(JalneTroInterface.ISCHANGE, isChange);
                PlayerPrefs.SetString("res_version", mRequestJsonData["res_version"].ToString());
            }
        }
    }


    private void RequestFail(Dictionary<string, string> RequestFailDic)
    {
        // The error message is logged as given and, when present, again with an ERRORMESSAGE
        // prefix before the whole dictionary is logged.
        if (RequestFailDic.ContainsKey(JalneTroInterface.ERRORMESSAGE))
        {
            Help.DebugLog(RequestFailDic[JalneTroInterface.ERRORMESSAGE]);

            var mErrorJsonData = (JsonData)RequestFailDic[JalneTroInterface.ERRORMESSAGE];
            if (mErrorJsonData != null)
            {
                string mErrorStr = mErrorJsonData.ToString();
                Help.DebugLog("ERRORMESSAGE==" + mErrorStr);
            }
        }

        Help.DebugLog(RequestFailDic);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
