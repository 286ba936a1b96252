using UnityEngine;

// Rocks its object to the music: MapMusic sets globalSwayAlpha, 0 to 1 over two beats.
public class Sway : MonoBehaviour
{
	public static float globalSwayAlpha = 0f;

	public float angle = 2f;

	private Quaternion originalRotation;

	void Awake()
	{
		originalRotation = transform.localRotation;
	}

	void Update()
	{
		float z = angle * Mathf.Sin(globalSwayAlpha * Mathf.PI * 2f);
		transform.localRotation = originalRotation * Quaternion.Euler(0, 0, z);
	}
}
