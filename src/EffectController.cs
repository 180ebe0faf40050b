/*
 * Keeps at most one camera effect from this script on the main camera, picked by type name from
 * key presses or calls to AddEffectWithName; each new request first removes the previous one.
 */
using UnityEngine;
using QFrame;

public class EffectController : MonoBehaviour
{
    private Component mLastComponet = null;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            AddEffectWithName("CameraFilterPack_Blur_Bloom");
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            AddEffectWithName("CameraFilterPack_Drawing_Manga_Color");
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            AddEffectWithName("CameraFilterPack_FX_Funk");
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            // This clears the current effect, because AddEffectWithName removes the old component
            // before it looks up the name.
            AddEffectWithName(string.Empty);
        } 
    }

    public void AddEffectWithName(string strEffectName)
    {
        if (mLastComponet)
        {
            Destroy(mLastComponet);
            mLastComponet = null;
        }

        // If the name resolves to no type, the field stays null, so the next call has nothing to
        // destroy.
        System.Type type = System.Type.GetType(strEffectName);
        mLastComponet = type == null ? null : Camera.main.gameObject.AddComponent(type);
    }

    public void ClearDoubleUser()
    {
	  
	}
	
    
}
