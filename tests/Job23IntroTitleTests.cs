using UnityEngine;
using Xunit;

public class Job23IntroTitleTests
{
	[Theory]
	[InlineData(768, "Telvelix_Town_960.mp4")]
	[InlineData(1536, "Telvelix_Town_1280.mp4")]
	public void TheIntroPlaysItsMovieThenTheTitleBouncesAndSwaysToTheMusicAndPlayLoadsTheMap(int screenHeight, string movie)
	{
		Program.Register();
		Host.ScreenHeight = screenHeight;
		try
		{
			Scene.Load(Host.Scenes["Intro"], "Intro");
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

		Scene.Tap(play.position);
		Host.Run(1);
		Assert.Equal("Map", Application.loadedLevelName);
	}
}
