/*
 * Builds the Memoji avatars for the current scene under this object and reports taps to the native
 * layer. Start assembles one character from the type "0" JSON. When the active scene name contains
 * "Double", it also assembles a second character from type "1" and sets the face tracker's face
 * limit to match the number of avatars. Each clone is parented here, offset, scaled by 120 and
 * turned 180 degrees about y. Half a second after Start, the native side is told that the front
 * camera is in use.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using QFrame;
using Jalnetro.Characters;
using Dispatch;
using System.Collections;

public class MemojiCharactor : MonoBehaviour {

    Component mLastComponet;
    HeadController mHeadControllerMe;
    HeadController mHeadControllerOther;
    public FaceunityWorker mFaceunityWorker;

    void Awake()
    {
    }

    void Start()
    {
        StartCreateMemojiAvatar();

        StartCoroutine(DelayToTellNative());
    }

    IEnumerator DelayToTellNative()
    {
        yield return new WaitForSeconds(0.5f);
        HomeNative._unityCameraFrontNow(true);
    }

    void Update()
    {
        // Releasing the primary mouse button is reported to the native side as a screen tap.
        if (Input.GetMouseButtonUp(0))
        {
            HomeNative._unityTapScreenAction();
        }
    }




    public void StartCreateMemojiAvatar()
    {

        // Any scene whose name does not contain "Double" gets a single avatar and tracks one face.
        if (!SceneManager.GetActiveScene().name.Contains("Double"))
        {
            if (mFaceunityWorker) mFaceunityWorker.MAXFACE = 1;


            string _json = Help.GetCharacterJsonWithType("0");

            MonoSingleton<CharacterManager>.instance.AssembleCharacter(_json, CharacterType.Memoji, (Character _charClone) =>
            {
                _charClone.transform.parent = gameObject.transform;
                _charClone.transform.localPosition = new Vector3(10000, 0, 500);
                _charClone.transform.localScale = Vector3.one * 120;


                _charClone.transform.localEulerAngles = new Vector3(0, 180, 0);


                _charClone.SetDynamicBoneEnable(true);

                MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
            });
        }
        else
        {


            // Two faces are tracked here, one per avatar. Only the first avatar's callback reports
            // the scene as shown successfully.
            if (mFaceunityWorker) mFaceunityWorker.MAXFACE = 2;
            string _jsonMe = Help.GetCharacterJsonWithType("0");
            MonoSingleton<CharacterManager>.instance.AssembleCharacter(_jsonMe, CharacterType.Memoji, (Character _charClone) =>
            {
                _charClone.transform.parent = gameObject.transform;
                _charClone.transform.localPosition = new Vector3(10000, 0, 500);
                _charClone.transform.localScale = Vector3.one * 120;


                _charClone.transform.localEulerAngles = new Vector3(0, 180, 0);


                _charClone.SetDynamicBoneEnable(true);
                MonoSingleton<Home>.instance.ShowCurrentSceneSuccess();
            });


            string _jsonOther = Help.GetCharacterJsonWithType("1");
            MonoSingleton<CharacterManager>.instance.AssembleCharacter(_jsonOther, CharacterType.Memoji, (Character _charClone) =>
            {
                // This head controller is bound to tracked face index 1, so the second avatar
                // follows the second face.
                mHeadControllerOther = _charClone.GetComponentInChildren<HeadController>();
                mHeadControllerOther.faceid = 1;
                _charClone.transform.parent = gameObject.transform;
                _charClone.transform.localPosition = new Vector3(10000, 0, 500);
                _charClone.transform.localScale = Vector3.one * 120;

                _charClone.transform.localEulerAngles = new Vector3(0, 180, 0);


                _charClone.SetDynamicBoneEnable(true);

            });
        }

    }
}
