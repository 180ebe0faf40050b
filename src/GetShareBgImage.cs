using UnityEngine;
using UnityEngine.UI;
using Jalnetro.UI;

public class GetShareBgImage : MonoBehaviour {


    public Image bgImage;
    public Sprite shareBg_Domestic;
    public Sprite shareBg_Foreign;

	// Use this for initialization
	void Start () {

        // The host app reports "0" for domestic; any other value, including empty, picks the
        // foreign background.
        if (HomeNative._unityGetAppIsForeign().Equals("0"))
        {
            bgImage.sprite = shareBg_Domestic;
        }
        else
        {
            bgImage.sprite = shareBg_Foreign;
        }
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
