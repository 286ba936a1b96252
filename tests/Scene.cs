// The shared scene helper of the job tests: scenes built by the example host (Program) or by a test's own
// builder the same way, loaded through Application.LoadLevel, driven by touches and frames as a player would.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Scene
{
	// Loads a scene made by the builder under that level name, with a fresh save folder, and lets it start.
	public static void Load(Action build, string name = "Test")
	{
		Program.Register();
		Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "TelvelixTownTests", Guid.NewGuid().ToString("N"));
		Host.Scenes[name] = build;
		Application.LoadLevel(name);
		Host.Run(0.5f);
	}

	// The Restaurant as the example builds it, plus what the test adds to it.
	public static void Restaurant(Action more = null)
	{
		Load(() => { Program.BuildRestaurant(); if (more != null) more(); }, "Restaurant");
	}

	// A character from the example's prefab standing in the room, saved with it, as a room's own characters are.
	// Under the id of the sidewalk's Anton of a first launch, the sidewalk's one takes its place.
	public static Character Character(Vector3 position, string id = "Character_Anton")
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Characters/Anton"));
		go.name = "Anton";
		go.transform.parent = GameObject.Find("Characters").transform;
		go.transform.position = position;
		DraggableItemData data = go.AddComponent<DraggableItemData>();
		data.uniqueID = id;
		data.prefabPath = "Assets/Resources/Prefabs/Characters/Anton";
		data.texturePath = "Graphics/Characters/Anton_SUFFIX/Character_Anton";
		data.originalScene = "Restaurant";
		return go.GetComponent<Character>();
	}

	// A loose item of the Restaurant, its sprite added to the room's item atlas unless it is there already.
	public static T Item<T>(string name, Vector3 at, Transform parent = null) where T : DraggableItem
	{
		const string items = "Graphics/Restaurant/Items_SUFFIX/Items_1";
		if (SpriteTextureLoader.GetSprite(items, name) == null) Program.Atlas(Utilities.Instance.SetDefaultSuffixInPath(items), 1, 0.6f, name);
		return Program.Item<T>(name, parent ?? GameObject.Find("LooseItems").transform, at, "Restaurant", "Items_1");
	}

	// What the game logs while the action runs; the engine logs an exception thrown in a message and goes on.
	public static string Log(Action run)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	public static Vector2 Screen(Vector3 world) { return Program.ScreenPoint(world); }

	public static void Tap(Vector3 world) { Program.Tap(Screen(world)); }

	// Touches the object and drags it so that it is held above the given world point.
	public static void Drag(GameObject item, Vector3 to)
	{
		Program.Drag(Screen(item.transform.position), Screen(to));
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
