using UnityEngine;
using Xunit;

public class Job19SidewalkTests
{
	[Fact]
	public void TheButtonLinesCharactersUpOnTheSidewalkThatScrollsAndLetsThemGo()
	{
		// wide places in the line: two characters make it wider than the screen
		Scene.Restaurant(() => GameObject.Find("SidewalkCharacterPositioner").GetComponent<SidewalkCharacterPositioner>().targetPositionSpacing = 10);
		SidewalkCharacterPositioner line = Scene.Find<SidewalkCharacterPositioner>("SidewalkCharacterPositioner");
		Transform sidewalk = GameObject.Find("SidewalkSurface").transform;
		Character anton = line.CharactersOnSidewalk[0];
		Vector3 button = GameObject.Find("SidewalkButton").transform.position;

		Scene.Tap(button);
		Host.Run(2);
		Assert.Equal(-4f, Camera.main.transform.position.y, 2);
		Assert.InRange(anton.transform.localPosition.x - anton.SidewalkPosition.x, -0.21f, 0.21f);

		Character visitor = Scene.Character(new Vector3(5, -2, 0));
		Scene.Drag(visitor.gameObject, new Vector3(4, -7.5f, 0));
		Assert.Equal(new[] { anton, visitor }, line.CharactersOnSidewalk.ToArray());
		Assert.Same(sidewalk, visitor.transform.parent);
		Assert.Equal(5f, visitor.transform.localPosition.x, 1);

		Program.Drag(Scene.Screen(anton.transform.position), Scene.Screen(anton.transform.position + new Vector3(2, 0, 0)));
		Assert.Equal(2f, sidewalk.position.x, 1);
		Assert.Equal(7f, visitor.transform.position.x, 1);

		Program.Drag(Scene.Screen(anton.transform.position), Scene.Screen(anton.transform.position + new Vector3(0, 6, 0)));
		Assert.Equal("FloorSurfaceBottom", anton.transform.parent.name);
		Assert.Equal(new[] { visitor }, line.CharactersOnSidewalk.ToArray());

		Scene.Tap(button);
		Host.Run(4);
		Assert.Equal(0f, Camera.main.transform.position.y, 2);
		Assert.True(visitor.transform.position.x > RoomDimensions.Instance.CameraWidth / 2 + 1);
	}

	[Fact]
	public void InARoomWhoseSidewalkCannotBeDraggedCharactersStillLineUpAndLeaveIntoTheRoom()
	{
		Scene.Restaurant(() => GameObject.Find("Sidewalk").name = "SidewalkArt");
		Character anton = Scene.Find<SidewalkCharacterPositioner>("SidewalkCharacterPositioner").CharactersOnSidewalk[0];

		Scene.Tap(GameObject.Find("SidewalkButton").transform.position);
		Assert.True(anton.IsWalking && Job15ToggleTests.Playing("characterWalkFast"));
		Host.Run(2);
		Assert.InRange(anton.transform.localPosition.x - anton.SidewalkPosition.x, -0.21f, 0.21f);

		Program.Drag(Scene.Screen(anton.transform.position), Scene.Screen(anton.transform.position + new Vector3(0, 6, 0)));
		Assert.Equal("FloorSurfaceBottom", anton.transform.parent.name);
	}
}
