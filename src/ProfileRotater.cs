/*
 * Lets a pointer drag spin the first child of user about the world Y axis, keeping the total drag
 * angle under 175 degrees either way. On release it turns back at a constant speed over 0.3
 * seconds, then snaps all local Euler angles to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ProfileRotater : MonoBehaviour {

	private const float MAX_ANGLE = 175f;
	private const float ROTATE_BACK_TIME = 0.3f;
	private bool isRotatingBack = false;

	private float rotateAngle = 0f;
	private float rotateBackSpeed = 0f;
	private float rotateBackCounter = 0f;

	public Transform user;

	public float rotateSpeed = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(isRotatingBack)
		{
			rotateBackCounter += Time.deltaTime;
			if(rotateBackCounter<ROTATE_BACK_TIME)
				user.GetChild(0).transform.Rotate(0f, -rotateBackSpeed* Time.deltaTime, 0f, Space.World);
			else
			{
				rotateBackCounter = 0f;
				isRotatingBack = false;
				user.GetChild(0).transform.localEulerAngles = Vector3.zero;
			}
		}
	}

	public void OnBeginDrag(BaseEventData eventData)
	{
		// A drag begun during the spring back starts from the angle not yet undone.
		rotateAngle = isRotatingBack ? rotateAngle - rotateBackSpeed * rotateBackCounter : 0f;
		isRotatingBack = false;
		rotateBackSpeed = 0f;
		rotateBackCounter = 0f;
	}

	public void OnEndDrag(BaseEventData eventData)
	{
		isRotatingBack = true;
		rotateBackCounter = 0f;
		//计算回弹旋转速度
		rotateBackSpeed = rotateAngle/ROTATE_BACK_TIME;
	}

	public void OnDrag(BaseEventData eventData)
	{
		PointerEventData pointerEvet = eventData as PointerEventData;
		if(pointerEvet == null)
		{
			Debug.LogError("Event is not pointer event!");
			return;
		}
		float angle = -pointerEvet.delta.x*rotateSpeed;
		// A step that would reach the limit is dropped whole, not shortened.
		if(Mathf.Abs(rotateAngle+angle)<MAX_ANGLE)
		{
			user.GetChild(0).transform.Rotate(0f, angle, 0f, Space.World);
			rotateAngle += angle;
		}
	}

}
