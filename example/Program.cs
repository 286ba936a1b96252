// The host of Telvelix Town. In Unity the editor's scenes and the player do this part: here it registers the
// scenes the game's classes need ("Intro", "StartScreen", "Map" and the room "Restaurant"), the blank placeholder
// art, clips and prefabs they load, loads the Intro, and plays the touches read from standard input, one command a line:
//   tap x y | drag x1 y1 x2 y2 | wait seconds | screen
// Positions are screen pixels (origin bottom-left, 1024x768). At the end of input it prints the screen and quits.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Register();
		Application.LoadLevel("Intro");
		Host.Run(3f);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			float f;
			float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : float.NaN).ToArray();
			switch (w[0])
			{
				case "tap": Tap(new Vector2(n[0], n[1])); break;
				case "drag": Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); break;
				case "wait": Host.Run(n[0]); break;
				case "screen": Console.Write(Screen()); break;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		}
		Console.Write(Screen());
		Host.Quit();
	}

	// ---- the player's touches ----

	public static void Tap(Vector2 at)
	{
		Host.Touch(0, TouchPhase.Began, at);
		Host.Touch(0, TouchPhase.Ended, at);
		Host.Run(0.5f);
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		Host.Touch(0, TouchPhase.Began, from);
		for (int i = 1; i <= 10; i++) Host.Touch(0, TouchPhase.Moved, Vector3.Lerp(from, to, i / 10f));
		Host.Touch(0, TouchPhase.Ended, to);
		Host.Run(1.5f);
	}

	public static Vector2 ScreenPoint(Vector3 world)
	{
		return Camera.main.WorldToScreenPoint(world);
	}

	// What a screen would show: each visible sprite, back to front, and each sound playing.
	public static string Screen()
	{
		string s = "-- screen: " + Application.loadedLevelName + " --\n";
		foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null).OrderBy(r => r.sortingOrder))
			s += string.Format(CultureInfo.InvariantCulture, "{0} in {1} at {2} order {3} sprite {4}\n", r.name,
				r.transform.parent ? r.transform.parent.name : "-", r.transform.position, r.sortingOrder, r.sprite.name);
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null))
			s += "sound " + a.clip.name + " at " + a.name + "\n";
		return s;
	}

	// ---- scenes ----

	public static void Register()
	{
		Host.Scenes["Intro"] = () => new GameObject("Intro").AddComponent<Intro>().white = new Texture2D(1, 1);
		Host.Scenes["StartScreen"] = BuildStartScreen;
		Host.Scenes["Map"] = BuildMap;
		Host.Scenes["Restaurant"] = BuildRestaurant;
		Host.ExecutionOrder[typeof(LightManager)] = 100;
		AddAssets();
	}

	// The title: the music bounces the Play button and sways the logo; Play starts the game at the Map.
	public static void BuildStartScreen()
	{
		MainCamera();
		new GameObject("InputManager").AddComponent<InputManager>();
		new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
		GameObject music = new GameObject("TitleMusic");
		music.AddComponent<AudioSource>().clip = Clip("titleMusic", 16);
		TitleMusic title = music.AddComponent<TitleMusic>();
		SpriteRenderer play = SpriteObject("PlayGame", null, new Vector3(0, -2, 0), "PlayGame", 10);
		play.gameObject.AddComponent<BoxCollider2D>();
		title.playGameButton = play.gameObject.AddComponent<PlayGame>();
		title.logo = SpriteObject("Logo", null, new Vector3(0, 2, 0), "Logo", 10).gameObject.AddComponent<BeatSway>();
	}

	public static void BuildMap()
	{
		Camera cam = MainCamera();
		cam.transform.position = new Vector3(0, 0, -1.5f);
		new GameObject("InputManager").AddComponent<InputManager>();
		new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = Clip("mapMusic", 16);
		FadingMusic fading = music.AddComponent<FadingMusic>();
		MapMusic beats = music.AddComponent<MapMusic>();

		// the six places of the map squash to the music; the Restaurant is the one built here
		string[] places = { "Park", "Restaurant", "FamilyHome", "HavannasRoom", "PoliceStation", "Store" };
		beats.squashes = new Squash[places.Length];
		for (int i = 0; i < places.Length; i++)
			beats.squashes[i] = SpriteObject(places[i] + "_House", null, new Vector3(-5 + i * 2, i % 2 * 2 - 1, 0), "Map_House", 10).gameObject.AddComponent<Squash>();
		GameObject restaurant = beats.squashes[1].gameObject;
		restaurant.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		MapLocationButton button = restaurant.AddComponent<MapLocationButton>();
		button.levelToLoad = "Restaurant";
		button.squash = beats.squashes[1];
		button.zoomLevel = 1.5f;
		button.door = Animated("Restaurant_Door", restaurant.transform, false);
		button.fadeColor = Color.black;

		Map map = new GameObject("Map").AddComponent<Map>();
		map.fadingMusic = fading;
		map.shakyCam = cam.gameObject.AddComponent<ShakyCamera>();
		map.guiButtons = new AnimatedButton[0];
		map.policeSiren = Animated("PoliceStation_Siren", beats.squashes[4].transform, true);
		map.resturantLamps = Animated("Restaurant_Lamps", restaurant.transform, true);
		map.animations = new[] { map.policeSiren, map.resturantLamps };
		SpriteObject("Map_Background", null, new Vector3(0, 0, 5), "Map_Background", 0);
	}

	public static void BuildRestaurant()
	{
		Room();
		SpriteRenderer table = SpriteObject("Table", GameObject.Find("Surfaces").transform, new Vector3(-2, -1.5f, 0), "Table", 0);
		BoxSurface<TabletopSurface>(table.gameObject, new Vector2(4, 0.4f), new Vector2(0, 0.3f)).tabletopSprite = table;
		Static(table.gameObject, "Table");
		Transform loose = GameObject.Find("LooseItems").transform;
		Placed("FryingPan", loose, new Vector3(3, -3.1f, 0), "Restaurant");
		Placed("Bun", loose, new Vector3(-3, -3, 0), "Restaurant");
		Placed("Steak", loose, new Vector3(-1, -3, 0), "Restaurant");
		Placed("Chicken", loose, new Vector3(1, -3, 0), "Restaurant");
		Placed("Lamp", loose, new Vector3(-4.2f, -3, 0), "Restaurant");

		SpriteRenderer back = SpriteObject("BackButton", null, new Vector3(-6, 4.3f, 0), "Back_Button", 9000);
		back.gameObject.AddComponent<BoxCollider2D>();
		back.gameObject.AddComponent<AnimatedButton>().EventName = "ReturnToMap";
	}

	// A piece of the map that animates its frames "<name>_1".."_3" from Graphics/Map/Animations_<suffix>/<name>.
	public static AnimatedSprite Animated(string name, Transform parent, bool loop)
	{
		SpriteRenderer r = SpriteObject(name, parent, parent.position + new Vector3(0, 0, -0.1f), name, 11);
		SpriteTextureLoader loader = r.gameObject.AddComponent<SpriteTextureLoader>();
		loader.spritePath = "Graphics/Map/Map_SUFFIX/" + name;
		loader.spriteName = name;
		AnimatedSprite anim = r.gameObject.AddComponent<AnimatedSprite>();
		anim.loop = loop;
		anim.sdAnimAtlasPath = "Graphics/Map/Animations_sd/" + name;
		anim.hdAnimAtlasPath = "Graphics/Map/Animations_hd/" + name;
		anim.iPadhdAnimAtlasPath = "Graphics/Map/Animations_iPadhd/" + name;
		Atlas("Graphics/Map/Map_" + Utilities.Instance.TextureSuffix() + "/" + name, 1, 1, name);
		r.sprite = Art(name);
		Atlas("Graphics/Map/Animations_" + Utilities.Instance.TextureSuffix() + "/" + name, 1, 1, name + "_1", name + "_2", name + "_3");
		return anim;
	}

	// The pieces every room has: camera, managers, background, floor, sidewalk and its button.
	public static void Room()
	{
		Camera cam = MainCamera();
		cam.gameObject.AddComponent<DraggableCamera>();
		cam.gameObject.AddComponent<CameraMoveToSideWalk>();
		new GameObject("InputManager").AddComponent<InputManager>();
		new GameObject("SurfaceManager").AddComponent<SurfaceManager>();
		new GameObject("ReturnToMap").AddComponent<ReturnToMap>();
		new GameObject("SceneSwitch").AddComponent<SceneSwitch>();
		new GameObject("Room");
		GameObject background = new GameObject("Background");
		SpriteObject("Wall", background.transform, new Vector3(0, 0, 5), "Background", -100);
		new GameObject("LightManager").AddComponent<LightManager>();
		new GameObject("Surfaces");
		Static(new GameObject("LooseItems"), "LooseItems");
		new GameObject("Characters");

		GameObject floor = new GameObject("FloorSurfaceBottom");
		floor.transform.parent = GameObject.Find("Surfaces").transform;
		floor.transform.position = new Vector3(0, -4.25f, 0);
		BoxSurface<FloorSurface>(floor, new Vector2(20, 1.5f), Vector2.zero);
		Static(floor, "FloorSurfaceBottom");

		GameObject sidewalk = new GameObject("Sidewalk");
		sidewalk.transform.position = new Vector3(0, -7.5f, 0);
		Sidewalk walk = sidewalk.AddComponent<Sidewalk>();
		sidewalk.AddComponent<DraggableSidewalk>();
		GameObject surface = new GameObject("SidewalkSurface");
		surface.transform.position = new Vector3(0, -8, 0);
		surface.AddComponent<SpriteRenderer>();
		surface.AddComponent<SidewalkSurface>().Sidewalk = walk;
		Static(surface, "SidewalkSurface");
		new GameObject("SidewalkCharacterPositioner").AddComponent<SidewalkCharacterPositioner>();
		GameObject button = new GameObject("SidewalkButton");
		button.transform.parent = new GameObject("SidewalkButtonHolder").transform;
		button.transform.position = new Vector3(5.8f, -4.2f, 0);
		button.AddComponent<SidewalkButton>();
		new GameObject("TravelObjectsHandler").AddComponent<TravelObjectsHandler>();
	}

	public static Camera MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 5;
		return cam;
	}

	public static SpriteRenderer SpriteObject(string name, Transform parent, Vector3 position, string sprite, int order)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = position;
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Art(sprite);
		r.sortingOrder = order;
		return r;
	}

	public static T BoxSurface<T>(GameObject go, Vector2 size, Vector2 center) where T : Surface
	{
		BoxCollider2D box = go.GetComponent<BoxCollider2D>() ?? go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.center = center;
		return go.AddComponent<T>();
	}

	// A static object the save knows by its id (surfaces that items are saved on).
	public static ItemData Static(GameObject go, string id)
	{
		ItemData data = go.AddComponent<ItemData>();
		data.uniqueID = id;
		return data;
	}

	// A loose item of a room: its sprite from the room's item atlas, a tap area, saved with the room.
	public static T Item<T>(string name, Transform parent, Vector3 position, string room, string atlas) where T : DraggableItem
	{
		GameObject go = new GameObject(name);
		AtlasSprite(go, "Graphics/" + room + "/Items_SUFFIX/" + atlas, name);
		Place(go, parent, position, room);
		return go.AddComponent<T>();
	}

	// An item as a scene holds it: an instance of its prefab (Prefabs/Items/<name>), saved with the room.
	public static void Placed(string name, Transform parent, Vector3 position, string room)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Items/" + name));
		go.name = name;
		Place(go, parent, position, room);
	}

	static void Place(GameObject go, Transform parent, Vector3 position, string room)
	{
		go.transform.parent = parent;
		go.transform.position = position;
		DraggableItemData data = go.AddComponent<DraggableItemData>();
		data.uniqueID = room + "_" + go.name;
		data.prefabPath = "Assets/Resources/Prefabs/Items/" + go.name + ".prefab";
		data.originalScene = room;
		data.texturePath = "Graphics/" + room + "/Items_SUFFIX/";
	}

	// A character as its prefab is built: body parts named Character_<Name>_<Part>, head and hands are surfaces.
	public static GameObject Character(string name)
	{
		GameObject go = new GameObject(name);
		Host.AddAsset("Prefabs/Characters/" + name, go);
		string atlas = "Character_" + name;
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2.4f);
		Part(go, atlas, "_Body", Vector3.zero, "");
		Part(go, atlas, "_LegLeft", new Vector3(-0.3f, -1.2f, 0), "_Default");
		Part(go, atlas, "_LegRight", new Vector3(0.3f, -1.2f, 0), "_Default");
		GameObject head = Part(go, atlas, "_Head", new Vector3(0, 1.6f, 0), "");
		CharacterHeadSurface headSurface = BoxSurface<CharacterHeadSurface>(head, new Vector2(1.4f, 1.2f), Vector2.zero);
		headSurface.hatPositionBottomEdge = new Vector3(0, 0.5f, 0);
		headSurface.mouthPosition = new Vector3(0, -0.3f, 0);
		Part(head, atlas, "_Face_Default", new Vector3(0, 0, -0.01f), "");
		BoxSurface<CharacterHandSurface>(Part(go, atlas, "_ArmLeft", new Vector3(-0.8f, 0.2f, 0), "_Default"), new Vector2(0.5f, 0.8f), Vector2.zero);
		BoxSurface<CharacterHandSurface>(Part(go, atlas, "_ArmRight", new Vector3(0.8f, 0.2f, 0), "_Default"), new Vector2(0.5f, 0.8f), Vector2.zero);
		foreach (string limb in new[] { "_ArmLeft", "_ArmRight", "_LegLeft", "_LegRight" })
		{
			Transform part = go.transform.Find(atlas + limb), pivot = new GameObject("Pivot" + limb).transform;
			pivot.parent = go.transform;
			pivot.localPosition = part.localPosition + new Vector3(0, 0.4f, 0);
			part.gameObject.AddComponent<FollowLimb>().PivotTransform = pivot;
		}
		Character character = go.AddComponent<Character>();
		character.leftArmSpriteRenderer = go.transform.Find(atlas + "_ArmLeft").GetComponent<SpriteRenderer>();
		character.rightArmSpriteRenderer = go.transform.Find(atlas + "_ArmRight").GetComponent<SpriteRenderer>();
		character.leftLegSpriteRenderer = go.transform.Find(atlas + "_LegLeft").GetComponent<SpriteRenderer>();
		character.rightLegSpriteRenderer = go.transform.Find(atlas + "_LegRight").GetComponent<SpriteRenderer>();
		go.AddComponent<FaceExpressions>();
		go.AddComponent<DraggableCharacter>();
		return go;
	}

	static GameObject Part(GameObject parent, string atlas, string part, Vector3 local, string state)
	{
		GameObject go = new GameObject(atlas + part);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		go.AddComponent<SpriteRenderer>().sprite = Art(atlas + part + state);
		return go;
	}

	// ---- placeholder art, clips, prefabs ----

	static readonly System.Collections.Generic.Dictionary<string, Sprite> art = new System.Collections.Generic.Dictionary<string, Sprite>();

	// A blank sprite of that name, size in world units (100 pixels a unit).
	public static Sprite Blank(string name, float width, float height)
	{
		Sprite s = Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);
		s.name = name;
		return art[name] = s;
	}

	public static Sprite Art(string name) { return art.ContainsKey(name) ? art[name] : Blank(name, 1, 1); }

	public static void Atlas(string path, float width, float height, params string[] names)
	{
		foreach (string name in names) Host.AddAsset(path, Blank(name, width, height));
	}

	public static AudioClip Clip(string name, float seconds = 2)
	{
		AudioClip clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
		Host.AddAsset("Audio/" + name, clip);
		return clip;
	}

	// An item's prefab as RecipeBank and TravelObjectsHandler instantiate it: a draggable item with its sprite.
	public static T Prefab<T>(string path, string sprite, string atlasPath) where T : DraggableItem
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Host.AddAsset(path, go);
		AtlasSprite(go, atlasPath, sprite);
		return go.AddComponent<T>();
	}

	// The sprite of that name from its atlas, as its SpriteTextureLoader loads it, and a tap area of its size.
	static void AtlasSprite(GameObject go, string atlasPath, string sprite)
	{
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = SpriteTextureLoader.GetSprite(atlasPath, sprite);
		SpriteTextureLoader loader = go.AddComponent<SpriteTextureLoader>();
		loader.spritePath = atlasPath;
		loader.spriteName = sprite;
		go.AddComponent<BoxCollider2D>().size = r.sprite.bounds.size;
	}

	public static GameObject Effect(string name)
	{
		GameObject go = new GameObject(name);
		Host.AddAsset("Prefabs/Effects/" + name, go);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static bool assetsAdded;

	public static void AddAssets()
	{
		if (assetsAdded) return;
		assetsAdded = true;
		string suffix = Utilities.Instance.TextureSuffix();
		Atlas("Graphics/Restaurant/Items_" + suffix + "/Items_1", 1, 0.6f, "Bun", "Steak", "Chicken", "Fish", "SteakFried", "ChickenFried", "FishFried", "FryingPan");
		Atlas("Graphics/Restaurant/Items_" + suffix + "/Items_1", 0.6f, 1.5f, "Lamp");
		Atlas("Graphics/Food/Items_" + suffix + "/Food_1", 1.2f, 0.8f, "Burger", "ChickenBurger", "HotDog");
		Prefab<DraggableItem>("Prefabs/Food/Burger", "Burger", "Graphics/Food/Items_SUFFIX/Food_1").isEdible = true;
		Prefab<DraggableItem>("Prefabs/Food/ChickenBurger", "ChickenBurger", "Graphics/Food/Items_SUFFIX/Food_1").isEdible = true;
		const string items = "Graphics/Restaurant/Items_SUFFIX/Items_1";
		foreach (string food in new[] { "Bun", "Steak", "Chicken" })
			Prefab<DraggableItem>("Prefabs/Items/" + food, food, items).isEdible = true;
		BoxSurface<FryingContainerSurface>(Prefab<DraggableContainer>("Prefabs/Items/FryingPan", "FryingPan", items).gameObject, new Vector2(1.6f, 0.6f), Vector2.zero).canCookFood = true;
		// a floor lamp, on, that lights 5 units around it and the background
		Prefab<DraggableItem>("Prefabs/Items/Lamp", "Lamp", items).gameObject.AddComponent<LightSource>().range = 5;
		Atlas("Graphics/GUI/Buttons_" + suffix + "/Buttons_2", 1, 1, "CharacterPicker_Button", "CharacterClose_Button");
		Atlas("Graphics/Backgrounds/CharacterPicker_Backgrounds/Restaurant/" + suffix + "/", 4, 2, "Sidewalk_1", "Sidewalk_2", "Sidewalk_3");
		Blank("Background", 20, 10);
		Blank("Map_Background", 20, 10);
		Blank("Map_House", 1.5f, 1.5f);
		Blank("Table", 4, 1);
		Blank("Back_Button", 1, 1);
		string anton = "Graphics/Characters/Anton_" + suffix + "/Character_Anton";
		Atlas(anton, 1, 1, "Character_Anton_Body", "Character_Anton_Head", "Character_Anton_Face_Default", "Character_Anton_Face_Happy",
			"Character_Anton_Face_Sleep", "Character_Anton_Face_Eat", "Character_Anton_ArmLeft_Default", "Character_Anton_ArmRight_Default",
			"Character_Anton_ArmLeft_Holding", "Character_Anton_ArmRight_Holding", "Character_Anton_ArmRight_Sleeping",
			"Character_Anton_LegLeft_Default", "Character_Anton_LegRight_Default", "Character_Anton_LegLeft_Sitting",
			"Character_Anton_LegRight_Sitting", "Character_Anton_LegLeft_Sleeping", "Character_Anton_LegRight_Sleeping");
		Character("Anton");
		GameObject crumbs = new GameObject("EatParticles_Crumbs");
		crumbs.transform.parent = Effect("EatParticles").transform;
		crumbs.AddComponent<ParticleSystem>();
		Effect("Zsleep_Particles");
		GameObject snott = new GameObject("Snott");
		snott.transform.parent = Effect("SnottHolder").transform;
		snott.AddComponent<SpriteRenderer>().sprite = Art("Snott");
		snott.AddComponent<Animator>();
		Effect("FoodTransformParticles");
		foreach (string clip in new[] { "mapSelectLocation", "backButton", "callButton", "pickUpCharacter", "characterWalkFast", "characterWalkSlow", "characterPutOnWig", "tapHard", "pickupHard", "dropDownHard", "makeFood", "puff" })
			Clip(clip);
	}
}
