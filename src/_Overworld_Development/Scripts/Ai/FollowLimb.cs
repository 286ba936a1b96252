/*
 * Swings a limb about a pivot in response to its parent's movement, or turns it toward a target
 * item, easing the rotation each frame. Awake records the start angle, the pivot offset and the
 * allowed angle range. Each Update derives a target angle from how far the parent moved locally
 * since the previous frame, clamps it, lerps toward it, and repositions the limb so it turns about
 * the pivot rather than its own origin. Freeze methods fix the target until UnFreeze; a target
 * item overrides movement.
 */
using UnityEngine;

public class FollowLimb : MonoBehaviour
{
	public Transform PivotTransform;

	public float ReturnToStartRotationWeight = 1.0f;

	public float MaxCWAngleDeviation = 180f;

	public float MaxACWAngleDeviation = 180f;

	private Vector3 pivotOffset = Vector3.zero;

	private Transform previousCharacterParent;
	private Transform previousParent;

	public float startAngle;
	private float targetAngle;

	private float minAngle;
	private float maxAngle;

	private Vector3 previousParentPosition = Vector3.zero;
	private float previousRotation;
	private float currentRotation;

	bool frozen = false;
	public bool isOnStartMenu =	false;

	float lerpSpeed = 7.0f;

	private GameObject targetItem;
	public GameObject TargetItem
	{
		get
		{
			return targetItem;
		}
		set
		{
			targetItem = value;
		}
	}

	private Transform limbTransform;

	void Awake ()
	{
		// The pivot is moved to the limb's depth, so the offset lies purely in the xy plane and
		// can later be rotated about z.
		Vector3 pivotPos = PivotTransform.position;
		pivotPos.z = transform.position.z;
		PivotTransform.position = pivotPos;
		pivotOffset = PivotTransform.position - transform.position;
		startAngle = transform.localRotation.eulerAngles.z;
		
		targetAngle = startAngle;
		
		this.previousParentPosition = this.transform.parent.localPosition;
		this.previousCharacterParent = this.transform.parent.parent;
		
		// Example: start 10°, anticlockwise 30°, clockwise 45° give a range of −20° to 55°,
		// compared against the raw unwrapped target.
		this.minAngle = startAngle - this.MaxACWAngleDeviation;
		this.maxAngle = startAngle + this.MaxCWAngleDeviation;

		this.limbTransform = this.transform;
	}
	
	void Start()
	{
		this.currentRotation = this.transform.localEulerAngles.z;
		this.previousRotation = this.currentRotation;
	}
	
	void Update()
	{
		// When the limb moves to another character, the reference position resets, so reparenting
		// does not register as a sudden movement.
		if (this.previousCharacterParent != this.limbTransform.parent.parent)
		{
			this.previousCharacterParent = this.limbTransform.parent.parent;
			this.previousParentPosition = this.limbTransform.parent.localPosition;
		}
		
		Vector3 difference = (this.limbTransform.parent.localPosition - this.previousParentPosition);
		difference.z = 0f;
		
		if (targetItem != null)
		{
			// Vector3.Angle is unsigned (0–180), so the sign is set from the x direction. The
			// result is then taken halfway back toward the start angle.
			Vector3 pointingDir = PivotTransform.position - targetItem.transform.position;
			targetAngle = Vector3.Angle(Vector3.up, pointingDir);
			if (pointingDir.x > 0)
			{
				targetAngle *= -1;
			}
			
			targetAngle = Mathf.LerpAngle(startAngle, targetAngle, 0.5f);
		}
		else if (!frozen)
		{
			if (isOnStartMenu)
			{
				// On the start menu, vertical motion is exaggerated 3–6× and horizontal motion
				// dropped, with a random easing speed each frame.
				difference.y *= Random.Range(3f, 6f);
				difference.x = 0f;
				lerpSpeed = Random.Range(2.5f, 4.0f);

			}
			if (difference.magnitude > 0)
			{
				targetAngle = Vector3.Angle(Vector3.up, difference);
				if (difference.x > 0)
				{
					targetAngle *= -1;
				}
			}
			
			// Example: weight 2 gives speed 0.5, so a movement of 0.4 units gives t = 0.2, a
			// target 20% of the way from the start angle toward the movement angle.
			float returnLerpSpeed = ReturnToStartRotationWeight != 0 ? 
				1 / ReturnToStartRotationWeight : 
					float.PositiveInfinity;
			
			// A target within 0.1° of the start snaps exactly to it.
			if (startAngle - targetAngle > 0.1f || startAngle - targetAngle < -0.1f )
			{

				targetAngle = Mathf.LerpAngle(startAngle, targetAngle, difference.magnitude * returnLerpSpeed);
				// use for smooth transition
			}
			else
			{
				targetAngle = startAngle;
			}

		}
		
		if (!frozen)
		{
			if (targetAngle < minAngle)
			{
				targetAngle = minAngle;
			}
			else if (targetAngle > maxAngle)
			{
				targetAngle = maxAngle;
			}
		}
		// Eases by deltaTime × lerpSpeed of the remaining gap per frame; for example, 0.02 s × 7
		// closes 14%.
		if (this.currentRotation - targetAngle > 0.1f || this.currentRotation - targetAngle < -0.1f)
		{
			float lerpedAngle = Mathf.LerpAngle(this.currentRotation, 
			                                    targetAngle, 
			                                    Time.deltaTime * lerpSpeed);
			this.currentRotation = lerpedAngle;
			limbTransform.localEulerAngles = new Vector3(0f, 0f, lerpedAngle);
		}

		if (this.currentRotation != this.previousRotation)
		{
			Quaternion targetDir = Quaternion.identity;
			// The pivot offset is rotated by how far the limb is now turned from its start angle,
			// so the limb orbits the pivot.
			targetDir.eulerAngles = new Vector3(0.0f, 0.0f, limbTransform.rotation.eulerAngles.z - startAngle);
			
			float posZ = this.limbTransform.position.z;

			Vector3 position = PivotTransform.position - (targetDir * pivotOffset);
			position.z = posZ;

			if (this.limbTransform.position.x != position.x ||
			    this.limbTransform.position.y != position.y)
			{
				// do this to avoid unneccessary updates of the mesh
				this.limbTransform.position = position;
			}
		}
		
		// Stored for the next frame's movement difference and rotation-change check.
		this.previousCharacterParent = this.limbTransform.parent.parent;
		this.previousParentPosition = this.limbTransform.parent.localPosition;
		this.previousRotation = this.currentRotation;
		
		if (Mathf.Abs(this.currentRotation - targetAngle) < 0.1f)
		{
			return;
		}
		
		// Re-reads the angle from the transform, which reports it in the 0–360 range.
		this.currentRotation = this.transform.localEulerAngles.z;
	}

	public void setStartAngleHard()
	{
		targetAngle = startAngle;
		this.transform.localRotation = Quaternion.Euler(0, 0, startAngle);
	}
	
	public void FreezeAtOriginalRotation()
	{
		frozen = true;
		targetAngle = startAngle;
	}

	public void FreezeAtAngle(float angle)
	{
		frozen = true;
		targetAngle = angle;
	}
	public void UnFreeze()
	{
		frozen = false;
	}

}
