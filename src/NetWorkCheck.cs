/*
 * Polls Application.internetReachability every frame and maps it to 0 (no connection), 1 (local
 * area network) or 2 (carrier data). It raises the static netWorkCheckDelegate event only when
 * that code differs from the last one reported. HandleErrorLikeNoNet lets other code raise the
 * same 0 signal after a failed request without touching the stored status.
 */
using UnityEngine;
using System;

/// <summary>
/// 监听手机网络状态
/// </summary>
public class NetWorkCheck : MonoBehaviour
{
    // 声明一个事件
    public delegate void NetWorkCheckDelegate(int index);
    /// <summary>
    /// Static, so every subscriber hears changes from any NetWorkCheck instance, and subscriptions
    /// outlive the component.
    /// </summary>
    public static event NetWorkCheckDelegate netWorkCheckDelegate;
    int Network;
    /// <summary>
    /// Starts at -1 so the first Update always reports the current state, since -1 matches none of
    /// the codes.
    /// </summary>
    int lastNetWorkStatus;
    public Action<int> HandNetWorkChange;

    // Use this for initialization
    void Start()
    {
        lastNetWorkStatus = -1;
    }

    // Update is called once per frame
    void Update()
    {
        // Each reachability value sets its code, but the event fires only when the code differs
        // from the last one reported, not every frame.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Network = 0;
            if (Network != lastNetWorkStatus)
            {
                HandleNewChange();
            }

        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Network = 1;
            if (Network != lastNetWorkStatus)
            {
                HandleNewChange();
            }

        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            Network = 2;
            if (Network != lastNetWorkStatus)
            {
                HandleNewChange();
            }

        }
    }

    void HandleNewChange()
    {
        // The new status is stored before listeners run, so a listener that triggers another check
        // sees no repeat change.
        lastNetWorkStatus = Network;

        if (netWorkCheckDelegate != null)
        {
            netWorkCheckDelegate(Network);
        }
    }

    //如果是因为业务接口出错，也需要弹出无网重试弹框
    public static void HandleErrorLikeNoNet()
    {
        // Sends 0 without changing lastNetWorkStatus, so later polling still reports the real
        // status when it differs from the last polled value, but not if it equals it.
        if (netWorkCheckDelegate != null)
        {
            netWorkCheckDelegate(0);
        }
    }
}
