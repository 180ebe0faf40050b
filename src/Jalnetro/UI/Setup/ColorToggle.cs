/*
 * Base for a color swatch. Init places it under the group's object while keeping its local layout,
 * tints its image and joins the toggle group. Value changes are forwarded to the subclass.
 */
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.Setup
{
    public abstract class ColorToggle : MonoBehaviour
    {
        [SerializeField]
        protected Image mImage;
        [SerializeField]
        protected Toggle mToggle;

        public virtual void Init(ToggleGroup parent, Color color)
        {
            if(mImage == null)
            {
                Debug.LogError("Image is missing!");
            }

            if(mToggle == null)
            {
                Debug.LogError("Toggle is missing!");
            }

            transform.SetParent(parent.transform, false);
            mImage.color = color;
            mToggle.group = parent;
            // A listener is added on every Init, so each Init call adds another one.
            mToggle.onValueChanged.AddListener(OnValueChanged);
        }

        protected abstract void OnValueChanged(bool isOn);
    }
}
