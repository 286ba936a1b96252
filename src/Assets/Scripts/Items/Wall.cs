/*
 * Tiles one loaded wall sprite across child renderers wide enough to span the camera, then adds a
 * sidewalk button near the right edge. Tile setup runs once, in Start or on the first Height read,
 * whichever comes first. That setup also subscribes to lightning events so every tile is retinted
 * together, and OnDisable unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wall : MonoBehaviour {
	Sprite Sprite;
	private List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
	
	/// <summary>
	/// Creates the tiles first if Height is read before Start has run.
	/// </summary>
	public float Height {
		get {
			if(spriteRenderers.Count == 0){
				SetupSpriteRenderers();
			}
			return spriteRenderers[0].sprite.bounds.size.y;
		}
	}

	void Start(){
		if(spriteRenderers.Count == 0){
			SetupSpriteRenderers();
		}
		SetupButton();
	}

	void OnDisable() {
		Events.Instance.RemoveListener<LightningEvent>(OnLightningChanged);
	}

	void LoadSprite() {
		string path = "Graphics/Backgrounds/CharacterPicker_Backgrounds/"+Application.loadedLevelName+"/SUFFIX/";
		path = path.Replace("SUFFIX", Utilities.Instance.TextureSuffix());
		Sprite = SpriteTextureLoader.GetSprite(path, "Wall");
		if(Sprite == null){
			Sprite = Resources.Load<Sprite>(path + "Wall");
		}
	}
	
	/// <summary>
	/// All tiles share one sprite, so the tint computed for the first renderer is applied to the
	/// rest.
	/// </summary>
	public virtual void OnLightningChanged(LightningEvent e) {
		if(LightManager.Instance != null && spriteRenderers.Count > 0) {
			Color color = LightManager.Instance.getTintForSprite(spriteRenderers[0], true);
			
			foreach(SpriteRenderer spriteRenderer in spriteRenderers) {
				spriteRenderer.color = color;
			}
		}
	}
	
	void SetupSpriteRenderers() {
		Events.Instance.AddListener<LightningEvent>(OnLightningChanged);
		LoadSprite ();
		// Example: a camera width of 10 and a sprite width of 4 give ceil(2.5) = 3 tiles. The
		// start x is -2 * 2 = -4, so the tiles sit at -4, 0 and 4, centred on the wall.
		int numberOfSprites = Mathf.CeilToInt (RoomDimensions.Instance.CameraWidth / Sprite.bounds.size.x);
		float xPos = -Sprite.bounds.extents.x*(numberOfSprites-1);

		for (int i = 0; i < numberOfSprites; i++) {
			SpriteRenderer spr = gameObject.AddChild<SpriteRenderer>();
			spr.sprite = Sprite;
			Vector3 pos = transform.localPosition;
			pos.x = xPos;
			spr.transform.localPosition = pos;
			spr.name = "SpriteRenderer"+i;
			spr.gameObject.isStatic = true;
			spr.sortingLayerName = "Items";
			Vector2 screenPoint = Camera.main.WorldToScreenPoint(transform.position - new Vector3(0f,spr.sprite.bounds.size.y * 0.5f,0f));
			// Lower screen positions give larger sorting orders, so tiles nearer the bottom draw
			// in front.
			int zPos = Screen.height * 10 - (int)screenPoint.y * 10;
			spr.sortingOrder = zPos;
			spriteRenderers.Add(spr);
			xPos += Sprite.bounds.size.x;
		}
	}

	void SetupButton() {
		GameObject parent = new GameObject();
		parent.transform.parent = transform;
		SidewalkButton sideWalkButton = gameObject.AddChild<SidewalkButton>();
		// The empty parent sits 1.3 units in from the right camera edge, and the button goes 2.45
		// units above it.
		parent.transform.localPosition = new Vector3(RoomDimensions.Instance.CameraWidth * 0.5f - 1.3f, 0f, 0f);
		sideWalkButton.transform.parent = parent.transform;
		sideWalkButton.transform.localPosition = new Vector3(0f, 2.45f, 0f);
	}
}
