using System;
using UnityEngine;
using UnityEngine.UI;

namespace PhotoBooth
{
    /// <summary>
    /// 贴纸操作: the root of the photo booth's sticker prefab. The saved layout reads this root's
    /// anchoredPosition, localScale.x and euler z, so InitStickerStatus writes the same.
    /// </summary>
    public class StickerOpreation : MonoBehaviour
    {
        //背景图，操作按钮都是它的子物体
        public Image ItemImage;
        //缩放和旋转按钮
        public Image ScaleOrRotionImage;
        //关闭按钮
        public Image CloseImage;
        //翻转按钮
        public Image FlipImage;
        //贴图
        public Image ContenetImage;

        public bool isFlip = false;

        /// <summary>
        /// Called with this sticker's GameObject when it deletes itself.
        /// </summary>
        public Action<GameObject> DelSelfAction = null;
        /// <summary>
        /// Called when the sticker is selected.
        /// </summary>
        public Action<StickerOpreation> CallBackSelectSticker = null;

        public void SetContentImage(Sprite sprite)
        {
            ContenetImage.sprite = sprite;
        }

        /// <summary>
        /// showButtons shows or hides the edit buttons, showFrame the background frame.
        /// </summary>
        public void HideEditImages(bool showButtons, bool showFrame)
        {
            ScaleOrRotionImage.enabled = showButtons;
            CloseImage.enabled = showButtons;
            FlipImage.enabled = showButtons;
            ItemImage.enabled = showFrame;
        }

        /// <summary>
        /// 初始化当前Sticker参数
        /// </summary>
        public void InitStickerStatus(Vector2 pos, float rotation, float scale, bool flip)
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchoredPosition = pos;
            rect.localEulerAngles = new Vector3(0, 0, rotation);
            rect.localScale = new Vector3(scale, scale, 1f);
            isFlip = flip;
            ContenetImage.transform.localScale = new Vector3(flip ? -1f : 1f, 1f, 1f);
        }

        //按下时贴纸中心到手指的偏移
        private Vector2 grabOffset;

        /// <summary>
        /// A press on the sticker brings it to the front with its edit buttons shown, and keeps the
        /// offset from the finger to its centre for OnStickerDarg.
        /// </summary>
        public void SelectCurentSticker()
        {
            grabOffset = GetComponent<RectTransform>().anchoredPosition - GetMouseVector();
            transform.SetAsLastSibling();
            if (CallBackSelectSticker != null)
            {
                CallBackSelectSticker(this);
            }
            HideEditImages(true, true);
        }

        /// <summary>
        /// 贴纸拖拽: the sticker follows the finger.
        /// </summary>
        public void OnStickerDarg()
        {
            GetComponent<RectTransform>().anchoredPosition = GetMouseVector() + grabOffset;
        }

        /// <summary>
        /// 缩放和旋转按钮拖拽: the sticker is scaled and turned about its centre so that the button
        /// follows the finger.
        /// </summary>
        public void ScaleOrRotation()
        {
            RectTransform rect = GetComponent<RectTransform>();
            // The button's place in the sticker before its scale and turn.
            Vector2 button = rect.InverseTransformPoint(ScaleOrRotionImage.transform.position);
            Vector2 finger = GetMouseVector() - rect.anchoredPosition;
            float scale = finger.magnitude / button.magnitude;
            rect.localScale = new Vector3(scale, scale, 1f);
            rect.localEulerAngles = new Vector3(0, 0, (Mathf.Atan2(finger.y, finger.x) - Mathf.Atan2(button.y, button.x)) * Mathf.Rad2Deg);
        }

        public void FlipContentImage()
        {
            Vector3 scale = ContenetImage.transform.localScale;
            ContenetImage.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
            isFlip = !isFlip;
        }

        public void DelSticker()
        {
            if (DelSelfAction != null)
            {
                DelSelfAction(gameObject);
            }
        }

        /// <summary>
        /// The pointer relative to the screen centre, as anchoredPosition is for a sticker on the
        /// screen-sized canvas.
        /// </summary>
        Vector2 GetMouseVector()
        {
            return new Vector2(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2);
        }
    }
}
