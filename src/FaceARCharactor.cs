/*
 * Half a second after Start, a coroutine calls HomeNative._unityCameraFrontNow(true) and then
 * reports the scene as shown through the Home singleton, in that order.
 */
using DG.Tweening;
using Newtonsoft.Json;
using QFrame;
using UnityEngine;
using UnityEngine.Networking;

public class FaceARCharactor : MonoBehaviour
{

    private Component mLastComponet = null;

    void Awake()
    {
	  
    }
	
    void Start()
    {
        StartCoroutine(DelayToTellNative());
    }

    System.Collections.IEnumerator DelayToTellNative()
    {
        yield return new WaitForSeconds(0.5f);
 
        HomeNative._unityCameraFrontNow(true);
        MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
    }
 
    void Update()
    {
	  
	}
 
}
