/*
 * Moves the on-foot character from a virtual joystick: each frame the joystick angle, in degrees,
 * picks one of four sectors, and only when outputForce exceeds 0.8 does the CharacterController
 * move and the Walking animator bool get set. fastState or btnAState blocks every move. Sideways
 * moves also turn the character to face away from backPivot.
 */
using UnityEngine;
using UnityEngine.EventSystems;




public class PlayerControll : MonoBehaviour {
	public JoystickCircle joystickCircle;
	public float maxForwardSpeed = 6.0f;
	public float maxBackwardSpeed = 3.0f;
	public float maxSidestepSpeed  = 4.0f;
	public float maxRunSpeed = 15.0f;
	
	public float rotateSpeed = 10.0f;
	
	private CharacterController controller;
	
	private Vector3 moveDirection = Vector3.zero;
	public float gravity = 20.0f;
	
	[HideInInspector]
	public bool fastState;

	[HideInInspector]
	public bool btnAState;

	protected Animator anim;

	// Robber Back Pivot
	public Transform backPivot;

	void  Start (){
		controller = GetComponent<CharacterController>();
		anim = GetComponent<Animator>();
	}
	void Update()
	{

		// Sectors: 0 degrees is up, 90 right, -90 left, and about ±180 down; for example 30
		// degrees at force 0.9 walks forward.
		float angle = joystickCircle.outputAngleRad*Mathf.Rad2Deg;
		float forceJoy = joystickCircle.outputForce ;



		// Exact boundaries such as 45 or 135 degrees match no direction, so nothing moves there.
		if(angle >-45 && angle <45 && forceJoy >  0.8f)
		{
			UpOperation();
		}
		else if(angle >45 && angle< 135 && forceJoy> 0.8f)
		{
			RightOperation();
		}
		else if(angle > -135 && angle < -45 && forceJoy >0.8f)
		{
			LeftOperation();
		}
		else if(angle < -135 && angle >-180 && forceJoy> 0.8f || angle> 135 && angle <= 180 && forceJoy > 0.8f)
		{
			// Down spans the wrap at ±180: exactly 180 matches, exactly -180 does not.
			DownOperation();
		}
		else
		{
			anim.SetBool("Walking", false);
		}

	}

	#region User Function

	void UpOperation()
	{
		if(!fastState && !btnAState)
		{
			anim.SetBool("Walking", true);
			// Local (0,0,0.5) becomes a world direction and times 6 gives 3 units per second;
			// diagonal sidesteps give 0.707×4 ≈ 2.83 and backing up 0.5×3 = 1.5.
			moveDirection = new Vector3(0, 0, 0.5f);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= maxForwardSpeed ;
			
			// The step is velocity times frame time: 3 × 1/60 = 0.05 units at 60 fps.
			controller.Move(moveDirection * Time.deltaTime);
		}

	}

	void RightOperation()
	{
		if(!fastState && !btnAState)
		{
			anim.SetBool("Walking", true);
			moveDirection =  new Vector3(0.5f, 0, 0.5f);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= maxSidestepSpeed ;
			
			controller.Move(moveDirection * Time.deltaTime);
			RotateCharacter(0, 5, 0);
		}

	}
	void LeftOperation()
	{
		if(!fastState && !btnAState)
		{
			anim.SetBool("Walking", true);
			moveDirection = new Vector3(-0.5f, 0, 0.5f);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= maxSidestepSpeed ;
			
			controller.Move(moveDirection * Time.deltaTime);

			//	Rotate Player
			RotateCharacter(0, -5, 0);
		}
	}
	void DownOperation()
	{
		if(!fastState && !btnAState)
		{

			// Backing up leaves the Walking value as it was.
			moveDirection = new Vector3(0,0,-0.5f);
			moveDirection = transform.TransformDirection(moveDirection);
			moveDirection *= maxBackwardSpeed ;
			
			controller.Move(moveDirection * Time.deltaTime);

		}
	}

	void RotateCharacter(float x,float y,float z)
	{
		// Direction from backPivot to this object, flattened so only yaw changes, then offset by
		// ±5 degrees from the side moves.
		Vector3 adjustVector = gameObject.transform.position - backPivot.transform.position;
		adjustVector.y = 0;
		Quaternion targetRotation = Quaternion.LookRotation(adjustVector);									
		
		targetRotation *= Quaternion.Euler (x, y, z);
		// Slerp moves Time.deltaTime × rotateSpeed of the way per frame, about 0.17 at 60 fps with
		// rotateSpeed 10.
		gameObject.transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * rotateSpeed);
	}
	#endregion
}
