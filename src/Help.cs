/*
 * Static helpers for a character-customization client. They read and write the character
 * configuration (Character.json in the user folder and PlayerPrefs), work out and check local
 * asset-bundle names, apply a chosen bundle to a character's feature slots, turn stored colour
 * strings into colours, and forward calls to the native host. State is shared by key rather than
 * through fields: the sex name plus an AssetType name, with an optional "color" or "_other"
 * suffix, is used both in the JSON files and in PlayerPrefs. JsonCheck and UpdateSelfJson copy
 * checked entries into PlayerPrefs, and StartAssembleCharacter and GetTypeColor read those same
 * keys later. Bundle files sit in the native bundle folder, which always ends in '/', so callers
 * append a file name directly.
 */
using System;
using UnityEngine;
using System.Globalization;
using System.IO;
using Jalnetro.Characters;
using Jalnetro.Resources;
using LitJson;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security;
using System.Text;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using QFrame;
using UnityEngine.Networking;
using AssetType = Jalnetro.Resources.AssetType;
using Newtonsoft.Json;

/// <summary>
/// Every helper used by callers is static and needs no instance; the one instance method, Start,
/// has an empty body.
/// </summary>
public class Help : MonoBehaviour
{
    public static Color DOWNLOAD_COLOR = new Color(1f, 1f, 1f, 0.6f);
    /// <summary>
    /// Evaluated once, when the class is first used, so it holds Application.dataPath as it was at
    /// that moment.
    /// </summary>
    public static string ASSETBULDE_SAVEPATH = GetSaveFilePath();
    public static string CharacterJsonName = "Character.json";
    public static string SUCCES_RESULT = "succes_result";
    public static string RESULT = "result";
    public static string SUCCES = "saveSucces";
    public static string Fail = "saveFail";
    public static string TIMEOUT = "Processing the request Timed Out!";
    public static string ConnectionTimedOut = "Connection Timed Out!";
    public static string REQUEST_ERROR = "Error";
    public static string ASSETS_NAME = "AssetsName";
    public static string REQUEST_PAR = "requestPar";
    public static string SAVE_BUNDLE_NAME = "SaveBundleName";
    public static string NotNetWork = "Network disconnected.Check your network";
    public static string MESSAGE = "message";
    /// <summary>
    /// Set from the native folder when the class first initializes; the methods below call
    /// GetCurrentUserInfoFolder again instead of reading this value.
    /// </summary>
    public static string USER_INFO_FOLDER = GetCurrentUserInfoFolder();

    /// <summary>
    /// PlayerPrefs integer key that ClearSelfCharater2 sets to 1 after it destroys the user
    /// character.
    /// </summary>
    public static string CHARATER_IS_CHANGE = "characterIsChange";

    public static string IS_FORM_SEX = "is_From_Sex";


    /// <summary>
    /// Exact pixel sizes that IsIPhoneX compares Screen.width and Screen.height against.
    /// </summary>
    public const int SCREEN_HEIGHT = 2436;
    public const int SCREEN_WIDTH = 1125;

    /// <summary>
    /// IsIPhoneXR accepts height 1792 with either width 827 or width 828.
    /// </summary>
    public const int XR_SCREEN_HEIGHT = 1792;
    public const int XR_SCREEN_WIDTH = 827;
    public const int XR_SCREEN_WIDTH1 = 828;


    /// <summary>
    /// A second size that IsIPhoneXR also accepts, separate from the 1792-high pair.
    /// </summary>
    public const int XR_SCREEN_HEIGHT2 = 1624;
    public const int XR_SCREEN_WIDTH2 = 750;

    /// <summary>
    /// Rebuilt by getDefaultFemaleDict on every call, so it holds whichever table was built last
    /// and callers can change what they receive without affecting the next call.
    /// </summary>
    public static Dictionary<string, string> FemaleInitDictionary;

    public static Dictionary<string, string> MaleiniDictionary;




    /// <summary>
    /// Names of bundles that ship with the app. A name found here is also used as its own save name
    /// in StartAssembleCharacter, GetSaveBundleName and GetFilmBundleName, where other names get a
    /// hashed one. The entries match the asset values in the default sex tables, and the array is
    /// only tested with Contains, so the repeated entries have no effect.
    /// </summary>
    public static string[] DEFAULT_AB_NAMES = new string[]
    {
     //女孩test
   "eyes_a000",
   "g_eyebrow_a007",
   "g_eyelash00",
   "none",
   "g_eyep_a",
   "g_head_a",
   "g_hair_a000",
   "g_glasses_a000",
   "g_mouth_a001",
   "g_a000",
   //男孩
   "b_beard_a000",
   "eyes_a000",
   "b_eyebrow_a011",
   "b_eyep_a",
   "b_head_a",
   "b_hair_a024",
   "b_glasses_a000",
   "b_mouth_a001",
   "b_a020"
    };

    /// <summary>
    /// The same names as DEFAULT_AB_NAMES, with the male group listed first.
    /// </summary>
    public static string[] DEFULT_IMAGE_ICON_NAME = new string[]{   //男孩
   "b_beard_a000",
   "eyes_a000",
   "b_eyebrow_a011",
   "b_eyep_a",
   "b_head_a",
   "b_hair_a024",
   "b_glasses_a000",
   "b_mouth_a001",
   "b_a020",
   //女孩test
   "eyes_a000",
   "g_eyebrow_a007",
   "g_eyelash00",
   "none",
   "g_eyep_a",
   "g_head_a",
   "g_hair_a000",
   "g_glasses_a000",
   "g_mouth_a001",
   "g_a000"
    };


    void Start()
    {

    }

    //获取设备ID
    public static string GetDeviceID()
    {
        //得到手机唯一的设备ID    
        return SystemInfo.deviceUniqueIdentifier;
    }

    //获取当前客户端版本
    public static string GetclientVersion()
    {
        return JalneTroInterface.APP_VESION;
    }

    public static string GetCurrTime()
    {
        // Fourteen digits in local time with the year first, so strings produced by the same clock
        // sort in time order.
        return DateTime.Now.ToString("yyyyMMddHHmmss");
    }

    //MD5加密
    public static string GetMD5(string msg)
    {
        // The provider is cleared after one hash, so each call builds a new one.
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        // Text is hashed as UTF-8, so non-ASCII input gives the same digest on every platform.
        byte[] org = Encoding.UTF8.GetBytes(msg);
        //开始加密
        byte[] outPut = md5.ComputeHash(org);
        //停止计算并释放由一个散列算法使用的所有资源
        md5.Clear();
        string result = string.Empty;
        for (int i = 0; i < outPut.Length; i++)
        {
            //把每一位都变成2位的16进制字符
            result += Convert.ToString(outPut[i], 16).PadLeft(2, '0');
        }
        result = result.PadLeft(32, '0');
        return result;
    }

    //判断网络状态
    public static bool checkNetworkReachability()
    {
        // Only NotReachable counts as offline; Wi-Fi and carrier connections both return true.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        return true;
    }


    //android  ios
    public static string GetChannelPlanfrom()
    {
        // Always "android", which is why GetCurrentPlanfromAssetsBundleUrl takes the second
        // comma-separated URL.
        return "android";
    }

    #region 文件处理判定
    /// <summary>
    /// 判断文件是否存在
    /// </summary>
    /// <param name="filePath">文件路径</param>
    public static bool HaveFileExistsWithPath(string filePath)
    {

        // File.Exists returns false, rather than throwing, for null, empty or directory paths.
        if (File.Exists(filePath))
            return true;
        else
            return false;
    }

    #endregion

    //获取文件列表
    public static Dictionary<string, string> GetfilePathWithRootFilePath(string path)
    {
        Dictionary<string, string> _dic = new Dictionary<string, string>();
        // Only the top level is listed. A missing folder makes Directory.GetFiles throw instead of
        // returning an empty dictionary.
        string[] fileArr = Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly);
        for (int i = 0; i < fileArr.Length; i++)
        {
            string myFile = QFrame.Path.GetRegularPath(fileArr[i]);
            // The key is taken from the bare file name, and the value keeps only that name,
            // without its folder.
            myFile = System.IO.Path.GetFileName(fileArr[i]);
            if (!string.IsNullOrEmpty(myFile) && !myFile.EndsWith("meta"))
            {
                // The branches are tested in order, so a name containing both "bottoms" and
                // "shoes" is filed under bottoms. A second file that matches the same key makes
                // Add throw ArgumentException. Files matching none of the four words are only
                // logged.
                if (myFile.Contains("bottoms"))
                {
                    _dic.Add("bottoms", myFile);
                }
                else if (myFile.Contains("shoes"))
                {
                    _dic.Add("shoes", myFile);
                }
                else if (myFile.Contains("tops"))
                {
                    _dic.Add("tops", myFile);
                }
                else if (myFile.Contains("body_all"))
                {
                    // Body texture files, those whose names contain body_all, are stored under the
                    // key bodyTX, which StartAssembleCharacter looks up for suits.
                    _dic.Add("bodyTX", myFile);
                }
                DebugLog("fileStr====" + myFile);
            }
        }

        return _dic;
    }


    /// <summary>
    /// Returns null, not an empty dictionary, when the path or the keys are missing or the folder
    /// holds no files.
    /// </summary>
    public static Dictionary<string, string> GetFileDicByKeys(string path, string[] fileKeys = null)
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        if (fileKeys == null || fileKeys.Length <= 0)
        {
            return null;
        }
        string[] fileArr = Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly);

        if (fileArr == null || fileArr.Length <= 0)
        {
            return null;
        }

        Dictionary<string, string> returnDic = new Dictionary<string, string>();

        for (int i = 0; i < fileKeys.Length; i++)
        {
            for (int j = 0; j < fileArr.Length; j++)
            {
                // The match is made against the full path, so a key can also match a folder name
                // in the path. For example, key "tops" matches /x/tops/a.
                if (fileArr[j].Contains(fileKeys[i]))
                {
                    returnDic.Add(fileKeys[i], fileArr[j]);
                    // Only the first matching file counts for each key; keys with no match are
                    // left out. A key repeated in fileKeys makes Add throw.
                    break;
                }
            }
        }

        return returnDic;
    }



    public static string GetJsonStrByName(string FileName, string values)
    {
        string jsonStr = string.Empty;
        if (File.Exists(FileName))//继续读取文件
        {
            // The whole file is read in one call and decoded as UTF-8. A missing file gives an
            // empty string rather than an exception.
            FileStream aFile = new FileStream(FileName, FileMode.Open, FileAccess.Read);
            aFile.Seek(0, SeekOrigin.Begin);
            byte[] tempByte = new byte[aFile.Length];
            aFile.Read(tempByte, 0, (int)aFile.Length);
            aFile.Close();
            aFile.Dispose();
            jsonStr = Encoding.UTF8.GetString(tempByte);
            return jsonStr;
        }
        return jsonStr;
    }

    /// <summary>
    /// 把初始化的资源的路径存起来
    /// </summary>
    /// <param name="path"></param>
    public static void SaveInitAssets(string path, string sex, AssetType assetType)
    {


        // The key joins the sex string with the enum name. For example, "female" +
        // AssetType.haircut gives "femalehaircut", the same key shape the character JSON uses.
        string saveKey = sex + assetType;
        DebugLog("saveKey666666666666==" + saveKey + "  =========   " + path);
        PlayerPrefs.SetString(saveKey, path);
    }

    public static string GetInitAssetPath(string path, string sex, AssetType assetType)
    {
        string saveKey = sex + assetType;

        // Returns an empty string when nothing was stored under that key.
        return PlayerPrefs.GetString(saveKey);

    }

    //Application.dataPath
    public static string GetSaveFilePath()
    {
        return Application.dataPath;
    }


    public static string GetDefaultARAssetBundle()
    {
        return "jar:file://"+Application.dataPath + "!/assets/" + "unityassets/android/";
    }


    //获取身体的ab存储目录
    public static string GetBodyABSaveFolder(string currentAbName = "")
    {
        // The folder comes from the native side on every call and gets a trailing '/', so a bundle
        // name can be appended directly.
        return HomeNative._getCurrentFeatureSaveBundleFolder() + "/";
    }

    public static string GetCurrentUserInfoFolder()
    {
        return HomeNative._getCurrentUserInfoFolder() + "/";
    }



    //根据类型获取角色json配置
    public static string GetCharacterJsonWithType(string type)
    {
        return HomeNative._unityGetCharacterJson(type);
    }

    public static byte[] Object2Bytes(object obj)
    {
        byte[] buff;
        using (MemoryStream ms = new MemoryStream())
        {
            DebugLog("转byte流");
            // BinaryFormatter accepts only types marked serializable and throws
            // SerializationException for others.
            IFormatter iFormatter = new BinaryFormatter();
            iFormatter.Serialize(ms, obj);
            buff = ms.ToArray();
        }
        return buff;
    }

    /// <summary>
    /// 函数介绍：字典保存成相应json文件
    /// 返回：无
    /// </summary>
    /// <param name="_Dic_Value">需要保存的Dic_Value.</param>
    public static void DictionaryToJson(Dictionary<String, String> Dic_Value)
    {
        string _strTemp = JsonMapper.ToJson(Dic_Value);
        DebugLog(_strTemp);
        DebugLog("保存人物json信息路径==" + GetCurrentUserInfoFolder() + CharacterJsonName);
        // The folder is created first, because FileMode.Create creates the file but not missing
        // directories.
        if (!Directory.Exists(GetCurrentUserInfoFolder()))//不存在，创建
        {
            DebugLog("文件目录不存在，创建目录");
            Directory.CreateDirectory(GetCurrentUserInfoFolder());
        }
        String _path = GetCurrentUserInfoFolder() + CharacterJsonName;
        // The old file is deleted before a new one is created in its place, which replaces all
        // earlier keys, not only the changed ones.
        if (HaveFileExistsWithPath(_path))//存在则先删除
        {
            File.Delete(_path);
        }
        // The path is rebuilt by a new native call rather than reusing _path; both must point at
        // the same folder.
        FileStream _fs = new FileStream(GetCurrentUserInfoFolder() + CharacterJsonName, FileMode.Create);
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(_strTemp);
        _fs.Write(bytes, 0, bytes.Length);
        if (_fs != null)
            _fs.Close();
    }


    /// <summary>
    /// 函数介绍：json文件转字典 (默认路径在闪屏Demo存储)
    /// 返回：无
    /// </summary>
    /// <param name="_Dic_Value">需要保存的Dic_Value.</param>
	public static void JsonToDictionary(Dictionary<String, String> Dic_Value)
    {
        // Entries are added to the caller's dictionary. A key the caller already holds makes Add
        // throw, and a missing file leaves the dictionary unchanged.
        String _path = GetCurrentUserInfoFolder() + CharacterJsonName;
        if (System.IO.File.Exists(_path))//存在读取
        {
            FileStream _fs = new FileStream(_path, FileMode.Open);
            StreamReader l_sr = new StreamReader(_fs);
            try
            {
                JsonData _jsonData =
                    JsonMapper.ToObject(l_sr.ReadToEnd());
                // Each value is stored through JsonData.ToString, so a JSON string becomes its
                // text and other JSON kinds become their own text form.
                foreach (string _data in _jsonData.Keys)
                {
                    DebugLog("添加values==" + _jsonData[_data].ToString());
                    Dic_Value.Add(_data, _jsonData[_data].ToString());
                }
            }
            finally
            {
                // The streams are closed even when the JSON does not parse, and the parse
                // exception then reaches the caller.
                if (_fs != null)
                    _fs.Close();
                if (l_sr != null)
                    l_sr.Close();
            }
        }
    }

    /// <summary>
    /// 函数介绍：json文件转字典 (根据指定json路径读取)
    /// 返回：无
    /// </summary>
    /// <param name="_Dic_Value">Json路径.</param>
	public static Dictionary<string, string> JsonToDictionaryWithPath(string jsonPath)
    {
        // Unlike JsonToDictionary, this returns a new dictionary, which is empty when the file
        // does not exist. JsonCheck relies on that to treat a missing file as a configuration with
        // no entries.
        Dictionary<string, string> _Dic_Value = new Dictionary<string, string>();
        String _path = jsonPath;

        if (System.IO.File.Exists(_path))//存在读取
        {
            FileStream _fs = new FileStream(_path, FileMode.Open);
            StreamReader l_sr = new StreamReader(_fs);
            try
            {
                JsonData _jsonData =
                    JsonMapper.ToObject(l_sr.ReadToEnd());
                foreach (string _data in _jsonData.Keys)
                {
                    DebugLog("添加values==" + _jsonData[_data].ToString());
                    _Dic_Value.Add(_data, _jsonData[_data].ToString());
                }
            }
            finally
            {
                if (_fs != null)
                    _fs.Close();
                if (l_sr != null)
                    l_sr.Close();
            }
        }
        return _Dic_Value;
    }

    /// <summary>
    /// 复制获取。
    /// </summary>
    /// <param name="name"></param>
    public static void CopyZipFileToDocment(string zipName)
    {
        // A suit is kept unpacked as the folder <bundle folder>/<zipName>: from the zip downloaded beside it, else
        // from the one the app ships in StreamingAssets. A zip that cannot be unpacked leaves no folder behind.
        string folder = GetBodyABSaveFolder(zipName) + zipName;
        string downloaded = folder + ".zip";
        // The downloaded zip takes priority over the copy in StreamingAssets when both exist.
        string zipPath = File.Exists(downloaded) ? downloaded : Application.streamingAssetsPath + "/" + zipName + ".zip";
        // Returning when the folder exists means a suit is unpacked only once; a newer zip found
        // later is neither applied nor deleted.
        if (Directory.Exists(folder) || !File.Exists(zipPath))
        {
            return;
        }
        // Only a return of 1 counts as success. Any other value removes the partly written folder
        // so a later call can try again.
        if (Unzip(zipPath, folder, null) != 1)
        {
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
        else if (zipPath == downloaded)
        {
            // Only the downloaded zip is deleted after unpacking; the copy in StreamingAssets
            // stays where it is.
            File.Delete(downloaded);
        }
    }

    public static void CopyAssetbundleToDocment(string ab_name)
    {
        // A built-in bundle is copied from StreamingAssets into the bundle folder once.
        string target = GetBodyABSaveFolder(ab_name) + ab_name;
        string shipped = Application.streamingAssetsPath + "/" + ab_name;
        // An existing target is kept even if the shipped file differs, and File.Copy is called
        // without overwrite so it never replaces a file.
        if (!File.Exists(target) && File.Exists(shipped))
        {
            // CreateDirectory returns without error when the folder already exists, so it can be
            // called every time.
            Directory.CreateDirectory(GetBodyABSaveFolder(ab_name));
            File.Copy(shipped, target);
        }
    }

    public static string GetCurrentAssetBunldeName(string name)
    {
        if (name.StartsWith("http"))
        {
            //如果包含http说明是运营ab包关联的psd
            string[] httpArry = name.Split(new char[] { ',' });
            name = httpArry[httpArry.Length - 1];
        }
        return name;

    }



    /// <summary>
    /// 开始解压组装
    /// </summary>
    /// <param name="currentType"></param>
    /// <param name="assetBundleName"></param>
    /// <param name="_character"></param>
    /// <param name="typeDColor"></param>
    /// <returns></returns>
    public static IEnumerator StartAssembleCharacter(BodyTypeData bodyTypeData)
    {
        // Yielding first defers all work by one frame after the coroutine starts.
        yield return null;
        AssetType currentType = bodyTypeData._assetType;
        Debug.LogWarningFormat("StartAssemble  {0}", currentType);
        string assetBundleNameStr = bodyTypeData._assetBundleName.ToString();
        string assetBundleName = string.Empty;
        if (assetBundleNameStr.StartsWith("http"))
        {
            assetBundleName = GetCurrentAssetBunldeName(assetBundleNameStr);
        }
        else
        {
            assetBundleName = assetBundleNameStr;
        }
        Character _character = bodyTypeData._character;
        Color typeDColor = bodyTypeData._color;
        string sexStr = bodyTypeData._sex;

        // The save name decides which file or folder is read from the bundle folder; only built-in
        // names override it with their own name.
        string bundleSaveName = bodyTypeData._assetBundleSaveName;

        if (DEFAULT_AB_NAMES.Contains(assetBundleName))
        {
            bundleSaveName = assetBundleName;
        }


        // Each case sends the bundle to a fixed slot in featureUpdaters: 0 bottom, 1 shoe, 2 top,
        // 3 eyebrow, 4 eyeball, 5 haircut, 6 head, 7 mouth, 8 eyeshape and 9 beard. Slot 10 is the
        // eyelash for females and the glasses for males, and slot 11 is the glasses for females.
        // Each updater is cast to the type that slot holds.
        switch (currentType)
        {
            case AssetType.haircut:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[5] as MeshUpdater).UpdateMesh
                    (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[5] as MeshUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.bottom:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[0] as MeshUpdater).UpdateMesh
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[0] as MeshUpdater).UpdateMesh
                   (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            // The beard is applied without a sex check, so it uses slot 9 for whatever character
            // is passed.
            case AssetType.beard:
                (_character.featureUpdaters[9] as TextureUpdater).UpdateTexture
                (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                break;
            case AssetType.eyeball:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[4] as EyeballUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);

                }
                else
                {
                    (_character.featureUpdaters[4] as EyeballUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.eyebrow:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[3] as MeshUpdater).UpdateMesh
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[3] as MeshUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.eyelash:
                // Only female characters get the eyelash update; for males this case changes
                // nothing.
                if (sexStr.Equals("female"))
                {

                    (_character.featureUpdaters[10] as EyelashUpdater).UpdateTexture
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.eyemakeup:
                break;
            case AssetType.eyeshape:

                // The eye shape is tinted with the stored skin colour instead of
                // bodyTypeData._color, so the skin colour is read the same way for eye shape, head
                // and suit.
                Color eyeChangeColode = Color.clear;

                if (bodyTypeData.bOtherBody)
                {
                    // Another person's body reads the skin colour from the key with the "_other"
                    // suffix, so it stays separate from the user's own saved colour.
                    string shapekey = sexStr + AssetType.skincolor + "_other";
                    if (PlayerPrefs.HasKey(shapekey))
                    {
                        string saveColor = PlayerPrefs.GetString(shapekey);
                        eyeChangeColode = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        // Fallback when no colour was saved: 243, 203 and 202 out of 255, about
                        // 0.953, 0.796 and 0.792, with full alpha.
                        eyeChangeColode = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                else
                {
                    string shapekey = sexStr + AssetType.skincolor;
                    if (PlayerPrefs.HasKey(shapekey))
                    {
                        string saveColor = PlayerPrefs.GetString(shapekey);
                        eyeChangeColode = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        eyeChangeColode = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                if (sexStr.Equals("female"))
                {

                    (_character.featureUpdaters[8] as EyeShapeUpdater).UpdateMesh
                (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, eyeChangeColode);
                }
                else
                {
                    (_character.featureUpdaters[8] as EyeShapeUpdater).UpdateMesh
                            (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, eyeChangeColode);
                }
                break;
            case AssetType.gif:
                break;
            case AssetType.glass:
                // The glasses slot depends on sex: 11 for females and 10 for males.
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[11] as MeshUpdater).UpdateMesh
                    (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[10] as MeshUpdater).UpdateMesh
                       (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.head:


                // The head gets the same skin-colour lookup as the eye shape, with the same
                // fallback.
                Color headChangeColode = Color.clear;

                if (bodyTypeData.bOtherBody)
                {
                    string headkey = sexStr + AssetType.skincolor + "_other";
                    if (PlayerPrefs.HasKey(headkey))
                    {
                        string saveColor = PlayerPrefs.GetString(headkey);
                        headChangeColode = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        headChangeColode = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                else
                {
                    string headkey = sexStr + AssetType.skincolor;
                    if (PlayerPrefs.HasKey(headkey))
                    {
                        string saveColor = PlayerPrefs.GetString(headkey);
                        headChangeColode = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        headChangeColode = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[6] as HeadUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, headChangeColode);
                }
                else
                {
                    (_character.featureUpdaters[6] as HeadUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, headChangeColode);
                }
                break;
            case AssetType.mouth:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[7] as TextureUpdater).UpdateTexture
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[7] as TextureUpdater).UpdateTexture
                       (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.multiscenario:
                break;
            case AssetType.scenario:
                break;
            case AssetType.shoe:
                // Female shoes get no mesh update here; only males update slot 1.
                if (sexStr.Equals("female"))
                {
                }
                else
                {
                    (_character.featureUpdaters[1] as MeshUpdater).UpdateMesh
                        (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.top:
                if (sexStr.Equals("female"))
                {
                    (_character.featureUpdaters[2] as MeshUpdater).UpdateMesh
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                else
                {
                    (_character.featureUpdaters[2] as MeshUpdater).UpdateMesh
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName, assetBundleName, null, typeDColor);
                }
                break;
            case AssetType.suit:
                // A suit is a folder named after the save name, unpacked by CopyZipFileToDocment.
                // The file names in it decide which parts are replaced, and parts with no matching
                // file keep their current mesh.
                Dictionary<string, string> suitDic = GetfilePathWithRootFilePath
                    (GetBodyABSaveFolder(assetBundleName) + bundleSaveName);

                if (suitDic.ContainsKey("bottoms"))
                {
                    string bundleName = suitDic["bottoms"];
                    (_character.featureUpdaters[0] as MeshUpdater).UpdateMesh
            (GetBodyABSaveFolder(assetBundleName) + bundleSaveName + "/" + bundleName,
                            bundleName, null, typeDColor);
                }
                if (suitDic.ContainsKey("shoes"))
                {
                    string bundleName = suitDic["shoes"];
                    (_character.featureUpdaters[1] as MeshUpdater).UpdateMesh
                  (GetBodyABSaveFolder(assetBundleName) + bundleSaveName + "/" + bundleName,
                  bundleName, null, typeDColor);
                }
                if (suitDic.ContainsKey("tops"))
                {
                    string bundleName = suitDic["tops"];
                    (_character.featureUpdaters[2] as MeshUpdater).UpdateMesh
                      (GetBodyABSaveFolder(assetBundleName) + bundleSaveName + "/" + bundleName,
                      bundleName, null, typeDColor);
                }
                // Takes the shared material of the first skinned renderer that uses the body
                // shader, so the texture and colour set below reach every renderer sharing that
                // material.
                Material matBody = GetMaterialWithShaderName(_character.gameObject, "Jalnetro/Body");

                if (suitDic.ContainsKey("bodyTX"))
                {
                    string bundleName = suitDic["bodyTX"];
                    Texture tempTex = LoadExistsImageWithPath(GetBodyABSaveFolder(assetBundleName) + bundleSaveName
                        + "/" + bundleName);
                    matBody.mainTexture = tempTex;
                    // After the body texture is replaced, unreferenced assets are unloaded and a
                    // garbage collection is forced so the old texture's memory can be released.
                    Resources.UnloadUnusedAssets();
                    System.GC.Collect();
                }
                else
                {
                    // A suit with no body texture file restores the character's default body
                    // texture instead of keeping the texture of the previous suit.
                    matBody.mainTexture = _character.BodyDefultTexture2D;
                }

                // The body colour follows the same skin-colour rules as the head and eye shape, so
                // all three match.
                if (bodyTypeData.bOtherBody)
                {
                    string key = sexStr + AssetType.skincolor + "_other";
                    if (PlayerPrefs.HasKey(key))
                    {
                        string saveColor = PlayerPrefs.GetString(key);
                        matBody.color = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        matBody.color = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                else
                {
                    string key = sexStr + AssetType.skincolor;
                    if (PlayerPrefs.HasKey(key))
                    {
                        string saveColor = PlayerPrefs.GetString(key);
                        matBody.color = Help.StringTOColol(saveColor);
                    }
                    else
                    {
                        matBody.color = new Color(243f / 255, 203f / 255, 202f / 255, 1f);
                    }
                }
                break;
        }

        // The callback runs after the selected updater has been called, and also for cases that
        // apply nothing, such as gif or scenario.
        if (bodyTypeData.MyHanderAssembleCharacterItemBack != null)
        {
            bodyTypeData.MyHanderAssembleCharacterItemBack(bodyTypeData);
        }
    }

    /// <summary>
    /// 解压
    /// </summary>
    /// <param name="zipPath"></param>
    /// <param name="outPath"></param>
    /// <param name="progess"></param>
    /// <returns></returns>
    public static int Unzip(string zipPath, string outPath, int[] progess)
    {
        // The three trailing nulls are left unset, and the progress array is passed through
        // unchanged. Callers treat a return of 1 as success.
        int i = lzip.decompress_File(zipPath, outPath, progess, null, null, null);
        Debug.LogError("lzip===" + i);
        return i;
    }

    /// <summary>
    /// 转换成颜色RGBA(0.988, 0.820, 0.827, 1.000)
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static Color StringTOColol(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return Color.white;
        }
        // Parses the form that Unity's Color.ToString produces. For example, "RGBA(0.988, 0.820,
        // 0.827, 1.000)" becomes "0.988", " 0.820", " 0.827" and " 1.000", and the leading spaces
        // are accepted during parsing.
        string replaceStr = str.Replace("RGBA(", string.Empty);
        replaceStr = replaceStr.Replace(")", string.Empty);
        string[] tempColorArr = replaceStr.Split(new char[] { ',' }); ;
        // The invariant culture keeps '.' as the decimal separator whatever the device locale is.
        // Fewer than four parts throws IndexOutOfRangeException.
        float r = Convert.ToSingle(tempColorArr[0], CultureInfo.InvariantCulture);
        float g = Convert.ToSingle(tempColorArr[1], CultureInfo.InvariantCulture);
        float b = Convert.ToSingle(tempColorArr[2], CultureInfo.InvariantCulture);
        float a = Convert.ToSingle(tempColorArr[3], CultureInfo.InvariantCulture);
        return new Color(r, g, b, a);
    }

    public static Color HSB2RGB(string hsbStr)
    {
        if (string.IsNullOrEmpty(hsbStr))
        {
            return Color.white;
        }
        Color color = Color.white;

        // Expects "HSB(h, s, b)" with three numbers; alpha is always 1.
        hsbStr = hsbStr.Replace("HSB(", string.Empty);
        hsbStr = hsbStr.Replace(")", string.Empty);

        string[] tempColorArr = hsbStr.Split(new char[] { ',' }); ;
        float hue = Convert.ToSingle(tempColorArr[0], CultureInfo.InvariantCulture);
        float saturation = Convert.ToSingle(tempColorArr[1], CultureInfo.InvariantCulture);
        float brightness = Convert.ToSingle(tempColorArr[2], CultureInfo.InvariantCulture);
        float alpha = 1;

        var colorRGB = ColorUtils.HSB2RGB(hue, saturation, brightness);

        // A null result from the converter leaves the colour white.
        if (colorRGB != null)
        {
            color = new Color(colorRGB[0], colorRGB[1], colorRGB[2], alpha);
        }
        return color;
    }

    //根据路径获取图片
    public static Texture2D LoadExistsImageWithPath(string ImageSavePath)
    {
        // The 128x128 size is only a starting value; LoadImage resizes the texture to the image it
        // decodes.
        Texture2D _Texture = new Texture2D(128, 128);
        double startTime = Time.time;
        //解析图片x
        FileStream _FileStream =
            new FileStream(ImageSavePath, FileMode.Open, FileAccess.Read);
        _FileStream.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[_FileStream.Length];
        _FileStream.Read(bytes, 0, (int)_FileStream.Length);
        _FileStream.Close();
        _FileStream.Dispose();
        _FileStream = null;
        _Texture.LoadImage(bytes);
        startTime = Time.time - startTime;
        DebugLog("IO加载用时:" + startTime);
        return _Texture;
    }

    /// <summary>
    /// 通过字节创建
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static Texture2D CreateTexture(int width, int height, byte[] bytes)
    {
        if (bytes == null)
        {
            return null;
        }
        // The width and height are replaced by the decoded image's own size once LoadImage
        // succeeds.
        Texture2D tempTexture = new Texture2D(width, height);
        tempTexture.LoadImage(bytes);
        return tempTexture;
    }



    /// <summary>
    /// //读取本地保存的颜色或者默认颜色
    /// </summary>
    /// <param name="assetType"></param>
    /// <param name="character"></param>
    /// <returns></returns>
    public static Color GetTypeColor(AssetType currentAssetType, Sex mSex, Character character)
    {
        // The key joins the sex, the type and "color". For example, female and haircut give
        // "femalehaircutcolor", and the value saved under it is parsed as an RGBA string.
        string saveKey = mSex.ToString() + currentAssetType + "color";
        if (PlayerPrefs.HasKey(saveKey))
        {
            string saveColor = PlayerPrefs.GetString(saveKey);
            return Help.StringTOColol(saveColor);
        }
        // When nothing is saved, the default table for that sex is used, and a key not in that
        // table gives white.
        return GetDefaultColorWithType(saveKey, mSex);
    }

    public static Color GetOtherTypeColor(AssetType currentAssetType, Sex mSex, Character character = null)
    {
        // The "_other" value is stored separately from the user's own colour, but when it is
        // missing the fallback is the user's default, not white.
        string saveKey = mSex.ToString() + currentAssetType + "color_other";
        if (PlayerPrefs.HasKey(saveKey))
        {
            string saveColor = PlayerPrefs.GetString(saveKey);
            return Help.StringTOColol(saveColor);
        }
        string key = mSex.ToString() + currentAssetType + "color";
        return GetDefaultColorWithType(key, mSex);
    }
    /// <summary>
    /// 主题颜色只有 发色 胡子 眉毛 眼球 嘴唇 眼镜 脸颊
    /// </summary>
    /// <param name="theKey"></param>
    /// <param name="mSex"></param>
    /// <returns></returns>
    public static Color GetDefaultColorWithType(string theKey, Sex mSex)
    {
        Color tempColor = Color.white;
        string colorStr = string.Empty;
        if (theKey == null || theKey.Equals(string.Empty))
        {
            return tempColor;
        }
        // The sex is matched by its enum name. Only the *color entries in the tables hold RGBA
        // text, so passing an asset key such as "femalehaircut" would make StringTOColol fail.
        if (mSex.ToString().Equals("female"))
        {
            // Each getDefault*Dict call builds a new table, so this lookup builds the table twice.
            if (getDefaultFemaleDict().ContainsKey(theKey))
            {
                colorStr = getDefaultFemaleDict()[theKey];
            }
            else
            {
                return tempColor;
            }
        }

        else
        {
            if (getDefaultMaleDict().ContainsKey(theKey))
            {
                colorStr = getDefaultMaleDict()[theKey];
            }
            else
            {
                return tempColor;
            }
        }
        tempColor = Help.StringTOColol(colorStr);
        return tempColor;
    }

    /// <summary>
    /// 获取当前平台对应的资源包url，运营定的下载地址都是逗号分割的ios和android
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentPlanfromAssetsBundleUrl(string downloadUrl_all)
    {

        string currentPlanfromUrl = string.Empty;
        // The download field lists one URL per platform, iOS first, then Android, and may end with
        // the bundle name. For example, "u1,u2,hair01" gives "u2" on this channel.
        string[] tempUrlArr = downloadUrl_all.Split(new char[] { ',' });
        // With fewer than two parts there is no per-platform URL and the result is empty, which
        // GetItemResSaveNameWith then turns into an empty save name.
        if (tempUrlArr.Length < 2)
        {
            DebugLog("没有返回两个平台的url");
            return currentPlanfromUrl;
        }
        if (GetChannelPlanfrom().Equals("ios"))
        {
            currentPlanfromUrl = tempUrlArr[0];
        }
        else
        {
            currentPlanfromUrl = tempUrlArr[1];
        }

        return currentPlanfromUrl;
    }
    public static void DebugLog(object strLog)
    {
        Debug.Log(strLog);
    }

    /// <summary>
    /// 查找父物体
    /// </summary>
    /// <param name="childObject"></param>
    /// <returns></returns>
    public static Transform GetRootObject(Transform childObject)
    {
        if (childObject.parent == null)
        {
            return childObject;
        }
        // Climbs one parent per call until a transform with no parent is reached, which is
        // returned.
        return GetRootObject(childObject.parent);
    }

    public static IEnumerator ClearSelfCharater2()
    {

        // The character is hidden before it is destroyed, so it disappears in the same frame.
        if (Character.user != null)
        {
            Character.user.gameObject.SetActive(false);

            MonoSingleton<CharacterSpawner>.instance.DestroyUser();
        }
        // The change flag is set only after a 0.1-second wait, so code reading it sees the flag
        // after the destroy has been requested.
        yield return new WaitForSeconds(0.1f);

        PlayerPrefs.SetInt(CHARATER_IS_CHANGE, 1);
    }


    //根据路径获取json string
    public static string GetOtherJsonWithPath(string jsonPath)
    {
        string _returnStr = string.Empty;
        if (System.IO.File.Exists(jsonPath))//存在读取
        {
            DebugLog("path 存在 --- ");
            FileStream _fs = new FileStream(jsonPath, FileMode.Open);
            StreamReader l_sr = new StreamReader(_fs);
            try
            {
                // Parsing and writing the JSON again gives LitJson's compact form of the file. A
                // missing file gives an empty string, and JSON that does not parse throws after
                // the streams close.
                JsonData _jsonData =
                    JsonMapper.ToObject(l_sr.ReadToEnd());

                DebugLog("添加==" + _jsonData.ToJson());
                _returnStr = _jsonData.ToJson();
            }
            finally
            {
                if (_fs != null)
                    _fs.Close();
                if (l_sr != null)
                    l_sr.Close();
            }
        }
        return _returnStr;
    }

    #region 下载遍历操作

    /// <summary>
    /// 获取Hash后的str
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string StringToHashCode(string str)
    {
        string hashStr = string.Empty;
        if (!string.IsNullOrEmpty(str))
        {
            // The value is the runtime's 32-bit string hash written as decimal digits, so it can
            // begin with '-'. Saved names depend on that runtime giving the same hash for the same
            // text.
            hashStr = str.GetHashCode().ToString();
        }
        return hashStr;
    }

    /// <summary>
    /// 获取保存的的名字
    /// </summary>
    /// <param name="url"></param>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public static string GetItemResSaveNameWith(string url, string itemName)
    {
        string returnName = string.Empty;
        if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(itemName))
        {
            string tempName = url + itemName;
            // The hash covers the URL and the name together, so the same bundle name served from
            // two URLs gets two separate save names, such as hair01_-12345. Either argument empty
            // gives an empty name.
            returnName = itemName + "_" + StringToHashCode(tempName);
        }

        return returnName;
    }
    /// <summary>
    /// /保存的资源
    /// </summary>
    /// <param name="bundleStr"></param>
    /// <returns></returns>
    public static string GetSaveBundleName(string assetBundleStr)
    {
        string tempABSaveName = string.Empty;
        string currentPlanfromUrl = Help.GetCurrentPlanfromAssetsBundleUrl(assetBundleStr);
        string currentAssetBundleName = Help.GetCurrentAssetBunldeName(assetBundleStr);
        // Built-in bundles keep their plain name; every other name gets the URL-based hashed name.
        if (DEFAULT_AB_NAMES.Contains(currentAssetBundleName))
        {
            tempABSaveName = currentAssetBundleName;
        }
        else
        {
            tempABSaveName = Help.GetItemResSaveNameWith(currentPlanfromUrl, currentAssetBundleName);
        }
        return tempABSaveName;
    }

    public static string GetFilmBundleName(string assetBundleStr)
    {
        Debug.LogFormat("GetFilmBundleName test1 {0}", assetBundleStr);
        // Unlike GetSaveBundleName, this starts from the raw input, so a value with no usable
        // platform URL is returned unchanged instead of as an empty string.
        string tempABSaveName = assetBundleStr;
        string currentPlanfromUrl = Help.GetCurrentPlanfromAssetsBundleUrl(assetBundleStr);
        string currentAssetBundleName = Help.GetCurrentAssetBunldeName(assetBundleStr);
        if (DEFAULT_AB_NAMES.Contains(currentAssetBundleName))
        {
            tempABSaveName = currentAssetBundleName;
        }
        else if (!string.IsNullOrEmpty(currentPlanfromUrl))
        {
            tempABSaveName = Help.GetItemResSaveNameWith(currentPlanfromUrl, currentAssetBundleName);
            return tempABSaveName;
        }
        return tempABSaveName;
    }

    /// <summary>
    /// 获得材质球
    /// </summary>
    /// <param name="gameObj"></param>
    /// <param name="shaderName"></param>
    /// <returns></returns>
    public static Material GetMaterialWithShaderName(GameObject gameObj, string shaderName)
    {
        Material targetMat = null;
        // GetComponentsInChildren skips inactive objects by default, so a renderer on a hidden
        // child is never matched.
        var renderers = gameObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (var renderer in renderers)
        {
            // The targetMat check keeps the first match, so later renderers with the same shader
            // are ignored. With no match the result is null.
            if (renderer.sharedMaterial != null && targetMat == null
                && renderer.sharedMaterial.shader.name.Equals(shaderName))
            {
                targetMat = renderer.sharedMaterial;
            }
        }
        return targetMat;
    }

    #endregion

    #region 检查配置是否有问题
    public static Dictionary<String, String> getDefaultFemaleDict()
    {
        // The keys are the sex name plus an AssetType name, with "color" appended for colour
        // entries. The plain entries name the default bundles and the colour entries hold RGBA
        // text for StringTOColol.
        FemaleInitDictionary = new Dictionary<string, string>();
        FemaleInitDictionary.Add("femaleeyeball", "eyes_a000");
        FemaleInitDictionary.Add("femaleeyebrow", "g_eyebrow_a007");
        FemaleInitDictionary.Add("femaleeyelash", "g_eyelash00");
        FemaleInitDictionary.Add("femaleeyemakeup", "none");
        FemaleInitDictionary.Add("femaleeyeshape", "g_eyep_a");
        FemaleInitDictionary.Add("femalehead", "g_head_a");
        FemaleInitDictionary.Add("femalehaircut", "g_hair_a000");
        FemaleInitDictionary.Add("femaleglass", "g_glasses_a000");
        FemaleInitDictionary.Add("femalemouth", "g_mouth_a001");
        FemaleInitDictionary.Add("femalesuit", "g_a000");
        FemaleInitDictionary.Add("femalehaircutcolor", "RGBA(0.392, 0.271, 0.188, 1.000)");
        FemaleInitDictionary.Add("femaleeyebrowcolor", "RGBA(0.392, 0.271, 0.188, 1.000)");
        FemaleInitDictionary.Add("femaleeyeballcolor", "RGBA(0.361, 0.608, 0.859, 1.000)");
        FemaleInitDictionary.Add("femalemouthcolor", "RGBA(0.867, 0.243, 0.478, 1.000)");
        FemaleInitDictionary.Add("femaleglasscolor", "RGBA(0.000, 0.000, 0.000, 1.000)");
        FemaleInitDictionary.Add("femaleheadcolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        FemaleInitDictionary.Add("femaleeyeshapecolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        FemaleInitDictionary.Add("femaleeyemakeupcolor", "RGBA(0.000, 0.000, 0.000, 0.000)");
        FemaleInitDictionary.Add("femaleeyelashcolor", "RGBA(0.000, 0.000, 0.000, 1.000)");
        FemaleInitDictionary.Add("femaleskincolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        return FemaleInitDictionary;
    }

    public static Dictionary<String, String> getDefaultMaleDict()
    {
        // The male table has a beard but no eyelash or eye makeup, so female-only keys are not
        // found in it.
        MaleiniDictionary = new Dictionary<string, string>();
        MaleiniDictionary.Add("malebeard", "b_beard_a000");
        MaleiniDictionary.Add("maleeyeball", "eyes_a000");
        MaleiniDictionary.Add("maleeyebrow", "b_eyebrow_a011");
        MaleiniDictionary.Add("maleeyeshape", "b_eyep_a");
        MaleiniDictionary.Add("malehead", "b_head_a");
        MaleiniDictionary.Add("malehaircut", "b_hair_a024");
        MaleiniDictionary.Add("maleglass", "b_glasses_a000");
        MaleiniDictionary.Add("malemouth", "b_mouth_a001");
        MaleiniDictionary.Add("malesuit", "b_a020");
        MaleiniDictionary.Add("malehaircutcolor", "RGBA(0.392, 0.271, 0.188, 1.000)");
        MaleiniDictionary.Add("malebeardcolor", "RGBA(0.392, 0.271, 0.188, 1.000)");
        MaleiniDictionary.Add("maleeyebrowcolor", "RGBA(0.392, 0.271, 0.188, 1.000)");
        MaleiniDictionary.Add("maleeyeballcolor", "RGBA(0.361, 0.608, 0.859, 1.000)");
        MaleiniDictionary.Add("malemouthcolor", "RGBA(0.929, 0.596, 0.600, 1.000)");
        MaleiniDictionary.Add("maleglasscolor", "RGBA(0.000, 0.000, 0.000, 1.000)");
        MaleiniDictionary.Add("maleheadcolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        MaleiniDictionary.Add("maleeyeshapecolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        MaleiniDictionary.Add("maleskincolor", "RGBA(0.988, 0.820, 0.827, 1.000)");
        return MaleiniDictionary;
    }

    /// <summary>
    /// 对比当前json的字段是否合法
    /// 如果是非法字段使用默认字段
    /// </summary>
    public static void UpdateSelfJson()
    {
        bool isFirstUpdateSex = true;
        // The checked dictionary is empty when Character.json is missing, and then neither the sex
        // nor PlayerPrefs changes.
        Dictionary<String, String> newDictionary = JsonSelfCheck();
        foreach (var item in newDictionary)
        {
            string keyStr = item.Key;

            if (isFirstUpdateSex)
            {
                // "female" is tested because every female key also contains "male". For example,
                // "femalehead" becomes female, while "malehead" does not contain "female" and
                // becomes male. Only the first entry enumerated decides the sex.
                if (keyStr.Contains("female"))
                {
                    Jalnetro.Resources.CharacterProfile.instance.sex = Jalnetro.Resources.Sex.female;
                    Jalnetro.Resources.CharacterProfile.UpdateSex(Sex.female);
                }
                else
                {
                    Jalnetro.Resources.CharacterProfile.instance.sex = Jalnetro.Resources.Sex.male;
                    Jalnetro.Resources.CharacterProfile.UpdateSex(Sex.male);
                }
                isFirstUpdateSex = false;
            }

            // Every checked entry, replaced defaults included, is written to PlayerPrefs under its
            // JSON key, where the skin-colour and feature lookups read it.
            PlayerPrefs.SetString(item.Key, item.Value);
        }
    }
    /// <summary>
    /// 针对某个json的值进行检查是否有问题
    /// 闪屏Demo的因为json使用的sdk内所以不需要调用
    /// </summary>
    /// <param name="jsonPath"></param>
    public static Dictionary<string, string> JsonCheck(string jsonPath)
    {
        DebugLog("检查999999json===" + jsonPath);

        if (string.IsNullOrEmpty(jsonPath))
        {
            Debug.LogError("我去 jsonpath为空");
            // An empty path gives the whole female default table instead of a checked
            // configuration.
            return getDefaultFemaleDict();
        }

        Dictionary<string, string> jsonDic = JsonToDictionaryWithPath(jsonPath);

        Dictionary<string, string> newJsonDictionary = new Dictionary<string, string>();
        if (jsonDic != null)
        {
            foreach (var item in jsonDic)
            {

                Debug.Log("jsonDic==" + jsonDic.Count);
                string keyStr = item.Key;
                string valueStr = item.Value;

                // Colour entries are kept without any file check.
                if (keyStr.Contains("color"))
                {
                    newJsonDictionary.Add(keyStr, item.Value);
                    continue;
                }
                // A plain bundle name is kept only if its file is in the bundle folder. For
                // example, "femalehaircut": "h1" stays only if <bundle folder>/h1 exists and is
                // otherwise reset to g_hair_a000.
                if (!valueStr.StartsWith("http"))
                {
                    string assetBundleName = Help.GetCurrentAssetBunldeName(valueStr);
                    string path = Help.GetBodyABSaveFolder(assetBundleName) + assetBundleName;
                    // File.Exists is false for directories, so a suit stored as an unpacked folder
                    // with no file of the same name is reset to the default suit.
                    if (!File.Exists(path))
                    {
                        DebugLog("json key资源有问题 更新");
                        setDefaultValueWithKey(newJsonDictionary, keyStr);
                    }
                    else
                    {
                        newJsonDictionary.Add(keyStr, item.Value);
                    }
                }
                else
                {
                    //包含分隔符，那么是运营最新南推的包
                    string[] strArry = valueStr.Split(new char[] { ',' });

                    if (strArry.Length > 2)
                    {
                        newJsonDictionary.Add(keyStr, item.Value);
                    }
                    else
                    {
                        setDefaultValueWithKey(newJsonDictionary, keyStr);
                    }
                }
            }
            DebugLog("newJsonDictionary==" + newJsonDictionary.Count);
            return newJsonDictionary;
        }
        else
        {
            Debug.LogError("我去 jsonpath为空");
            return getDefaultFemaleDict();
        }
    }

    private static void setDefaultValueWithKey(Dictionary<string, string> newJsonDictionary, string key)
    {
        // "female" is tested first for the same substring reason as in UpdateSelfJson. A key that
        // is not in the chosen default table makes the indexer throw KeyNotFoundException.
        if (key.Contains("female"))
        {
            newJsonDictionary.Add(key, getDefaultFemaleDict()[key]);
        }
        else
        {
            newJsonDictionary.Add(key, getDefaultMaleDict()[key]);
        }
    }
    /// <summary>
    /// 检查自己的json
    /// </summary>
    public static Dictionary<string, string> JsonSelfCheck()
    {
        // Checks the user's own Character.json, the same file that DictionaryToJson writes.
        string jsonPath = Help.GetCurrentUserInfoFolder() + CharacterJsonName;

        return JsonCheck(jsonPath);

    }

    #endregion
    public static void DelAssetBundleWithSaveName(string saveBundleName)
    {
        string tempSavePath = Help.GetBodyABSaveFolder(saveBundleName) + saveBundleName;
        // Only a file is deleted; a suit folder with the same name fails File.Exists and stays.
        if (System.IO.File.Exists(tempSavePath))
        {
            System.IO.File.Delete(tempSavePath);
        }
    }

    #region 减少文件大小操作
    public static string getTempDir()
    {
        // Creates the temp folder under the bundle folder on first use and returns it with a
        // trailing '/'.
        string tempDir = Help.GetBodyABSaveFolder() + "temp/";
        if (!Directory.Exists(Help.GetBodyABSaveFolder() + "temp/"))//不存在，创建
        {
            Directory.CreateDirectory(Help.GetBodyABSaveFolder() + "temp/");
        }
        return tempDir;
    }
    public static void CopyFileToPath(string oldPath, string newPath)
    {
        // The copy overwrites any existing target and is followed by deleting the source, so the
        // file ends up moved and the old path is gone.
        File.Copy(oldPath, newPath, true);
        //删除前一个
        File.Delete(oldPath);
    }

    /// <summary>
    /// 解压后的坏的文件。。还得删除
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static void DelBadFile(string name)
    {
        string tempDir = Help.GetBodyABSaveFolder() + "temp/";
        tempDir = tempDir + name;
        if (File.Exists(tempDir))
        {
            File.Delete(tempDir);
        }
    }

    public static void DelAllTempFile()
    {
        string tempDir = Help.GetBodyABSaveFolder() + "temp/";
        if (Directory.Exists(tempDir))
        {
            // Deletes the temp folder with everything in it; getTempDir creates it again when next
            // called.
            Directory.Delete(tempDir, true);
        }
    }
    #endregion

    #region 预留供给三方剪映
    /// <summary>
    /// 配置AR商城域名
    /// </summary>
    public static void GetRootUrl()
    {
        JalneTroInterface.BaseURL = HomeNative._getRootUrl();

        // A '/' is appended only when it is missing, so relative paths can be appended directly.
        // For example, "host/api" becomes "host/api/".
        if (!JalneTroInterface.BaseURL.EndsWith("/"))
        {
            JalneTroInterface.BaseURL += "/";
        }
        DebugLog("BaseURL==" + JalneTroInterface.BaseURL);
    }
    /// <summary>
    /// 获取当前人物json
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentCharacterJsonStr()
    {
        string jsonStr = string.Empty;

        Dictionary<String, String> Dic_JSONValue = new Dictionary<string, string>();
        Dictionary<String, String> Dic_Value = new Dictionary<string, string>();
        // Reads the user's Character.json; a missing file gives an empty dictionary and so the
        // JSON text "{}".
        JsonToDictionary(Dic_Value);
        foreach (var item in Dic_Value)
        {

            string key = item.Key.ToString();
            string keyValue = item.Value.ToString();

            //有些需要从http上下载的
            keyValue = Help.GetCurrentAssetBunldeName(keyValue);
            Dic_JSONValue.Add(key, keyValue);
        }
        jsonStr = JsonMapper.ToJson(Dic_JSONValue);
        Help.DebugLog("jsonStr == " + jsonStr);
        return jsonStr;
    }


    /// <summary>
    /// 合并字典。originDic中存在和destDic中存在的key并且destDic的value不为null的覆盖掉
    /// </summary>
    /// <param name="originDic"></param>
    /// <param name="destDic"></param>
    /// <returns></returns>
    public static Dictionary<string, string> CombineDictionary(Dictionary<string, string> originDic, Dictionary<string, string> destDic)
    {
        // An empty destDic returns originDic itself, not a copy, so later changes to the result
        // also change originDic.
        if (destDic == null || destDic.Count == 0)
        {
            return originDic;
        }
        Dictionary<string, string> combineDic = new Dictionary<string, string>();
        foreach (var item in originDic)
        {
            combineDic.Add(item.Key, item.Value);
            // Only colour and suit keys are taken from destDic, and only when its value is not
            // empty. For example, origin {femalesuit: a, femalehaircut: h1} with dest {femalesuit:
            // b, femalehaircut: h9} gives {femalesuit: b, femalehaircut: h1}. Keys present only in
            // destDic are not added.
            if (item.Key.Contains("color") || item.Key.Contains("suit"))
            {
                if (destDic.ContainsKey(item.Key) && !string.IsNullOrEmpty(destDic[item.Key]))
                {
                    combineDic[item.Key] = destDic[item.Key];
                }
            }
        }
        return combineDic;
    }

    /// <summary>
    /// Unlike the two-argument form, this changes originDic in place and returns it, replacing only
    /// the listed keys present in both dictionaries.
    /// </summary>
    public static Dictionary<string, string> CombineDictionary(Dictionary<string, string> originDic, Dictionary<string, string> destDic, string[] keys)
    {
        if (keys == null || keys.Length <= 0)
        {
            return originDic;
        }

        for (int i = 0; i < keys.Length; i++)
        {
            if (originDic.ContainsKey(keys[i]) && destDic.ContainsKey(keys[i]) && !string.IsNullOrEmpty(destDic[keys[i]]))
            {
                originDic[keys[i]] = destDic[keys[i]];
            }
        }

        return originDic;
    }

    public static int ShowResVersionNotMatch(string last_sup_version)
    {
        string versionName = HomeNative._getAppCurrentVersion();
        Debug.LogError("app_version===" + versionName);
        // Versions such as "1.10" and "1.9" are compared by their numbers; text that is not a
        // version is compared as text. Only a result of 1 triggers the native call.
        Version supVersion, appVersion;
        // For example, "1.10" against "1.9" parses as two versions and gives 1, so the native call
        // runs; "2.0" against "2.0" gives 0. If either string is not a version, both are compared
        // as culture-aware text.
        int retint = Version.TryParse(last_sup_version, out supVersion) && Version.TryParse(versionName, out appVersion)
            ? supVersion.CompareTo(appVersion) : string.Compare(last_sup_version, versionName);
        //retint=1代表小于需要更新
        if (retint == 1)
        {
            HomeNative._unityFeatureInvariant();
        }
        return retint;
    }
    #endregion

    /// <summary>
    /// 是否存在刘海屏 x
    /// </summary>
    /// <returns></returns>
    public static bool IsIPhoneX()
    {
        bool isIphoneX = false;
        // The check runs only in the iOS player and the macOS editor; other platforms always
        // return false.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            // The sizes must match exactly and in portrait order. A landscape screen swaps width
            // and height and does not match.
            if (Screen.width == SCREEN_WIDTH && Screen.height == SCREEN_HEIGHT)
            {
                isIphoneX = true;
            }
        }
        return isIphoneX;
    }
    /// <summary>
    /// 是否存在刘海屏xr
    /// </summary>
    /// <returns></returns>
    public static bool IsIPhoneXR()
    {
        bool isIphoneXR = false;


        Debug.Log("Screen.width = " + Screen.width + "Screen.height == " + Screen.height);
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            // && binds tighter than ||, so this accepts 827 or 828 by 1792, or 750 by 1624.
            if ((Screen.width == XR_SCREEN_WIDTH || Screen.width == XR_SCREEN_WIDTH1) && Screen.height == XR_SCREEN_HEIGHT ||
               Screen.width == XR_SCREEN_WIDTH2 && Screen.height == XR_SCREEN_HEIGHT2)
            {
                isIphoneXR = true;
            }
        }
        return isIphoneXR;
    }

    public static string GetDefalutHomeJsonStr()
    {

        //新规则：路径+文件名拼接而成。
        string wallUrl = UnityEngine.Application.streamingAssetsPath + "/" + "wall_wall_002.jpg";
        string floorUrl = UnityEngine.Application.streamingAssetsPath + "/" + "floor_floor_001.jpg";
        // Empty strings stand for unset fields, and sticker_config is written as an empty JSON
        // array. The wall and floor entries hold both the file name and its full StreamingAssets
        // path.
        var jsonDic = new Dictionary<string, object>();
        jsonDic.Add("gender", string.Empty);
        jsonDic.Add("create_date", string.Empty);
        jsonDic.Add("home_wall", "wall_wall_002.jpg");//wallName
        jsonDic.Add("home_wall_url", wallUrl);
        jsonDic.Add("home_floor", "floor_floor_001.jpg");//floorName
        jsonDic.Add("home_floor_url", floorUrl);//floorurl
        jsonDic.Add("charater_config", string.Empty);
        jsonDic.Add("sticker_config", new ArrayList());
        // Serialized with Newtonsoft.Json, unlike the LitJson used for the character files.
        string jsonStr = JsonConvert.SerializeObject(jsonDic);
        Debug.Log("strstrstrstrstr=" + jsonStr);
        return jsonStr;

    }
    public static void NativeLogError(string logStr)
    {
        // Forwards the text to the native host's error log, separately from Unity's Debug log.
        HomeNative._unityLogError(logStr);
    }
}
