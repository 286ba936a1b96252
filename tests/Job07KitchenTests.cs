// Jobs 7-11: combining food, frying, filling containers, the trash can and the till, hooks; and the rules they rest on.
using System.Linq;
using UnityEngine;
using Xunit;

public class Job07KitchenTests
{
	// A dragged item is held a finger's breadth above the touch: touching this far below a point holds the item over it.
	static readonly Vector3 Held = new Vector3(0, -0.5f, 0);

	static T Fixed<T>(string name, Vector3 at, Vector2 size) where T : Surface
	{
		SpriteRenderer r = Program.SpriteObject(name, GameObject.Find("Surfaces").transform, at, name, 100);
		Program.Static(r.gameObject, name);
		return Program.BoxSurface<T>(r.gameObject, size, Vector2.zero);
	}

	static void Drop(GameObject item, GameObject on) { Scene.Drag(item, on.transform.position + Held); }

	[Fact]
	public void BunDroppedOnSteakBecomesABurger()
	{
		Scene.Restaurant();
		GameObject bun = GameObject.Find("Bun"), steak = GameObject.Find("Steak");
		Vector3 at = steak.transform.position;

		Drop(bun, steak);
		Host.Run(0.5f);

		Assert.True(bun == null && steak == null);
		DraggableItemData burger = Scene.Find<DraggableItemData>("Burger");
		Assert.Equal(at.x, burger.transform.position.x, 1);
		Assert.Contains(burger.uniqueID, TravelObjectsHandler.Instance.AddedObjects);
		Assert.Equal(new[] { "Restaurant_Steak Restaurant", "Restaurant_Bun Restaurant" }, burger.combinedFrom.Select(l => string.Join(" ", l)));
	}

	[Fact]
	public void ChickenFriedInThePanStaysFriedAfterLoading()
	{
		Scene.Restaurant();
		GameObject chicken = GameObject.Find("Chicken");

		Drop(chicken, GameObject.Find("FryingPan"));
		Assert.Equal("ChickenFried", chicken.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(chicken.GetComponent<GeneralItem>().isCooked);

		Scene.Drag(chicken, new Vector3(0, -3.5f, 0));
		Host.Quit();
		Application.LoadLevel("Restaurant");
		Host.Run(0.5f);
		Assert.Equal("ChickenFried", GameObject.Find("Chicken").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void FishCookedInThePanBesideARadioMakesItTooHot()
	{
		Program.Prefab<DraggableItem>("Prefabs/Food/FishNChips", "Burger", "Graphics/Food/Items_SUFFIX/Food_1").isEdible = true;
		Program.Effect("NotesParticels");
		Program.Clip("musicTooHot");
		Scene.Restaurant(() =>
		{
			Transform pan = GameObject.Find("FryingPan").transform;
			DraggableItem radio = Scene.Item<DraggableItem>("Radio", new Vector3(2.6f, -3, 0), pan);
			radio.gameObject.AddComponent<AudioParams>();
			radio.gameObject.AddComponent<ToggleRadio>();
			Scene.Item<DraggableItem>("Potato", new Vector3(3.4f, -3, 0), pan).isEdible = true;
			Scene.Item<DraggableItem>("Fish", new Vector3(4.6f, -3, 0));
		});

		Drop(GameObject.Find("Fish"), GameObject.Find("Potato"));

		Assert.Contains("sound musicTooHot at Radio", Program.Screen());
		Assert.Equal(Color.yellow, LightManager.Instance.maxLightColor);
	}

	[Fact]
	public void ContainerTakesItemsUntilTenThenShakes()
	{
		Scene.Restaurant(() =>
		{
			DraggableContainer pot = Scene.Item<DraggableContainer>("Pot", new Vector3(-5.5f, -3.1f, 0));
			Program.BoxSurface<ContainerSurface>(pot.gameObject, new Vector2(1.6f, 0.6f), Vector2.zero);
			for (int i = 0; i < 8; i++) Program.SpriteObject("Pea" + i, pot.transform, new Vector3(-5.5f, -3, 0), "Pea", 0).gameObject.AddComponent<DraggableItem>();
			GameObject.Find("Bun").GetComponent<DraggableItem>().rotationInContainer = 30;
		});
		GameObject pot = GameObject.Find("Pot"), bun = GameObject.Find("Bun"), steak = GameObject.Find("Steak");
		ContainerSurface surface = pot.GetComponent<ContainerSurface>();

		Drop(bun, pot);
		Drop(GameObject.Find("Chicken"), pot);

		Assert.Same(pot.transform, bun.transform.parent);
		Assert.Contains(bun.GetComponent<GeneralItem>(), surface.ItemsOnSurface.ToArray());
		Assert.Equal(10, surface.NumberOfItems());
		Assert.Equal(30, bun.transform.eulerAngles.z, 1);
		Assert.Equal(pot.GetComponent<SpriteRenderer>().sortingOrder, bun.GetComponent<SpriteRenderer>().sortingOrder);

		Vector3 rest = pot.transform.position;
		Vector2 from = Scene.Screen(steak.transform.position), to = Scene.Screen(rest + Held);
		Host.Touch(0, TouchPhase.Began, from);
		for (int i = 1; i <= 10; i++) Host.Touch(0, TouchPhase.Moved, Vector3.Lerp(from, to, i / 10f));
		Host.Touch(0, TouchPhase.Ended, to);
		Host.Run(0.25f);
		Assert.NotEqual(rest.x, pot.transform.position.x, 2);
		Host.Run(1);
		Assert.Equal(rest, pot.transform.position);
		Assert.NotSame(pot.transform, steak.transform.parent);
		Assert.Equal(10, surface.NumberOfItems());
	}

	// a till that takes money, and a coin
	static void TillAndCoin()
	{
		AnimatedSprite till = Program.Animated("Till", GameObject.Find("Surfaces").transform, false);
		till.transform.position = new Vector3(5.5f, -1, 0);
		Program.BoxSurface<MoneySurface>(till.gameObject, new Vector2(1, 0.6f), Vector2.zero);
		Scene.Item<DraggableMoney>("Coin", new Vector3(4.5f, -3, 0));
	}

	[Fact]
	public void TrashedItemsComeBackLaterAndTheTillTakesOnlyMoney()
	{
		Scene.Restaurant(() =>
		{
			Fixed<TrashCanSurface>("TrashCan", new Vector3(-5.5f, -3.1f, 0), new Vector2(1, 0.6f));
			TillAndCoin();
		});
		GameObject bun = GameObject.Find("Bun"), coin = GameObject.Find("Coin"), till = GameObject.Find("Till");

		Drop(coin, till);
		Drop(GameObject.Find("Steak"), till);
		Drop(bun, GameObject.Find("TrashCan"));

		Assert.True(bun == null && coin == null);
		Assert.NotNull(GameObject.Find("Steak"));
		Assert.True(till.GetComponent<AnimatedSprite>().hasBeenToggled);
		Host.Quit();
		Application.LoadLevel("Restaurant");
		Host.Run(0.5f);
		Assert.NotNull(GameObject.Find("Bun"));
	}

	[Fact]
	public void HangableItemsHangOnFreeHooksOnly()
	{
		Scene.Restaurant(() =>
		{
			foreach (float x in new[] { 2f, 4.5f })
			{
				HookSurface hook = Fixed<HookSurface>("Hook" + x, new Vector3(x, 1, 0), new Vector2(1.5f, 1.5f));
				new GameObject("HookPosition").transform.parent = hook.transform;
				hook.transform.Find("HookPosition").position = new Vector3(x, 1.5f, 0);
			}
			foreach (string name in new[] { "Bun", "Chicken" })
			{
				DraggableItem item = GameObject.Find(name).GetComponent<DraggableItem>();
				item.isHangable = true;
				item.rotationWhenHanging = 20;
			}
		});
		GameObject bun = GameObject.Find("Bun"), hook = GameObject.Find("Hook2"), free = GameObject.Find("Hook4.5");

		Drop(bun, hook);
		Drop(GameObject.Find("Chicken"), hook);
		Drop(GameObject.Find("Steak"), free);

		Assert.Same(hook.transform, bun.transform.parent);
		Assert.Equal(new[] { bun.GetComponent<GeneralItem>() }, hook.GetComponent<HookSurface>().ItemsOnSurface.ToArray());
		Assert.Equal(2, bun.transform.position.x, 2);
		Assert.Equal(1.5f - 0.3f, bun.transform.position.y, 2);
		Assert.Equal(20, bun.transform.eulerAngles.z, 1);
		Assert.Equal(0, free.GetComponent<HookSurface>().NumberOfItems());
	}

	static Surface Below(GameObject item, float x, float y)
	{
		item.transform.position = new Vector3(x, y, 0);
		return SurfaceManager.Instance.SurfaceBelowItem(item.GetComponent<DraggableItem>());
	}

	[Fact]
	public void SurfaceManagerTakesTheFrontValidSurface()
	{
		Scene.Restaurant(() =>
		{
			Fixed<HookSurface>("Hook", new Vector3(-2, -0.5f, 0), new Vector2(1.5f, 1.5f));
			TillAndCoin();
		});
		GameObject bun = GameObject.Find("Bun"), coin = GameObject.Find("Coin"), pan = GameObject.Find("FryingPan");
		Surface table = Scene.Find<Surface>("Table"), hook = Scene.Find<Surface>("Hook"), till = Scene.Find<Surface>("Till");

		Assert.Same(pan.GetComponent<Surface>(), Below(bun, 3, -2.5f));
		Assert.Same(table, Below(bun, -2, 2));
		Assert.Same(table, Below(bun, -2, -0.9f));
		bun.GetComponent<DraggableItem>().isHangable = true;
		Assert.Same(hook, Below(bun, -2, -0.9f));
		Assert.IsType<FloorSurface>(Below(bun, 5.5f, -0.3f));
		Assert.Same(till, Below(coin, 5.5f, -0.3f));
		Assert.IsType<FloorSurface>(Below(pan, 5.5f, -0.3f));
	}

	[Fact]
	public void RecipesNeedAKnownPairAndFryingNeedsAPan()
	{
		RecipeBank.initRecipes();
		StateChangeRecipeBank.initRecipes();
		Assert.Equal("Prefabs/Food/Burger", RecipeBank.getRecipeContaining("Steak", "Bun").result);
		Assert.Equal("Prefabs/Food/FishSushi", RecipeBank.getRecipeContaining("Fish", "Rice").result);
		Assert.Null(RecipeBank.getRecipeContaining("Steak", "Chicken").result);
		Assert.Equal("SteakFried", StateChangeRecipeBank.getRecipeContainingIngredient("Steak").changedItem);
		Assert.Null(StateChangeRecipeBank.getRecipeContainingIngredient("Bun").changedItem);

		Scene.Restaurant();
		GameObject steak = GameObject.Find("Steak"), chicken = GameObject.Find("Chicken");
		Drop(steak, chicken);
		Assert.Equal(new[] { "Steak", "Chicken" }, new[] { steak, chicken }.Select(g => g.GetComponent<SpriteRenderer>().sprite.name));
		Assert.Empty(TravelObjectsHandler.Instance.AddedObjects);
	}
}
