// Stand-in for Unity 4's audio and iOS device classes: AudioSource (a device stand-in: nothing is heard, but the
// play head advances with game time at pitch speed), AudioClip, iPhone.generation and LocalNotification.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int sampleCount, channelCount, sampleRate;

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
			return new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, sampleRate = frequency };
		}

		public int samples { get { return sampleCount; } }
		public int channels { get { return channelCount; } }
		public int frequency { get { return sampleRate; } }
		public float length { get { return (float)sampleCount / sampleRate; } }
	}

	public class AudioSource : Behaviour
	{
		static readonly HashSet<AudioSource> sounding = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

		static AudioSource() { Host.Tick += Advance; }

		bool playing;
		double position;  // seconds into the clip

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public int priority = 128;
		public float maxDistance = 500f;

		public bool isPlaying { get { return playing && clip != null; } }

		public float time
		{
			get { return (float)position; }
			set { position = clip == null ? 0 : Math.Clamp(value, 0.0, clip.length); }
		}
		public int timeSamples
		{
			get { return clip == null ? 0 : Math.Min((int)(position * clip.frequency), clip.samples); }
			set { position = clip == null ? 0 : Math.Clamp(value, 0, clip.samples) / (double)clip.frequency; }
		}

		// A playing source starts over; a stopped one starts from its time (0 after Stop).
		public void Play()
		{
			if (clip == null) { Debug.LogWarning("AudioSource.Play: no clip on " + name); return; }
			if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (playing) position = 0;
			playing = true;
			sounding.Add(this);
		}

		public void Stop()
		{
			playing = false;
			position = 0;
			sounding.Remove(this);
		}

		// Once a frame, after the updates: every playing source moves its play head on by the frame's time.
		static void Advance()
		{
			HashSet<AudioSource> all = new HashSet<AudioSource>(sounding, ReferenceEqualityComparer.Instance);
			foreach (AudioSource s in Object.FindObjectsOfType<AudioSource>()) if (s.playing) all.Add(s);
			foreach (AudioSource s in all)
			{
				if (s == null) { sounding.Remove(s); continue; }
				if (!s.playing) { sounding.Remove(s); continue; }
				sounding.Add(s);
				if (s.clip == null || !s.enabled || !s.gameObject.activeInHierarchy) { s.Stop(); continue; }
				s.Step(Time.deltaTime);
			}
		}

		void Step(double dt)
		{
			position += dt * pitch;
			double length = clip.length;
			if (position >= length - 1e-6 || position < 0)
			{
				if (loop && length > 0) { position %= length; if (position < 0) position += length; }
				else Stop();
			}
		}
	}

	public enum iPhoneGeneration
	{
		Unknown, iPhone4, iPhone4S, iPhone5, iPhone5C, iPhone5S, iPodTouch4Gen, iPodTouch5Gen, iPad3Gen, iPad4Gen, iPadAir1,
		iPhoneUnknown, iPadUnknown, iPodTouchUnknown
	}

	public static class iPhone
	{
		// Settable so the host can pretend to be another device; a recent iPad by default.
		public static iPhoneGeneration generation { get; set; } = iPhoneGeneration.iPadAir1;
	}

	// Unity's iOS local notification; the game only declares a field of it.
	public sealed class LocalNotification { }
}
