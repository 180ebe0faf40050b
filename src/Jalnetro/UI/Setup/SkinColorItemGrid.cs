/*
 * Builds the skin color swatches for the current sex from a server list. A per-sex JSON cache in
 * persistent storage lets colors appear before the request answers, or without it. Start and
 * OnEnable first register the grid with the scene's top bar and show a retry button when offline
 * with no swatches yet. Otherwise they build from the cache and request fresh data; a successful
 * request rebuilds the swatches and rewrites the cache. The static events announce when the grid
 * is shown or hidden.
 */
using System.Collections.Generic;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Utils;
using Jalnetro.NetWork;
using LitJson;
using UnityEngine.Events;

namespace Jalnetro.UI.Setup
{
    public class SkinColorItemGrid : ColorGrid
    {
        public ScrollRect scroll;

        public GameObject downloadingWindowBlocker;

        public GameObject colorSelectionPanelObj;

        /// <summary>
        /// Last color list read from cache or server. It is null until one loads, and while null,
        /// requestFeatureItemData shows the loading indicator.
        /// </summary>
        private JsonData ResultjsonData;

        public GameObject ReqestLoadingGameObject;

        public GameObject TapTORetryBtObj;

        private TopBar _topBar;

        /// <summary>
        /// Unity calls OnEnable before Start on first activation; this flag stops that first
        /// OnEnable from loading ahead of Start.
        /// </summary>
        private bool isalreadyStart = false;

        public static UnityEvent onEnable = new UnityEvent();
        public static UnityEvent onDisable = new UnityEvent();
        protected override void Start()
        {
            base.Start();

            if (downloadingWindowBlocker == null)
            {
                Debug.LogError("Download blocker is missing!");
            }

            // In Start the request is sent even when the cache built swatches, so the server list
            // refreshes them; OnEnable requests only when the cache is empty.
            if (!showRetryBt())
            {
                ResultjsonData = ReadJsonDataWithName();
                if (ResultjsonData != null && ResultjsonData.Count > 0)
                {
                    CreatColorWithJsonData(ResultjsonData);
                }
                requestFeatureItemData();

                scroll.content = GetComponent<RectTransform>();
            }

            colorSelectionPanelObj.SetActive(false);

            isalreadyStart = true;
        }

        private bool showRetryBt()
        {
            // The top bar is found by its scene name once and then reused.
            if (!_topBar)
            {
                _topBar = GameObject.Find("Top bar").GetComponent<TopBar>();
            }
            // Registering as the only current grid makes the top bar's retry button re-request
            // skin colors alone.
            _topBar.CurrentSuitItemInit = null;
            _topBar.currentFeatureItemInit = null;
            _topBar.CurrentSkinColorItemGrid = this;




            // Retry shows only when offline and no swatch exists yet; offline but with swatches
            // already built, the grid goes on and this returns false.
            if (!Help.checkNetworkReachability() && transform.childCount == 0)
            {
                TapTORetryBtObj.SetActive(true);
                ReqestLoadingGameObject.SetActive(false);
                return true;
            }
            else
            {
                TapTORetryBtObj.SetActive(false);
                return false;
            }
        }

        private void OnEnable()
        {
            colorSelectionPanelObj.SetActive(false);
            if (isalreadyStart && !showRetryBt())
            {
                ResultjsonData = ReadJsonDataWithName();
                if (ResultjsonData != null && ResultjsonData.Count > 0)
                {
                    Debug.Log("888888888");
                    CreatColorWithJsonData(ResultjsonData);
                }
                else
                {
                    requestFeatureItemData();
                }
                // onEnable is raised only on this path, after Start and when retry is not shown,
                // while onDisable fires on every disable.
                onEnable.Invoke();
                downloadingWindowBlocker.SetActive(true);

                scroll.content = GetComponent<RectTransform>();

            }
        }


        private void OnDisable()
        {
            downloadingWindowBlocker.SetActive(false);
            onDisable.Invoke();
        }

        /// <summary>
        /// Layout is left to the MixedLayoutGroup on the same object; lastItem is not used.
        /// </summary>
        protected override void UpdateContentSize(RectTransform lastItem)
        {
            var layoutGroup = GetComponent<MixedLayoutGroup>();
            if (layoutGroup != null)
            {
                layoutGroup.UpdateLayout();
            }
            else
            {
                Debug.LogError("MixedLayoutGroup is missing!");
            }
        }

        public void requestFeatureItemData()
        {
            // The loading indicator shows only for a first load, so a refresh over cached swatches
            // stays quiet.
            if (ResultjsonData == null)
            {
                ReqestLoadingGameObject.SetActive(true);
                TapTORetryBtObj.SetActive(false);
            }
            Dictionary<string, string> paramsDic = new Dictionary<string, string>();
            // The list type the server is asked for.
            paramsDic.Add("type", "skincolor");

            NetworkService.PostHttpRequest(JalneTroInterface.GET_BODY_LIST_INFO, paramsDic, RequestSucces, RequestFail);
        }

        private void RequestSucces(Dictionary<string, object> RequestResultDic)
        {
            ReqestLoadingGameObject.SetActive(false);
            if (RequestResultDic.ContainsKey(JalneTroInterface.REQUESTRS))
            {
                // Anything other than JsonData leaves the data null, so nothing is built or
                // cached.
                ResultjsonData = RequestResultDic[JalneTroInterface.REQUESTRS] as JsonData;

                if (ResultjsonData != null)
                {
                    CreatColorWithJsonData(ResultjsonData);
                    SaveReqeustDataWithJsonData(ResultjsonData);
                }
            }
        }

        private JsonData ReadJsonDataWithName()
        {
            Dictionary<string, object> ss = new Dictionary<string, object>();
            JsonData myData = new JsonData();
            // One cache file per sex; for female it is femaleskincolorjsonData.json.
            var jsonName = CharacterProfile.instance.sex.ToString() + "skincolorjsonData" + ".json";
            string fullPath = string.Empty;
            fullPath = Application.persistentDataPath + "/" + jsonName;
            // Returns null when no cache file exists or its text does not parse.
            if (File.Exists(fullPath))
            {
                FileStream fs = new FileStream(fullPath, FileMode.Open);
                StreamReader sr = new StreamReader(fs);

                // A cache that does not parse (a cut-off write) counts as none, and the file is
                // still closed below.
                try
                {
                    myData = JsonMapper.ToObject(sr.ReadToEnd());
                }
                catch (JsonException)
                {
                    myData = null;
                }
                if (fs != null) fs.Close();
                if (sr != null) sr.Close();
                return myData;
            }

            return null;
        }

        private void SaveReqeustDataWithJsonData(JsonData myDataDic)
        {
            // The JSON is written as UTF-8, and FileMode.Create replaces any older cache in full.
            string jsonText = JsonMapper.ToJson(myDataDic);
            var jsonName = CharacterProfile.instance.sex.ToString() + "skincolorjsonData" + ".json";
            string fullPath = string.Empty;
            fullPath = Application.persistentDataPath + "/" + jsonName;

            FileStream fs = new FileStream(fullPath, FileMode.Create);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(jsonText);
            try
            {
                fs.Write(data, 0, data.Length);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        private void CreatColorWithJsonData(JsonData jsonData)
        {
            //解析数据

            JsonData data = JsonMapper.ToObject(jsonData["info"].ToJson());

            var colorList = new System.Collections.ArrayList(data);


            object[] array = colorList.ToArray();

            Color32[] color32 = new Color32[array.Length];


            for (var i = 0; i < array.Length; i++)
            {
                var jdata = array[i] as JsonData;

                // Each channel is parsed from text and cast to byte, so entries hold 0–255 values:
                // r 255, g 224, b 189, a 255 gives Color32(255, 224, 189, 255), and a fraction
                // such as 200.7 is cut to 200.
                var r = System.Convert.ToSingle(jdata["r"].ToString());
                var g = System.Convert.ToSingle(jdata["g"].ToString());
                var b = System.Convert.ToSingle(jdata["b"].ToString());
                var alpha = System.Convert.ToSingle(jdata["a"].ToString());


                Color32 col = new Color32((byte)r, (byte)g, (byte)b, (byte)alpha);

                color32[i] = col;
            }
            
            // Swatches are created as skincolor toggles, one per list entry, in list order.
            CreateColorToggles(color32, AssetType.skincolor);
        }


        private void RequestFail(Dictionary<string, string> RequestFailDic)
        {
            ReqestLoadingGameObject.SetActive(false);
            // Runs the offline check again so the retry button shows if the grid is still empty.
            showRetryBt();
            Debug.Log("请求失败==" + RequestFailDic);
        }
    }
}
