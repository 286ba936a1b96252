using UnityEngine;
using Xunit;

public class Job01DragTests
{
	[Fact]
	public void AnItemDroppedAboveTheTableRestsOnIt()
	{
		Scene.Restaurant();
		GameObject bun = GameObject.Find("Bun");
		TabletopSurface table = Scene.Find<TabletopSurface>("Table");

		Scene.Drag(bun, new Vector3(-2, -0.5f, 0));

		Assert.Same(table.transform, bun.transform.parent);
		Assert.Contains(bun.GetComponent<GeneralItem>(), table.ItemsOnSurface.ToArray());
		Assert.Equal(table.TopEdge() + 0.3f, bun.transform.position.y, 2);
	}

	[Fact]
	public void ItemsDroppedOnAShelfAStackOrAboveNothingRestRotatedOnTheirSurface()
	{
		Scene.Restaurant(() =>
		{
			GameObject shelf = new GameObject("Shelf");
			shelf.transform.parent = GameObject.Find("Surfaces").transform;
			shelf.transform.position = new Vector3(-2, 1.5f, 0);
			Program.BoxSurface<ShelfSurface>(shelf, new Vector2(3, 0.3f), Vector2.zero);
			Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_2", 1.4f, 0.2f, "Plate");
			Program.Item<DraggableItem>("Plate", GameObject.Find("LooseItems").transform, new Vector3(1, -2, 0), "Restaurant", "Items_2").gameObject.AddComponent<StackableSurface>();
			foreach (DraggableItem item in Object.FindObjectsOfType<DraggableItem>()) item.rotationOnShelf = 10;
		});
		DraggableItem steak = Scene.Find<DraggableItem>("Steak"), chicken = Scene.Find<DraggableItem>("Chicken"), bun = Scene.Find<DraggableItem>("Bun");
		ShelfSurface shelf = Scene.Find<ShelfSurface>("Shelf");
		StackableSurface plate = Scene.Find<StackableSurface>("Plate");
		Surface floor = Scene.Find<Surface>("FloorSurfaceBottom");

		Scene.Drag(steak.gameObject, new Vector3(-2, 2, 0));
		Scene.Drag(chicken.gameObject, plate.transform.position + new Vector3(0, 0.3f, 0));
		Scene.Drag(bun.gameObject, new Vector3(-5, 3, 0));

		Assert.Same(shelf.transform, steak.transform.parent);
		Assert.Contains(steak, shelf.ItemsOnSurface.ToArray());
		Assert.Equal(shelf.BottomEdge(), steak.GetBottomPos(), 2);
		Assert.Same(plate.transform, chicken.transform.parent);
		Assert.Contains(chicken, plate.ItemsOnSurface.ToArray());
		Assert.Equal(plate.TopEdge() + plate.yOffset, chicken.GetBottomPos(), 2);
		Assert.Same(floor.transform, bun.transform.parent);
		Assert.Contains(bun, floor.ItemsOnSurface.ToArray());
		Assert.InRange(bun.GetBottomPos(), floor.BottomEdge(), floor.TopEdge());
		foreach (DraggableItem item in new[] { steak, chicken, bun }) Assert.Equal(10, item.transform.eulerAngles.z, 1);
		Assert.True(bun.GetSortingOrder() > steak.GetSortingOrder());
	}

	[Fact]
	public void InARoomWithoutABottomFloorAnItemDroppedAboveNothingIsLetGo()
	{
		DraggableItem bun = null;
		string log = Scene.Log(() =>
		{
			Scene.Restaurant(() =>
			{
				GameObject floor = GameObject.Find("FloorSurfaceBottom");
				floor.name = "Floor";
				floor.transform.position = new Vector3(30, -4.25f, 0);
			});
			bun = Scene.Find<DraggableItem>("Bun");
			Scene.Drag(bun.gameObject, new Vector3(-5, 3, 0));
		});

		Assert.DoesNotContain("Exception", log);
		Assert.False(bun.IsBeingDragged);
	}

	[Fact]
	public void AnItemDroppedOverTheEndOfASlopedShelfIsPulledInsideItsOutline()
	{
		Scene.Restaurant(() =>
		{
			GameObject shelf = new GameObject("Shelf");
			shelf.transform.parent = GameObject.Find("Surfaces").transform;
			shelf.transform.position = new Vector3(2, 1.5f, 0);
			shelf.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1.5f, -0.2f), new Vector2(1.5f, -0.2f), new Vector2(1, 0.2f), new Vector2(-1, 0.2f) };
			shelf.AddComponent<ShelfSurface>();
		});
		GameObject steak = GameObject.Find("Steak");

		Scene.Drag(steak, new Vector3(3.9f, 2, 0));

		Assert.Equal("Shelf", steak.transform.parent.name);
		Assert.Equal(1.3f, steak.GetComponent<DraggableItem>().GetBottomPos(), 2);
		Assert.Equal(3f, steak.transform.position.x, 2);
	}
}
