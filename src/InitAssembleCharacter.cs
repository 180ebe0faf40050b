/*
 * Loads a character's saved outfit part by part. StartAssembleSelfCharacter reads part names from
 * PlayerPrefs keys of sex + type name, wraps each in a BodyTypeData, starts
 * Help.StartAssembleCharacter for it and counts the parts started. HanderAssembleCharacterItemBack
 * counts them down and runs the stored end callback at zero. SaveCharacterJson reads the same
 * keys, plus their colour keys, back into a dictionary.
 */
using UnityEngine;
using Jalnetro.Characters;
using Jalnetro.Resources;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// One part's load request; MyHanderAssembleCharacterItemBack is the callback handed to the loader
/// for reporting that part done.
/// </summary>
public class BodyTypeData
{
    internal AssetType _assetType;
    internal Jalnetro.Characters.Character _character;
    internal string _assetBundleName;
    internal string _assetBundleSaveName;
    internal string _sex;
    internal List <Dictionary<string , AssetBundle>> _assetBundleslist;
    public Color _color;
   public  Action<BodyTypeData> MyHanderAssembleCharacterItemBack;

    /// <summary>
    /// Use to check if other body
    /// </summary>
    public bool bOtherBody;

}


public class InitAssembleCharacter : MonoBehaviour {

	public Jalnetro.Characters.Character _Character;

	public Sex MysSex;

	public AssembleDoubleCharacter assembleDoubleCharacter;

    /// <summary>
    /// Parts started but not yet reported back.
    /// </summary>
    int mAssembleCount;

    public Action mAssembleCreaterEnd;

    void Start () {
		

	}

    public void StartAssembleSelfCharacter(Action handerAssembleSelfAction)
    {
            Debug.LogWarning("Test11 -------------");
        // A null callback keeps the one from an earlier call.
        if(handerAssembleSelfAction != null)
        {
            mAssembleCreaterEnd = handerAssembleSelfAction;
        }

		// The double-character component is looked up on the grandparent; the null checks leave it
		// unchanged when the hierarchy is shallower.
		if (gameObject.transform.parent != null && gameObject.transform.parent.parent != null) {
		    GameObject DoubleCharaterGo = gameObject.transform.parent.parent.gameObject;
		    if (DoubleCharaterGo != null) {
				assembleDoubleCharacter = DoubleCharaterGo.GetComponent<AssembleDoubleCharacter>();
			}
		}
		
		Dictionary<string ,string > SelfDic = Help.JsonSelfCheck ();
		
		// A pending sex switch, flagged as "1", is consumed once and replaces the saved dictionary
		// with the defaults for this character's sex; the enum's zero value takes the female
		// defaults.
		if (PlayerPrefs.HasKey (Help.IS_FORM_SEX) && PlayerPrefs.GetString (Help.IS_FORM_SEX).Equals ("1")) {
			PlayerPrefs.SetString (Help.IS_FORM_SEX,"0");
			if (MysSex == default(Sex)) {
				SelfDic = Help.getDefaultFemaleDict();
			}else{
				SelfDic = Help.getDefaultMaleDict();
			}	
		}
		
		if (SelfDic.Count > 0) {
			Sex dicSex = Sex.male;
			// A "femalehead" key marks a female dictionary; only a dictionary matching this
			// character's sex is written into PlayerPrefs, so another sex's dictionary is not
			// applied.
			if (SelfDic.ContainsKey ("femalehead")) {
				dicSex = Sex.female;
			}
			
			if (MysSex.Equals (dicSex)) {
				foreach (KeyValuePair <string, string> itemKP in SelfDic) {
					Help.DebugLog ("保存key=="+itemKP.Key+ "     保存value=="+itemKP.Value);
					PlayerPrefs.SetString (itemKP.Key,itemKP.Value);
				}
			}
		}
		
		foreach (string itemEnum in Enum.GetNames(typeof(AssetType)))
		{	
			string PlayKey = MysSex + itemEnum;
			// Skin colour is skipped here, though SaveCharacterJson still saves its keys.
			if (itemEnum.Equals (AssetType.skincolor.ToString ())) {
				continue;
			}
			
			if (PlayerPrefs.HasKey (PlayKey)) {
				string currentBundleName = PlayerPrefs.GetString (PlayKey);
				
				AssetType assetType = (AssetType)Enum.Parse(typeof(AssetType), itemEnum);

				BodyTypeData currentBodyTypeData = new BodyTypeData();
				currentBodyTypeData._assetType = assetType;
				currentBodyTypeData._character = _Character;
				currentBodyTypeData._assetBundleName = currentBundleName;
                currentBodyTypeData._assetBundleSaveName = Help.GetSaveBundleName(currentBundleName);
				currentBodyTypeData._sex = MysSex.ToString();
                currentBodyTypeData.bOtherBody = false;
				currentBodyTypeData.MyHanderAssembleCharacterItemBack = HanderAssembleCharacterItemBack;
				
				currentBodyTypeData._color = Help.GetTypeColor (assetType, MysSex, _Character);
                // Counted before the coroutine starts, so each callback's decrement has a matching
                // increment.
                mAssembleCount++;
                StartCoroutine (Help.StartAssembleCharacter (currentBodyTypeData));
			

				
				Help.SaveInitAssets( currentBundleName , MysSex.ToString() , assetType);
			}
		}
		// With no saved type no coroutine reports back, so the callback runs here.
		if (mAssembleCount <= 0 && mAssembleCreaterEnd != null)
		{
			mAssembleCreaterEnd();
		}
    }
    void HanderAssembleCharacterItemBack(BodyTypeData handerBodyTypeData)
    {
        mAssembleCount --;
        Help.DebugLog("handerBodyTypeData SelfName" + handerBodyTypeData._character.name);
        // Fires when the count reaches zero.
        if (mAssembleCount <= 0 && mAssembleCreaterEnd != null)
        {
            mAssembleCreaterEnd();
        }
    }

    /// <summary>
    /// Collects each saved part name under sex + type and its colour under sex + type + "color";
    /// unlike loading, skin colour is included.
    /// </summary>
    public Dictionary<string ,string> SaveCharacterJson()
	{
		
		Dictionary<string, string> tempCharacterDictionary = new Dictionary<string, string>();
		
		Help.DebugLog("characterDictionary=="+tempCharacterDictionary.Count);
		foreach (string itemEnum in Enum.GetNames(typeof(AssetType)))
		{
			string PlayKey = MysSex+itemEnum;
			Help.DebugLog("jsonkey=="+PlayKey);
			if (PlayerPrefs .HasKey(PlayKey))
			{
				string assetbundlename = PlayerPrefs.GetString(PlayKey);
				tempCharacterDictionary.Add(PlayKey,assetbundlename);
			}
			
			string colorkey = PlayKey + "color";
			if (PlayerPrefs.HasKey (colorkey))
			{
				string colorvaluestr = PlayerPrefs.GetString(colorkey);
				tempCharacterDictionary.Add(colorkey,colorvaluestr);
				Help.DebugLog("添加json Color字典数据");
			}
		}
		Help.DictionaryToJson (tempCharacterDictionary);
		return tempCharacterDictionary;
	}
	
	void Update () {
	
	}
}
