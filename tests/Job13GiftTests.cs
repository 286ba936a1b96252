using UnityEngine;
using Xunit;

public class Job13GiftTests
{
	static string suffix { get { return Utilities.Instance.TextureSuffix(); } }

	// A store item's prefab at its Resources path, its sprites in the store's atlas.
	static GameObject StorePrefab<T>(string path, string atlas, params string[] sprites) where T : DraggableItem
	{
		Program.Atlas("Graphics/Store/Items_" + suffix + "/" + atlas, 0.8f, 0.8f, sprites);
		GameObject go = new GameObject(sprites[0]);
		Host.AddAsset(path + sprites[0], go);
		go.AddComponent<SpriteRenderer>().sprite = Program.Art(sprites[0]);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		go.AddComponent<T>();
		return go;
	}

	[Fact]
	public void AnItemOnTheGiftTableIsWrappedAndDropsOutWhenThePresentIsTapped()
	{
		Program.Register();
		Program.Effect("PresentOpeningParticles");
		foreach (string colour in new[] { "Yellow", "PolkaDot", "Green" })
			StorePrefab<DraggableGift>("Prefabs/Store/items/", "Items_4", "Present_" + colour, "Present_" + colour + "_Open");
		GiftTableSurface giftTable = null;
		Scene.Restaurant(() =>
		{
			SpriteRenderer r = Program.SpriteObject("GiftTable", GameObject.Find("Surfaces").transform, new Vector3(2, 0, 0), "Table", 0);
			giftTable = Program.BoxSurface<GiftTableSurface>(r.gameObject, new Vector2(3, 0.4f), new Vector2(0, 0.3f));
			giftTable.tabletopSprite = r;
		});
		GameObject bun = GameObject.Find("Bun");

		Scene.Drag(bun, new Vector3(2, 1, 0));
		DraggableGift gift = bun.transform.parent.GetComponent<DraggableGift>();
		Assert.Same(giftTable.transform, gift.transform.parent);
		Assert.False(bun.GetComponent<SpriteRenderer>().enabled);

		Scene.Drag(gift.gameObject, new Vector3(-2, -0.5f, 0));
		Scene.Tap(gift.transform.position);
		Assert.Same(GameObject.Find("Table").transform, bun.transform.parent);
		Assert.True(bun.GetComponent<SpriteRenderer>().enabled);
		Assert.True(gift == null || gift.GetComponent<SpriteRenderer>().sprite.name == gift.name + "_Open");
	}

	[Fact]
	public void TheGashaponMachineDropsACapsuleWithOneOfItsItemsUntilEmptyAndTheCapsuleOpens()
	{
		Program.Register();
		Program.Effect("PresentOpeningParticles");
		foreach (string colour in new[] { "Blue", "Green", "Orange", "Red", "Yellow" })
			StorePrefab<DraggableGashapon>("Prefabs/Store/Items/", "Items_2", "Gashapon_Ball_" + colour);
		Program.Atlas("Graphics/Store/Furniture_" + suffix + "/Furniture_1", 1, 1, "Store_Gashapon_Empty");
		Program.Atlas("Graphics/Restaurant/Items_" + suffix + "/Items_1", 0.6f, 0.6f, "Toy1", "Toy2");
		GashaponMachine machine = null;
		Scene.Restaurant(() =>
		{
			GameObject go = Job15ToggleTests.Thing("GashaponMachine", new Vector3(5, -1.5f, 0), "GashaponMachine");
			Job15ToggleTests.Animate<AnimatedSprite>(go);
			machine = go.AddComponent<GashaponMachine>();
			machine.newObjectPosition = new Vector3(5, -3.8f, 0);
			GameObject inside = new GameObject("gashaponItems");
			inside.transform.parent = go.transform;
			inside.transform.localPosition = new Vector3(0, 0.5f, 0);
			Program.BoxSurface<ShelfSurface>(inside, new Vector2(1, 0.2f), Vector2.zero);
			Program.Static(inside, "gashaponItems");
			foreach (string toy in new[] { "Toy1", "Toy2" })
			{
				DraggableItem item = Program.Item<DraggableItem>(toy, inside.transform, inside.transform.position, "Restaurant", "Items_1");
				item.GetComponent<SpriteRenderer>().enabled = item.GetComponent<BoxCollider2D>().enabled = false;
			}
		});

		Scene.Tap(machine.transform.position);
		Host.Run(1);
		DraggableGashapon[] capsules = Object.FindObjectsOfType<DraggableGashapon>();
		Assert.Single(capsules);
		DraggableItem toy = capsules[0].transform.GetChild(0).GetComponent<DraggableItem>();
		Assert.StartsWith("Toy", toy.name);
		Assert.IsType<FloorSurface>(capsules[0].transform.parent.GetComponent<Surface>());

		Scene.Tap(capsules[0].transform.position);
		Host.Run(1);
		Assert.True(capsules[0] == null);
		Assert.IsType<FloorSurface>(toy.transform.parent.GetComponent<Surface>());
		Assert.True(toy.GetComponent<SpriteRenderer>().enabled);

		Scene.Tap(machine.transform.position);
		Host.Run(1);
		Assert.Equal("Store_Gashapon_Empty", machine.GetComponent<SpriteRenderer>().sprite.name);
		Scene.Tap(machine.transform.position);
		Host.Run(1);
		Assert.Single(Object.FindObjectsOfType<DraggableGashapon>());
	}

	[Fact]
	public void APresentOpenedBeforeTheRoomWasSavedStaysOpenAndSilent()
	{
		Program.Register();
		StorePrefab<DraggableGift>("Prefabs/Store/items/", "Items_4", "Present_Red", "Present_Red_Open");
		Scene.Restaurant(() =>
		{
			GameObject present = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/Store/items/Present_Red"));
			present.name = "Present_Red";
			present.transform.parent = GameObject.Find("LooseItems").transform;
			present.transform.position = new Vector3(0, -3, 0);
			present.GetComponent<DraggableGift>().hasBeenUnwrapped = true;
		});

		DraggableGift gift = Scene.Find<DraggableGift>("Present_Red");
		Assert.Equal("Present_Red_Open", gift.GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(Job15ToggleTests.Playing("puff"));
	}
}
