using UnityEngine;
using System.Collections.Generic;

public static class AudioHelper
{
	// An item's sound for an event is the clip named after the event and the item's kind of sound:
	// Audio/tapHard, Audio/pickupSoft, Audio/dropDownWet, Audio/toggleOnLight... Silent items make none,
	// and a state restored when the scene starts (fromStart) makes none either.
	public static void playEventSound(Transform transform, AudioParams.SoundEvents soundEvent, GeneralItem.AudioType audioType, bool fromStart = false, float delay = 0f)
	{
		if (audioType == GeneralItem.AudioType.silent || fromStart)
		{
			return;
		}

		string type = audioType.ToString();
		string clipName = soundEvent.ToString() + type.Substring(0, 1).ToUpper() + type.Substring(1);
		if (Resources.Load<AudioClip>("Audio/" + clipName) == null)
		{
			return; // no sound for this event on this kind of item
		}

		AudioParams p = AudioParams.Create(clipName, transform, 1f, false, delay);
		p.soundEvent = soundEvent;
		AudioManager.Play(p);
	}

	public static void stopEventSound(Transform transform, AudioParams.SoundEvents soundEvent)
	{
		foreach (AudioParams p in SoundsIn(transform))
		{
			if (p.soundEvent == soundEvent)
			{
				AudioManager.Stop(p);
			}
		}
	}

	public static void StopClipWithName(string clipName, Transform transform)
	{
		foreach (AudioParams p in SoundsIn(transform))
		{
			if (p.clipName == clipName)
			{
				AudioManager.Stop(p);
			}
		}
	}

	public static void StopClipsInTransform(Transform transform)
	{
		foreach (AudioParams p in SoundsIn(transform))
		{
			AudioManager.Stop(p);
		}
	}

	public static AudioParams GetParametersForClipName(string clipName, Transform transform)
	{
		foreach (AudioParams p in SoundsIn(transform))
		{
			if (p.clipName == clipName)
			{
				return p;
			}
		}
		return null;
	}

	public static bool IsPlaying(string clipName, Transform transform, AudioParams except)
	{
		if (transform == null)
		{
			return false;
		}
		foreach (AudioParams p in SoundsIn(transform))
		{
			if (p != except && p.clipName == clipName && p.audio != null && p.audio.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	// The sounds of a transform: its own AudioParams and those Create made on it,
	// not the sounds of items lying on it or held by it.
	static List<AudioParams> SoundsIn(Transform transform)
	{
		List<AudioParams> sounds = new List<AudioParams>();
		AudioParams own = transform.GetComponent<AudioParams>();
		if (own != null)
		{
			sounds.Add(own);
		}
		foreach (Transform child in transform)
		{
			AudioParams p = child.GetComponent<AudioParams>();
			if (p != null && p.isTemporary)
			{
				sounds.Add(p);
			}
		}
		return sounds;
	}
}
