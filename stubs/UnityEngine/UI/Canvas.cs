// Stand-in for Unity's Canvas and CanvasGroup: a root Canvas is a screen-space overlay covering the screen
// (see RectTransform.UI.cs for the convention); a CanvasGroup only marks its object.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }

        internal override void EngineOnEnable() { FitScreen(); }
        internal override void EngineUpdate() { FitScreen(); }

        internal void FitScreen()
        {
            var rt = transform as RectTransform;
            if (rt == null || rt.parent != null) return;
            rt.localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            rt.localRotation = Quaternion.identity;
            rt.localScale = Vector3.one;
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.pivot = new Vector2(0.5f, 0.5f);
        }
    }

    public sealed class CanvasGroup : Behaviour { }
}
