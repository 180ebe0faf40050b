/*
 * AR adapter with no tracking source. It always reports tracking and ignores click and drag input.
 * Each frame it narrows the attached camera's clip planes to a band around the user character's
 * center, so only geometry near that center is drawn.
 */
using Jalnetro.Characters;
using QFrame;
using UnityEngine;

namespace Jalnetro.AR
{
    public class ARDebugAdapter : ARAdapter
    {
        private const float CAMERA_MIN_DISTANCE = 0.01f;
        /// <summary>
        /// Half-width of the clip band, before it is multiplied by the character controller's x
        /// scale.
        /// </summary>
        public float CAMERA_CLIP_OFFSET = 1.5f;
        private Camera mCamera;

        protected override void Start()
        {
            base.Start();
            mCamera = GetComponent<Camera>();
            if (mCamera == null)
            {
                Debug.LogError("Camera is missing!");
            }
        }

        protected override void Update()
        {
            base.Update();

            var distance = (transform.position - Character.user.characterCenter.position).magnitude;
            var far = distance + (CAMERA_CLIP_OFFSET * MonoSingleton<CharacterController>.instance.transform.localScale.x);
            // Example: a distance of 2, an offset of 1.5 and a scale of 1 give near 0.5 and far
            // 3.5. At a distance of 1, near would be -0.5, so the next line raises it to 0.01.
            var near = distance - (CAMERA_CLIP_OFFSET * MonoSingleton<CharacterController>.instance.transform.localScale.x);
            near = near < CAMERA_MIN_DISTANCE ? CAMERA_MIN_DISTANCE : near;

            mCamera.nearClipPlane = near;
            mCamera.farClipPlane = far;
        }

        public override bool IsTracking()
        {
            return true;
        }

        public override void OnClick(Vector2 position)
        {

        }

        public override void OnDrag(Vector2 deltaPosition)
        {

        }

        public override void OnDragEnd()
        {

        }

        public override void OnDragStart()
        {

        }
    }
}
