using UnityEngine;
using Xunit;

public class Job17ConveyorTests
{
	[Fact]
	public void AnItemRidesTheConveyorAndIsScannedOnceDraggedItemsButNotMoneyOrCharactersToo()
	{
		Program.Register();
		Program.Clip("registerBlip", 60);
		Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_1", 0.6f, 0.6f, "Coin");
		Scene.Restaurant(() =>
		{
			GameObject belt = Job15ToggleTests.Thing("Conveyor", new Vector3(2, 1.5f, 0), "Conveyor");
			belt.transform.parent = GameObject.Find("Surfaces").transform;
			Job15ToggleTests.Animate<AnimatedSprite>(belt);
			ConveyoringSurface conveyor = Program.BoxSurface<ConveyoringSurface>(belt, new Vector2(5, 0.4f), new Vector2(0, 0.3f));
			conveyor.direction = Vector3.right;
			conveyor.speed = 0.02f;
			GameObject reader = new GameObject("BarCodeReader");
			reader.transform.position = new Vector3(-1.5f, 3.2f, 0);
			reader.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
			conveyor.barCodeReader = reader.AddComponent<BarCodeReader>();
			Program.Item<DraggableMoney>("Coin", GameObject.Find("LooseItems").transform, new Vector3(-2.5f, -3, 0), "Restaurant", "Items_1");
		});
		Transform reader = GameObject.Find("BarCodeReader").transform;
		GameObject bun = GameObject.Find("Bun");
		Character anton = Scene.Character(new Vector3(-3, 2, 0));
		Host.Run(0.5f);

		Scene.Drag(bun, new Vector3(1, 2.5f, 0));
		Assert.Same(GameObject.Find("Conveyor").transform, bun.transform.parent);
		Host.Run(5);
		Assert.Equal(1.97f + 0.5f, bun.transform.localPosition.x, 1);
		Assert.Equal(1, reader.childCount);
		Assert.Equal("registerBlip", reader.GetChild(0).GetComponent<AudioSource>().clip.name);

		Scene.Drag(GameObject.Find("Coin"), reader.position);
		Scene.Drag(anton.gameObject, reader.position);
		Assert.Equal(1, reader.childCount);

		Scene.Drag(GameObject.Find("Steak"), reader.position);
		Assert.Equal(2, reader.childCount);
	}
}
