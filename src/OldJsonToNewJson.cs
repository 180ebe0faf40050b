/*
 * Converts an old character profile, Character Profile.json in persistentDataPath, into the new
 * key/value form and hands the result to initInitCharacer.SendJson. MyOldJsonToNewJson reads the
 * file and turns each selected feature into a color entry and a bundle entry keyed by sex plus
 * part name. Bundles outside the defaults are queued for a server lookup. When nothing is queued,
 * or when RequestSucces gets a link for every queued bundle, the new dictionary is saved, the old
 * file deleted and the new path sent. Otherwise RequestFail reruns the conversion until attempts
 * run out, then sends an empty string.
 */
using System.Collections.Generic;
using Jalnetro.Resources;
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using Jalnetro.NetWork;
using LitJson;
using System.Linq;

public class OldJsonToNewJson : MonoBehaviour
{
    private JsonData ResultjsonData;

    private Dictionary<string, object> resultDictionary;

    private Dictionary<string, string> newDictionary = new Dictionary<string, string>();//新的字典
    /// <summary>
    /// Part keys whose bundle is not in Help.DEFAULT_AB_NAMES, mapped to the old bundle name that
    /// the server must turn into a download URL.
    /// </summary>
    private Dictionary<string, string> needRequesDictionary = new Dictionary<string, string>();

    /// <summary>
    /// Attempts left. Start sets 3, and RequestFail reruns only while the count is above 1 (3 to 2,
    /// 2 to 1, then give up), so the conversion runs at most three times.
    /// </summary>
    private int requestCount;//请求计数

    public InitCharacer initInitCharacer;

    private string oldJsonPath = string.Empty;//老json路径

    /// <summary>
    /// Prefix for every new key: "male" when the old "sex" value is "1", otherwise "female". It
    /// keeps its earlier value when the file has no "sex" key.
    /// </summary>
    private string sexStr = string.Empty;

    // Use this for initialization
    void Start()
    {
        requestCount = 3;
    }

    public void MyOldJsonToNewJson()
    {
        oldJsonPath = Application.persistentDataPath + "/Character Profile.json";

        if (!File.Exists(oldJsonPath))
        {
            Help.DebugLog("老json文件不存在");
            // A missing old file is not an error: the caller gets an empty string and nothing is
            // converted.
            initInitCharacer.SendJson(string.Empty);
            return;
        }
        Dictionary<string, object> resultDictionary = new Dictionary<string, object>();
        // Both dictionaries are emptied so that a rerun from RequestFail starts over instead of
        // hitting duplicate keys on Add.
        newDictionary.Clear();
        needRequesDictionary.Clear();
        FileStream fs = new FileStream(oldJsonPath, FileMode.Open);
        StreamReader streamReader = new StreamReader(fs);
        try
        {
            string jsonStr = streamReader.ReadToEnd();
            // Malformed JSON makes ToObject throw; the finally block still closes the streams, and
            // the exception leaves the method without SendJson being called.
            JsonData jsonData = JsonMapper.ToObject(jsonStr);
            Help.DebugLog("添加==" + jsonData);
            foreach (string key in jsonData.Keys)
            {
                if (!resultDictionary.ContainsKey(key))
                {
                    resultDictionary.Add(key, jsonData[key]);
                }
            }
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
            if (streamReader != null)
            {
                streamReader.Close();
            }
        }
        // An empty old file has nothing to convert, so SendJson gets an empty string as for a
        // missing file.
        if (resultDictionary.Count == 0)
        {
            initInitCharacer.SendJson(string.Empty);
            return;
        }
        if (resultDictionary.ContainsKey("sex"))
        {
            if (resultDictionary["sex"].ToString().Equals("1"))
            {
                sexStr = "male";
            }
            else
            {
                sexStr = "female";
            }
        }

        if (resultDictionary.ContainsKey("selectedFeatures"))
        {
         
            JsonData mJsonData = resultDictionary["selectedFeatures"] as JsonData;
           
            for (int i = 0; i < mJsonData.Count; i++)
            {
                JsonData item = mJsonData[i];
                string asset = item["assetID"].ToString();
                // Each feature needs an assetID with at least four '/'-separated parts. For
                // example, "a/b/tops/tops_02" gives part key "tops" and bundle "tops_02"; shorter
                // IDs are skipped along with their color.
                string[] arrayStr = asset.Split('/');
                if (arrayStr.Length < 4)
                {
                    continue;
                }
                string oldKey = arrayStr[2];
                string oldAssetBundleName = arrayStr[3];

                // Each channel is rescaled from 0–255 to 0–1, so r 255, g 51, b 0, a 255 becomes
                // "RGBA(1,0.2,0,1)".
                string red = RGBChangeToNewRGB(item["color"]["r"].ToJson());
                string green = RGBChangeToNewRGB(item["color"]["g"].ToJson());
                string blue = RGBChangeToNewRGB(item["color"]["b"].ToJson());
                string alpha = RGBChangeToNewRGB(item["color"]["a"].ToJson());

                string keyColor = sexStr + oldKey + "color";
                string newColor = "RGBA(" + red + "," + green + "," + blue + "," + alpha + ")";
                newDictionary.Add(keyColor, newColor);

                if (!Help.DEFAULT_AB_NAMES.Contains(oldAssetBundleName))//如果不是默认的  需要请求一次
                {

                    needRequesDictionary.Add(sexStr + oldKey, oldAssetBundleName);
                }
                else
                {
                    newDictionary.Add(sexStr + oldKey, oldAssetBundleName);
                }
            }
        }

        if (needRequesDictionary.Count > 0)
        {

            Help.DebugLog("请求服务器接口获取资源下载路径");
            string requestSts = string.Empty;
            string requestTopsStr = string.Empty;
            string requestBottomsStr = string.Empty;
            string requestShoesStr = string.Empty;
            string requestSuitStr = string.Empty;
            // Bundle names are sorted by substring, with "bottoms" checked before "tops". Only the
            // last name of each of the three kinds is kept, and every other name is appended with
            // a leading comma.
            foreach (var item in needRequesDictionary)
            {
                string resValue = item.Value;
                if (resValue.Contains("bottoms"))
                {
                    requestBottomsStr = resValue;
                }
                else if (resValue.Contains("tops"))
                {
                    requestTopsStr = resValue;
                }
                else if (resValue.Contains("shoes"))
                {
                    requestShoesStr = resValue;
                }
                else
                {
                    UnityEngine.Debug.LogError("item.Key==" + item.Key);
                    UnityEngine.Debug.LogError("item.Value==" + item.Value);
                    requestSts = requestSts + "," + item.Value;
                }
            }

            // The request holds the suit triple joined by '#', then the other names. For example,
            // tops "t1", no bottoms, shoes "s1" and one other "h2" give "t1##s1,h2".
            requestSuitStr = requestTopsStr + "#" + requestBottomsStr + "#" + requestShoesStr;
            requestSts = requestSuitStr + requestSts;
            Help.DebugLog("requestSts==" + requestSts);
            Dictionary<string, string> parames = new Dictionary<string, string>();
            parames.Add("res_name", requestSts);
            NetworkService.PostHttpRequest(JalneTroInterface.GET_OLD2NEW_DATA, parames, RequestSucces, RequestFail);
        }
        else
        {
            Help.DebugLog("都是默认资源保存新json文件");
            Help.DictionaryToJson(newDictionary);
            // The old file is deleted only after Help.DictionaryToJson has been given the new
            // dictionary, so a conversion that stops earlier leaves it in place for another
            // attempt.
            File.Delete(oldJsonPath);
            newJsonSaveOkToNative();
            initInitCharacer.SendJson(Help.GetCurrentUserInfoFolder() + Help.CharacterJsonName);
        }

        Help.DebugLog("newDictionary.count==" + newDictionary.Count);
        Help.DebugLog("needRequesDictionary.count==" + needRequesDictionary.Count);



    }

    private string RGBChangeToNewRGB(string str)
    {
        // Parses the channel with the invariant culture and divides by 255, so "51" becomes "0.2";
        // text that is not a number makes Convert.ToSingle throw.
        float channel = Convert.ToSingle(str, CultureInfo.InvariantCulture);
        return (channel / 255f).ToString(CultureInfo.InvariantCulture);
    }

    private void RequestSucces(Dictionary<string, object> RequestResultDic)
    {
        // The bundle names the answer links; a suit's answer names its tops, bottoms and shoes.
        List<string> answeredNames = new List<string>();
        if (RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
        {
            JsonData mRequestJsonData = RequestResultDic[JalneTroInterface.REQUESTRS] as JsonData;
            if (mRequestJsonData != null)
            {
                for (int i = 0; i < mRequestJsonData.Count; i++)
                {
                    // Each answer entry pairs a '#'-joined res_name with one download URL. Every
                    // part of it is recorded in answeredNames for the completeness check below.
                    string mResNameStr = mRequestJsonData[i]["res_name"].ToString();
                    string ResultAssetsUrl = mRequestJsonData[i]["download_url_all"].ToString();
                    string[] mResNames = mResNameStr.Split('#');
                    answeredNames.AddRange(mResNames);
                    UnityEngine.Debug.LogError(mResNames.Length);
                    // More than two '#' parts marks the suit request of tops, bottoms and shoes.
                    // Its single URL is stored under the sex plus "suit" key, replacing any
                    // earlier one.
                    if (mResNames.Length > 2)//套装
                    {
                        if (newDictionary.ContainsKey(sexStr + "suit"))
                        {
                            newDictionary[sexStr + "suit"] = ResultAssetsUrl;
                        }
                        else
                        {
                            newDictionary.Add(sexStr + "suit", ResultAssetsUrl);
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("我不是套装");
                        // Other answers must match a queued bundle name exactly, and their URL
                        // goes under that part's key. Several parts sharing one bundle name each
                        // get it.
                        foreach (var item in needRequesDictionary)
                        {
                            Help.DebugLog("resNameStr==" + mResNameStr);
                            if (item.Value.Equals(mResNameStr))
                            {
                                Help.DebugLog("添加新数据");
                                newDictionary.Add(item.Key, ResultAssetsUrl);
                            }
                        }
                    }
                }
            }

        }

        // An answer without a link for every requested bundle is taken as a failed request, so
        // the old profile is kept until all of it can be converted.
        if (needRequesDictionary.Values.Any(name => !answeredNames.Contains(name)))
        {
            RequestFail(null);
            return;
        }
        Help.DebugLog("保存新json文件");
        Help.DictionaryToJson(newDictionary);
        File.Delete(oldJsonPath);
        newJsonSaveOkToNative();
        initInitCharacer.SendJson(Help.GetCurrentUserInfoFolder() + Help.CharacterJsonName);
    }

    /// <summary>
    /// Handles both network failures and incomplete answers. With attempts left it reruns the whole
    /// conversion from the old file, which has not been deleted yet; otherwise it sends an empty
    /// string.
    /// </summary>
    private void RequestFail(Dictionary<string, string> RequestFailDic)
    {
        Help.DebugLog("请求失败==" + RequestFailDic);
        if (requestCount > 1)
        {
            requestCount--;
            MyOldJsonToNewJson();
        }
        else
        {
            initInitCharacer.SendJson(string.Empty);
        }
    }

    private void newJsonSaveOkToNative()
    {
    }



    // Update is called once per frame
    void Update()
    {

    }
}
