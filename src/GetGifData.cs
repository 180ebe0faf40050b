using UnityEngine;
using Jalnetro.NetWork;
using Jalnetro.Resources;
using LitJson;
using UnityEngine.UI;
using Jalnetro.UI.Setup;
using DG.Tweening;
using Jalnetro.UI;
using Jalnetro.Tracking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Holds no behaviour; Start and Update are empty.
/// </summary>
public class GetGifData : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    
}
