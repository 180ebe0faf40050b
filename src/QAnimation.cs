using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 动画事件工具类
/// </summary>
[DisallowMultipleComponent]
public class QAnimation : MonoBehaviour
{
    /// <summary>
    /// These events call OnAnimStart and OnAnimEnd by name, so this component must sit on the same
    /// GameObject as the Animator or Animation that plays the clip.
    /// </summary>
    public Action<string> OnAnimationStart;
    public Action<string> OnAnimationEnd;
    /// <summary>
    /// 第一帧
    /// </summary>
	protected void Awake()
    {
    }

    /// <summary>
    ///  设置动画事件
    /// </summary>
    /// <param name="animClip"></param>
    public void SetAnimEvent(AnimationClip animClip)
    {
        if (null == animClip)
        {
            Debug.LogErrorFormat("animClip is null");
            return;
        }

        // Clips are shared assets, so a clip that already carries either event is left alone.
        // Otherwise every load of the same greeting would add another pair of events.
        AnimationEvent[] animationEvents = animClip.events;
        if (null != animationEvents)
        {
            bool hasAnimEvent = false;
            foreach (var item in animationEvents)
            {
                if (item.functionName == "OnAnimStart" || item.functionName == "OnAnimEnd")
                {
                    hasAnimEvent = true;
                    break;
                }
            }
            if (hasAnimEvent)
            {
                return;
            }
        }

        string animClipName = animClip.name;

        AnimationEvent eventStart = new AnimationEvent();
        eventStart.time = 0;
        eventStart.functionName = "OnAnimStart";
        eventStart.stringParameter = animClipName;

        AnimationEvent eventEnd = new AnimationEvent();
        // The end event sits at the clip length, so OnAnimEnd fires on the last frame. For
        // example, a 2.5 s clip gets its event at 2.5.
        eventEnd.time = animClip.length;
        eventEnd.functionName = "OnAnimEnd";
        eventEnd.stringParameter = animClipName;

        //添加动画播放事件
        animClip.AddEvent(eventStart);
        animClip.AddEvent(eventEnd);
    }

    /// <summary>
    /// 动画开始事件;
    /// 注：角色通过脚本播放动画，才会触发;如直接点图标，外部调用播放动画，不会触发（必须通过动画插件播放动画）
    /// </summary>
    /// <param name="clipName"></param>
    protected void OnAnimStart(string clipName)
    {
        if (OnAnimationStart != null)
        {
            OnAnimationStart(clipName);
        }
    }

    /// <summary>
    /// 动画结束事件
    /// </summary>
    /// <param name="clipName"></param>
    protected void OnAnimEnd(string clipName)
    {
        if (OnAnimationEnd != null)
        {
            OnAnimationEnd(clipName);
        }
    }
}
