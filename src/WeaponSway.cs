/*
 * Offsets the held gun against mouse movement and eases it back to rest. Weapon.InitWeapon calls
 * Init, and Weapon.LateUpdate calls Tick each frame, so sway applies after the gun's own aim
 * movement. Position follows the scaled mouse axes. The rotation target carries zero tilt, so
 * rotation only eases back to the starting rotation.
 */
using UnityEngine;

public class WeaponSway : MonoBehaviour {

	//====================================================================================================

	public float amount;
	public float tiltAmount;
	public float maxAmount;
	public float smoothAmount;
	public Vector3 initialPosition;
	public Quaternion initaiRatation;
	public bool doSway;

	//====================================================================================================
	public void Init()
	{
		// The rest position is the parent-local origin, whatever position the object started at;
		// rotation keeps its starting value.
		initialPosition = Vector3.zero;
		initaiRatation = transform.localRotation;
	}

	//====================================================================================================
	public void Tick()
	{

		float moveX = 0;
		float moveY = 0;
		float tiltZ = 0;

		// With amount 0.02 and a mouse X of 3 the target offset is 0.06; only the vertical part is
		// clamped to plus or minus maxAmount.
		moveX = ControlFreak2.CF2Input.GetAxis("Mouse X") * amount;
		moveY = ControlFreak2.CF2Input.GetAxis("Mouse Y") * amount;

		tiltZ = Mathf.Clamp(tiltZ, -maxAmount, maxAmount);
		moveY = Mathf.Clamp(moveY, -maxAmount, maxAmount);		

		Vector3 finalPosition = new Vector3 (moveX,moveY,0);

		moveY = Mathf.Clamp(moveY, -maxAmount, maxAmount);
		Vector3 finalTilt = new Vector3(0,0,tiltZ);

		Quaternion finalTiltRotation = Quaternion.Euler(finalTilt);

		// smoothAmount times frame time is the fraction of the remaining gap closed each frame;
		// rotation uses a fixed rate of 1.
		transform.localPosition = Vector3.Lerp (transform.localPosition, initialPosition + finalPosition, smoothAmount * Time.deltaTime);
		transform.localRotation = Quaternion.Slerp (transform.localRotation, initaiRatation * finalTiltRotation, 1f * Time.deltaTime);
	}

	//====================================================================================================
}
