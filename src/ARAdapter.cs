/*
 * AR input adapter kept as one shared instance. On Start it subscribes to Home's focus event.
 * Whenever focus comes back it reloads Home's current scene, unless a restart was suppressed.
 */
using UnityEngine;
using QFrame;

public abstract class ARAdapter : MonoSingleton<ARAdapter>
{
    public bool stopRestart;

    public abstract bool IsTracking();

    public abstract void OnClick(Vector2 position);

    public abstract void OnDragStart();

    public abstract void OnDrag(Vector2 deltaPosition);

    public abstract void OnDragEnd();

    protected virtual void Start()
    {
        MonoSingleton<Home>.instance.onFocus.AddListener(OnFocusChanged);
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnFocusChanged(bool focus)
    {
        Debug.Log("ARAdapter::OnFocusChanged invoked, focus : " + focus + ", stopRestart : " + stopRestart);

        if (!focus || this == null)
            return;

        // Setting stopRestart skips exactly one reload, because the flag is cleared here; the next
        // time focus returns, the scene reloads again.
        if(stopRestart)
        {
            stopRestart = false;
            return;
        }

        MonoSingleton<Home>.instance.LoadScene(MonoSingleton<Home>.instance.currentScene);
    }
}
