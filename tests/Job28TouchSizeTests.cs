using UnityEngine;
using Xunit;

public class Job28TouchSizeTests
{
	[Fact]
	public void LooseItemsGetTheMinimumTouchSizeForTheDpiButContainersKeepTheirs()
	{
		float dpi = Host.ScreenDpi;
		Host.ScreenDpi = 326;
		ColliderTools.minTouchSizeInUnits = 0;
		try
		{
			Scene.Restaurant();
			// 0.27 inch at 326 dpi is 88 pixels; the camera shows 76.8 pixels a unit
			float min = 326 * 0.26993865f / (768 / 10f);
			Assert.Equal(new Vector2(min, min), Scene.Find<BoxCollider2D>("Bun").size);
			Assert.Equal(new Vector2(1.6f, 0.6f), Scene.Find<BoxCollider2D>("FryingPan").size);
		}
		finally
		{
			Host.ScreenDpi = dpi;
			ColliderTools.minTouchSizeInUnits = 0;
		}
	}
}
