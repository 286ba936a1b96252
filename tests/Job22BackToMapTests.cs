using System.IO;
using UnityEngine;
using Xunit;

public class Job22BackToMapTests
{
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheBackButtonCancelsTheTouchesSavesTheRoomAndLoadsTheMap(bool withSceneSwitch)
	{
		Scene.Restaurant(() => { if (!withSceneSwitch) Object.Destroy(GameObject.Find("SceneSwitch")); });
		Transform bun = GameObject.Find("Bun").transform;
		GameObject.Find("Steak").transform.position = new Vector3(2.5f, -3, 0);
		Vector2 back = Scene.Screen(GameObject.Find("BackButton").transform.position);
		Host.Touch(1, TouchPhase.Began, Scene.Screen(bun.position));
		Host.Touch(0, TouchPhase.Began, back);
		Host.Frame();
		Vector3 held = bun.position;
		Host.Touch(0, TouchPhase.Ended, back);
		Host.Touch(1, TouchPhase.Moved, Scene.Screen(bun.position + Vector3.up * 2));
		Host.Frame();
		Assert.Equal(held, bun.position);
		if (withSceneSwitch)
			Assert.Equal(Color.white, Scene.Find<SpriteRenderer>("SceneSwitchFade").sprite.texture.GetPixel(0, 0));

		Host.Run(1);
		Assert.Equal("Map", Application.loadedLevelName);
		string save = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PersistentData_TelvelixTown.xml"));
		Assert.Contains("UniqueID=\"Restaurant_Steak\" OriginalScene=\"Restaurant\" xPos=\"2.5\"", save);
	}
}
