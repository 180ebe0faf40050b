using UnityEngine;

public class ClearItem : MonoBehaviour
{

    public Transform LastTransform;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Removes every child under LastTransform. Does nothing when LastTransform is unassigned.
    /// </summary>
    public void DeletItemIcon()
    {
        if (LastTransform == null) {
            return;
        }

        Help.DebugLog("特征图标count=="+LastTransform.childCount);
        // Destroy only takes effect at the end of the frame, so childCount stays fixed during this
        // loop and indexing by i still reaches every child.
        for (int i = 0; i < LastTransform.childCount; i++)
        {
            GameObject DeleteObj = LastTransform.GetChild(i).gameObject;

            Destroy(DeleteObj);
            Help.DebugLog("删除特征图标=="+i);
        }

    }
}
