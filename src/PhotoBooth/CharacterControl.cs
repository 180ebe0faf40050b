/*
 * Lets the user drag, turn and push a character root in depth. Update moves the root while the
 * primary pointer is held, unless the press starts over UI on touch. Drag deltas are taken at the
 * character's screen depth, which is cached by OnCharacterScale and OnResetCharacter, so one of
 * them should run before dragging. SetRootDefaultDeep only sets the values that OnResetCharacter
 * applies later.
 */
using UnityEngine;

namespace PhotoBooth
{
    [DisallowMultipleComponent]
    public class CharacterControl : MonoBehaviour
    {
        public GameObject characterRoot;
        [SerializeField]
        private float _minRotateValue = -360;
        [SerializeField]
        private float _maxRotateValue = 360;
        /// <summary>
        /// Turns a slider change in the 0..1 range into degrees.
        /// </summary>
        private readonly float _rotateBase = 360;
        private readonly float _oriRotateValue = 0;

        [SerializeField]
        private float _minDepthValue = -8;
        [SerializeField]
        private float _maxDepthValue = 2;
        /// <summary>
        /// Turns a slider change into local Z units before clamping.
        /// </summary>
        private readonly float _depthBase = 10;
        [SerializeField]
        private float _oriDepthValue = 0;

        /// <summary>
        /// Running depth total, kept unclamped; only the applied Z is clamped.
        /// </summary>
        private float _depthVaue;
        /// <summary>
        /// Screen-space Z used to project the pointer; stays 0 until SetCharacterScreenPosZ runs
        /// with a main camera.
        /// </summary>
        private float _characterScreenPosZ;
        private Vector3 _originPos;

        private bool _isDown;

        private float _defaultSliderValue;
        private float _curSliderValue;

        private void Awake()
        {
            if (null == characterRoot)
            {
                characterRoot = this.gameObject;
            }
        }

        /// <summary>
        /// Takes effect only at the next OnResetCharacter call; the double layout starts one unit
        /// further back (Z -1) with slider 0.3.
        /// </summary>
        public void SetRootDefaultDeep(bool isDouble = false)
        {
            _oriDepthValue = 0f;
            _defaultSliderValue = 0.2f;
            if (isDouble)
            {
                _oriDepthValue = -1f;
                _defaultSliderValue = 0.3f;
            }
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Only the first touch is checked against UI, and only when a touch exists, so
                // mouse clicks always start a drag.
                if (Input.touchCount > 0)
                {
                    if (QFrame.Singleton<QFrame.ClickIsOverUI>.Instance.IsPointerOverUIObject(Input.GetTouch(0).fingerId))
                    {
                        _isDown = false;
                        return;
                    }
                }
                _isDown = true;
                // Both drag points use the same cached depth, so the character keeps its distance
                // from the camera.
                _originPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _characterScreenPosZ));
            }
            else if (Input.GetMouseButton(0))
            {
                if (_isDown)
                {
                    var curPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _characterScreenPosZ));
                    // Uses the delta since the last frame rather than since the press, so moves
                    // made elsewhere between frames are kept.
                    var moveVec = curPos - _originPos;
                    _originPos = curPos;
                    characterRoot.transform.position += moveVec;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _isDown = false;
                Debug.LogWarningFormat("characterPos => {0}",characterRoot.transform.position);
            }
        }

        private void SetCharacterRootBorder()
        {

            // Slider 0.2 gives an X range of -0.42 to 0.42, and 0.3 gives -0.58 to 0.58.
            var maxX = 0.1f + 1.6f * _curSliderValue;
            if (characterRoot.transform.position.x >= maxX)
            {
                characterRoot.transform.position = new Vector3(maxX, characterRoot.transform.position.y, characterRoot.transform.position.z);
            }
            var minX = -1.7f + 1.6f * (1 - _curSliderValue);
            if (characterRoot.transform.position.x <= minX)
            {
                characterRoot.transform.position = new Vector3(minX, characterRoot.transform.position.y, characterRoot.transform.position.z);
            }
        }


        public void OnCharacterRotate(float changeValue)
        {
            // A change of 0.1 turns the root 36 degrees about its local up axis; the clamp limits
            // one step to a full turn.
            characterRoot.transform.Rotate(Vector3.up, Mathf.Clamp(changeValue * _rotateBase , _minRotateValue,_maxRotateValue));
        }

        public void OnCharacterScale(float changeValue,float curSlideValue)
        {
            Debug.LogWarningFormat("OnCharacterRotate {0}", curSlideValue);
            _curSliderValue = curSlideValue;
            // A change of 0.05 adds 0.5 to the total. Past the range limits the total keeps
            // growing, so an equal opposite change is needed before Z moves again.
            _depthVaue += changeValue * _depthBase;
            characterRoot.transform.localPosition = new Vector3(
                characterRoot.transform.localPosition.x,
                 characterRoot.transform.localPosition.y,
                Mathf.Clamp(_depthVaue,_minDepthValue,_maxDepthValue));

            // The depth changed, so the cached screen Z is refreshed for later drags.
            SetCharacterScreenPosZ();
        }

        public void OnResetCharacter()
        {
            // Resets the running depth together with the position, so the next scale step starts
            // from the reset Z.
            _depthVaue = _oriDepthValue;
            _curSliderValue = _defaultSliderValue;
            characterRoot.transform.localEulerAngles = new Vector3(0, _oriRotateValue,0);
            characterRoot.transform.localPosition = new Vector3(0, 0, _oriDepthValue);

            SetCharacterScreenPosZ();
        }

        public void SetCharacterRootPos(Vector3 pos) 
        {
            characterRoot.transform.localPosition = pos;
        }

        public void SetCharacterRootAngle(float angleY) 
        {
            characterRoot.transform.localEulerAngles = new Vector3(0, angleY, 0);
        }

        private void SetCharacterScreenPosZ()
        {
            // With no main camera, the previous cached value is kept.
            if (Camera.main != null) _characterScreenPosZ = Camera.main.WorldToScreenPoint(characterRoot.transform.position).z;
        }
    }
}
