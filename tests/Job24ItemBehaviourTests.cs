using System;
using UnityEngine;
using Xunit;

public class Job24ItemBehaviourTests
{
	static Transform Hand(Component clock, string name)
	{
		Transform hand = new GameObject(name).transform;
		hand.parent = clock.transform;
		Program.SpriteObject(name + "Sprite", hand, clock.transform.position, name, 0);
		return hand;
	}

	static float Off(Transform hand, double degrees)
	{
		return Vector3.Angle(hand.localRotation * Vector3.up, Quaternion.Euler(0, 0, (float)(degrees % 360)) * Vector3.up);
	}

	[Fact]
	public void PopperSpongeComputerAndClockDoTheirThings()
	{
		Scene.Restaurant(() =>
		{
			Program.Effect("ConfettiParticles");
			Program.Effect("CleaningSpongeParticels");
			Scene.Item<DraggablePartyPopper>("PartyPopper", new Vector3(-5, -3, 0));
			Scene.Item<DraggableItem>("Sponge", new Vector3(5, -3, 0)).gameObject.AddComponent<Emitter>();
			Computer computer = Scene.Item<Computer>("Computer", new Vector3(-3, 0, 0));
			computer.textMesh = new GameObject("ComputerText").AddComponent<TextMesh>();
			computer.textMesh.transform.parent = computer.transform;
			computer.gameObject.AddComponent<AudioParams>();
			ClockBehaviour clock = Scene.Item<DraggableClock>("Clock", new Vector3(-1, 0, 0)).GetComponent<ClockBehaviour>();
			clock.hours = Hand(clock, "Hours");
			clock.minutes = Hand(clock, "Minutes");
		});

		GameObject popper = GameObject.Find("PartyPopper");
		Scene.Tap(popper.transform.position);
		Assert.True(popper.GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.False(popper.renderer.enabled);
		Host.Run(1.1f);
		Assert.True(popper == null);

		GameObject sponge = GameObject.Find("Sponge");
		Vector2 at = Scene.Screen(sponge.transform.position);
		Host.Touch(0, TouchPhase.Began, at);
		for (int i = 1; i <= 12; i++) Host.Touch(0, TouchPhase.Moved, at + new Vector2(i % 2 * 80, 40 + i * 5));
		Host.Run(0.3f);
		ParticleSystem suds = sponge.GetComponentInChildren<ParticleSystem>();
		Assert.True(suds.isPlaying && suds.particleCount > 0);
		Host.Touch(0, TouchPhase.Ended, at);
		Host.Frame();
		Assert.False(suds.isPlaying);

		Computer typing = Scene.Find<Computer>("Computer");
		Assert.Equal("x=1", typing.textMesh.text);
		Scene.Tap(typing.transform.position);
		Assert.Equal("x=1 \ny", typing.textMesh.text);

		ClockBehaviour hands = Scene.Find<ClockBehaviour>("Clock");
		TimeSpan now = DateTime.Now.TimeOfDay;
		Host.Frame();
		Assert.InRange(Off(hands.hours, now.TotalHours * -30), 0, 1);
		Assert.InRange(Off(hands.minutes, now.TotalMinutes * -6), 0, 1);
		Scene.Drag(hands.gameObject, new Vector3(4, -1, 0));
		Assert.Equal(hands.renderer.sortingOrder, hands.hours.GetChild(0).renderer.sortingOrder);
		Assert.Equal(hands.renderer.sortingOrder, hands.minutes.GetChild(0).renderer.sortingOrder);
	}

	[Fact]
	public void CharacterBlinksPointsPlaysAndWalksToItsPlaceOnTheSidewalk()
	{
		Character anton = null;
		Scene.Restaurant(() =>
		{
			Program.Atlas("Graphics/Characters/Anton_" + Utilities.Instance.TextureSuffix() + "/Character_Anton", 1, 1, "Character_Anton_Face_Blink");
			Program.Effect("NotesParticels");
			Program.Clip("guitar");
			anton = Scene.Character(new Vector3(2, -2.5f, 0), "Restaurant_Anton");
			anton.gameObject.AddComponent<EyeBlink>().OpenEyesSpriteRenderer = anton.transform.Find("Character_Anton_Head/Character_Anton_Face_Default").GetComponent<SpriteRenderer>();
			Scene.Item<DraggableItem>("Guitar", new Vector3(-5, -3, 0)).gameObject.AddComponent<Instrument>();
		});

		SpriteRenderer face = anton.GetComponent<EyeBlink>().OpenEyesSpriteRenderer;
		for (int i = 0; i < 400 && face.sprite.name != "Character_Anton_Face_Blink"; i++) Host.Frame();
		Assert.Equal("Character_Anton_Face_Blink", face.sprite.name);
		Host.Run(0.25f);
		Assert.Equal("Character_Anton_Face_Default", face.sprite.name);

		GameObject guitar = GameObject.Find("Guitar");
		Transform arm = anton.leftArmSpriteRenderer.transform;
		Vector2 from = Scene.Screen(guitar.transform.position), to = Scene.Screen(arm.position - new Vector3(0.6f, 0.4f, 0));
		Host.Touch(0, TouchPhase.Began, from);
		Host.Touch(0, TouchPhase.Moved, from + new Vector2(0, 1));
		for (int i = 1; i <= 10; i++) Host.Touch(0, TouchPhase.Moved, Vector3.Lerp(from, to, i / 10f));
		Host.Run(0.5f);
		Assert.InRange(arm.localEulerAngles.z, 300, 350);
		Host.Touch(0, TouchPhase.Ended, to);
		Host.Run(1.5f);
		Assert.Same(guitar, anton.ItemInLeftHand);
		AudioSource music = Array.Find(guitar.GetComponentsInChildren<AudioSource>(), a => a.clip.name == "guitar");
		Assert.True(music.isPlaying);
		Scene.Drag(guitar, new Vector3(-5, -3, 0));
		Assert.False(music.isPlaying);

		// the sidewalk's own Anton, put there by the travel objects
		Character walker = GameObject.Find("SidewalkSurface").GetComponentInChildren<Character>();
		Scene.Tap(GameObject.Find("SidewalkButton").transform.position);
		Assert.True(walker.IsWalking);
		Assert.InRange(walker.leftArmSpriteRenderer.transform.localEulerAngles.z, 5, 60);
		Host.Run(3);
		Assert.False(walker.IsWalking);
		Assert.InRange(walker.transform.localPosition.x - walker.SidewalkPosition.x, -0.2f, 0.2f);
	}
}
