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
}
