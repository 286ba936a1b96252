using UnityEngine;

// Loads an object's sprite from its atlas for the device's graphics generation ("SUFFIX" in paths).
public class SpriteTextureLoader : MonoBehaviour
{
	public string spritePath;
	public string spriteName;
	public SpriteRenderer spriteRenderer;

	// the atlas an animation (AnimatedSprite) is showing from, null when the loader's own sprite shows
	[HideInInspector]
	public string animAtlasPath;

	void Awake()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		if (!string.IsNullOrEmpty(spritePath) && !string.IsNullOrEmpty(spriteName))
		{
			LoadSprite();
		}
	}

	public static Sprite GetSprite(string atlasPath, string name)
	{
		foreach (Sprite sprite in Resources.LoadAll<Sprite>(Utilities.Instance.SetDefaultSuffixInPath(atlasPath)))
		{
			if (sprite.name == name)
			{
				return sprite;
			}
		}
		return null;
	}

	public bool LoadSprite()
	{
		if (spriteRenderer == null)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// keep the resolved path: StateChange and AnimatedSprite read the generation from it
		spritePath = Utilities.Instance.SetDefaultSuffixInPath(spritePath);

		Sprite sprite = GetSprite(spritePath, spriteName);
		if (sprite == null || spriteRenderer == null)
		{
			return false;
		}

		spriteRenderer.sprite = sprite;
		return true;
	}

	public void forceAlphaUpdate()
	{
		if (string.IsNullOrEmpty(animAtlasPath))
		{
			LoadSprite();
		}
	}
}
