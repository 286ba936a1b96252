using UnityEngine;
using Xunit;

public class Job18LightingTests
{
	// The Restaurant as the example builds it, its floor lamp at the left on, lighting 5 units around and the background, and a mirror.
	static LightSource Lamp()
	{
		Scene.Restaurant(() => new GameObject("MirrorCamera").AddComponent<MirrorCamera>().maxColor = Color.white);
		return Scene.Find<LightSource>("Lamp");
	}

	[Fact]
	public void LampsTintTheSpritesNearThemTheBackgroundAndTheMirrorFromTheStart()
	{
		GameObject lamp = Lamp().gameObject;
		SpriteRenderer wall = Scene.Find<SpriteRenderer>("Wall"), tile = GameObject.Find("Sidewalk").GetComponentInChildren<SpriteRenderer>();
		SpriteRenderer bun = Scene.Find<SpriteRenderer>("Bun"), pan = Scene.Find<SpriteRenderer>("FryingPan");
		Camera mirror = Scene.Find<Camera>("MirrorCamera");

		Assert.True(wall.color == Color.white && tile.color == Color.white && mirror.backgroundColor == Color.white);
		Assert.True(bun.color.r > 0.1f && pan.color == Color.blue);

		Scene.Drag(lamp, new Vector3(4, -3, 0));
		Assert.True(pan.color.r > 0.1f && bun.color == Color.blue);

		Scene.Tap(lamp.transform.position);
		Assert.True(wall.color == Color.blue && tile.color == Color.blue && mirror.backgroundColor == Color.blue && bun.color == Color.blue);
	}

	[Fact]
	public void TintGrowsWithTheLightInRangeAboveAShareOfTheBackgroundLight()
	{
		LightSource lamp = Lamp();
		LightManager lights = LightManager.Instance;
		SpriteRenderer probe = Program.SpriteObject("Probe", null, Vector3.zero, "Bun", 0);
		System.Func<float, float> red = d => { probe.transform.position = lamp.transform.position + new Vector3(d, 0, 0); return lights.getTintForSprite(probe).r; };

		// brightness 2 * 10 * (1 - d / 5), held within 0.8 and 1 times the background's 10; tint 1 - 8 / brightness
		Assert.Equal(0.2f, red(1), 3);
		Assert.Equal(1 - 8 / 9f, red(2.75f), 3);
		Assert.Equal(0f, red(4), 3);
		Assert.Equal(0f, red(6), 3);
		Assert.True(lights.getTintForSprite(probe, true) == lights.bgColor && lights.bgColor == Color.white);

		Scene.Tap(lamp.transform.position);
		Assert.Equal(0f, red(1), 3);
	}
}
