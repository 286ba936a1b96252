using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Job25MusicTests
{
	class Beats : MusicBeats
	{
		public List<float> at = new List<float>();
		protected override void Beat(int beat) { at.Add(audio.time); }
	}

	static void BuildMusicScene()
	{
		GameObject song = new GameObject("Song");
		AudioSource source = song.AddComponent<AudioSource>();
		source.clip = Program.Clip("song", 16);
		source.loop = true;
		song.AddComponent<FadingMusic>().maxVolume = 0.8f;
		song.AddComponent<RememberSoundTime>();
		song.AddComponent<Beats>();
		source.Play();
		Program.Clip("wind");
		GameObject wind = new GameObject("Wind");
		wind.AddComponent<Ambience>();
		AudioParams p = wind.GetComponent<AudioParams>();
		p.clipName = "wind";
		p.volume = 0.5f;
		p.loop = true;
	}

	[Fact]
	public void MusicFadesInBeatsOnTimeResumesInItsLevelAmbiencePlaysAndAllIsSilentWhenMusicIsOff()
	{
		Scene.Load(BuildMusicScene, "Music");
		AudioSource song = Scene.Find<AudioSource>("Song"), wind = Scene.Find<AudioSource>("Wind");
		Assert.InRange(song.volume, 0.2f, 0.3f);
		Assert.True(wind.isPlaying && wind.clip.name == "wind" && wind.loop && wind.volume == 0.5f);
		Host.Run(3.6f);
		Assert.Equal(0.8f, song.volume);
		List<float> beats = Scene.Find<Beats>("Song").at;
		Assert.Equal(9, beats.Count);
		for (int i = 0; i < beats.Count; i++) Assert.Equal(i * 0.5f, beats[i], 1);

		Application.LoadLevel("Map");
		Host.Run(1);
		Application.LoadLevel("Music");
		Host.Frame();
		Assert.Equal(4.1f, Scene.Find<AudioSource>("Song").time, 1);

		PlayerPrefs.SetInt("play_music", 0);
		Application.LoadLevel("Map");
		Host.Run(1);
		Assert.False(Scene.Find<AudioSource>("Music").isPlaying);
	}
}
