using UnityEngine;

// Tilts the title logo one way or the other on the beat (TitleMusic) and eases over to it.
public class BeatSway : MonoBehaviour
{
	public float angle = 3f;
	public float swaySpeed = 6f;

	private Quaternion originalRotation;
	private float currentAngle = 0f;
	private float targetAngle = 0f;

	void Awake()
	{
		originalRotation = transform.localRotation;
	}

	public void Sway(bool goUp)
	{
		targetAngle = goUp ? angle : -angle;
	}

	void Update()
	{
		currentAngle = Mathf.Lerp(currentAngle, targetAngle, Time.deltaTime * swaySpeed);
		transform.localRotation = originalRotation * Quaternion.Euler(0, 0, currentAngle);
	}
}
