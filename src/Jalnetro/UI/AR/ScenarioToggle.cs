/*
 * Scenario thumbnail toggle that plays its scenario when it is switched on. It rate-limits plays
 * across all scenario toggles through a static timestamp. When the group has no toggle on, the
 * selection is cleared and the default scenario plays. A toggle switched on while the user's
 * character is ready becomes the selection and plays after a wait. The wait keeps successive plays
 * at least MIN_PLAY_INTERVAL apart.
 */
using System.Collections;
using Jalnetro.AR;
using Jalnetro.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnetro.UI.AR
{
    public class ScenarioToggle : ThumbnailToggle
    {
        private const float MIN_PLAY_INTERVAL = 0.5f;

        /// <summary>
        /// Static, so the minimum interval applies across every scenario toggle, not per toggle.
        /// </summary>
        private static float lastPlayTime;

        protected override void OnValueChanged(bool isOn)
        {
            Debug.Log("OnValueChanged invoked, asset ID : " + iconAssetID + ", isOn : " + isOn);

            // Update select state
            if(!toggle.group.AnyTogglesOn())
            {
                selectedToggle = null;

                ScenarioPlayer.instance.PlayDefault();
            }

            // The toggle returns early when it is switching off, is already the selection, or the
            // user's character is not ready.
            if(!isOn || selectedToggle == this || !Character.user.ready)
            {
                return;
            }

            // Play scenario after a short period
            selectedToggle = this;

            StopCoroutine(DelayToPlay());
            StartCoroutine(DelayToPlay());
        }

        private IEnumerator DelayToPlay()
        {
            // The wait tops up the time since the last play to the minimum. For example, a play
            // 0.2 s ago leads to a 0.3 s wait, while a play 0.7 s ago only waits one frame.
            var playInterval = Time.time - lastPlayTime;
            if(playInterval <= MIN_PLAY_INTERVAL)
            {
                yield return new WaitForSeconds(MIN_PLAY_INTERVAL - playInterval);
            }
            else
            {
                yield return null;
            }

            // Choosing another toggle during the wait replaces selectedToggle, so only the latest
            // choice plays.
            if(selectedToggle == this)
            {
                lastPlayTime = Time.time;

                ScenarioPlayer.instance.Play(assetID);
            }
        }

        protected override bool IsSelected()
        {
            return false;
        }
    }
}
