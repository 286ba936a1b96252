/*
 * Keeps draggable items, characters and saved scene objects consistent as the player moves between
 * scenes, and persists their positions, parents and component states in a shared save.
 * SetupHandler loads the save and indexes every ItemData in the scene by unique id. It then
 * destroys, spawns and repositions objects from the current scene's record and from a global
 * sidewalk list that holds whatever is travelling between scenes. During play, the sidewalk and
 * removal callbacks move ids between the added, removed and sidewalk lists, and
 * SaveDataForObjectsInScene writes those lists back when the scene is left or the game quits.
 * Characters, and everything carried on them, are stored on the sidewalk list, and each scene
 * records which of them were inside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TravelObjectsHandler : MonoBehaviour
{
	/// <summary>
	/// Unique ids of draggable items in this scene that did not start here; saved as the scene's
	/// added objects and spawned from their prefabs on the next visit.
	/// </summary>
	public List<string> AddedObjects;
	/// <summary>
	/// Records for this scene's own objects that have left it, so they are destroyed again on the
	/// next load instead of reappearing.
	/// </summary>
	public List<TravelObjectData> RemovedObjects;
	/// <summary>
	/// Item data for objects currently on the sidewalk; rebuilt on every setup and written to the
	/// global sidewalk list on save.
	/// </summary>
	public List<DraggableItemData> ObjectsOnSidewalk;
	/// <summary>
	/// Index of every registered ItemData by unique id, each paired with its TravelObjectData;
	/// parent resolution and saving both go through it, and an object missing here is skipped with
	/// an error log.
	/// </summary>
	public Dictionary<string, ItemInScene> AllObjectsInScene;
	/// <summary>
	/// Draggable items saved as part of this scene; items move from here to ObjectsOnSidewalk and
	/// back as they leave and arrive.
	/// </summary>
	public List<DraggableItemData> AllDraggableObjectsInScene;
	/// <summary>
	/// Non-draggable items with shouldBeSaved set, saved alongside the draggables.
	/// </summary>
	public List<ItemData> StaticObjectsInScene;
	public List<DraggableItemData> CharactersInScene;
	/// <summary>
	/// Found by name in Start; when the scene is saved, top-level characters are reparented under
	/// it.
	/// </summary>
	private SidewalkSurface sidewalkSurface;
	/// <summary>
	/// Record for the loaded scene, looked up in persistentData.SceneDatas by level name during
	/// setup.
	/// </summary>
	private SceneData currentSceneData;
	private static TravelObjectsHandler instance;
	/// <summary>
	/// Static, so one loaded save is shared; LoadData replaces it on every setup.
	/// </summary>
	private static PersistentData persistentData;

	/// <summary>
	/// Set in SetupHandler, so it stays null until Awake has run in a build, or until Start in the
	/// editor.
	/// </summary>
	public static TravelObjectsHandler Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Filled in by LoadData and reused by every Save call; it is empty until the first load.
	/// </summary>
	private static string path = string.Empty;

	/// <summary>
	/// Reads the save from the persistent data folder. When Load reports failure, it falls back to
	/// the default copy under Resources.
	/// </summary>
	private static void LoadData()
	{
		path = Application.persistentDataPath + "/PersistentData_TelvelixTown.xml";
		persistentData = new PersistentData();
		if (!persistentData.Load(path))
		{
			LoadOriginalData();
		}
	}

	private static void LoadOriginalData()
	{
		// Resources paths leave out the folder prefix and the file extension; this local shadows
		// the static path, so later Save calls still write to the persistent data folder.
		string path = "SaveData/PersistentData_TelvelixTown";
		if (persistentData.LoadFromResources(path))
		{
			Debug.Log("Loaded save file from " + path);
		}
		else
		{
			Debug.Log("Failed to load file from " + path);
		}
	}

	/// <summary>
	/// In a build, setup runs here; in the editor it is deferred to Start, so Instance is still
	/// null during Awake there.
	/// </summary>
	private void Awake()
	{
		if (Application.isEditor)
		{
			return;
		}
		SetupHandler();
	}

	private void Start()
	{
		if (Application.isEditor)
		{
			SetupHandler();
		}
		ColliderTools.AdjustCollidersMinSize();
		// When no object has this name, sidewalkSurface stays null.
		if (GameObject.Find("SidewalkSurface") != null)
		{
			sidewalkSurface = GameObject.Find("SidewalkSurface").GetComponent<SidewalkSurface>();
		}
		// Runs after setup has spawned and parented everything, so only draggables still without a
		// Surface parent are dropped.
		AddItemsToNearestSurface();
	}

	private void SetupHandler()
	{
		// Reloaded on every scene load, so each scene starts from what the previous scene wrote to
		// disk.
		LoadData();
		instance = this;
		// The map scene has no scene record; it only loads the save and sets the instance.
		if (Application.loadedLevelName == "Map")
		{
			return;
		}
		// Must run before any saved data is applied, because every lookup below is keyed by the
		// ids collected here.
		SetupAllObjectsInSceneDictionary();
		// On a save that has never been initialized, one empty SceneData is created per listed
		// scene and written out at once; the sidewalk contents are added further down.
		if (!persistentData.HasBeenInitialized)
		{
			string[] array = new string[6] { "Park", "Restaurant", "FamilyHome", "HavannasRoom", "PoliceStation", "Store" };
			foreach (string sceneName in array)
			{
				SceneData item = new SceneData
				{
					SceneName = sceneName
				};
				persistentData.SceneDatas.Add(item);
			}
			persistentData.Save(path);
		}
		currentSceneData = persistentData.SceneDatas.Find((SceneData e) => e.SceneName == Application.loadedLevelName);
		// A scene's first visit records its objects as they were placed in it, which later visits
		// restore from.
		if (!currentSceneData.SceneHasBeenInitialized)
		{
			currentSceneData.SceneHasBeenInitialized = true;
			CreateInitialDataForObjectsInScene();
			persistentData.Save(path);
		}
		if (!persistentData.HasBeenInitialized)
		{
			// Seeds the global sidewalk with every character and its starting accessory, once per
			// save.
			CreateInitialDataForObjectsOnSidewalk();
			persistentData.HasBeenInitialized = true;
			persistentData.Save(path);
		}
		// Any exception while the save is applied leads to HandleException, which resets the save
		// and reloads the level.
		try
		{
			// Attaches the saved record to each object still in the scene; records whose ids are
			// not registered are ignored.
			foreach (TravelObjectData draggableObjectsInScene in currentSceneData.DraggableObjectsInScene)
			{
				if (AllObjectsInScene.ContainsKey(draggableObjectsInScene.UniqueID))
				{
					AllObjectsInScene[draggableObjectsInScene.UniqueID].tod = draggableObjectsInScene;
				}
			}
			foreach (TravelObjectData staticObjectsInScene in currentSceneData.StaticObjectsInScene)
			{
				if (AllObjectsInScene.ContainsKey(staticObjectsInScene.UniqueID))
				{
					AllObjectsInScene[staticObjectsInScene.UniqueID].tod = staticObjectsInScene;
				}
			}
			// Objects placed in this scene that are now on the sidewalk are destroyed first.
			// DestroyTravelObject also removes their dictionary entries, so the sidewalk loop
			// below spawns a fresh copy instead of CreateTravelObject returning the scene's
			// original.
			foreach (TravelObjectData objectsOnSidewalk2 in persistentData.ObjectsOnSidewalk)
			{
				if (AllObjectsInScene.ContainsKey(objectsOnSidewalk2.UniqueID))
				{
					DestroyTravelObject(objectsOnSidewalk2);
				}
			}
			// Objects this scene lost on earlier visits are destroyed again, and their records are
			// kept so they are saved back out when the scene is left.
			RemovedObjects = new List<TravelObjectData>();
			foreach (TravelObjectData removedTravelObjectData in currentSceneData.RemovedTravelObjectDatas)
			{
				RemovedObjects.Add(removedTravelObjectData);
				DestroyTravelObject(removedTravelObjectData);
			}
			// Objects brought here earlier are spawned from their prefabs. CreateTravelObject
			// returns null when the prefab is missing, and such an entry is left out of
			// AddedObjects, so it is not saved again.
			AddedObjects = new List<string>();
			DraggableItemData draggableItemData;
			foreach (TravelObjectData addedTravelObjectData in currentSceneData.AddedTravelObjectDatas)
			{
				draggableItemData = CreateTravelObject(addedTravelObjectData);
				if (draggableItemData != null)
				{
					AddedObjects.Add(draggableItemData.uniqueID);
					AllDraggableObjectsInScene.Add(draggableItemData);
				}
			}
			// Every object travelling between scenes is spawned here, including characters that
			// MoveCharactersFromSidewalkToRoom then moves into the room.
			ObjectsOnSidewalk = new List<DraggableItemData>();
			foreach (TravelObjectData objectsOnSidewalk3 in persistentData.ObjectsOnSidewalk)
			{
				DraggableItemData item = CreateTravelObject(objectsOnSidewalk3);
				if (item != null)
				{
					ObjectsOnSidewalk.Add(item);
				}
			}
			// Positions and parents are applied only after all objects exist, because a saved
			// Parent id must already be in AllObjectsInScene to resolve.
			LoadDataForObjectsInScene();
			// Runs last, so it works on the sidewalk characters that were just spawned and loaded.
			MoveCharactersFromSidewalkToRoom();
		}
		catch (UnityException)
		{
			HandleException();
		}
		catch (NullReferenceException)
		{
			HandleException();
		}
		catch (KeyNotFoundException)
		{
			HandleException();
		}
		catch (Exception)
		{
			HandleException();
		}
	}

	/// <summary>
	/// Replaces the save with an empty one and reloads the level, so setup runs again from that
	/// state.
	/// </summary>
	private void HandleException()
	{
		Debug.LogError("ERROR! ERROR! ERROR! Failed to load from save file, will reset the save file to its original state and reload the scene.");
		ClearPersistentData();
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Collects draggables with no parent, or a parent without a Surface, then drops each onto the
	/// nearest surface in a second pass, except those held directly in a DraggableGift.
	/// </summary>
	private void AddItemsToNearestSurface()
	{
		List<DraggableItemData> list = new List<DraggableItemData>();
		foreach (DraggableItemData allDraggableObjectsInScene in AllDraggableObjectsInScene)
		{
			if (allDraggableObjectsInScene.gameObject.transform.parent == null || allDraggableObjectsInScene.gameObject.transform.parent.GetComponent<Surface>() == null)
			{
				list.Add(allDraggableObjectsInScene);
			}
		}
		foreach (DraggableItemData item in list)
		{
			if ((bool)item.transform.parent && (bool)item.transform.parent.GetComponent<DraggableGift>())
			{
				continue;
			}
			item.gameObject.GetComponent<DraggableItem>().DropDownToNearestSurface(false, null);
		}
	}

	/// <summary>
	/// For each sidewalk entry listed in this scene's CharactersWithItemsInScene, the object
	/// spawned from the sidewalk list is moved back into the room's lists. Entries not listed here
	/// stay on the sidewalk.
	/// </summary>
	private void MoveCharactersFromSidewalkToRoom()
	{
		TravelObjectData tod;
		foreach (TravelObjectData objectsOnSidewalk in persistentData.ObjectsOnSidewalk)
		{
			tod = objectsOnSidewalk;
			if (currentSceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == tod.UniqueID) == null)
			{
				continue;
			}
			if (!AllObjectsInScene.ContainsKey(tod.UniqueID))
			{
				Debug.LogError("ERROR! " + tod.UniqueID + " doesn't exist in AllObjectsInScene");
			}
			else if (!(AllObjectsInScene[tod.UniqueID].itemData is DraggableItemData))
			{
				Debug.LogError("ERROR! ItemData for " + tod.UniqueID + " is not a DraggableItemData");
			}
			else
			{
				DraggableItemData draggableItemData = (DraggableItemData)AllObjectsInScene[tod.UniqueID].itemData;
				// A character seeded on the sidewalk has no home scene, so the room it is restored
				// into becomes its original scene.
				if (draggableItemData.originalScene == "Sidewalk")
				{
					draggableItemData.originalScene = currentSceneData.SceneName;
				}
				if (!AllDraggableObjectsInScene.Contains(draggableItemData))
				{
					AllDraggableObjectsInScene.Add(draggableItemData);
				}
				ObjectsOnSidewalk.Remove(draggableItemData);
				// Active items under the character that this scene did not record with it are
				// treated as arrivals, which marks them as added here and as removed from their
				// original scene.
				DraggableItemData[] componentsInChildren = draggableItemData.gameObject.GetComponentsInChildren<DraggableItemData>();
				foreach (DraggableItemData childItemData in componentsInChildren)
				{
					if (childItemData != draggableItemData && currentSceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == childItemData.uniqueID) == null)
					{
						HandleObjectSceneArrival(childItemData);
					}
				}
			}
		}
	}

	/// <summary>
	/// Called when an item comes off the sidewalk into this scene. If it is one of this scene's own
	/// departed objects, its removal is cancelled. Otherwise it is recorded as added here and as
	/// removed in its original scene, so that scene does not spawn its own copy. Either way, it
	/// ends up in the draggable list and off the sidewalk.
	/// </summary>
	private void HandleObjectSceneArrival(DraggableItemData itemData)
	{
		if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
		{
			Debug.LogError("ERROR! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
			return;
		}
		if (RemovedObjects.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID) != null)
		{
			RemovedObjects.Remove(RemovedObjects.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID));
		}
		else
		{
			if (!AddedObjects.Contains(itemData.uniqueID))
			{
				AddedObjects.Add(itemData.uniqueID);
			}
			SceneData sceneData = persistentData.SceneDatas.Find((SceneData e) => e.SceneName == itemData.originalScene);
			// Checks the id first, so repeated arrivals do not add the same removal twice.
			if (sceneData != null && sceneData.RemovedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID) == null)
			{
				sceneData.RemovedTravelObjectDatas.Add(AllObjectsInScene[itemData.uniqueID].tod);
			}
		}
		if (!AllDraggableObjectsInScene.Contains((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData))
		{
			AllDraggableObjectsInScene.Add((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData);
		}
		ObjectsOnSidewalk.Remove((DraggableItemData)AllObjectsInScene[itemData.uniqueID].itemData);
	}

	/// <summary>
	/// The reverse of arrival. An item that was added here stops being counted as added; one of
	/// this scene's own objects is copied into RemovedObjects, so it is destroyed on the next
	/// visit. Either way, it moves from the draggable list to ObjectsOnSidewalk.
	/// </summary>
	private void HandleObjectSceneDeparture(DraggableItemData itemData)
	{
		if (AddedObjects.Contains(itemData.uniqueID))
		{
			AddedObjects.Remove(itemData.uniqueID);
		}
		else
		{
			if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
			{
				Debug.LogError("ERROR!! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
				return;
			}
			TravelObjectData tod = AllObjectsInScene[itemData.uniqueID].tod;
			// The position fields are copied into a separate record, so later SaveData calls on
			// the dictionary's record do not change the position stored for the removal.
			TravelObjectData travelObjectData = new TravelObjectData();
			travelObjectData.Name = tod.Name;
			travelObjectData.UniqueID = tod.UniqueID;
			travelObjectData.OriginalScene = tod.OriginalScene;
			travelObjectData.xPos = tod.xPos;
			travelObjectData.yPos = tod.yPos;
			travelObjectData.zPos = tod.zPos;
			travelObjectData.PrefabPath = tod.PrefabPath;
			travelObjectData.TexturePath = tod.TexturePath;
			travelObjectData.Parent = tod.Parent;
			travelObjectData.CombinedFrom = tod.CombinedFrom;
			// CombinedFrom is stored flat as id and scene pairs, so more than four entries means
			// more than two sources; this is only logged.
			if (travelObjectData.CombinedFrom.Count > 4)
			{
				Debug.LogError("ERROR!!!! Combined from list is too long for " + travelObjectData.UniqueID);
			}
			if (RemovedObjects.Find((TravelObjectData s) => s.UniqueID == travelObjectData.UniqueID) == null)
			{
				RemovedObjects.Add(travelObjectData);
			}
		}
		AllDraggableObjectsInScene.Remove(itemData);
		ObjectsOnSidewalk.Add(itemData);
	}

	/// <summary>
	/// Registers an item spawned at runtime in this scene. Its id is built from the scene, the
	/// object name and the world position; for example, an object named Cup at (1.5, 2, 0) in Park
	/// gets "Park_Cup_1.5_2_0". Characters and hats instead use the "Character_" or "Accessory_"
	/// prefix with the name, the same form as the seeded sidewalk records.
	/// </summary>
	public void HandleObjectSceneAddition(DraggableItem item, string prefabPath)
	{
		string loadedLevelName = Application.loadedLevelName;
		DraggableItemData draggableItemData = item.gameObject.AddComponent<DraggableItemData>();
		draggableItemData.prefabPath = prefabPath;
		draggableItemData.originalScene = loadedLevelName;
		if (item.gameObject.GetComponent<SpriteTextureLoader>() != null)
		{
			// The texture folder is the sprite path with the sprite name taken out; for example,
			// "Folder/Sub/Cup" with sprite "Cup" gives "Folder/Sub/". Replace removes every
			// occurrence of the name, not only the last one.
			draggableItemData.texturePath = item.gameObject.GetComponent<SpriteTextureLoader>().spritePath.Replace(item.gameObject.GetComponent<SpriteTextureLoader>().spriteName, string.Empty);
		}
		string text = loadedLevelName + "_" + item.gameObject.name + "_" + item.gameObject.transform.position.x + "_" + item.gameObject.transform.position.y + "_" + item.gameObject.transform.position.z;
		if (item.gameObject.GetComponent<DraggableCharacter>() != null)
		{
			text = "Character_" + item.gameObject.name;
		}
		else if (item.gameObject.GetComponent<DraggableHat>() != null)
		{
			text = "Accessory_" + item.gameObject.name;
		}
		// On a clash, a random suffix from 10 to 99999 is appended once, since the upper bound of
		// the int overload is exclusive; a second clash stops registration with an error.
		if (AllObjectsInScene.ContainsKey(text))
		{
			int num = UnityEngine.Random.Range(10, 100000);
			text = text + "_" + num;
			if (AllObjectsInScene.ContainsKey(text))
			{
				Debug.LogError("ERROR! UniqueId " + text + " already exists, aborting!");
				return;
			}
		}
		draggableItemData.uniqueID = text;
		ItemInScene itemInScene = new ItemInScene();
		itemInScene.itemData = draggableItemData;
		// The record is built from the item's current state through SaveData, and the item is
		// counted as added so it is spawned here again on later visits.
		itemInScene.tod = CreateTravelObjectDataForItemData(draggableItemData);
		AddedObjects.Add(draggableItemData.uniqueID);
		AllDraggableObjectsInScene.Add(draggableItemData);
		AllObjectsInScene.Add(draggableItemData.uniqueID, itemInScene);
	}

	/// <summary>
	/// Called when an item is thrown away. With shouldSpawnAgain, its removal entry is dropped from
	/// its original scene, or from RemovedObjects when that scene is this one, so the object
	/// reappears there; each source it was combined from is restored the same way. Without it, its
	/// record goes into RemovedObjects so it stays gone. The dictionary entry is kept in both
	/// cases.
	/// </summary>
	public void HandleObjectSceneRemoval(DraggableItemData itemData, bool shouldSpawnAgain = true)
	{
		if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
		{
			Debug.LogError("ERROR! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
			return;
		}
		if (AddedObjects.Contains(itemData.uniqueID))
		{
			AddedObjects.Remove(itemData.uniqueID);
		}
		SceneData sceneData = persistentData.SceneDatas.Find((SceneData e) => e.SceneName == itemData.originalScene);
		if (sceneData != null)
		{
			if (shouldSpawnAgain)
			{
				if (sceneData != currentSceneData)
				{
					// When nothing matches, Find yields null, and Remove then removes nothing
					// unless the list holds a null.
					sceneData.RemovedTravelObjectDatas.Remove(sceneData.RemovedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID));
				}
				else
				{
					RemovedObjects.Remove(RemovedObjects.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID));
				}
			}
			else if (RemovedObjects.Find((TravelObjectData s) => s.UniqueID == AllObjectsInScene[itemData.uniqueID].tod.UniqueID) == null)
			{
				RemovedObjects.Add(AllObjectsInScene[itemData.uniqueID].tod);
			}
		}
		else
		{
			Debug.LogError("Couldn't find scene data for " + itemData.originalScene);
		}
		AllDraggableObjectsInScene.Remove(itemData);
		ObjectsOnSidewalk.Remove(itemData);
		if (!shouldSpawnAgain)
		{
			return;
		}
		// Each combinedFrom pair is [source id, source scene]. The source is restored in its own
		// scene's removed list, or in RemovedObjects when that scene is this one or is not found.
		foreach (List<string> item in itemData.combinedFrom)
		{
			if (item.Count > 2)
			{
				Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
			}
			string parentID = item[0];
			string parentScene = item[1];
			SceneData sceneData2 = persistentData.SceneDatas.Find((SceneData e) => e.SceneName == parentScene);
			if (sceneData2 != null && sceneData2 != currentSceneData)
			{
				sceneData2.RemovedTravelObjectDatas.Remove(sceneData2.RemovedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == parentID));
			}
			else
			{
				RemovedObjects.Remove(RemovedObjects.Find((TravelObjectData s) => s.UniqueID == parentID));
			}
		}
		if (itemData.combinedFrom.Count > 2)
		{
			Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
		}
	}

	/// <summary>
	/// Spawns a saved object from its prefab and registers it along with its direct children. An id
	/// already in the dictionary returns the existing object, so nothing is spawned twice. Prefab
	/// paths are stored as asset paths and converted for Resources.Load; for example,
	/// "Assets/Resources/Prefabs/Characters/Foo.prefab" becomes "Prefabs/Characters/Foo".
	/// </summary>
	private DraggableItemData CreateTravelObject(TravelObjectData travelObjectData)
	{
		if (AllObjectsInScene.ContainsKey(travelObjectData.UniqueID))
		{
			return (DraggableItemData)AllObjectsInScene[travelObjectData.UniqueID].itemData;
		}
		GameObject gameObject = Resources.Load<GameObject>(travelObjectData.PrefabPath.Replace("Assets/Resources/", string.Empty).Replace(".prefab", string.Empty));
		if (!gameObject)
		{
			Debug.LogError("Could not load prefab " + travelObjectData.PrefabPath + " for: " + travelObjectData.UniqueID);
			return null;
		}
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
		gameObject2.name = gameObject2.name.Replace("(Clone)", string.Empty);
		SpriteRenderer[] componentsInChildren = gameObject2.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in componentsInChildren)
		{
			// A loader is attached to the root renderer and to child renderers whose objects have
			// no ItemData of their own; children that carry ItemData are skipped by this test.
			if (!(spriteRenderer != gameObject2.GetComponent<SpriteRenderer>()) || !(spriteRenderer.gameObject.GetComponent<ItemData>() != null))
			{
				SpriteTextureLoader spriteTextureLoader = spriteRenderer.gameObject.AddComponent<SpriteTextureLoader>();
				spriteTextureLoader.spriteRenderer = spriteRenderer;
				if (travelObjectData.TexturePath == null || travelObjectData.TexturePath == string.Empty)
				{
					Debug.LogError("ERROR! Texture path for " + spriteRenderer.gameObject.name + " is null! (In CreateTravelObject)");
				}
				spriteTextureLoader.spritePath = travelObjectData.TexturePath;
				spriteTextureLoader.spriteName = spriteRenderer.sprite.name;
				// The texture path is tried first as a full sprite path, then as a folder with the
				// sprite's own name appended, such as "Folder/" plus "Cup".
				if (!spriteTextureLoader.LoadSprite())
				{
					spriteTextureLoader.spritePath = travelObjectData.TexturePath + spriteRenderer.sprite.name;
					spriteTextureLoader.LoadSprite();
				}
			}
		}
		// The new object has no parent yet, so this sets its world position; LoadDataForItem later
		// reparents it and applies the position again as a local one.
		gameObject2.transform.localPosition = new Vector3(travelObjectData.xPos, travelObjectData.yPos, travelObjectData.zPos);
		DraggableItemData draggableItemData = gameObject2.gameObject.AddComponent<DraggableItemData>();
		draggableItemData.texturePath = travelObjectData.TexturePath;
		draggableItemData.prefabPath = travelObjectData.PrefabPath;
		draggableItemData.originalScene = travelObjectData.OriginalScene;
		draggableItemData.uniqueID = travelObjectData.UniqueID;
		draggableItemData.name = travelObjectData.Name;
		ItemInScene itemInScene = new ItemInScene();
		itemInScene.itemData = draggableItemData;
		itemInScene.tod = travelObjectData;
		AllObjectsInScene.Add(draggableItemData.uniqueID, itemInScene);
		// Each direct child except PivotTransforms is registered under its name plus world
		// position or, on characters, under its name alone; the seeded accessory Parent ids, such
		// as "Character_" + name + "_Head", are looked up against these. A child id that is
		// already present is overwritten.
		foreach (Transform item in gameObject2.transform)
		{
			if (item.gameObject.name == "PivotTransforms")
			{
				continue;
			}
			ItemData itemData = item.gameObject.AddComponent<ItemData>();
			string text = item.gameObject.name + "_" + item.transform.position.x + "_" + item.transform.position.y + "_" + item.transform.position.z;
			if (gameObject2.GetComponent<DraggableCharacter>() != null)
			{
				text = item.gameObject.name;
			}
			itemData.uniqueID = text;
			itemData.texturePath = travelObjectData.TexturePath;
			ItemInScene itemInScene2 = new ItemInScene();
			itemInScene2.itemData = itemData;
			if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
			{
				AllObjectsInScene.Add(itemData.uniqueID, itemInScene2);
			}
			else
			{
				AllObjectsInScene[itemData.uniqueID] = itemInScene2;
			}
		}
		return draggableItemData;
	}

	/// <summary>
	/// Takes down a spawned draggable. It unregisters the object, cancels its animations, and
	/// detaches nested draggable items, so that Destroy, which also takes children, leaves them in
	/// the scene. Entries that are missing, null or not draggable are left alone, with a warning
	/// for the last two.
	/// </summary>
	private void DestroyTravelObject(TravelObjectData travelObjectData)
	{
		if (!AllObjectsInScene.ContainsKey(travelObjectData.UniqueID))
		{
			return;
		}
		if (AllObjectsInScene[travelObjectData.UniqueID].itemData == null)
		{
			Debug.LogWarning("itemData for " + travelObjectData.UniqueID + " in AllObjectsInScene is null");
			return;
		}
		if (!(AllObjectsInScene[travelObjectData.UniqueID].itemData is DraggableItemData))
		{
			Debug.LogWarning("itemData for " + travelObjectData.UniqueID + " is not a DraggableItemData: " + AllObjectsInScene[travelObjectData.UniqueID].itemData);
			return;
		}
		DraggableItemData draggableItemData = (DraggableItemData)AllObjectsInScene[travelObjectData.UniqueID].itemData;
		if (draggableItemData != null)
		{
			AllDraggableObjectsInScene.Remove(draggableItemData);
			AllObjectsInScene.Remove(draggableItemData.uniqueID);
			if (draggableItemData.gameObject.GetComponent<DraggableItem>() != null)
			{
				draggableItemData.gameObject.GetComponent<DraggableItem>().CancelAllAnimations();
			}
			DraggableItem[] componentsInChildren = draggableItemData.gameObject.GetComponentsInChildren<DraggableItem>();
			foreach (DraggableItem draggableItem in componentsInChildren)
			{
				if (!(draggableItem == draggableItemData.gameObject.GetComponent<DraggableItem>()))
				{
					draggableItem.gameObject.transform.parent = null;
				}
			}
			UnityEngine.Object.Destroy(draggableItemData.gameObject);
		}
	}

	/// <summary>
	/// Writes the scene and the sidewalk into the save before the scene is left; if anything
	/// throws, the save is replaced with an empty one.
	/// </summary>
	public void OnLeaveScene()
	{
		try
		{
			SaveDataForObjectsInScene();
			persistentData.Save(path);
		}
		catch (Exception ex)
		{
			Debug.LogError("Failed to save data for objects in scene: " + ex);
			ClearPersistentData();
		}
	}

	public void ClearPersistentData()
	{
		Debug.Log("Clear persistent data");
		persistentData = new PersistentData();
		persistentData.Save(path);
	}

	/// <summary>
	/// Every object was spawned and registered before this runs, so a parent id resolves whichever
	/// group its owner is in.
	/// </summary>
	private void LoadDataForObjectsInScene()
	{
		foreach (DraggableItemData allDraggableObjectsInScene in AllDraggableObjectsInScene)
		{
			LoadDataForItem(allDraggableObjectsInScene);
		}
		foreach (ItemData staticObjectsInScene in StaticObjectsInScene)
		{
			LoadDataForItem(staticObjectsInScene);
		}
		foreach (DraggableItemData objectsOnSidewalk in ObjectsOnSidewalk)
		{
			LoadDataForItem(objectsOnSidewalk);
		}
	}

	/// <summary>
	/// Restores one object from its record. A character, or an item it carries, that is listed in
	/// this scene's CharactersWithItemsInScene takes that record instead, which holds its parent
	/// and position in this room rather than on the sidewalk. An item with no record gets one built
	/// from its current state.
	/// </summary>
	private void LoadDataForItem(ItemData itemData)
	{
		if (itemData == null)
		{
			Debug.LogError("Error! ItemData is null!");
			return;
		}
		if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
		{
			Debug.LogError("Error! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
			return;
		}
		ItemInScene itemInScene = AllObjectsInScene[itemData.uniqueID];
		if (currentSceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID) != null)
		{
			itemInScene.tod = currentSceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID);
			// Texture paths flow both ways: a non-empty saved path wins; otherwise the object's
			// path fills the record.
			if (itemInScene.tod.TexturePath != null && itemInScene.tod.TexturePath != string.Empty)
			{
				itemData.texturePath = itemInScene.tod.TexturePath;
			}
			else
			{
				itemInScene.tod.TexturePath = itemData.texturePath;
			}
			if (itemData.gameObject.GetComponent<SpriteRenderer>() != null && (itemData.texturePath == null || itemData.texturePath == string.Empty))
			{
				Debug.LogError("TexturePath for " + itemData.gameObject.name + " is null! (In LoadDataForItem)");
			}
		}
		if (itemInScene.tod == null)
		{
			TravelObjectData travelObjectData = CreateTravelObjectDataForItemData(itemData);
			itemInScene.tod = travelObjectData;
		}
		// Parent is a unique id looked up in AllObjectsInScene. An empty or unknown one is logged,
		// and the local position is still applied under the current parent.
		if (itemInScene.tod.Parent != null && itemInScene.tod.Parent.Length > 0)
		{
			if (AllObjectsInScene.ContainsKey(itemInScene.tod.Parent))
			{
				itemData.transform.parent = AllObjectsInScene[itemInScene.tod.Parent].itemData.transform;
			}
			else
			{
				Debug.LogError(itemInScene.tod.Parent + " doesn't exist in AllObjectsInScene");
			}
		}
		else
		{
			Debug.LogError(itemInScene.tod.UniqueID + " doesn't have a parent!");
		}
		itemData.transform.localPosition = new Vector3(itemInScene.tod.xPos, itemInScene.tod.yPos, itemInScene.tod.zPos);
		if (itemData is DraggableItemData)
		{
			((DraggableItemData)itemData).combinedFrom.Clear();
			// Rebuilds pairs from the flat saved list; for example, [a, Park, b, Store] becomes
			// [[a, Park], [b, Store]]. An odd count makes CombinedFrom[i + 1] throw, and
			// SetupHandler's catch turns that into a reset of the save.
			for (int i = 0; i < itemInScene.tod.CombinedFrom.Count; i += 2)
			{
				List<string> list = new List<string>();
				list.Add(itemInScene.tod.CombinedFrom[i]);
				list.Add(itemInScene.tod.CombinedFrom[i + 1]);
				((DraggableItemData)itemData).combinedFrom.Add(list);
			}
			if (((DraggableItemData)itemData).combinedFrom.Count > 2)
			{
				Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
			}
		}
		if (itemData.gameObject.GetComponent<Character>() != null)
		{
			itemData.gameObject.GetComponent<Character>().isSleeping = itemInScene.tod.IsSleeping;
			itemData.gameObject.GetComponent<Character>().isSittingDown = itemInScene.tod.IsSittingDown;
		}
		if (itemData.gameObject.GetComponent<BaseToggleSprite>() != null)
		{
			itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled = itemInScene.tod.AnimationHasBeenToggled;
			// Doors take their open state from the toggle flag, and the collider is updated to
			// match.
			if (itemData.gameObject.GetComponent<TappableDoorItem>() != null)
			{
				itemData.gameObject.GetComponent<TappableDoorItem>().isOpen = itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled;
				itemData.gameObject.GetComponent<TappableDoorItem>().setDoorCollider();
			}
		}
		if (itemData.gameObject.GetComponent<DraggableGift>() != null)
		{
			itemData.gameObject.GetComponent<DraggableGift>().hasBeenUnwrapped = itemInScene.tod.UnwrappedGift;
		}
		if (itemData.gameObject.GetComponent<LightSource>() != null)
		{
			itemData.gameObject.GetComponent<LightSource>().currentBrightness = itemInScene.tod.CurrentBrightness;
		}
		if (itemData.gameObject.GetComponent<GeneralItem>() != null)
		{
			itemData.gameObject.GetComponent<GeneralItem>().isCooked = itemInScene.tod.IsCooked;
		}
	}

	/// <summary>
	/// Writes the scene and the sidewalk back into persistentData; the callers then save it to
	/// disk. Animations on every draggable are cancelled before any state is read. Characters, with
	/// all items under them including inactive ones, are recorded in CharactersWithItemsInScene and
	/// then moved to ObjectsOnSidewalk, so they are saved on the global sidewalk rather than in the
	/// room's draggable list.
	/// </summary>
	private void SaveDataForObjectsInScene()
	{
		if (currentSceneData == null)
		{
			return;
		}
		foreach (DraggableItemData allDraggableObjectsInScene in AllDraggableObjectsInScene)
		{
			if (allDraggableObjectsInScene.gameObject.GetComponent<DraggableItem>() != null)
			{
				allDraggableObjectsInScene.gameObject.GetComponent<DraggableItem>().CancelAllAnimations();
			}
		}
		currentSceneData.CharactersWithItemsInScene.Clear();
		foreach (DraggableItemData allDraggableObjectsInScene2 in AllDraggableObjectsInScene)
		{
			if (!(allDraggableObjectsInScene2.gameObject.GetComponent<DraggableCharacter>() != null))
			{
				continue;
			}
			DraggableItemData[] componentsInChildren = allDraggableObjectsInScene2.gameObject.GetComponentsInChildren<DraggableItemData>(true);
			foreach (DraggableItemData item in componentsInChildren)
			{
				// The record is taken before reparenting, so it keeps the room parent and local
				// position. Only a character not nested in another character is then moved under
				// the sidewalk surface.
				TravelObjectData value = CreateTravelObjectDataForItemData(item);
				currentSceneData.CharactersWithItemsInScene.Add(value);
				if (item.gameObject.GetComponent<DraggableCharacter>() != null && (item.gameObject.transform.parent == null || item.gameObject.transform.parent.GetComponent<DraggableCharacter>() == null))
				{
					item.gameObject.transform.parent = sidewalkSurface.transform;
				}
			}
		}
		foreach (TravelObjectData charactersWithItemsInScene in currentSceneData.CharactersWithItemsInScene)
		{
			if (!AllObjectsInScene.ContainsKey(charactersWithItemsInScene.UniqueID))
			{
				Debug.LogError("ERROR! " + charactersWithItemsInScene.UniqueID + " doesn't exist in AllObjectsInScene");
				continue;
			}
			AllDraggableObjectsInScene.Remove((DraggableItemData)AllObjectsInScene[charactersWithItemsInScene.UniqueID].itemData);
			ObjectsOnSidewalk.Add((DraggableItemData)AllObjectsInScene[charactersWithItemsInScene.UniqueID].itemData);
		}
		// The stored lists are rebuilt from scratch. SaveDataForObject updates the dictionary's
		// records in place and returns them, or returns null for an unknown id.
		currentSceneData.DraggableObjectsInScene.Clear();
		currentSceneData.StaticObjectsInScene.Clear();
		currentSceneData.AddedTravelObjectDatas.Clear();
		currentSceneData.RemovedTravelObjectDatas.Clear();
		persistentData.ObjectsOnSidewalk.Clear();
		foreach (DraggableItemData allDraggableObjectsInScene3 in AllDraggableObjectsInScene)
		{
			TravelObjectData value2 = SaveDataForObject(allDraggableObjectsInScene3);
			currentSceneData.DraggableObjectsInScene.Add(value2);
		}
		foreach (ItemData staticObjectsInScene in StaticObjectsInScene)
		{
			TravelObjectData value3 = SaveDataForObject(staticObjectsInScene);
			currentSceneData.StaticObjectsInScene.Add(value3);
		}
		foreach (string addedObject in AddedObjects)
		{
			if (!AllObjectsInScene.ContainsKey(addedObject))
			{
				Debug.LogError("ERROR! " + addedObject + " doesn't exist in AllObjectsInScene");
				continue;
			}
			TravelObjectData value4 = AllObjectsInScene[addedObject].tod;
			currentSceneData.AddedTravelObjectDatas.Add(value4);
		}
		foreach (TravelObjectData removedObject in RemovedObjects)
		{
			currentSceneData.RemovedTravelObjectDatas.Add(removedObject);
		}
		// Sidewalk records are saved with sleeping and sitting cleared. These are the dictionary's
		// own record objects, so the in-memory records change as well.
		foreach (DraggableItemData objectsOnSidewalk in ObjectsOnSidewalk)
		{
			TravelObjectData travelObjectData = SaveDataForObject(objectsOnSidewalk);
			travelObjectData.IsSleeping = false;
			travelObjectData.IsSittingDown = false;
			persistentData.ObjectsOnSidewalk.Add(travelObjectData);
		}
	}

	/// <summary>
	/// Copies an object's live state into tod and returns it, or returns null when itemData or its
	/// GameObject is null. Position is local to the parent. Parent is the parent's unique id, or
	/// empty when the parent has no ItemData, which LoadDataForItem later logs.
	/// </summary>
	private TravelObjectData SaveData(ItemData itemData, TravelObjectData tod)
	{
		if (itemData == null)
		{
			Debug.LogError("ERROR! ItemData for " + tod.UniqueID + " is null");
			return null;
		}
		if (itemData.gameObject == null)
		{
			Debug.LogError("ERROR! GameObject for " + itemData.uniqueID + " is null");
			return null;
		}
		tod.xPos = itemData.transform.localPosition.x;
		tod.yPos = itemData.transform.localPosition.y;
		tod.zPos = itemData.transform.localPosition.z;
		tod.Name = itemData.gameObject.name;
		tod.UniqueID = itemData.uniqueID;
		if (itemData.gameObject.GetComponent<SpriteRenderer>() != null && (itemData.texturePath == null || itemData.texturePath == string.Empty))
		{
			Debug.LogError("ERROR! TexturePath for " + itemData.gameObject.name + " is null! (In SaveData)");
		}
		tod.TexturePath = itemData.texturePath;
		if ((bool)itemData.transform.parent && (bool)itemData.transform.parent.gameObject.GetComponent<ItemData>())
		{
			tod.Parent = itemData.transform.parent.gameObject.GetComponent<ItemData>().uniqueID;
		}
		else
		{
			tod.Parent = string.Empty;
		}
		if (itemData.gameObject.GetComponent<Character>() != null)
		{
			tod.IsSleeping = itemData.gameObject.GetComponent<Character>().isSleeping;
			tod.IsSittingDown = itemData.gameObject.GetComponent<Character>().isSittingDown;
		}
		if (itemData.gameObject.GetComponent<BaseToggleSprite>() != null)
		{
			tod.AnimationHasBeenToggled = itemData.gameObject.GetComponent<BaseToggleSprite>().hasBeenToggled;
		}
		if (itemData.gameObject.GetComponent<DraggableGift>() != null)
		{
			tod.UnwrappedGift = itemData.gameObject.GetComponent<DraggableGift>().hasBeenUnwrapped;
		}
		if (itemData.gameObject.GetComponent<LightSource>() != null)
		{
			tod.CurrentBrightness = itemData.gameObject.GetComponent<LightSource>().currentBrightness;
		}
		if (itemData.gameObject.GetComponent<GeneralItem>() != null)
		{
			tod.IsCooked = itemData.gameObject.GetComponent<GeneralItem>().isCooked;
		}
		if (itemData is DraggableItemData)
		{
			tod.PrefabPath = ((DraggableItemData)itemData).prefabPath;
			tod.OriginalScene = ((DraggableItemData)itemData).originalScene;
			// Flattens the combinedFrom pairs into alternating id and scene entries, the inverse
			// of LoadDataForItem.
			tod.CombinedFrom.Clear();
			foreach (List<string> item in ((DraggableItemData)itemData).combinedFrom)
			{
				tod.CombinedFrom.Add(item[0]);
				tod.CombinedFrom.Add(item[1]);
			}
			if (((DraggableItemData)itemData).combinedFrom.Count > 2)
			{
				Debug.LogError("ERROR!!!! Combined from list is too long for " + itemData.uniqueID);
			}
		}
		return tod;
	}

	/// <summary>
	/// Updates the dictionary's own record for the item, so the added, removed and sidewalk lists
	/// that share that record see the new state as well.
	/// </summary>
	private TravelObjectData SaveDataForObject(ItemData itemData)
	{
		if (!AllObjectsInScene.ContainsKey(itemData.uniqueID))
		{
			Debug.LogError("Error! " + itemData.uniqueID + " doesn't exist in AllObjectsInScene");
			return null;
		}
		TravelObjectData tod = AllObjectsInScene[itemData.uniqueID].tod;
		SaveData(itemData, tod);
		return tod;
	}

	/// <summary>
	/// Builds a scene's first record from its objects as placed. Each draggable and saved static
	/// object gets a fresh record. For each character, every DraggableItemData under it, itself
	/// included, is listed in CharactersWithItemsInScene with this scene as its original scene,
	/// unless another scene already lists it or this scene has it as removed.
	/// </summary>
	private void CreateInitialDataForObjectsInScene()
	{
		currentSceneData.CharactersWithItemsInScene.Clear();
		foreach (DraggableItemData allDraggableObjectsInScene in AllDraggableObjectsInScene)
		{
			TravelObjectData travelObjectData = CreateTravelObjectDataForItemData(allDraggableObjectsInScene);
			currentSceneData.DraggableObjectsInScene.Add(travelObjectData);
			if (!(allDraggableObjectsInScene.gameObject.GetComponent<DraggableCharacter>() != null))
			{
				continue;
			}
			DraggableItemData[] componentsInChildren = allDraggableObjectsInScene.gameObject.GetComponentsInChildren<DraggableItemData>(true);
			foreach (DraggableItemData childItemData in componentsInChildren)
			{
				bool flag = false;
				foreach (SceneData sceneData in persistentData.SceneDatas)
				{
					if (sceneData != currentSceneData && sceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == childItemData.uniqueID) != null)
					{
						flag = true;
						break;
					}
				}
				if (currentSceneData.RemovedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == childItemData.uniqueID) != null)
				{
					flag = true;
					continue;
				}
				if (!flag)
				{
					TravelObjectData travelObjectData2 = CreateTravelObjectDataForItemData(childItemData);
					travelObjectData2.OriginalScene = currentSceneData.SceneName;
					childItemData.originalScene = currentSceneData.SceneName;
					currentSceneData.CharactersWithItemsInScene.Add(travelObjectData2);
				}
			}
		}
		foreach (ItemData staticObjectsInScene in StaticObjectsInScene)
		{
			TravelObjectData value = CreateTravelObjectDataForItemData(staticObjectsInScene);
			currentSceneData.StaticObjectsInScene.Add(value);
		}
	}

	/// <summary>
	/// Seeds the global sidewalk on a new save. It adds a record for each listed character and,
	/// from the parallel accessory array, one for each entry that is not "None"; index j of both
	/// arrays refers to the same character.
	/// </summary>
	private void CreateInitialDataForObjectsOnSidewalk()
	{
		string[] array = new string[21]
		{
			"Anton", "Baby", "Bebis", "Beric", "Bo", "Dohanna", "Fanna", "Gomez", "Havanna", "Kalinka",
			"Kenta", "LilRiff", "Maki", "Mick", "MrWiz", "Nebula", "Nova", "StikkFigga", "Toppy", "Vera",
			"WoaMiao"
		};
		string[] array2 = new string[21]
		{
			"None", "None", "None", "Beric_Hat", "Store_Hat", "Police_Hat", "Fanna_Hat", "Gomez_Hat", "Havanna_Hat", "None",
			"Kenta_Hat", "LilRiff_Hat", "Maki_Hat", "None", "MrWiz_Hat", "Chef_Hat", "None", "StikkFigga_Hat", "None", "None",
			"None"
		};
		List<string> list = new List<string>(new string[12]
		{
			"Bo_FlowerCrown", "Chef_Hat", "Cylinder_Hat", "Detective_Hat", "Fanna_Hat", "Gomez_Hat", "Kenta_Hat", "MrWiz_Hat", "Mick_Hat", "Party_Hat_1",
			"StikkFigga_Hat", "Store_Hat"
		});
		List<string> list2 = new List<string>(new string[6] { "Andy_Wig", "Braids_Wig", "LilRiff_Hat", "Havanna_Hat", "Punk_Wig", "Sherlock_Hat" });
		List<string> list3 = new List<string>(new string[7] { "Beric_Hat", "Floppy_Hat", "Party_Hat_2", "Rainbow_Afro_Wig", "Police_Hat", "Maki_Hat", "Vera_HairBow" });
		string[] array3 = array;
		foreach (string text in array3)
		{
			// Characters start at the local origin under the sidewalk surface and have no home
			// scene until they are restored into a room.
			TravelObjectData item = new TravelObjectData
			{
				xPos = 0f,
				yPos = 0f,
				zPos = 0f,
				Name = text,
				PrefabPath = "Assets/Resources/Prefabs/Characters/" + text,
				TexturePath = "Graphics/Characters/" + text + "_SUFFIX/Character_" + text,
				OriginalScene = "Sidewalk",
				UniqueID = "Character_" + text,
				Parent = "SidewalkSurface"
			};
			persistentData.ObjectsOnSidewalk.Add(item);
		}
		for (int j = 0; j < array2.Length; j++)
		{
			string text2 = array2[j];
			if (text2 == "None")
			{
				continue;
			}
			string text3 = "Assets/Resources/Prefabs/Accessories/" + text2;
			TravelObjectData travelObjectData = new TravelObjectData
			{
				xPos = 0f,
				yPos = 0f,
				zPos = 0f,
				Name = text2,
				PrefabPath = text3,
				TexturePath = "Graphics/Accessories/Hats_SUFFIX/"
			};
			// Membership in the three lists decides which hat sheet name is appended to the
			// texture folder; an accessory in none of them keeps only the folder path.
			if (list.Contains(text2))
			{
				travelObjectData.TexturePath += "Hats_1";
			}
			else if (list2.Contains(text2))
			{
				travelObjectData.TexturePath += "Hats_2";
			}
			else if (list3.Contains(text2))
			{
				travelObjectData.TexturePath += "Hats_3";
			}
			travelObjectData.UniqueID = "Accessory_" + text2;
			// Parent must match the id of the character's child as registered by
			// CreateTravelObject: the head child by default, or the body child for the three
			// characters tested below.
			travelObjectData.Parent = "Character_" + array[j] + "_Head";
			if (array[j] == "StikkFigga" || array[j] == "MrWiz" || array[j] == "WoaMiao")
			{
				travelObjectData.Parent = "Character_" + array[j] + "_Body";
			}
			// Accessories not matched below are left without an explicit OriginalScene.
			if (text2 == "Beric_Hat")
			{
				travelObjectData.OriginalScene = "PoliceStation";
			}
			if (text2 == "Store_Hat")
			{
				travelObjectData.OriginalScene = "Store";
			}
			if (text2 == "Police_Hat")
			{
				travelObjectData.OriginalScene = "PoliceStation";
			}
			if (text2 == "Fanna_Hat")
			{
				travelObjectData.OriginalScene = "FamilyHome";
			}
			if (text2 == "Havanna_Hat")
			{
				travelObjectData.OriginalScene = "HavannasRoom";
			}
			if (text2 == "Kenta_Hat")
			{
				travelObjectData.OriginalScene = "Store";
			}
			if (text2 == "LilRiff_Hat")
			{
				travelObjectData.OriginalScene = "FamilyHome";
			}
			if (text2 == "Maki_Hat")
			{
				travelObjectData.OriginalScene = "Park";
			}
			if (text2 == "MrWiz_Hat")
			{
				travelObjectData.OriginalScene = "PoliceStation";
			}
			if (text2 == "Chef_Hat")
			{
				travelObjectData.OriginalScene = "Restaurant";
			}
			if (text2 == "StikkFigga_Hat")
			{
				travelObjectData.OriginalScene = "HavannasRoom";
			}
			if (text2 == "Gomez_Hat")
			{
				travelObjectData.OriginalScene = "Restaurant";
			}
			persistentData.ObjectsOnSidewalk.Add(travelObjectData);
		}
	}

	/// <summary>
	/// Returns a fresh record filled in from the item's current state through SaveData.
	/// </summary>
	private TravelObjectData CreateTravelObjectDataForItemData(ItemData item)
	{
		TravelObjectData travelObjectData = new TravelObjectData();
		SaveData(item, travelObjectData);
		return travelObjectData;
	}

	/// <summary>
	/// Indexes every active ItemData in the scene. Draggables always go into
	/// AllDraggableObjectsInScene, and other items only when shouldBeSaved is set, but every item
	/// goes into the dictionary. On a duplicate id, the first one found keeps the entry and later
	/// ones are only logged, though they still go into the lists above.
	/// </summary>
	private void SetupAllObjectsInSceneDictionary()
	{
		AllObjectsInScene = new Dictionary<string, ItemInScene>();
		AllDraggableObjectsInScene = new List<DraggableItemData>();
		StaticObjectsInScene = new List<ItemData>();
		ItemData[] array = FindObjectsOfType(typeof(ItemData)) as ItemData[];
		foreach (ItemData itemData in array)
		{
			if (itemData is DraggableItemData)
			{
				AllDraggableObjectsInScene.Add((DraggableItemData)itemData);
			}
			else if (itemData.shouldBeSaved)
			{
				StaticObjectsInScene.Add(itemData);
			}
			if (AllObjectsInScene.ContainsKey(itemData.uniqueID))
			{
				Debug.LogError(itemData.uniqueID + " already exists");
				continue;
			}
			ItemInScene itemInScene = new ItemInScene();
			itemInScene.itemData = itemData;
			AllObjectsInScene.Add(itemData.uniqueID, itemInScene);
		}
	}

	/// <summary>
	/// Every active DraggableItemData in the thrown item's hierarchy, the item itself included, is
	/// removed and set to spawn again in its original scene.
	/// </summary>
	public void ThrewAwayItem(DraggableItem item)
	{
		DraggableItemData[] componentsInChildren = item.gameObject.GetComponentsInChildren<DraggableItemData>();
		foreach (DraggableItemData itemData in componentsInChildren)
		{
			HandleObjectSceneRemoval(itemData, true);
		}
	}

	/// <summary>
	/// Called when an item is put on the sidewalk. If its root is already in ObjectsOnSidewalk
	/// nothing happens, so a repeated call does not record a second departure. Otherwise the root
	/// and every item under it, inactive ones included, depart.
	/// </summary>
	public void OnAddedToSidewalk(DraggableItem draggableItem)
	{
		GameObject gameObject = draggableItem.gameObject;
		if (gameObject.GetComponent<DraggableItemData>() == null)
		{
			Debug.LogError("ERROR! DraggableItemData for " + gameObject.name + "is null in OnAddedToSidewalk");
			return;
		}
		foreach (DraggableItemData objectsOnSidewalk in ObjectsOnSidewalk)
		{
			if (objectsOnSidewalk == null)
			{
				Debug.LogError("Item in ObjectsOnSidewalk is null!");
			}
			else if (objectsOnSidewalk.uniqueID == gameObject.GetComponent<DraggableItemData>().uniqueID)
			{
				return;
			}
		}
		DraggableItemData[] componentsInChildren = gameObject.GetComponentsInChildren<DraggableItemData>(true);
		foreach (DraggableItemData itemData in componentsInChildren)
		{
			HandleObjectSceneDeparture(itemData);
		}
	}

	/// <summary>
	/// Called when an item is taken off the sidewalk into this scene. Each active item under it
	/// arrives here and is removed from every other scene's character and added lists, so only this
	/// scene will restore it.
	/// </summary>
	public void OnRemovedFromSidewalk(DraggableItem draggableItem)
	{
		GameObject gameObject = draggableItem.gameObject;
		DraggableItemData[] componentsInChildren = gameObject.GetComponentsInChildren<DraggableItemData>();
		foreach (DraggableItemData itemData in componentsInChildren)
		{
			HandleObjectSceneArrival(itemData);
			foreach (SceneData sceneData in persistentData.SceneDatas)
			{
				if (sceneData != currentSceneData && sceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID) != null)
				{
					sceneData.CharactersWithItemsInScene.Remove(sceneData.CharactersWithItemsInScene.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID));
					if (sceneData.AddedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID) != null)
					{
						sceneData.AddedTravelObjectDatas.Remove(sceneData.AddedTravelObjectDatas.Find((TravelObjectData s) => s.UniqueID == itemData.uniqueID));
					}
				}
			}
		}
	}

	/// <summary>
	/// Same save steps as OnLeaveScene, for quitting while still in a scene.
	/// </summary>
	private void OnApplicationQuit()
	{
		try
		{
			SaveDataForObjectsInScene();
			persistentData.Save(path);
		}
		catch (Exception ex)
		{
			Debug.LogError("ERROR: Caught exception when trying to save: " + ex);
			ClearPersistentData();
		}
	}

	/// <summary>
	/// Returns false before any save has been loaded.
	/// </summary>
	public bool HasBeenInitialized()
	{
		if (persistentData == null)
		{
			return false;
		}
		return persistentData.HasBeenInitialized;
	}
}
