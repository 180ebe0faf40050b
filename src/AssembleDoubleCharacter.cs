/*
 * Shows two characters side by side. It first downloads the other user's bundles from a JSON
 * description. It then builds the local user's character under L_Character and waits for its
 * assembly callback. Only after that does it build the other character under R_Character from the
 * downloaded dictionary, and finally it invokes the stored completion action. Each prefab is
 * chosen by whether its dictionary has a "femalehead" key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssembleDoubleCharacter : MonoBehaviour
{
    public GameObject selfPrefab_boy;
    public GameObject selfPrefab_girl;

    public GameObject otherPrefab_boy;
    public GameObject otherPrefab_girl;

    public Transform L_Character;
    public Transform R_Character;

    GameObject selfObj;
    GameObject otherObj;

    private Dictionary<string, string> otherCharacrDictionary;

    private Dictionary<string, string> selfJsonDictionary;

    public List<Dictionary<string, AssetBundle>> assetBundleslist;

    private float DownLoadProgess;
    private float DownLoadCout;
    private float DownLoadAbCount;

    public GameObject testPrefabGameObject;


    public Action mAssembleDoubleCreaterEnd;
    void Start()
    {
        assetBundleslist = new List<Dictionary<string, AssetBundle>>();
    }

    /// <summary>
    /// The callback is stored before the guard, so a repeated call replaces the completion action
    /// even when it returns early because otherObj already exists.
    /// </summary>
    public void initOtherCharacter(string json, Action handerAssembleDoubleAction)
    {
        mAssembleDoubleCreaterEnd = handerAssembleDoubleAction;
        if (otherObj) {
            Help.DebugLog("滚回去！");
            return;
        }

        DownLoadOtherCharaterBundles.instance.DownLoadOtherWithJson(json, HanderOtherAssetBundleDownLoad);
    }

    private void HanderOtherAssetBundleDownLoad(Dictionary<string, string> otherDictionary)
    {
        Help.DebugLog("AAAAAAAA====");
        CreateOtherUser(otherDictionary);
    }


    /// <summary>
    /// otherCharacrDictionary must be set before self assembly starts, because
    /// HanderAssembleSelfAction reads it afterwards; the self dictionary is fetched once and then
    /// reused.
    /// </summary>
    private void CreateOtherUser(Dictionary<string, string> otherDictionary) {
        otherCharacrDictionary = otherDictionary;

        if (selfJsonDictionary == null)
        {
            selfJsonDictionary = Help.JsonSelfCheck();
        }

        InitSelfCharacter(selfJsonDictionary);
    }

    /// <summary>
    /// A dictionary containing "femalehead" selects the girl prefab, and any other dictionary
    /// selects the boy prefab. Passing false to SetParent keeps the prefab's local transform
    /// relative to the slot.
    /// </summary>
    void InitSelfCharacter(Dictionary<string, string> selfDictionary)
    {
        if (selfDictionary.ContainsKey("femalehead"))
        {
            selfObj = Instantiate(selfPrefab_girl);
        }
        else
        {
            selfObj = Instantiate(selfPrefab_boy);
        }
        
        selfObj.transform.SetParent(L_Character,false);
        InitAssembleCharacter selfInitAssembleCharacter = selfObj.GetComponent<InitAssembleCharacter>();
        selfInitAssembleCharacter.StartAssembleSelfCharacter(HanderAssembleSelfAction);
    }


    /// <summary>
    /// Runs as the self-assembly callback, so the other character is created only after the local
    /// one is finished.
    /// </summary>
    void HanderAssembleSelfAction()
    {
        Help.DebugLog("自己组装完毕");
        if (otherCharacrDictionary.ContainsKey("femalehead"))
        {
            otherObj = Instantiate(otherPrefab_girl);
        }
        else
        {
            otherObj = Instantiate(otherPrefab_boy);
        }

        otherObj.transform.SetParent(R_Character, false);

        OtherInitAssembleCharacter otherInitAssembleCharacter = otherObj.GetComponent<OtherInitAssembleCharacter>();

        Help.DebugLog("准备组装他人");
        otherInitAssembleCharacter.StartAssembleOtherCharater(otherCharacrDictionary, HanderAssembleOtherAction);
    }

    void HanderAssembleOtherAction()
    {
        Help.DebugLog("他人组装完毕");

        // Skipped when the caller passed a null action.
        if (mAssembleDoubleCreaterEnd != null) {
            mAssembleDoubleCreaterEnd();
        }
    }




    private const int FRAME_RATE = 15;
    private const int TEXTURE_WIDTH = 450;
    private const int TEXTURE_HEIGHT = 450;

    private string currGifName;
    private string currSaveGifFolder;
    private AssetBundle currgifBundle;

    /// <summary>
    /// Pressing K writes 1 to the CHARATER_IS_CHANGE PlayerPrefs key.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            PlayerPrefs.SetInt(Help.CHARATER_IS_CHANGE, 1);
        }
    }
}
