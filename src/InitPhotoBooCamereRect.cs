/*
 * Fits four optional cameras into one band at the top of the screen, sized from the current screen
 * aspect ratio at start.
 */
using UnityEngine;

public class InitPhotoBooCamereRect : MonoBehaviour
{
    public Camera _3DCamera;
    public Camera _UICamera;
    public Camera backgroundCamera;
    public Camera PoseCamera;

    void Start()
    {
        //读取当前的屏幕比例
        float currentScreen_W = Screen.width;
        float currentScreen_H = Screen.height;
        // Height fraction equals width divided by height, so the band's pixel height matches the
        // screen width; on 1080x1920 this gives 0.5625 and bandY 0.4375, which is a 1080x1080
        // square at the top.
        float bandHeight = currentScreen_W / currentScreen_H;
        float bandY = 1 - bandHeight;

        if (_3DCamera)
        {
            _3DCamera.rect = new Rect(0, bandY, 1, bandHeight);
        }

        if (_UICamera)
        {
            _UICamera.rect = new Rect(0, bandY, 1, bandHeight);
        }

        if (backgroundCamera)
        {
            backgroundCamera.rect = new Rect(0, bandY, 1, bandHeight);
        }

        if (PoseCamera)
        {
            PoseCamera.rect = new Rect(0, bandY, 1, bandHeight);
        }
    }

    void Update()
    {
          
    }
}
