using UnityEngine;
using Xunit;

public class Job27ResetButtonTests
{
	static void BuildResetScene()
	{
		Program.MainCamera();
		new GameObject("InputManager").AddComponent<InputManager>();
		GameObject button = Program.SpriteObject("ResetButton", null, new Vector3(3, 3, 0), "Reset_Button", 100).gameObject;
		button.AddComponent<BoxCollider2D>();
		button.AddComponent<ResetButton>().EventName = "ResetGame";
	}

	[Fact]
	public void TheResetButtonIsGoneOnTheFirstRunAndLaterSpinsAndSendsItsEvent()
	{
		Scene.Load(BuildResetScene, "Reset");
		Assert.Null(GameObject.Find("ResetButton"));

		Application.LoadLevel("Reset");
		Host.Frame();
		Transform button = GameObject.Find("ResetButton").transform;
		string sent = null;
		Events.Instance.AddListener<Button.ButtonEvent>(e => sent = e.Name);
		Scene.Tap(button.position);
		Assert.Equal("ResetGame", sent);
		Assert.InRange(button.eulerAngles.z, 10, 350);
	}
}
