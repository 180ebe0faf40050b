using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Placeholder component; the click handler does nothing.
/// </summary>
public class Test : MonoBehaviour {
	

	// Use this for initialization
	void Start () {

		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnClick(){


		
	}
}
