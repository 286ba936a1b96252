using System.Linq;
using UnityEngine;
using Xunit;

public class Job21MapTests
{
	[Fact]
	public void ThePlacesSquashToTheMusicAndATappedOneZoomsIntoItsRoomAndBackOut()
	{
		Map.willZoomOut = false;
		Scene.Load(Program.BuildMap, "Map");
		Squash[] houses = Object.FindObjectOfType<MapMusic>().squashes;
		float[] widest = new float[houses.Length];
		float minSway = 1, maxSway = 0;
		for (int frame = 0; frame < 240; frame++)
		{
			Host.Frame();
			for (int i = 0; i < houses.Length; i++) widest[i] = Mathf.Max(widest[i], houses[i].transform.localScale.x);
			minSway = Mathf.Min(minSway, Sway.globalSwayAlpha);
			maxSway = Mathf.Max(maxSway, Sway.globalSwayAlpha);
		}
		Assert.All(widest, w => Assert.True(w > 1.05f));
		Assert.True(maxSway - minSway > 0.9f);

		Transform house = GameObject.Find("Restaurant_House").transform;
		Transform cam = Camera.main.transform;
		AudioSource music = Scene.Find<AudioSource>("Music");
		float volume = music.volume;
		Vector2 at = Scene.Screen(house.position);
		Host.Touch(0, TouchPhase.Began, at);
		Host.Run(0.1f);
		Assert.Equal(0.9f, house.localScale.y, 2);
		Host.Touch(0, TouchPhase.Ended, at);
		Host.Run(1.1f);
		Assert.True(cam.position.z > -1f && Vector2.Distance(cam.position, house.position) < 1f);
		Assert.True(music.volume < volume - 0.2f);
		Assert.NotEqual("Restaurant_Door", house.Find("Restaurant_Door").GetComponent<SpriteRenderer>().sprite.name);
		Host.Run(0.5f);
		Assert.Equal("Restaurant", Application.loadedLevelName);

		Map.willZoomOut = true;
		Application.LoadLevel("Map");
		Host.Frame();
		Assert.Equal(0.5f, Camera.main.transform.position.z, 1);
		Host.Run(5);
		Assert.Equal(-1.5f, Camera.main.transform.position.z, 1);
	}
}
