/*
 * An on-screen sticker that the user drags, scales and rotates with a handle, flips and deletes,
 * with close, flip and handle images attached to ItemImage. The public handlers share touch
 * coordinates measured from the screen centre by GetMouseVector. A drag moves nothing until the
 * pointer rises above the Y recorded by TouchEnter, tracked through stickerIsMove. Update clamps
 * the sticker so it cannot go below limtValue under the centre. Stickers are set up fresh in Start
 * or restored by InitStickerStatus; type "1" plays a sprite-sheet animation on the RawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 背景图片操作
/// </summary>
public class MyHomeStickerOpreation : MonoBehaviour
{
    //背景图，所有操作的按钮都添加为当前图片的子物体
    public Image ItemImage;
    //缩放和按钮图片（伸缩或者旋转）
    public Image ScaleOrRotionImage;
    //关闭图片
    public Image CloseImage;
    //翻转按钮Image
    public Image FlipImage;
    //贴图
    public Image ContenetImage;
    //raw贴画
    public RawImage RawImageContentImage;

    /// <summary>
    /// "1" routes SetContentImage to the RawImage animation; any other value sets a sprite on
    /// ContenetImage.
    /// </summary>
    public string stickerType = "";

    /// <summary>
    /// Toggled by FlipContentImage and set by InitStickerStatus.
    /// </summary>
    public bool isFlip = false;
 
    EventSystem currEvent;

    //背景图比例
    public float distance = 10f;

    //贴图
    public Image StickerImage;
    //旋转物体
    RectTransform wheelRect;
    //投影
    private CanvasGroup canvasGroup;
    private float wheelAngle = 0.0f;//额外的角度
    private float wheelTempAngle = 0.0f;//转动的初始位置到Z轴的夹角
    private float wheelNewAngle = 0.0f;
    private bool isHold = false;


    // //是TouchPos围绕WheelCenter的旋转角度
    private Vector2 wheelCenter;
    private Vector2 touchPos;

    //背景图距离物体中心距离
    private float moveBt_itemCenter_dis = 50f;
    /// <summary>
    /// Set by ScaleOrRotation and reused by SetRotation and SetImagesScale; zero until the first
    /// scale drag.
    /// </summary>
    float dragScale;

    /// <summary>
    /// DelSticker does nothing while this is null.
    /// </summary>
    public Action<GameObject> DelSelfAction = null;
    public Action<MyHomeStickerOpreation> CallBackSelectSticker = null;
    //初始化的大小
    private float startScale;

    //是否初始化完成
    private bool isStart = false;
    public Animator animator;

    /// <summary>
    /// Update subtracts it from the sticker's Y to find the lower bound it clamps; ScaleOrRotation
    /// overwrites it with the pointer's horizontal distance from the centre.
    /// </summary>
    public float dis_X;

    /// <summary>
    /// limtValue and wheelRect are set on every Start, before the early return, because Update and
    /// SetRotation rely on them even for stickers already set up by InitStickerStatus.
    /// </summary>
    void Start()
    {
        // For a 1920-high screen this is 960 - 422.4 = 537.6 units below centre.
        limtValue = Screen.height / 2 - Screen.height / 2 * 0.44f;
        stickerIsMove = true;
        wheelRect = ItemImage.rectTransform;
        // Restored stickers skip the reset below, so startScale stays zero for them.
        if (isStart)
        {
            return;
        }
        isFlip = false;
        currEvent = EventSystem.current;
        ItemImage.rectTransform.anchoredPosition = new Vector2(0f, 0f);
        // A 1080-wide screen gives 3.24.
        startScale = Screen.width * 1f / 100f * 0.3f;
        Debug.LogError("startScale =="+ startScale);
        ItemImage.transform.localScale = new Vector3(startScale, startScale, 1);

        float distanceXY = ItemImage.rectTransform.sizeDelta.x / 2;
        // Puts the handle half the image width right of and below the centre, e.g. (50,-50) for a
        // 100-wide image.
        ScaleOrRotionImage.rectTransform.anchoredPosition = new Vector2(ItemImage.rectTransform.anchoredPosition.x + distanceXY,
                                                                        ItemImage.rectTransform.anchoredPosition.y - distanceXY);

        ContentImageShowAinamtion();
        lastDis = 0;
        isZoom = false;
        Initdis_X();
        
    }


    void ContentImageShowAinamtion()
    {
        if(animator)
        {
            animator.enabled = true;
            // The show animation is switched off after one second.
            Invoke("RemoveAnimator", 1f);
        }
    }

    void RemoveAnimator()
    {
        animator.enabled = false;
    }
    /// <summary>
    /// 初始化当前Sticker参数
    /// </summary>
    public void InitStickerStatus(Vector2 pos,float rotation,float scale,bool flip)
    {
        Debug.LogError("InitStickerStatus222=="+ ItemImage);
        Debug.LogError("InitStickerStatus333==" + this.transform);
        Debug.LogError("InitStickerStatus444==" + ContenetImage);
        float ratio = Screen.height * 1f / Screen.width;
        ItemImage.rectTransform.anchoredPosition = new Vector2(pos.x,pos.y);
        this.transform.localEulerAngles = new Vector3(0,0,rotation);
        // The restored scale goes on this object rather than ItemImage, and the controls are
        // shrunk to match.
        this.transform.localScale = new Vector3(scale,scale, 1f);
        SetOperationImagesScale(scale);
        isFlip = flip;
        float flopingY = 1f;
        if (!flip)
        {
            flopingY = 1f;
        }
        else
        {
            flopingY = -1f;
        }
        // ContenetImage wins when present; otherwise the RawImage is flipped.
        if (ContenetImage!=null)
        {
            ContenetImage.transform.localScale = new Vector3(flopingY, 1f, 1f);
        }
        else if(RawImageContentImage!=null)
        {
            RawImageContentImage.transform.localScale = new Vector3(flopingY, 1f, 1f);
        }

        // Makes the next Start return early so these values are kept.
        isStart = true;

        Initdis_X();
    }

    void Initdis_X()
    {
        // The handle is moved to ItemImage's parent so both positions are in the same space, then
        // put back; centre x 0 and handle x 50 give dis_X 25.
        ScaleOrRotionImage.rectTransform.SetParent(ItemImage.transform.parent);
        dis_X = Mathf.Abs((ItemImage.rectTransform.anchoredPosition.x
                                 - ScaleOrRotionImage.rectTransform.anchoredPosition.x) / 2);
        ScaleOrRotionImage.rectTransform.SetParent(ItemImage.transform);
    }

    public void SetContentImageFlip(bool bol)
    {
        Debug.LogError("我要反转！");
        if (bol)
        {
            ContenetImage.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else {
            ContenetImage.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void OnStickerDargEnd()
    {
        // The next drag must rise above the touch-down Y again before it moves anything.
        stickerIsMove = false;

    }
        /// <summary>
        /// 背景图片拖拽监听
       /// </summary>
    public void OnStickerDarg()
    {
        // The handle is reattached so it follows the moved sticker.
        SetImagesParent(ItemImage.transform);
        ItemImage.enabled = true;
        
        touchDargY = GetMouseVector().y;
        if (!stickerIsMove)
        {
            if(touchDargY> touchDownY)
            {
                stickerIsMove = true;
            }
            else
            {
                return;
            }
        }

        if (stickerIsMove)
        {
            // temp_X and temp_Y keep the grab offset from SelectCurentSticker, so the sticker does
            // not jump to the pointer.
            ItemImage.rectTransform.anchoredPosition = new Vector2(GetMouseVector().x + temp_X, GetMouseVector().y + temp_Y);
        }
    }


    float touchDownY;
    float touchDargY;

    public bool stickerIsMove = false;

    private float limtValue;

    /// <summary>
    /// 拉伸/旋转图片的拖拽监听
    /// </summary>
    public void ScaleOrRotation()
    {
        touchDargY = GetMouseVector().y;
        if (!stickerIsMove)
        {
            if (touchDargY > touchDownY)
            {
                stickerIsMove = true;
            }
            else
            {
                return;
            }
            
        }

        // Detaching the handle keeps it from following ItemImage's scale while the new scale is
        // computed from it.
        SetImagesParent(ItemImage.transform.parent);
        //一定要等到都赋值完成之后，才能计算缩放
        Vector2 itemV2 = ItemImage.rectTransform.anchoredPosition;
        Vector2 scaleRotationV2 = ScaleOrRotionImage.rectTransform.anchoredPosition;
        dis_X = GetMouseVector().x - itemV2.x;
          dis_Y = itemV2.y - GetMouseVector().y;

        float objx = (GetMouseVector().x);
        // Keeps the handle on the down-right diagonal: centre (0,0) and pointer x 80 put it at
        // (80,-80).
        float objy = itemV2.y - dis_X;
         
          ScaleOrRotionImage.rectTransform.anchoredPosition = new Vector2(objx, objy);

        moveBt_itemCenter_dis = itemV2.y - scaleRotationV2.y;
        float tempDis = Vector2.Distance(ScaleOrRotionImage.rectTransform.anchoredPosition, itemV2);

        // Scale comes from the centre-to-handle distance: a handle 100 units away on the diagonal
        // gives sqrt(100^2/2) ≈ 70.7 and dragScale ≈ 1.41.
        float tempScale = Mathf.Sqrt((Mathf.Pow(tempDis,2f))/2);
        dragScale = tempScale * 2f / 100;

        // SetImagesScale then counter-scales close and flip images.
        ItemImage.transform.localScale = new Vector3(dragScale, dragScale, dragScale);
        SetImagesScale();
    }


    public void SetRotation()
    {
        wheelCenter = ItemImage.rectTransform.anchoredPosition;
        touchPos = ScaleOrRotionImage.rectTransform.anchoredPosition;
        // The Z rotation comes from the X angle LookAt produces toward the handle, offset by -135.
        ItemImage.transform.LookAt(ScaleOrRotionImage.transform);
        Vector3 lookAngles = ItemImage.transform.eulerAngles;
        float angle = 0;
        // Handle left of the centre keeps positive scale; on the right, X and Y are negated and
        // the angle's sign flipped.
        if (touchPos.x < wheelCenter.x)
        {
            angle = lookAngles.x;
            ItemImage.transform.localScale = new Vector3(dragScale, dragScale, dragScale);
        }
        else
        {
            angle = -lookAngles.x;
            ItemImage.transform.localScale = new Vector3(-dragScale, -dragScale, dragScale);
        }
        // wheelRect is assigned in Start, so Start must have run first.
        wheelRect.eulerAngles = new Vector3(0, 0, angle - 135);
    }

    public void DelSticker()
    {
        Debug.LogError("删除当前sticker");
        if (DelSelfAction!=null)
        {
            // All controls are reattached to ItemImage before the object is handed to the delete
            // action.
            SetImagesParent(true);
            DelSelfAction(this.gameObject);
            
        }
    }

    private void SetImagesParent(bool bol)
    {
        Transform par = ItemImage.transform;
        ScaleOrRotionImage.transform.SetParent(par);
        CloseImage.transform.SetParent(par);
        FlipImage.transform.SetParent(par);

        // True keeps the handle on ItemImage; false moves it to ItemImage's parent.
        if (bol==true)
        {
            ScaleOrRotionImage.transform.SetParent(par);
        }
        else
        {
            ScaleOrRotionImage.transform.SetParent(par.parent);
        }
    }

    float temp_X =0;
    float temp_Y;
    float dis_Y;

    Vector2 currentSelfVector2;

    public void SelectCurentSticker()
    {
        currentSelfVector2 = ItemImage.rectTransform.anchoredPosition;
        // Sticker at (100,200) and pointer at (120,180) give an offset of (-20,20).
        temp_X = currentSelfVector2.x - GetMouseVector().x;

        temp_Y = currentSelfVector2.y - GetMouseVector().y;
        // Draws this sticker above its siblings.
        this.transform.SetAsLastSibling();
        if (CallBackSelectSticker!=null)
        {
            CallBackSelectSticker(this);
        }
    }

    public void TouchEnter()
    {
        touchDownY = GetMouseVector().y;
    }

    public void SelfHideEditImages(bool bol)
    {
        Debug.LogError("SelfHideEditImages");
        SetImagesParent(bol);
        // The handle's parent follows the same flag that shows or hides it.
        ScaleOrRotionImage. enabled = bol;
        CloseImage.enabled = bol;
        FlipImage.enabled = bol;
        ItemImage.enabled = true;
    }

    public void HideEditImages(bool bol,bool ishideImage)
    {
        Debug.LogError("HideEditImages");
        ScaleOrRotionImage.enabled = bol;
        CloseImage.enabled = bol;
        FlipImage.enabled = bol;
        // The second flag shows or hides the sticker's own background.
        ItemImage.enabled = ishideImage;
    }

    public void FlipContentImage()
    {
        Transform content = ContenetImage != null ? ContenetImage.transform : RawImageContentImage.transform;
        Vector3 previouslyTrans = content.localScale;
        // Negating X scale mirrors the content; calling twice restores it.
        content.localScale = new Vector3(-previouslyTrans.x,previouslyTrans.y,previouslyTrans.z);
        isFlip = !isFlip;
    }

    public void LoadContentImageWithPath(string imagePath)
    {
        Texture2D texture2D = Help.LoadExistsImageWithPath(imagePath);
        // The sprite covers the whole texture with a centred pivot.
        ContenetImage.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
    }

    public void SetContentImage(Texture2D texture)
    {
        if(stickerType.Equals("1"))
        {
            RawImageContentImage.texture = texture;
            // Frames advance every 0.1 seconds.
            StartCoroutine(showScreenAnimations(0.1f));
            return;
        }
        
        ContenetImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    int ScreenAnimationHCount = 3;
    int ScreenAnimationVCount = 3;
    /// <summary>
    /// Columns, rows and the frame count at which the sheet restarts.
    /// </summary>
    int ScreenAnimationCount = 100;

    public void SetAnimation_H_V_C(int H,int V,int C)
    {
        ScreenAnimationHCount = H;
        ScreenAnimationVCount = V;

        ScreenAnimationCount = C;

    }

    IEnumerator showScreenAnimations(float waitTime)
    {
        //播放动画，注意，需要动画用的图片资源，每一帧各占一个图片，并且要按照顺序，每一行按照顺时针顺序排列
        float moveW = (1 * 1f / ScreenAnimationHCount);
        float moveH = (1 * 1f / ScreenAnimationVCount);
        int movCount = 0;
        // Runs for as long as the RawImage exists.
        while (RawImageContentImage)
        {
            movCount = 0;
            for (int j = 0; j < ScreenAnimationVCount; j++)
            {
                for (int i = 0; i < ScreenAnimationHCount; i++)
                {
                    movCount++;
                    // The frame whose number equals the count is not shown: with a count of 5,
                    // frames 1 to 4 play and the coroutine restarts.
                    if (movCount==ScreenAnimationCount)
                    {
                        StopCoroutine(showScreenAnimations(0f));
                        StartCoroutine(showScreenAnimations(0.1f));
                        yield break;
                    }
                    // Rows are read from the top: on a 3x3 sheet, i=1, j=0 gives Rect(0.333,
                    // 0.667, 0.333, 0.333).
                    RawImageContentImage.uvRect = new Rect(i * moveW, 1f-(j * moveH)-moveH, moveW, moveH);
                    yield return new WaitForSeconds(waitTime);
                }
            }
        }
    }

    void SetImagesParent(Transform parentTransform)
    {
        // Only the handle's parent varies; close and flip always stay on ItemImage.
        ScaleOrRotionImage.transform.SetParent(parentTransform);
        CloseImage.transform.SetParent(ItemImage.transform);
        FlipImage.transform.SetParent(ItemImage.transform);
    }


    /// <summary>
    /// 设置操作的m
    /// </summary>
    /// <param name="_scale"></param>
    public void SetOperationImagesScale(float _scale)
    {
        Transform par = this.transform.parent;
        // Controls are scaled inversely to the sticker: a 1080-wide screen and scale 2 give 1.62.
        float finalScale = Screen.width * 1f / 100f * 0.3f / _scale;
        Vector3 finalScaleVector = new Vector3(finalScale, finalScale, finalScale);
        CloseImage.transform.localScale = finalScaleVector;
        FlipImage.transform.localScale = finalScaleVector;
        ScaleOrRotionImage.transform.localScale = finalScaleVector;
    }

    void SetImagesScale()
    {
        // Restored stickers reach here with startScale zero because Start returned early.
        if(startScale==0)
        {
            startScale = Screen.width * 1f / 100f * 0.3f;
        }
        // Dividing by dragScale offsets the sticker's own scale so close and flip keep a steady
        // size.
        Vector3 finalScaleVector = new Vector3(startScale * 1f / dragScale, startScale * 1f / dragScale, 1f / dragScale);
        CloseImage.transform.localScale = finalScaleVector;
        FlipImage.transform.localScale = finalScaleVector;
    }

    Vector2 GetMouseVector()
    {
        float fWidth = Screen.width;
        float fHeight = Screen.height;
        float ratio = fWidth * 1f / fHeight;
        float dis = 1f - ratio;

         // Pointer relative to screen centre: on 1080x1920, mouse (540,960) gives (0,0).
         float newX = Input.mousePosition.x - Screen.width / 2;
         float newY = Input.mousePosition.y - Screen.height / 2;

        return new Vector2(newX, newY);
    }

    bool isZoom = false;
    float startDis;
    float lastDis;
    Vector2 start_touch1Vt2;
    Vector2 start_touch2Vt2;

    public Vector2 oldPosition1;
    public Vector2 oldPosition2;

    //缩放(1:放大，2:缩小,3:啥也不是，静止状态)
    int isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2)
    {
        //方法2：计算斜边坐标距离
        float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
        float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
        // Old spread 100 and new spread 110 give -10, so the gesture counts as enlarging; changes
        // within 5 give 3.
        if (leng1 - leng2 < -5)
        {
            //放大手势
            return 1;
        }
        else if (leng1 - leng2 > 5)
        {
            //缩小手势
            return 2;
        }
        else
        {
            return 3;
        }
    }


    void Update()
    {

        float objy = ItemImage.rectTransform.anchoredPosition.y - dis_X;
       
         // With limtValue 537.6 and dis_X 25, a sticker at y -520 gives objy -545, so it is
         // stopped and set to y -512.6.
         if (objy < -limtValue||objy == -limtValue)
         {
            stickerIsMove = false;
            ItemImage.rectTransform.anchoredPosition = new Vector2(ItemImage.rectTransform.anchoredPosition.x, -limtValue + dis_X);
         }

    }

}
