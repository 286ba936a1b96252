using UnityEngine;
using Xunit;

// Jobs 3 to 6: giving an item to a character's hand, dressing it with hats, feeding it, giving it a drink.
public class Job03CharacterTests
{
	Character anton;

	// The Restaurant with Anton standing at x 3 and a few more items of the room's second atlas.
	void Load(bool asleep, params string[] items)
	{
		Scene.Restaurant(() =>
		{
			Scene.Character(new Vector3(3, -2.5f, 0)).isSleeping = asleep;
			GameObject.Find("FryingPan").transform.position = new Vector3(5.5f, -3.1f, 0);
			Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_2", 0.8f, 0.5f, "Hat_1", "Hat_2", "Glass", "Glass_Empty");
			for (int i = 0; i < items.Length; i++)
			{
				DraggableItem item = items[i].StartsWith("Hat")
					? Program.Item<DraggableHat>(items[i], GameObject.Find("LooseItems").transform, new Vector3(new[] { -5, -6, 0 }[i], -3, 0), "Restaurant", "Items_2")
					: Program.Item<DraggableItem>(items[i], GameObject.Find("LooseItems").transform, new Vector3(new[] { -5, -6, 0 }[i], -3, 0), "Restaurant", "Items_2");
				if (item is DraggableHat) item.gameObject.AddComponent<HatSurface>();
				item.isDrinkable = items[i] == "Glass";
			}
		});
		anton = Scene.Find<Character>("Anton");
	}

	// Touches the item, lifts it to the finger and moves it until the item itself is at the world point.
	static void Hold(GameObject item, Vector3 at)
	{
		Vector2 from = Scene.Screen(item.transform.position), lifted = from + new Vector2(0, 1);
		Vector2 to = Scene.Screen(at) - new Vector2(0, item.GetComponent<DraggableItem>().dragOffset - 1);
		Host.Touch(0, TouchPhase.Began, from);
		for (int i = 0; i <= 10; i++) Host.Touch(0, TouchPhase.Moved, Vector3.Lerp(lifted, to, i / 10f));
		Host.Run(0.5f);
	}

	static void Drop(GameObject item, Vector3 at)
	{
		Hold(item, at);
		Release(item, 1);
	}

	static void Release(GameObject item, float seconds)
	{
		Host.Touch(0, TouchPhase.Ended, Scene.Screen(item.transform.position));
		Host.Run(seconds);
	}

	[Fact]
	public void Job03AHandTakesAnItemDroppedOnItAndRefusesASecondOneOrWhenAsleep()
	{
		Load(false, "Glass");
		GameObject bun = GameObject.Find("Bun"), glass = GameObject.Find("Glass");
		Transform arm = anton.rightArmSpriteRenderer.transform;

		Hold(bun, arm.position + new Vector3(0, 0.3f, 0));
		Assert.NotEqual(0, arm.localEulerAngles.z, 0);
		Release(bun, 1);

		Assert.Same(bun, anton.ItemInRightHand);
		Assert.Same(arm, bun.transform.parent);
		Assert.Equal("Character_Anton_ArmRight_Holding", anton.rightArmSpriteRenderer.sprite.name);
		Assert.Equal((Vector2)arm.TransformPoint(arm.GetComponent<CharacterHandSurface>().itemPosition), (Vector2)bun.transform.position);

		Drop(glass, arm.position);
		Assert.NotSame(arm, glass.transform.parent);

		Load(true);
		GameObject steak = GameObject.Find("Steak");
		Drop(steak, anton.leftArmSpriteRenderer.transform.position);
		Assert.Null(anton.ItemInLeftHand);
		Assert.NotSame(anton.leftArmSpriteRenderer.transform, steak.transform.parent);
	}

	[Fact]
	public void Job03AnItemAboveBothHandsMakesTheFreeOneReachForIt()
	{
		Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_2", 1.7f, 0.4f, "Tray");
		Load(false, "Tray");
		GameObject bun = GameObject.Find("Bun"), tray = GameObject.Find("Tray");
		Drop(bun, anton.leftArmSpriteRenderer.transform.position);
		Assert.Same(bun, anton.ItemInLeftHand);

		Hold(tray, anton.transform.position + new Vector3(0, 0.2f, 0));
		Assert.Same(tray, anton.rightArmSpriteRenderer.GetComponent<FollowLimb>().TargetItem);
		Assert.Null(anton.leftArmSpriteRenderer.GetComponent<FollowLimb>().TargetItem);
	}

	[Fact]
	public void Job04HatsStackOnTheHeadGoTogetherAndRefuseOtherItems()
	{
		Load(false, "Hat_1", "Hat_2", "Glass");
		CharacterHeadSurface head = anton.GetComponentInChildren<CharacterHeadSurface>();
		DraggableHat hat1 = Scene.Find<DraggableHat>("Hat_1"), hat2 = Scene.Find<DraggableHat>("Hat_2");
		GameObject glass = GameObject.Find("Glass");

		Drop(glass, head.transform.position);
		Assert.False(glass.transform.IsChildOf(head.transform));
		Drop(hat1.gameObject, head.transform.position);
		Drop(hat2.gameObject, head.transform.position + new Vector3(0, 0.8f, 0));
		Drop(glass, hat2.transform.position + new Vector3(0, 0.2f, 0));

		Assert.Same(head.transform, hat1.transform.parent);
		Assert.Equal((Vector2)hat1.LocalPositionOnHead(head), (Vector2)hat1.transform.localPosition);
		Assert.Same(hat1.transform, hat2.transform.parent);
		Assert.Equal(2, anton.Hats.Count);
		Assert.False(glass.transform.IsChildOf(head.transform));

		Program.Drag(Scene.Screen(hat1.transform.position - new Vector3(0, 0.2f, 0)), Scene.Screen(new Vector3(-2, -2.5f, 0)));

		Assert.Empty(anton.Hats);
		Assert.Same(GameObject.Find("FloorSurfaceBottom").transform, hat1.transform.parent);
		Assert.Same(hat1.transform, hat2.transform.parent);
	}

	[Fact]
	public void Job05FoodDroppedOnTheHeadIsEatenAtTheMouth()
	{
		Load(false);
		CharacterHeadSurface head = anton.GetComponentInChildren<CharacterHeadSurface>();
		DraggableItem bun = Scene.Find<DraggableItem>("Bun");
		bun.eatParticlesColor = new Color(1, 0, 0, 1);
		DraggableItemData data = bun.GetComponent<DraggableItemData>();
		Vector3 mouth = head.transform.TransformPoint(head.mouthPosition);

		Hold(bun.gameObject, head.transform.position);
		Release(bun.gameObject, 0.3f);

		Assert.True(Vector2.Distance(bun.transform.position, mouth) < 0.3f);
		Assert.True(bun.transform.localScale.x < 0.5f);
		ParticleSystem particles = head.GetComponentInChildren<ParticleSystem>();
		Assert.Equal(new Color(1, 0, 0, 1), particles.startColor);
		Assert.True(particles.isPlaying);
		Assert.DoesNotContain(data, TravelObjectsHandler.Instance.AllDraggableObjectsInScene);

		Host.Run(0.5f);
		Assert.True(bun == null);
	}

	[Fact]
	public void Job06ADrinkHeldAtTheMouthIsEmptied()
	{
		Load(false, "Glass");
		CharacterHeadSurface head = anton.GetComponentInChildren<CharacterHeadSurface>();
		DraggableItem glass = Scene.Find<DraggableItem>("Glass");

		Hold(glass.gameObject, head.transform.TransformPoint(head.mouthPosition) - new Vector3(0, 0.1f, 0));

		Assert.Equal("Glass_Empty", glass.sprite.sprite.name);
		Assert.False(glass.isDrinkable);
	}
}
