/*
 * Builds a horizontal row of sidewalk tiles wide enough to cover the camera plus one extra tile,
 * cycling through three sprites loaded for the current level. Lighting events tint every tile with
 * one shared colour. UpdateWrapping keeps the row endless by moving an off-screen end tile to the
 * opposite end. The Height property can trigger setup before Start, so other scripts can read it
 * early.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class Sidewalk : MonoBehaviour
{
	float totalSpritesWidth;
	float spriteWidth;
	 
	/// <summary>
	/// Holds the sprite variants in load order; tiles reuse them cyclically.
	/// </summary>
	List<Sprite> sprites 						= new List<Sprite>();
	/// <summary>
	/// Kept ordered left to right; UpdateWrapping depends on index 0 being leftmost and the last
	/// entry rightmost.
	/// </summary>
	List<SpriteRenderer> spriteRenderers 		= new List<SpriteRenderer>();

	public float Height
	{
		get
		{
			// Setup happens on first read, and Start's matching guard then skips a second setup.
			if (this.spriteRenderers.Count == 0)
			{
				this.SetupSpriteRenderers();
			}

			return this.spriteRenderers[0].sprite.bounds.size.y;
		}
	}
	public float HaxxyYOffset = 0.1f;


	void Start()
	{
		if (this.spriteRenderers.Count == 0)
		{
			this.SetupSpriteRenderers();
		}
	}

	void OnDisable()
	{
		Events.Instance.RemoveListener<LightningEvent>(this.OnLightningChanged);
	}

	private void LoadSprites()
	{
		string path = "Graphics/Backgrounds/CharacterPicker_Backgrounds/" + Application.loadedLevelName + "/SUFFIX/";
		path = path.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		for (int i = 1; i <= 3; i++)
		{

			Sprite sprite = SpriteTextureLoader.GetSprite(path, "Sidewalk_" + i);
			if(sprite == null)
			{
				sprite = Resources.Load<Sprite>(path + "Sidewalk_" + i);
			}
			
			sprites.Add(sprite);
		}
	}
	
	public virtual void OnLightningChanged(LightningEvent e)
	{
		if (LightManager.Instance != null && this.spriteRenderers.Count > 0)
		{
			// One tint is computed from the first tile and applied to all of them, since they
			// share the same lighting.
			Color t = LightManager.Instance.getTintForSprite(this.spriteRenderers[0], true);
			
			foreach (SpriteRenderer ren in this.spriteRenderers)
			{
				if (ren is SpriteRenderer)
				{
					((SpriteRenderer)ren).color = t;
				}
			}
		}
	}

	private void SetupSpriteRenderers()
	{

		// Registered here and removed in OnDisable.
		Events.Instance.AddListener<LightningEvent>(OnLightningChanged);

		this.LoadSprites();
		
		spriteWidth = sprites[0].bounds.size.x;
		
		// Example: camera width 10 and sprite width 4 give ceil(2.5) + 1 = 4 tiles, 16 units in
		// total.
		int numSprites = Mathf.CeilToInt(RoomDimensions.Instance.CameraWidth / spriteWidth) + 1;
		
		totalSpritesWidth = (sprites[0].bounds.size.x) * numSprites;
		
		// With the numbers above, the first tile centre is x − 8 + 4 = x − 4, followed by x, x + 4
		// and x + 8.
		float currPos = transform.position.x - totalSpritesWidth / 2 + spriteWidth;
		
		int spriteCounter = 0;
		for (int i = 0; i < numSprites; i++)
		{
			SpriteRenderer newSprite = this.AddChild<SpriteRenderer>();
			newSprite.sprite = sprites[spriteCounter];
			Vector3 spritePos = transform.position;
			spritePos.x = currPos;
			newSprite.transform.position = spritePos;
			
			newSprite.name = "SpriteRenderer" + i;			
			this.spriteRenderers.Add(newSprite);
			
			currPos += spriteWidth;
			
			spriteCounter++;
			// Cycles through the sprite variants 1, 2, 3, 1, … across the row.
			if (spriteCounter >= sprites.Count)
			{
				spriteCounter = 0;
			}
		}
	}
	
	public void UpdateWrapping()
	{
		SpriteRenderer left = GetLeftmostSpriteRenderer();
		SpriteRenderer right = GetRightmostSpriteRenderer();
		
		// If the leftmost tile's right edge is past the camera's left edge, it moves one sprite
		// width beyond the rightmost tile and goes to the list's end. At most one tile moves per
		// call.
		if (left.transform.position.x + left.bounds.size.x * 0.5f < Camera.main.transform.position.x - RoomDimensions.Instance.CameraWidth/2)
		{
			Vector3 pos = right.transform.localPosition;
			pos.x += spriteWidth;
			left.transform.localPosition = pos;
			
			spriteRenderers.Remove(left);
			spriteRenderers.Add(left);
		}
		else if (right.transform.position.x - right.bounds.size.x * 0.5f > Camera.main.transform.position.x + RoomDimensions.Instance.CameraWidth/2)
		{
			// This is the mirror case: the rightmost tile moves before the leftmost one and is
			// inserted at index 0.
			Vector3 pos = left.transform.localPosition;
			pos.x -= spriteWidth;
			right.transform.localPosition = pos;
			
			spriteRenderers.Remove(right);
			spriteRenderers.Insert(0, right);
		}
	}
	
	private SpriteRenderer GetRightmostSpriteRenderer()
	{
		return spriteRenderers[spriteRenderers.Count - 1];
	}
	
	private SpriteRenderer GetLeftmostSpriteRenderer()
	{
		return spriteRenderers[0];
	}
	
}
