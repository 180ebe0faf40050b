using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a reference to the sticker's parent object; it has no behaviour of its own.
/// </summary>
public class MyHomeStickerMoveImage : MonoBehaviour
{
    public GameObject parentObj;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
