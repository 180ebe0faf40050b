/*
 * Each time the object is enabled, a coroutine deactivates it 0.3 seconds of scaled game time
 * later.
 */
using UnityEngine;
using System.Collections;

public class HideSelf : MonoBehaviour {


	void Start () {
	
	}
	void Update () {
	
	}

	void OnEnable()
	{
		StartCoroutine( HideSelfGameObject());
	}

	IEnumerator HideSelfGameObject()
	{
		yield return new WaitForSeconds(0.3F);
		gameObject.SetActive (false);
	}
}
