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
        /// bol shows or hides the edit buttons, ishideImage the background frame.
        /// </summary>
        public void HideEditImages(bool bol, bool ishideImage)
        {
            ScaleOrRotionImage.enabled = bol;
            CloseImage.enabled = bol;
            FlipImage.enabled = bol;
            ItemImage.enabled = ishideImage;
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
    }
}
