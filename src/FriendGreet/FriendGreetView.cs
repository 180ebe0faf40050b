using UnityEngine;
using UnityEngine.UI;
using System;
using Utils;

namespace FriendGreet
{
    /// <summary>
    /// Holds UI references only. All greeting state lives in FriendGreetComponent.
    /// </summary>
    public class FriendGreetView : MonoBehaviour
    {
        private GameObject _BgGreetCountGo;
        private Text _txtGreetCount;
        private Button _btnClose;
        private GameObject _noMoreGreetGo;
        public Action handleCloseCallBack;

        //1 生命周期相关

        void Awake()
        {
            // These child paths must match the prefab hierarchy.
            _BgGreetCountGo = this.transform.FindComponent<Transform>("TopView/Border").gameObject;
            _txtGreetCount = this.transform.FindComponent<Text>("TopView/Border/TxtGreetCount");
            _btnClose = this.transform.FindComponent<Button>("TopView/BtnClose");
            _noMoreGreetGo = this.transform.FindComponent<Transform>("NoGreetView").gameObject;
        }

        // Use this for initialization
        void Start()
        {

        }
        /// <summary>
        /// 初始化View
        /// </summary>
        public void InitView()
        {
            // Each call adds another listener, so InitView must run once or the close callback
            // fires once per call.
            this._btnClose.onClick.AddListener(this.OnBtnCloseClick);
            // Both the count badge and the no-greeting view start hidden. FriendGreetComponent
            // turns them on afterwards.
            SetBgGreetCountActive(false);
            //没有问候提示
            SetNoMoreGreetActive(false);
        }
        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        void OnBtnCloseClick()
        {
            if (this.handleCloseCallBack != null)
            {
                this.handleCloseCallBack();
            }
        }
        /// <summary>
        /// 设置没话题
        /// </summary>
        public void SetNoMoreGreetActive(bool isActive)
        {
            this._noMoreGreetGo.SetActive(isActive);
        }
        /// <summary>
        /// 更新问候数量
        /// </summary>
        /// <param name="greetCount"></param>
        public void UpdateGreetCount(int greetCount)
        {
            this._txtGreetCount.text = greetCount.ToString();
        }
        /// <summary>
        /// 设置红点是否显示
        /// </summary>
        /// <param name="isActive"></param>
        public void SetBgGreetCountActive(bool isActive)
        {
            this._BgGreetCountGo.SetActive(isActive);
        }

    }
}
