using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class Job20TravelTests
{
	// A second room, "Store", with only what every room has.
	static void Store()
	{
		Program.Register();
		Host.Scenes["Store"] = Program.Room;
		string suffix = Utilities.Instance.TextureSuffix();
		if (Resources.LoadAll<Sprite>("Graphics/Backgrounds/CharacterPicker_Backgrounds/Store/" + suffix).Length == 0)
			Program.Atlas("Graphics/Backgrounds/CharacterPicker_Backgrounds/Store/" + suffix + "/", 4, 2, "Sidewalk_1", "Sidewalk_2", "Sidewalk_3");
	}

	static string SaveFile { get { return Path.Combine(Application.persistentDataPath, "PersistentData_TelvelixTown.xml"); } }

	static void Back()
	{
		Scene.Tap(GameObject.Find("BackButton").transform.position);
		Host.Run(1);
	}

	static void Enter(string room)
	{
		Application.LoadLevel(room);
		Host.Run(1);
	}

	static string ParentOf(string name) { return GameObject.Find(name).transform.parent.name; }

	[Fact]
	public void WhatIsOnTheSidewalkTravelsToTheNextRoomAndIsGoneFromTheRoomItLeft()
	{
		Store();
		Scene.Restaurant();
		Scene.Tap(GameObject.Find("SidewalkButton").transform.position);
		Host.Run(2);
		Character anton = Scene.Find<Character>("Anton");
		Scene.Drag(GameObject.Find("Bun"), anton.transform.position + new Vector3(0.9f, -0.6f, 0));
		Assert.Equal("Bun", anton.ItemInRightHand.name);

		Back();
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.Contains("Parent=\"Character_Anton_ArmRight\"", File.ReadAllText(SaveFile));

		Enter("Store");
		anton = Scene.Find<Character>("Anton");
		Assert.Equal("SidewalkSurface", anton.transform.parent.name);
		Assert.True(GameObject.Find("Bun").transform.IsChildOf(anton.transform));

		Enter("Restaurant");
		DraggableItemData[] buns = Object.FindObjectsOfType<DraggableItemData>().Where(d => d.uniqueID == "Restaurant_Bun").ToArray();
		Assert.Single(buns);
		Assert.True(buns[0].transform.IsChildOf(Scene.Find<Character>("Anton").transform));
	}

	[Fact]
	public void GoingOntoAndOffTheSidewalkIsBookedAsRemovedFromOrAddedToTheRoom()
	{
		Scene.Restaurant();
		TravelObjectsHandler travel = TravelObjectsHandler.Instance;
		DraggableItem bun = Scene.Find<DraggableItem>("Bun"), anton = Scene.Find<DraggableItem>("Anton");
		DraggableItemData bunData = bun.GetComponent<DraggableItemData>();

		travel.OnAddedToSidewalk(bun);
		Assert.Contains(travel.RemovedObjects, t => t.UniqueID == "Restaurant_Bun");
		Assert.Contains(bunData, travel.ObjectsOnSidewalk);
		Assert.DoesNotContain(bunData, travel.AllDraggableObjectsInScene);
		travel.OnRemovedFromSidewalk(bun);
		Assert.DoesNotContain(travel.RemovedObjects, t => t.UniqueID == "Restaurant_Bun");
		Assert.DoesNotContain(bunData, travel.ObjectsOnSidewalk);
		Assert.Contains(bunData, travel.AllDraggableObjectsInScene);

		// a visitor from the sidewalk
		travel.OnRemovedFromSidewalk(anton);
		Assert.Contains("Character_Anton", travel.AddedObjects);
		travel.OnAddedToSidewalk(anton);
		Assert.DoesNotContain("Character_Anton", travel.AddedObjects);
		Assert.DoesNotContain(travel.RemovedObjects, t => t.UniqueID == "Character_Anton");
	}

	[Fact]
	public void AThrownAwayItemAndWhatItWasMadeOfComeBack()
	{
		Store();
		Scene.Restaurant();
		TravelObjectsHandler travel = TravelObjectsHandler.Instance;
		// Bun and Steak went into the Chicken, as a recipe uses them up
		travel.HandleObjectSceneRemoval(Scene.Find<DraggableItemData>("Bun"), false);
		travel.HandleObjectSceneRemoval(Scene.Find<DraggableItemData>("Steak"), false);
		Assert.Equal(2, travel.RemovedObjects.Count);
		DraggableItem chicken = Scene.Find<DraggableItem>("Chicken");
		chicken.GetComponent<DraggableItemData>().combinedFrom.AddRange(new[] { new List<string> { "Restaurant_Bun", "Restaurant" }, new List<string> { "Restaurant_Steak", "Restaurant" } });
		foreach (string name in new[] { "Bun", "Steak" }) Object.Destroy(GameObject.Find(name));
		Host.Frame();

		travel.ThrewAwayItem(chicken);
		Assert.Empty(travel.RemovedObjects);
		Assert.DoesNotContain(chicken.GetComponent<DraggableItemData>(), travel.AllDraggableObjectsInScene);
		Object.Destroy(chicken.gameObject);
		Back();
		Enter("Restaurant");
		Assert.All(new[] { "Bun", "Steak", "Chicken" }, name => Assert.Equal("FloorSurfaceBottom", ParentOf(name)));
	}

	[Fact]
	public void LeavingSavesWhereThingsAreAndTheRoomsCharactersGoAlongOnTheSidewalk()
	{
		Store();
		Scene.Restaurant(() => Scene.Character(new Vector3(4, -2.5f, 0)));
		Scene.Drag(GameObject.Find("Steak"), new Vector3(-2, 0, 0));
		Back();

		Enter("Store");
		Assert.Equal("SidewalkSurface", ParentOf("Anton"));
		Assert.Equal(-8f, GameObject.Find("Anton").transform.position.y, 2);
		Enter("Restaurant");
		Assert.Equal("FloorSurfaceBottom", ParentOf("Anton"));
		Assert.Equal(4f, GameObject.Find("Anton").transform.position.x, 2);
		Assert.Equal("Table", ParentOf("Steak"));
	}

	[Fact]
	public void AnUnreadableSaveStartsOverAndARoomThatFailsToLoadResetsTheSaveAndReloads()
	{
		PersistentData data = new PersistentData();
		Assert.False(data.Load(Path.Combine(Path.GetTempPath(), "TelvelixTownTests", "none.xml")));
		Assert.False(data.LoadFromResources("SaveData/None"));
		Assert.True(data.LoadFromResources("SaveData/PersistentData_TelvelixTown"));

		Scene.Restaurant();
		Scene.Drag(GameObject.Find("Steak"), new Vector3(-2, 0, 0));
		Back();
		File.WriteAllText(SaveFile, "not a save");
		Assert.False(data.Load(SaveFile));
		Assert.True(data.SceneDatas.Count == 0 && !data.HasBeenInitialized);
		Enter("Restaurant");
		Assert.Equal("FloorSurfaceBottom", ParentOf("Steak"));
		Assert.Contains("HasBeenInitialized=\"true\"", File.ReadAllText(SaveFile));

		// a saved Steak, on the table, whose recipe list is broken
		Scene.Drag(GameObject.Find("Steak"), new Vector3(-2, 0, 0));
		Back();
		string save = File.ReadAllText(SaveFile);
		int at = save.IndexOf("<CombinedFrom />", save.IndexOf("UniqueID=\"Restaurant_Steak\""));
		File.WriteAllText(SaveFile, save.Substring(0, at) + "<CombinedFrom><string>Restaurant_Bun</string></CombinedFrom>" + save.Substring(at + 16));
		Enter("Restaurant");
		Assert.Equal("FloorSurfaceBottom", ParentOf("Steak"));
		Assert.DoesNotContain("<string>Restaurant_Bun</string>", File.ReadAllText(SaveFile));
	}

	[Fact]
	public void ARoomsFirstVisitRecordsWhatItsCharactersHoldButWhatHasLeftIt()
	{
		Scene.Restaurant();
		// a save where the Restaurant was never entered, but Anton's Bun has left it
		PersistentData data = new PersistentData { HasBeenInitialized = true };
		foreach (string room in new[] { "Park", "Restaurant", "FamilyHome", "HavannasRoom", "PoliceStation", "Store" })
			data.SceneDatas.Add(new SceneData { SceneName = room });
		data.SceneDatas[1].RemovedTravelObjectDatas.Add(new TravelObjectData { UniqueID = "Restaurant_Bun" });
		data.Save(SaveFile);
		Host.Scenes["Restaurant"] = () =>
		{
			Program.BuildRestaurant();
			Character anton = Scene.Character(new Vector3(3, -2.5f, 0), "Restaurant_Anton");
			GameObject.Find("Bun").transform.parent = anton.leftArmSpriteRenderer.transform;
			GameObject.Find("Steak").transform.parent = anton.rightArmSpriteRenderer.transform;
		};

		Enter("Restaurant");
		string save = File.ReadAllText(SaveFile);
		int held = save.IndexOf("<CharactersWithItemsInScene>");
		string heldItems = save.Substring(held, save.IndexOf("</CharactersWithItemsInScene>") - held);
		Assert.Contains("UniqueID=\"Restaurant_Steak\"", heldItems);
		Assert.DoesNotContain("UniqueID=\"Restaurant_Bun\"", heldItems);
	}
}
