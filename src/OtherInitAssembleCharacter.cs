/*
 * Builds another person's character from a dictionary of part keys to bundle names or URLs.
 * StartAssembleOtherCharater stores every entry in PlayerPrefs under its key plus "_other". Then,
 * for each AssetType name without "color", it looks up MysSex plus that name and starts one
 * Help.StartAssembleCharacter coroutine per match. mAssembleCount counts the started parts and
 * HanderAssembleCharacterItemBack lowers it on each report. The end callback runs once the count
 * reaches zero, or right away when no part started.
 */
using Jalnetro.Characters;
using System;
using System.Collections.Generic;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

public class OtherInitAssembleCharacter : MonoBehaviour
{
    public Character _Character = null;
    public Sex MysSex = Sex.female;
    public AssembleDoubleCharacter assembleDoubleCharacter;

    /// <summary>
    /// Parts started but not yet reported back. It is a field and is not reset between calls.
    /// </summary>
    private int mAssembleCount = 0;

    public Action mAssembleCreaterEnd;

    // Use this for initialization
    private void Start()
    {
        // The AssembleDoubleCharacter is looked up on this object's grandparent in the hierarchy.
        GameObject doubleCharacterGo = transform.parent.parent.gameObject;
        if (doubleCharacterGo)
        {
            assembleDoubleCharacter = doubleCharacterGo.GetComponent<AssembleDoubleCharacter>();
        }
    }

    public void StartAssembleOtherCharater(Dictionary<string, string> characterDictionary, Action handerAssembleOtherAction)
    {
        if (handerAssembleOtherAction != null)
        {
            // A null callback leaves any earlier one in place.
            mAssembleCreaterEnd = handerAssembleOtherAction;
        }

        Help.DebugLog("组装1==");
        // Looked up again so that the field is set even when this runs before Start.
        GameObject doubleCharacterGo = transform.parent.parent.gameObject;
        Help.DebugLog("组装2==");
        if (doubleCharacterGo)
        {
            assembleDoubleCharacter = doubleCharacterGo.GetComponent<AssembleDoubleCharacter>();
        }

        Help.DebugLog("组装3==");
        if (characterDictionary.Count > 0)
        {
            foreach (var item in characterDictionary)
            {
                Help.DebugLog("保存key==" + item.Key + "     保存value==" + item.Value);
                PlayerPrefs.SetString(item.Key + "_other", item.Value);
            }
        }
        Help.DebugLog("组装4==");
        foreach (var v in Enum.GetNames(typeof(AssetType)))
        {
            string characterKey = MysSex + v;
            Help.DebugLog("组装5==" + characterKey);
            if (!v.Contains("color"))
            {


                if (characterDictionary.ContainsKey(characterKey))
                {
                    string assetBundleName = characterDictionary[characterKey];
                    // A URL value is reduced to a bundle name by Help.GetCurrentAssetBunldeName,
                    // while the save name is derived from the original value.
                    if (assetBundleName.StartsWith("http"))
                    {
                        assetBundleName = Help.GetCurrentAssetBunldeName(assetBundleName);
                    }
                    AssetType assetT = (AssetType)Enum.Parse(typeof(AssetType), v);
                    BodyTypeData mAssembleTypeData = new BodyTypeData();
                    mAssembleTypeData._assetType = assetT;
                    mAssembleTypeData._character = this._Character;
                    mAssembleTypeData._assetBundleName = assetBundleName;
                    mAssembleTypeData._assetBundleSaveName = Help.GetSaveBundleName(characterDictionary[characterKey]);
                    mAssembleTypeData._sex = MysSex.ToString();
                    // The color comes from Help.GetOtherTypeColor for this part, sex and
                    // character. The dictionary's color entries are only written to PlayerPrefs.
                    mAssembleTypeData._color = Help.GetOtherTypeColor(assetT, MysSex, this._Character);
                    mAssembleTypeData.MyHanderAssembleCharacterItemBack = HanderAssembleCharacterItemBack;
                    mAssembleTypeData.bOtherBody = true;
                    mAssembleCount += 1;
                    Debug.Log("组装他人服装==" + assetT);
                    StartCoroutine(Help.StartAssembleCharacter(mAssembleTypeData));
                }
            }
        }
        // If no part matches, no coroutine reports back, so the end callback runs here.
        if (mAssembleCount <= 0 && mAssembleCreaterEnd != null)
        {
            mAssembleCreaterEnd();
        }
    }

    /// <summary>
    /// 用来回调 他人组建是否完成
    /// </summary>
    /// <param name="handerBodyTypeData"></param>
    private void HanderAssembleCharacterItemBack(BodyTypeData handerBodyTypeData)
    {
        // Runs through MyHanderAssembleCharacterItemBack as each part finishes; the end callback
        // fires when the count drops to zero or below.
        mAssembleCount -= 1;
        Debug.Log("handerBodyTypeDataOtherName==" + handerBodyTypeData._character.name);
        Help.DebugLog("HanderOtherAssembleCharacterItemBack == ");
        if (mAssembleCount <= 0)
        {
            if (mAssembleCreaterEnd != null)
            {
                Help.DebugLog("other组长OK 准备返回");
                mAssembleCreaterEnd();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
