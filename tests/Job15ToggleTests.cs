using System.Linq;
using UnityEngine;
using Xunit;

public class Job15ToggleTests
{
	// A room object at a point, its sprites (the first shown) in its own atlas, loaded by a SpriteTextureLoader.
	public static GameObject Thing(string name, Vector3 at, params string[] sprites)
	{
		string atlas = "Graphics/Restaurant/Furniture_" + Utilities.Instance.TextureSuffix() + "/" + name;
		Program.Atlas(atlas, 0.8f, 0.8f, sprites);
		SpriteRenderer r = Program.SpriteObject(name, null, at, sprites[0], 200);
		r.sprite = SpriteTextureLoader.GetSprite(atlas, sprites[0]);
		r.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		SpriteTextureLoader loader = r.gameObject.AddComponent<SpriteTextureLoader>();
		loader.spritePath = atlas;
		loader.spriteName = sprites[0];
		return r.gameObject;
	}

	// Its animation frames <name>_1, <name>_2 in the Animations atlas of each graphics generation.
	public static T Animate<T>(GameObject go) where T : AnimatedSprite
	{
		string path = "Graphics/Restaurant/Animations_";
		Program.Atlas(path + Utilities.Instance.TextureSuffix() + "/" + go.name, 0.8f, 0.8f, go.name + "_1", go.name + "_2");
		T anim = go.AddComponent<T>();
		anim.sdAnimAtlasPath = path + "sd/" + go.name;
		anim.hdAnimAtlasPath = path + "hd/" + go.name;
		anim.iPadhdAnimAtlasPath = path + "iPadhd/" + go.name;
		return anim;
	}

	public static bool Playing(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == clip);
	}

	static ParticleController Particles(GameObject go)
	{
		new GameObject("Particles").AddComponent<ParticleSystem>().transform.parent = go.transform;
		ParticleController pc = go.AddComponent<ParticleController>();
		pc.particleSystems = new ParticleSystem[0];
		return pc;
	}

	static float Brightness(string lamp) { return Scene.Find<LightSource>(lamp).currentBrightness; }
	static string Sprite(string name) { return Scene.Find<SpriteRenderer>(name).sprite.name; }
	static bool Sprays(string name) { return Scene.Find<ParticleController>(name).isPlaying(); }
	static void Tap(params string[] names) { foreach (string name in names) Scene.Tap(GameObject.Find(name).transform.position); }

	[Fact]
	public void TappingLampsSwitchesFlowersParticlesAndRadiosFlipsThem()
	{
		Program.Register();
		Program.Effect("GrasParticels");
		Program.Effect("NotesParticels");
		Program.Clip("radioSong1");
		Program.Clip("radioSong2");
		Scene.Restaurant(() =>
		{
			Thing("Lamp", new Vector3(-5, 3, 0), "Lamp").AddComponent<LightSource>();
			Thing("FadingLamp", new Vector3(-3.5f, 3, 0), "FadingLamp").AddComponent<FadableLightSource>();
			Thing("Switch", new Vector3(-2, 3, 0), "Switch_Off", "Switch_On").AddComponent<ToggleSprite>();
			Thing("Flower", new Vector3(-0.5f, 3, 0), "Flower_Off", "Flower_On").AddComponent<ToggleFlower>();
			Particles(Thing("Fountain", new Vector3(1, 3, 0), "Fountain")).gameObject.AddComponent<ToggleParticles>();
			for (int i = 1; i <= 2; i++)
			{
				GameObject radio = Thing("Radio" + i, new Vector3(1 + i * 1.5f, 3, 0), "Radio");
				radio.AddComponent<AudioParams>();
				radio.AddComponent<ToggleRadio>().musicName = "radioSong" + i;
			}
			foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sortingOrder == 200)) r.gameObject.AddComponent<TappableItem>();
		});

		Tap("Lamp", "FadingLamp", "Switch", "Flower", "Fountain", "Radio1");
		Assert.Equal(0, Brightness("Lamp"));
		Assert.Equal(0, Brightness("FadingLamp"));
		Assert.Equal("Switch_On", Sprite("Switch"));
		Assert.Equal("Flower_On", Sprite("Flower"));
		Assert.True(Sprays("Fountain"));
		Assert.True(Playing("radioSong1"));

		Tap("Lamp", "FadingLamp", "Switch", "Flower", "Fountain", "Radio2");
		Assert.Equal(10, Brightness("Lamp"));
		Assert.Equal(10, Brightness("FadingLamp"));
		Assert.Equal("Switch_Off", Sprite("Switch"));
		Assert.Equal("Flower_On", Sprite("Flower"));
		Assert.False(Sprays("Fountain"));
		Assert.True(Playing("radioSong2"));
		Assert.False(Playing("radioSong1"));
	}

	static T Door<T>(string name, float x) where T : TappableDoorItem
	{
		GameObject door = Thing(name, new Vector3(x, 3, 0), name);
		GameObject area = new GameObject("DoorTapArea");
		area.transform.parent = door.transform;
		area.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.8f);
		area.GetComponent<BoxCollider2D>().center = new Vector2(-0.6f, 0);
		return door.AddComponent<T>();
	}

	[Fact]
	public void DoorsFridgeAndToiletFlipTheirStateAndTheFridgeDoorSpringsBack()
	{
		Program.Register();
		Program.Clip("flushToilet");
		DraggableFridgeDoor fridgeDoor = null;
		Scene.Restaurant(() =>
		{
			Door<TappableDoorItem>("Door", -5);
			TappableFridgeDoor fridge = Door<TappableFridgeDoor>("Fridge", -3);
			fridge.fridgeLight = fridge.gameObject.AddComponent<LightSource>();
			fridge.fridgeLight.currentBrightness = 0;
			TappableToiletLid lid = Door<TappableToiletLid>("ToiletLid", 0);
			lid.toiletTrashCollider = new GameObject("ToiletTrash").AddComponent<BoxCollider2D>();
			GameObject flush = Thing("FlushButton", new Vector3(1.5f, 3, 0), "FlushButton");
			Particles(flush);
			flush.AddComponent<FlushButton>().toiletSeat = Animate<AnimatedSprite>(lid.gameObject);
			fridgeDoor = Thing("FridgeDoor", new Vector3(3, 3, 0), "FridgeDoor").AddComponent<DraggableFridgeDoor>();
			fridgeDoor.xMin = -1;
			fridgeDoor.xMax = 0;
		});
		BoxCollider2D doorArea = Scene.Find<BoxCollider2D>("Door");

		Tap("FlushButton");
		Assert.True(Sprays("FlushButton") && Playing("flushToilet"));

		Tap("Door", "Fridge", "ToiletLid");
		Assert.Equal(new Vector2(-0.6f, 0), doorArea.center);
		Assert.Equal(10, Brightness("Fridge"));
		Assert.False(Scene.Find<BoxCollider2D>("ToiletTrash").enabled);
		Assert.False(Sprays("FlushButton"));
		Assert.Equal("Items", Scene.Find<SpriteRenderer>("ToiletLid").sortingLayerName);
		Tap("FlushButton");
		Assert.False(Sprays("FlushButton"));

		foreach (string open in new[] { "Door", "Fridge", "ToiletLid" })
			Scene.Tap(GameObject.Find(open).transform.position + new Vector3(-0.6f, 0, 0));
		Assert.Equal(Vector2.zero, doorArea.center);
		Assert.Equal(0, Brightness("Fridge"));
		Assert.True(Scene.Find<BoxCollider2D>("ToiletTrash").enabled);
		Assert.Equal("Background", Scene.Find<SpriteRenderer>("ToiletLid").sortingLayerName);

		Host.Touch(0, TouchPhase.Began, Scene.Screen(new Vector3(3, 3, 0)));
		Host.Touch(0, TouchPhase.Moved, Scene.Screen(new Vector3(0, 2, 0)));
		Host.Run(0.1f);
		Assert.Equal(new Vector3(2, 3, 0), fridgeDoor.transform.position);
		Host.Touch(0, TouchPhase.Ended, Scene.Screen(new Vector3(0, 2, 0)));
		Host.Run(2);
		Assert.Equal(new Vector3(3, 3, 0), fridgeDoor.transform.position);
	}

	[Fact]
	public void AnimationsWithoutFramesOrItemToggleWithoutErrors()
	{
		Program.Register();
		AnimatedSprite sign = null, neon = null;
		string log = Scene.Log(() =>
		{
			Scene.Restaurant(() =>
			{
				// on when the room was saved, its frames missing
				GameObject go = Thing("Sign", new Vector3(-3, 3, 0), "Sign");
				sign = go.AddComponent<AnimatedSprite>();
				sign.loop = true;
				sign.hasBeenToggled = true;
				go.AddComponent<TappableItem>();
				// a looping animation that is no item, as the map's are
				neon = Animate<AnimatedSprite>(Thing("Neon", new Vector3(-1, 3, 0), "Neon"));
				neon.loop = true;
			});
			Tap("Sign");
			neon.ToggleState();
			Host.Run(0.5f);
			neon.ToggleState();
			Host.Run(0.5f);
		});

		Assert.DoesNotContain("Exception", log);
		Assert.False(sign.IsPlaying());
		Assert.False(neon.IsPlaying());
		Assert.Equal("Neon", Sprite("Neon"));
	}
}
