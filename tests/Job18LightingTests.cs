using UnityEngine;
using Xunit;

public class Job18LightingTests
{
	// The Restaurant with a switched-off floor lamp at the left that lights 5 units around and the background, and a mirror.
	static LightSource Lamp()
	{
		Program.Register();
		if (SpriteTextureLoader.GetSprite("Graphics/Restaurant/Items_SUFFIX/Items_1", "Lamp") == null)
			Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_1", 0.6f, 1.5f, "Lamp");
		Scene.Restaurant(() =>
		{
			LightSource lamp = Program.Item<DraggableItem>("Lamp", GameObject.Find("LooseItems").transform, new Vector3(-5, -3, 0), "Restaurant", "Items_1").gameObject.AddComponent<LightSource>();
			lamp.currentBrightness = 0;
			lamp.range = 5;
			new GameObject("MirrorCamera").AddComponent<MirrorCamera>().maxColor = Color.white;
		});
		return Scene.Find<LightSource>("Lamp");
	}

	[Fact]
	public void LampsTintTheSpritesNearThemTheBackgroundAndTheMirror()
	{
		GameObject lamp = Lamp().gameObject;
		SpriteRenderer wall = Scene.Find<SpriteRenderer>("Wall"), bun = Scene.Find<SpriteRenderer>("Bun"), chicken = Scene.Find<SpriteRenderer>("Chicken");
		Camera mirror = Scene.Find<Camera>("MirrorCamera");

		Scene.Tap(lamp.transform.position);
		Assert.True(wall.color == Color.white && mirror.backgroundColor == Color.white);
		Assert.Equal(0.2f, bun.color.r, 3);
		Assert.True(chicken.color == Color.blue);

		Scene.Drag(lamp, new Vector3(2, -1, 0));
		Assert.True(bun.color == Color.blue);
		Assert.Equal(0.2f, chicken.color.r, 3);

		Scene.Tap(lamp.transform.position);
		Assert.True(wall.color == Color.blue && mirror.backgroundColor == Color.blue && chicken.color == Color.blue);
	}

	[Fact]
	public void TintGrowsWithTheLightInRangeAboveAShareOfTheBackgroundLight()
	{
		LightSource lamp = Lamp();
		LightManager lights = LightManager.Instance;
		SpriteRenderer probe = Program.SpriteObject("Probe", null, Vector3.zero, "Bun", 0);
		System.Func<float, float> red = d => { probe.transform.position = lamp.transform.position + new Vector3(d, 0, 0); return lights.getTintForSprite(probe).r; };

		Scene.Tap(lamp.transform.position);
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
