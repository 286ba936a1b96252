/*
 * Swaps an item's sprite among its original, dragged and character images, all fetched from the
 * folder of its SpriteTextureLoader atlas path; if the dragged image is missing, the item falls
 * back to the original.
 */
using UnityEngine;

public class StateChange : MonoBehaviour 
{
	public string draggedStateSpriteName;
	public string characterStateSpriteName;

	private string originalStateSpriteName;

	private string path;

	public bool flipInRightHand = true;

	void Awake () 
	{
		originalStateSpriteName = transform.GetComponent<SpriteRenderer>().sprite.name;
	}

	private string GetPath()
	{
		string path = gameObject.GetComponent<SpriteTextureLoader>().spritePath;
		string suffix = "iPadhd";
		if (path.Contains("_sd"))
		{
			suffix = "sd";
		}
		else if (path.Contains("_hd"))
		{
			suffix = "hd";
		}
		
		// Example: "Graphics/Food/Items_SUFFIX/Food_1" contains neither "_sd" nor "_hd", so it
		// becomes "Graphics/Food/Items_iPadhd/Food_1", and the method returns
		// "Graphics/Food/Items_iPadhd/".
		path = path.Replace("SUFFIX", suffix);
		
		string[] atlasPathArray = path.Split('/');
		// Needs at least three segments; the first segment is replaced by "Graphics", and anything
		// after the third is dropped.
		return  "Graphics/" + atlasPathArray[1] + "/" + atlasPathArray[2] + "/";
	}

	public void showDraggedState()
	{
		path = GetPath();
		Sprite sprite = SpriteTextureLoader.GetSprite(path, draggedStateSpriteName);
		if (sprite) 
		{
			transform.GetComponent<SpriteRenderer> ().sprite = sprite;
		} 
		else 
		{
			showRestedState();
		}
	}

	public void showRestedState()
	{
		path = GetPath();
		Sprite sprite = SpriteTextureLoader.GetSprite(path, originalStateSpriteName);
		if (sprite) 
		{
			transform.GetComponent<SpriteRenderer> ().sprite = sprite;
		}
	}

	public void showCharacterState()
	{
		path = GetPath();
		Sprite sprite = SpriteTextureLoader.GetSprite(path, characterStateSpriteName);
		if (sprite) 
		{
			transform.GetComponent<SpriteRenderer> ().sprite = sprite;
		}
	}
}
