using UnityEngine;
using UnityEngine.UI;
using Jalnetro.Resources;


public class ClothSelectBg : MonoBehaviour {

	public Sprite GirlBg;
	public Sprite BoyBg;
    // Use this for initialization
    void Awake () {
       
    }
    void Start ()
    {
		// Female picks the girl background; every other value picks the boy one.
		if (CharacterProfile.instance.sex == Sex.female) {
			this.GetComponent<Image> ().sprite = GirlBg;
		} else {
			this.GetComponent<Image> ().sprite = BoyBg;
		}
    }
    // Update is called once per frame
    void Update () {
	
	}
}
