/*
 * Tabs between body-part grids: each toggle shows its grid while on. A static record of the
 * selected toggle, plus a static event, tell listeners when the selected part changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnetro.Resources;
using UnityEngine.Events;
namespace Jalnetro.UI.Setup
{
	public class FeatureToggle : MonoBehaviour
	{
		public static UnityEvent onSelectionUpdate = new UnityEvent();

		public AssetType bodyPart;
		public FeatureItemGrid grid;

		public static FeatureToggle selectedFeature{ get; private set; }

		protected virtual void Start ()
		{
			Toggle toggle = GetComponent<Toggle> ();

			if (toggle == null) {
				Debug.LogError ("Toggle is missing!");
			}

			if (grid == null) {
				Debug.LogError ("Grid is missing!");
			}

			toggle.onValueChanged.AddListener (OnValueChanged);

			// A toggle that starts on becomes the selection without raising the event.
			if (toggle.isOn)
            {
                selectedFeature = this;
            }
            
		}

		protected virtual void OnValueChanged (bool isOn)
		{
			grid.gameObject.SetActive (isOn);

			// The event fires only when the selection moves to a different toggle, so turning the
			// same one on again is silent.
			if (isOn && selectedFeature != this) {
				selectedFeature = this;

				onSelectionUpdate.Invoke ();
			}
		}
	}
}
