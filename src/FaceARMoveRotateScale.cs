using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


 
public class FaceARMoveRotateScale : MonoBehaviour
{
    // 镜头1
    public Camera myCamera;

    private bool isEnableRot;
    public GameObject characterRoot;
    private float speed;
 

    private float mLastX;
    private float mLastY;

    Touch[] touches;

    private static int lastTouchCount = 0;
    /// <summary>
    /// This is set on any frame with fewer than two touches. The first two-finger frame after that
    /// clears it and records its starting finger distance and angle.
    /// </summary>
    private bool isFirstFrameWithTwoTouches = false;
    private float cachedTouchAngle;
    private float cachedTouchDistance;
    private float cachedAugmentationScale;
    private Vector3 cachedAugmentationRotation;

    private const float scaleRangeMin = 0.100f;
    private const float scaleRangeMax = 2.00f;
	
    public bool enableRotation;
    public bool enablePinchScaling;

    // Use this for initialization
    void Start()
    {
        isEnableRot = false;
        speed = 0.05f;


        cachedAugmentationScale = characterRoot.transform.localScale.x;
        cachedAugmentationRotation = characterRoot.transform.localEulerAngles;

        // The local z is reused as the depth for ScreenToWorldPoint, so dragging moves the
        // character on a plane at that distance from the camera.
        _characterScreenPosZ = characterRoot.transform.localPosition.z;
    }

    Vector3 _originPos;
    bool _isDown;

    float _characterScreenPosZ;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _isDown = true;

            _originPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                Input.mousePosition.y, _characterScreenPosZ));
        }
        else if (Input.GetMouseButton(0))
        {
            if (_isDown)
            {
                var targetScreenPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                    Input.mousePosition.y, _characterScreenPosZ));

                var deltaPos = targetScreenPos - _originPos;

                // Moving the origin forward each frame makes the delta incremental. For example,
                // world points at x 1.0 and then 1.2 move the character by 0.2.
                _originPos = targetScreenPos;

                characterRoot.transform.position += deltaPos;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _isDown = false;
            Debug.LogWarningFormat("characterPos => {0}", characterRoot.transform.position);
        
            HomeNative._unityTapScreenAction();
        }

 

        touches = Input.touches;

        // 两根手指
        if (Input.touchCount == 2)
        {
            // 计算两根手指之间的距离
            float touchDistance = Vector2.Distance(touches[0].position, touches[1].position);

            // 计算两根手指的角度
            float deltaY = touches[0].position.y - touches[1].position.y;
            float deltaX = touches[0].position.x - touches[1].position.x;
            float touchAngle = Mathf.Atan2(deltaY, deltaX) * 180.0f / Mathf.PI;

            if (isFirstFrameWithTwoTouches)
            {
                cachedTouchDistance = touchDistance;
                cachedTouchAngle = touchAngle;
                isFirstFrameWithTwoTouches = false;
            }

            // 模型的旋转角度(旋转变化的角度)
            float newAugmentationRotation = touchAngle - cachedTouchAngle;
            // 模型的缩放倍数
            float augmentationScale = touchDistance / cachedTouchDistance;

            // 当前应该缩放到加上变换的尺寸
            float newAugmentationScale = cachedAugmentationScale * augmentationScale;
            // For example, if the fingers start 200 px apart and are now 300 px apart, a cached
            // scale of 1 becomes 1.5. At 500 px apart it would be 2.5, which is clamped to 2.
            float clampedNewAugmentationScale = Mathf.Clamp(newAugmentationScale, scaleRangeMin, scaleRangeMax);

            // 旋转
            if (enableRotation)
            {
                // Rotation is measured from the pose cached before the gesture and the finger
                // twist is tripled. A 10 degree twist turns the model 30 degrees about y, in the
                // opposite sense.
                characterRoot.transform.localEulerAngles = cachedAugmentationRotation -
                                                           new Vector3(0, newAugmentationRotation * 3, 0);
            }

            // 缩放
            if (enablePinchScaling)
            {
                characterRoot.transform.localScale = new Vector3(clampedNewAugmentationScale,
                    clampedNewAugmentationScale, clampedNewAugmentationScale);
            }
        }
        // 不是 两根手指
        else if (Input.touchCount < 2)
        {
            // Caching the current scale and rotation here lets the next two-finger gesture
            // continue from where the previous one left the model.
            cachedAugmentationScale = characterRoot.transform.localScale.x;
            cachedAugmentationRotation = characterRoot.transform.localEulerAngles;

            isFirstFrameWithTwoTouches = true;
        }
        else if (Input.touchCount == 6)
        {
            // Six touches turn pinch scaling on and five turn it off. Three or four touches change
            // nothing, and the caches are not refreshed.
            enablePinchScaling = true;
        }
        else if (Input.touchCount == 5)
        {
            enablePinchScaling = false;
        }
    }

    // 点击屏幕
    bool isHit()
    {
        Ray ray = RectTransformUtility.ScreenPointToRay(myCamera, Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return true;
        }

        return false;
    }
    
    public void ResetStatus()
    {
        characterRoot.transform.localScale = new Vector3(1f, 1f, 1f);
        characterRoot.transform.localPosition = new Vector3(0f, -0.9f, 4f);
 
        // In scenes whose name contains "Double", the character is reset turned 180 degrees about
        // y.
        if(SceneManager.GetActiveScene().name.Contains("Double"))
        {
            characterRoot.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        }else
        {
            characterRoot.transform.localEulerAngles = Vector3.zero;
        }
    }
}
