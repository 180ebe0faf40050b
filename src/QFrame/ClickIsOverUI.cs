using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QFrame
{
    /// <summary>
    /// 点击位置是否有UI
    /// </summary>
    public class ClickIsOverUI : Singleton<ClickIsOverUI>
    {

        /// <summary>
        /// 构造方法
        /// </summary>
        public ClickIsOverUI()
        {
        }

        /// <summary>
        /// 按下的点是否有UI gameObject
        /// </summary>
        /// <param name="fingerID">手指标识, PC为-1 | Android为从0-9</param>
        /// <returns></returns>
        public bool IsPointerOverUIObject(int fingerID)
        {
            // Needs an EventSystem in the scene. Pass -1 for the mouse, or a touch's fingerId.
            return EventSystem.current.IsPointerOverGameObject(fingerID);
        }

        /// <summary>
        /// 按下的点是否有UI gameObject
        /// </summary>
        /// <param name="screenPosition">屏幕位置（例如：Input.mousePosition / Input.touches[0].position）</param>
        /// <returns></returns>
        public bool IsPointerOverUIObject(Vector2 screenPosition)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current) { position = new Vector2(screenPosition.x, screenPosition.y) };
            //射线检测返回结果
            List<RaycastResult> results = new List<RaycastResult>();
            //投射射线
            EventSystem.current.RaycastAll(eventData, results);
            // Hits from every raycaster registered with the EventSystem count, so a physics
            // raycaster hit also returns true.
            return results.Count > 0;
        }

        /// <summary>
        /// 按下的点是否有UI gameObject
        /// </summary>
        /// <param name="canvas">指定加载射线的画布</param>
        /// <param name="screenPosition">屏幕位置（例如：Input.mousePosition / Input.touches[0].position）</param>
        /// <returns></returns>
        public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current); //PointerEventData必须依赖于EventSystem事件系统提供的current这个API
            eventData.position = screenPosition; //事件所应处的位置，即，事件发生的位置

            //获取画布上的GraphicRaycaster
            GraphicRaycaster gr = canvas.gameObject.GetComponent<GraphicRaycaster>();
            List<RaycastResult> results = new List<RaycastResult>(); //射线检测返回结果

            gr.Raycast(eventData, results); //通过射线检测支对特定区域进行射线检测
            return results.Count > 0; //返回射线检测的射线集合的数量
        }

    }

}
