using UnityEngine;
using Xunit;

public class Job02TapTests
{
	[Fact]
	public void TappingALampOnTheTableFlipsItsSpriteAndLightAndLeavesItThere()
	{
		Scene.Restaurant(() =>
		{
			Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_2", 0.6f, 1f, "Lamp_Off", "Lamp_On");
			GameObject lamp = Program.Item<DraggableItem>("Lamp_Off", GameObject.Find("Table").transform, new Vector3(-2, -0.5f, 0), "Restaurant", "Items_2").gameObject;
			lamp.AddComponent<ToggleSprite>();
			lamp.AddComponent<LightSource>().currentBrightness = 0;
		});
		GameObject lamp = GameObject.Find("Lamp_Off");
		Vector3 before = lamp.transform.position;

		Scene.Tap(before);

		Assert.Equal("Lamp_On", lamp.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(10, lamp.GetComponent<LightSource>().currentBrightness);
		Assert.Same(GameObject.Find("Table").transform, lamp.transform.parent);
		Assert.Equal(before, lamp.transform.position);

		Scene.Tap(before);

		Assert.Equal("Lamp_Off", lamp.GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal(0, lamp.GetComponent<LightSource>().currentBrightness);
	}
}
