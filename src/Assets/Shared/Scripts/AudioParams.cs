using UnityEngine;

// How one sound plays: set in the inspector on an item, or made for a single sound by Create.
public class AudioParams : MonoBehaviour
{
	public enum SoundEvents { tap, pickup, dropDown, toggleOn, toggleOff, toggleOnOff, custom }

	public string clipName;
	public float volume = 1f;
	public float pitch = 1f;
	public bool loop = false;
	public float delay = 0f;
	public float maxDistance = 60f;
	public int priority = 128;
	// where the sound is, relative to the transform it belongs to
	public float x = 0f;
	public float y = 0f;
	public SoundEvents soundEvent = SoundEvents.custom;

	// true when Create made the GameObject for this sound alone; it goes when the sound ends
	[HideInInspector]
	public bool isTemporary = false;

	public static AudioParams Create(string clipName, Transform at = null, float volume = 1f, bool loop = false, float delay = 0f, float pitch = 1f, float maxDistance = 60f, float x = 0f, float y = 0f)
	{
		GameObject soundObject = new GameObject("Sound_" + clipName);
		if (at != null)
		{
			soundObject.transform.parent = at;
			soundObject.transform.localPosition = new Vector3(x, y, 0);
		}
		else
		{
			soundObject.transform.position = new Vector3(x, y, 0);
		}

		AudioParams p = soundObject.AddComponent<AudioParams>();
		p.clipName = clipName;
		p.volume = volume;
		p.loop = loop;
		p.delay = delay;
		p.pitch = pitch;
		p.maxDistance = maxDistance;
		p.x = x;
		p.y = y;
		p.isTemporary = true;
		return p;
	}
}
