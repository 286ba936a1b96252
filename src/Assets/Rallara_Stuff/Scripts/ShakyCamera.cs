using UnityEngine;

// A slow hand-held shake of the camera while enabled; disabled, the camera is back where it was.
public class ShakyCamera : MonoBehaviour
{
	public float amount = 0.05f;
	public float speed = 1.5f;

	private Vector3 restPosition;
	private float time;

	void OnEnable()
	{
		restPosition = transform.localPosition;
		time = 0f;
	}

	void Update()
	{
		time += Time.deltaTime * speed;
		Vector3 offset = new Vector3(Mathf.Sin(time * 1.3f) + Mathf.Sin(time * 2.9f) * 0.5f,
		                             Mathf.Sin(time * 1.7f + 1f) + Mathf.Sin(time * 3.1f) * 0.5f,
		                             0f) * amount;
		transform.localPosition = restPosition + offset;
	}

	void OnDisable()
	{
		transform.localPosition = restPosition;
	}
}
