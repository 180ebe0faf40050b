/*
 * Sizes the background image to a square as wide as the screen when the component starts.
 */
using UnityEngine;

public class ScaleBackGroundSize : MonoBehaviour
{
    public UnityEngine.UI.Image bg_image; 
    public GameObject rootObj;
    private bool bol;
    void Start ()
    {
        int width = Screen.width;
        bg_image.rectTransform.sizeDelta = new Vector2(width, width);
    }
}
