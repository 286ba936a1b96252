/*
 * Enlarges the box colliders of draggable items to a minimum touch size derived from screen
 * density and camera zoom. Container and stackable surfaces are skipped, and nothing changes in
 * the editor.
 */
using UnityEngine;
using System.Xml.Serialization;

public class ColliderTools : MonoBehaviour {

	public static float minTouchSizeInUnits = 0;

	public static void SetMinTouchSize(){
		float density = Screen.dpi;//pixel density (DPI)
		// A density of 0 falls back to 132.
		if(density == 0){
			density = 132f;
		}

		float buttonSize = 0.26993865f;
		float cameraSize = Camera.main.pixelHeight/(Camera.main.orthographicSize*2f);
		float requiredSizeInPixels = density*buttonSize;
		
		// Example: 132 dpi gives 132 * 0.26993865 ≈ 35.6 px. A 768-pixel-high camera with
		// orthographic size 5 has 76.8 px per unit, so that is about 0.46 units.
		minTouchSizeInUnits = requiredSizeInPixels/cameraSize;

		Debug.Log("A density " + density +" dpi, gives a minimum touch size of " + requiredSizeInPixels.ToString("F0") + " px (" + minTouchSizeInUnits.ToString("F2")+" units)");

	}
	
	public static void AdjustCollidersMinSize()
	{
		if(Application.isEditor){
			return;
		}
		int numItems = 0;
		DraggableItem[] items = GameObject.FindObjectsOfType<DraggableItem>();
		foreach(DraggableItem item in items){
			if(item.gameObject.GetComponent<ContainerSurface>() != null || item.gameObject.GetComponent<StackableSurface>() != null){
				continue;
			}
			if(SetMinSizeForCollider(item.GetComponent<BoxCollider2D>())){
				numItems++;
			}
		}
	}

	public static bool SetMinSizeForCollider(BoxCollider2D collider)
	{
		if(Application.isEditor){
			return false;
		}
		// The minimum size is computed lazily on the first call.
		if(minTouchSizeInUnits == 0){
			SetMinTouchSize();
		}
		Vector2 oldSize, newSize;
		newSize = oldSize = collider.size;

		// Each axis is raised to the minimum on its own; for example, (0.3, 1.0) becomes (0.46,
		// 1.0). The result is true only if a side grew.
		if(newSize.x < minTouchSizeInUnits)
			newSize.x = minTouchSizeInUnits;
		if(newSize.y < minTouchSizeInUnits)
			newSize.y = minTouchSizeInUnits;

		collider.size = newSize;
		
		if(newSize == oldSize)
			return false;
	
		return true;
	}
}
