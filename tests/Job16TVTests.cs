using UnityEngine;
using Xunit;

public class Job16TVTests
{
	[Fact]
	public void TheTVPlaysStaticOrTheInsertedDiscsMovieAndTakesOnlyDiscs()
	{
		Program.Register();
		Program.Clip("movie1");
		Program.Clip("movie2");
		Program.Atlas("Graphics/Restaurant/Items_" + Utilities.Instance.TextureSuffix() + "/Items_1", 0.6f, 0.6f, "Disc1", "Disc2");
		Scene.Restaurant(() =>
		{
			GameObject tv = Job15ToggleTests.Thing("TV", new Vector3(0, 2, 0), "TV_Off", "TV_On");
			tv.GetComponent<BoxCollider2D>().size = new Vector2(2, 1.5f);
			tv.AddComponent<AudioSource>();
			new GameObject("DVDPos").transform.parent = tv.transform;
			SpriteRenderer screen = Program.SpriteObject("Screen", tv.transform, tv.transform.position, "TV_Screen", 201);
			screen.gameObject.AddComponent<zneGifAnimation>();
			GameObject stack = new GameObject("DiscStack");
			stack.transform.position = new Vector3(-5, -3.5f, 0);
			tv.AddComponent<TVSurface>().discStackSurface = Program.BoxSurface<ShelfSurface>(stack, new Vector2(1, 0.2f), Vector2.zero);
			tv.AddComponent<ToggleTV>();
			tv.AddComponent<LightSource>().currentBrightness = 0;
			tv.AddComponent<TappableItem>();
			for (int i = 1; i <= 2; i++)
				Program.Item<MovieDisc>("Disc" + i, GameObject.Find("LooseItems").transform, new Vector3(i * 2, -3, 0), "Restaurant", "Items_1").movieName = "movie" + i;
		});
		TVSurface tvSurface = Scene.Find<TVSurface>("TV");
		zneGifAnimation gif = Scene.Find<zneGifAnimation>("Screen");
		AudioSource sound = tvSurface.GetComponent<AudioSource>();
		GameObject disc1 = GameObject.Find("Disc1"), disc2 = GameObject.Find("Disc2");

		Scene.Tap(tvSurface.transform.position);
		Assert.Equal("TV_On", Scene.Find<SpriteRenderer>("TV").sprite.name);
		Assert.True(gif.isPlaying && gif.clipPath.EndsWith("static.gif") && gif.GetComponent<SpriteRenderer>().enabled);

		Scene.Drag(disc1, new Vector3(0, 1.5f, 0));
		Assert.Same(tvSurface.transform, disc1.transform.parent);
		Assert.False(disc1.GetComponent<SpriteRenderer>().enabled);
		Assert.True(gif.isPlaying && gif.clipPath.EndsWith("movie1.gif"));
		Assert.True(sound.isPlaying && sound.clip.name == "movie1");

		Scene.Drag(disc2, new Vector3(0, 1.5f, 0));
		Assert.Same(tvSurface.transform, disc2.transform.parent);
		Assert.Same(tvSurface.discStackSurface.transform, disc1.transform.parent);
		Assert.True(disc1.GetComponent<SpriteRenderer>().enabled);
		Assert.True(gif.clipPath.EndsWith("movie2.gif") && sound.clip.name == "movie2" && sound.isPlaying);

		GameObject bun = GameObject.Find("Bun");
		Scene.Drag(bun, new Vector3(0, 1.5f, 0));
		Assert.NotSame(tvSurface.transform, bun.transform.parent);
		Assert.Same(tvSurface.transform, disc2.transform.parent);

		// off and on again with the disc inside: it stays in, not on the stack
		Scene.Tap(tvSurface.transform.position);
		Scene.Tap(tvSurface.transform.position);
		Assert.Same(tvSurface.transform, disc2.transform.parent);
		Assert.DoesNotContain(disc2.GetComponent<GeneralItem>(), tvSurface.discStackSurface.ItemsOnSurface.ToArray());
		Assert.True(gif.isPlaying && gif.clipPath.EndsWith("movie2.gif"));
	}
}
