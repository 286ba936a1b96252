/*
 * Makes a character blink by swapping a face renderer between a default and a blink sprite on
 * random timers. Both sprites are looked up by the object's name without any "(Clone)" suffix,
 * from the sprite loader first and then Resources. Update flips the face state each time the
 * scheduled time passes. Pausing freezes the current face, and resuming waits one second before
 * the next switch.
 */
using UnityEngine;

public class EyeBlink : MonoBehaviour
{
	private bool eyesAreOpen = true;
	public SpriteRenderer OpenEyesSpriteRenderer;
	public float OpenEyesMaxInterval = 5f;
	public float OpenEyesMinInterval = 0.5f;
	public float ClosedEyesMaxInterval = 0.2f;
	public float ClosedEyesMinInterval = 0.05f;
	
	private Sprite ClosedEyesSprite;
	private float switchSpriteTime;
	
	private Sprite openEyesSprite;

	private bool pause = false;
	
	void Awake()
	{
		// The first blink comes after a random open interval, 0.5–5 s with default values.
		switchSpriteTime = Time.time + Random.Range(OpenEyesMinInterval, OpenEyesMaxInterval);
		this.LoadBlinkSprite();
	}


	private void LoadBlinkSprite()
	{
		string suffix =  Utilities.Instance.TextureSuffix();
		string characterName = this.gameObject.name.Replace("(Clone)", string.Empty);
		// Example: an object named "Bob(Clone)" gives a path ending
		// "Characters/Bob_<suffix>/Character_Bob" and sprite names "Character_Bob_Face_Blink" and
		// "Character_Bob_Face_Default".
		string path = "Graphics/Characters/" + characterName + "_" + suffix + "/Character_" + characterName;
		ClosedEyesSprite = SpriteTextureLoader.GetSprite(path, "Character_" + characterName + "_Face_Blink");
		if (ClosedEyesSprite == null)
		{
			ClosedEyesSprite = Resources.Load<Sprite>(path + "_Face_Blink");
		}

		openEyesSprite = SpriteTextureLoader.GetSprite(path, "Character_" + characterName + "_Face_Default");
		if (openEyesSprite == null)
		{
			openEyesSprite = Resources.Load<Sprite>(path + "_Face_Default");
		}
	}

	void Update () 
	{
		if (pause)
		{
			return;
		}

		if (Time.time > switchSpriteTime)
		{
			// Switch sprite
			if (eyesAreOpen )
			{
				OpenEyesSpriteRenderer.sprite = ClosedEyesSprite;
				// Closed eyes last briefly, 0.05–0.2 s by default, before the open sprite returns.
				switchSpriteTime = Time.time + Random.Range(ClosedEyesMinInterval, ClosedEyesMaxInterval);
				eyesAreOpen = false;
			}
			else
			{
				OpenEyesSpriteRenderer.sprite = openEyesSprite;
				switchSpriteTime = Time.time + Random.Range(OpenEyesMinInterval, OpenEyesMaxInterval);
				eyesAreOpen = true;
			}
		}
	}

	public void PauseBlink()
	{
		this.pause = true;
	}

	public void ResumeBlink()
	{
		this.pause = false;

		this.switchSpriteTime = Time.time + 1f;
	}
}
