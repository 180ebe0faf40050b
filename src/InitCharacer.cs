/*
 * Prepares the local character data. Start copies the default bundles when neither "femalesuit"
 * nor "malesuit" is saved. SendJson loads another character's description from a path, sets the
 * profile sex from it, copies the defaults, refreshes the self JSON and starts downloading that
 * character's bundles. When the description is empty, it reports "false" to the native side and
 * only copies the defaults.
 */
using UnityEngine;
using Jalnetro.Resources;
using Jalnetro.Characters;
using System;
using System.IO;
using System.Collections.Generic;
using Jalnetro.UI.Setup;

public class InitCharacer : MonoBehaviour {

	private float DownLoadProgess;
	private float DownLoadCout;

	private float DownLoadAbCount;
	void Start () {
        if (!PlayerPrefs.HasKey("femalesuit") && !PlayerPrefs.HasKey("malesuit"))
        {
            CopyDefaultAssetBundle();
        }

		DownLoadProgess = 0;
		DownLoadCout = 0;
		DownLoadAbCount = 0;
	}

	void DeletErrorJson()
	{
		// Deletes the character JSON in the current user's folder, if it exists.
		string localJsonPathJALNETRO = Help.GetCurrentUserInfoFolder () + Help.CharacterJsonName;
		
		if (File.Exists(localJsonPathJALNETRO))
		{
			File.Delete(localJsonPathJALNETRO);
		}
	}

	public void SendJson(string jsonPath)
	{

        string otherJsonStr = Help.GetOtherJsonWithPath(jsonPath);
		if (otherJsonStr.Equals (string.Empty)) {
			HomeNative._unityDownloadDataStatus("false");
			Help.DebugLog("json文件不存在");
            CopyDefaultAssetBundle();
			return;
		}else {
			Help.DebugLog("json文件存在=="+otherJsonStr);
			// The sex is the text before the first ':'; "female" is tested with Contains, which a
			// "male" prefix never matches, so any other value counts as male.
			string[] jsonParts = otherJsonStr.Split(new char[] { ':' });
			string sex = jsonParts[0];
			if (sex.Contains ("female")) {
				PlayerPrefs.SetInt("RESET_CHAR", 0);
				CharacterProfile.instance.sex = Sex.female ;
				CharacterProfile.UpdateSex (CharacterProfile.instance.sex);
			    CopyDefaultAssetBundle();
			}else {
				PlayerPrefs.SetInt("RESET_CHAR", 0);
				CharacterProfile.instance.sex = Sex.male ;
				CharacterProfile.UpdateSex (CharacterProfile.instance.sex);
			    CopyDefaultAssetBundle();
			}
			Help.DebugLog ("json文件路径=="+Help.GetCurrentUserInfoFolder () + Help.CharacterJsonName);
			Help.UpdateSelfJson ();
			DownLoadOtherCharaterBundles.instance.DownLoadOtherWithJson (jsonPath, HanderOtherAssetBundleDownLoad);
		}
	}
	
	void HanderOtherAssetBundleDownLoad(Dictionary<string ,string > otherDictionary)
	{
         Help.DebugLog("AAAAAAAACCCCCCCC====");
	}

	void CopyOtherDefaultAssetBundle( Dictionary<string ,string >  othDictionary)
	{
	}

	/// <summary>
	/// The default parts ship in StreamingAssets, a zip per suit and a file per other bundle; each
	/// missing one is put into the bundle folder.
	/// </summary>
	void CopyDefaultAssetBundle()
	{
		foreach (string name in Help.DEFAULT_AB_NAMES)
		{
			Help.CopyZipFileToDocment(name);
			Help.CopyAssetbundleToDocment(name);
		}
	}

	void CopyZipFileToDocment(string zipName)
	{
	}

	void CopyAssetbundleToDocment(string ab_name)
	{
	}
}
