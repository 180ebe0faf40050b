/*
 * Grid of scenario toggles that slides in and out through an Animation found on itself or a
 * parent. Start looks up that Animation and checks that the three serialized clips are set,
 * logging each one that is missing. Show blocks character input, plays the show clip, hides the
 * showPanel button and hides the native record button. Hide undoes these steps, and HideImmediate
 * does the same with the immediate clip.
 */
using Jalnetro.AR;
using Jalnetro.Characters;
using Jalnetro.Resources;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Jalnetro.UI.AR
{
    public class ScenarioGrid : IconContainer<ScenarioToggle>
    {
        // Public
        public Button showPanel;

        // Private
        private Animation mAnimation;
        [SerializeField]
        private AnimationClip mShowClip;
        [SerializeField]
        private AnimationClip mHideClip;
        [SerializeField]
        private AnimationClip mHideImmediateClip;

        protected override string thumbnailType
        {
            get
            {
                return AssetType.scenario.ToString();
            }
        }

        protected override void Start()
        {
            base.Start();

            // Show, Hide and HideImmediate play clips by name on this Animation, so they depend on
            // Start having run.
            mAnimation = GetComponentInParent<Animation>();
            if(mAnimation == null)
            {
                Debug.LogError("Animation is missing!");
            }
            if(mShowClip == null)
            {
                Debug.LogError("Show clip is missing!");
            }
            if(mHideClip == null)
            {
                Debug.LogError("Hide clip is missing!");
            }
            if(mHideImmediateClip == null)
            {
                Debug.LogError("Hide immediate clip is missing!");
            }
        }

        public void Show()
        {
            Jalnetro.AR.CharacterController.instance.blockInput = true;
            mAnimation.Play(mShowClip.name);
            showPanel.gameObject.SetActive(false);
            HomeNative._hideRecordBtn();
        }
        public void Hide()
        {
            Jalnetro.AR.CharacterController.instance.blockInput = false;
            mAnimation.Play(mHideClip.name);
            showPanel.gameObject.SetActive(true);
            HomeNative._showRecordBtn();
        }
        /// <summary>
        /// Unlike Hide, this leaves the native record button untouched.
        /// </summary>
        public void HideImmediate()
        {
            Jalnetro.AR.CharacterController.instance.blockInput = false;
            mAnimation.Play(mHideImmediateClip.name);
            showPanel.gameObject.SetActive(true);
        }
    }
}
