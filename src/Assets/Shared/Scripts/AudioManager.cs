using UnityEngine;
using System.Collections;

public static class AudioManager
{
	// the player's music setting, on unless turned off
	const string playMusicKey = "play_music";

	// unique: leave it when the same clip already plays in the same place
	public static void Play(AudioParams p, bool unique = false)
	{
		if (unique && AudioHelper.IsPlaying(p.clipName, p.isTemporary ? p.transform.parent : p.transform, p))
		{
			if (p.isTemporary)
			{
				Object.Destroy(p.gameObject);
			}
			return;
		}

		AudioClip clip = Resources.Load<AudioClip>("Audio/" + p.clipName);
		if (clip == null)
		{
			Debug.LogWarning("No audio clip Audio/" + p.clipName);
			if (p.isTemporary)
			{
				Object.Destroy(p.gameObject);
			}
			return;
		}

		AudioSource source = p.GetComponent<AudioSource>();
		if (source == null)
		{
			source = p.gameObject.AddComponent<AudioSource>();
		}
		p.StopAllCoroutines();
		source.Stop();
		source.clip = clip;
		source.volume = p.volume;
		source.pitch = p.pitch;
		source.loop = p.loop;
		source.maxDistance = p.maxDistance;
		source.priority = p.priority;
		p.StartCoroutine(PlayAfterDelay(p, source));
	}

	static IEnumerator PlayAfterDelay(AudioParams p, AudioSource source)
	{
		if (p.delay > 0)
		{
			yield return new WaitForSeconds(p.delay);
		}
		source.Play();

		if (p.loop || !p.isTemporary)
		{
			yield break;
		}
		while (source.isPlaying)
		{
			yield return null;
		}
		Object.Destroy(p.gameObject);
	}

	public static void Stop(AudioParams p)
	{
		p.StopAllCoroutines();
		AudioSource source = p.GetComponent<AudioSource>();
		if (source != null)
		{
			source.Stop();
		}
		if (p.isTemporary)
		{
			// out of its owner at once, so it is not found again before it goes
			p.transform.parent = null;
			Object.Destroy(p.gameObject);
		}
	}

	public static bool AllowedToPlayMusic()
	{
		return PlayerPrefs.GetInt(playMusicKey, 1) == 1;
	}
}
