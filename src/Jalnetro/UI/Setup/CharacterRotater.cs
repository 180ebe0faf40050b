/*
 * Lets the user spin a character by dragging, then springs it back to rest. OnDrag turns the
 * character about the world Y axis in proportion to the horizontal pointer delta. The running
 * angle is kept within MAX_ANGLE either way. OnEndDrag sets a constant speed that undoes that
 * angle over ROTATE_BACK_TIME, and Update applies it each frame and then snaps to zero rotation.
 * The begin, drag and end handlers share the angle, speed and counter fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnetro.UI.Setup
{
    public class CharacterRotater : MonoBehaviour
    {
        private const float MAX_ANGLE = 175.0f;
        private const float ROTATE_BACK_TIME = 0.3f;

        private bool isRotatingBack = false;
        private float rotateAngle = 0.0f;
        private float rotateBackSpeed = 0.0f;
        /// <summary>
        /// Seconds of spring back elapsed so far; OnBeginDrag uses it to work out how much angle is
        /// still to undo.
        /// </summary>
        private float rotateBackCounter = 0.0f;

        public Transform rootCharacter;
        public float rotateSpeed = 1.0f;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if(isRotatingBack && rootCharacter != null)
            {
                rotateBackCounter += Time.deltaTime;
                // Steps stop once the counter reaches the time limit. The snap below absorbs
                // whatever difference frame timing leaves.
                if(rotateBackCounter < ROTATE_BACK_TIME)
                {
                    rootCharacter.Rotate(0.0f, -rotateBackSpeed * Time.deltaTime, 0.0f, Space.World);
                }
                else
                {
                    rotateBackCounter = 0.0f;
                    
                    isRotatingBack = false;
                    // The rest pose is taken to be zero local rotation.
                    rootCharacter.transform.localEulerAngles = Vector3.zero;
                }
            }
        }

        public void OnBeginDrag(BaseEventData eventData)
        {
            // A drag begun during the spring back starts from the angle not yet undone.
            rotateAngle = isRotatingBack ? rotateAngle - rotateBackSpeed * rotateBackCounter : 0.0f;
            isRotatingBack = false;
            rotateBackSpeed = 0.0f;
            rotateBackCounter = 0.0f;
        }
        public void OnEndDrag(BaseEventData eventData)
        {
            isRotatingBack = true;
            rotateBackCounter = 0.0f;

            // For example, a 60 degree drag gives 200 degrees per second, undone over 0.3 s.
            rotateBackSpeed = rotateAngle / ROTATE_BACK_TIME;
        }
        public void OnDrag(BaseEventData eventData)
        {
            // Only pointer events carry the drag delta.
            var pointerEvent = eventData as PointerEventData;
            if(pointerEvent == null)
            {
                Debug.LogError("Event is not pointer event!");
                return;
            }

            float rotate = -pointerEvent.delta.x * rotateSpeed;
            // A step that would reach the limit is dropped whole rather than clamped. For example,
            // at 170 degrees a further 10 is ignored.
            if(Mathf.Abs(rotateAngle + rotate) < MAX_ANGLE)
            {
                if (rootCharacter != null)
                {
                    rootCharacter.Rotate(0.0f, rotate, 0.0f, Space.World);
                }
                rotateAngle += rotate;
            }
        }
    }
}
