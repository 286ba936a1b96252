using UnityEngine;
using Xunit;

public class Job23IntroTitleTests
{
	static void BuildStartScreen()
	{
		Program.MainCamera();
		GameObject music = new GameObject("TitleMusic");
		music.AddComponent<AudioSource>().clip = Program.Clip("titleMusic", 16);
		TitleMusic title = music.AddComponent<TitleMusic>();
		title.playGameButton = Program.SpriteObject("PlayGame", null, new Vector3(0, -2, 0), "PlayGame", 10).gameObject.AddComponent<PlayGame>();
		title.logo = Program.SpriteObject("Logo", null, new Vector3(0, 2, 0), "Logo", 10).gameObject.AddComponent<BeatSway>();
	}

	[Theory]
	[InlineData(768, "Telvelix_Town_960.mp4")]
	[InlineData(1536, "Telvelix_Town_1280.mp4")]
	public void TheIntroPlaysItsMovieThenTheTitleBouncesAndSwaysToTheMusic(int screenHeight, string movie)
	{
		Program.Register();
		Host.ScreenHeight = screenHeight;
		try
		{
			Host.Scenes["StartScreen"] = BuildStartScreen;
			Scene.Load(() => new GameObject("Intro").AddComponent<Intro>().white = new Texture2D(1, 1), "Intro");
		}
		finally { Host.ScreenHeight = 768; }
		Assert.Equal(movie, Handheld.lastMoviePath);
		Assert.Equal("StartScreen", Application.loadedLevelName);

		Transform play = GameObject.Find("PlayGame").transform, logo = GameObject.Find("Logo").transform;
		float biggest = 0, lowest = 0, highest = 0;
		for (int frame = 0; frame < 180; frame++)
		{
			Host.Frame();
			float tilt = (logo.eulerAngles.z + 180) % 360 - 180;
			biggest = Mathf.Max(biggest, play.localScale.x);
			lowest = Mathf.Min(lowest, tilt);
			highest = Mathf.Max(highest, tilt);
		}
		Assert.True(biggest > 1.1f);
		Assert.True(lowest < -1 && highest > 1);
	}
}
