using UnityEngine;

// On the main camera: while a dragged item is near the left or right screen edge the camera
// scrolls that way, within the room (RoomDimensions).
public class DraggableCamera : MonoBehaviour
{
	public float edgeMargin = 0.1f; // part of the screen width at each side
	public float scrollSpeed = 8f; // units per second

	private DraggableItem draggedItem;

	public void checkItemScrolling(DraggableItem item)
	{
		draggedItem = item;
	}

	public void stopItemDragging(DraggableItem item)
	{
		if (draggedItem == item)
		{
			draggedItem = null;
		}
	}

	void Update()
	{
		if (draggedItem == null)
		{
			return;
		}
		// dropped, or gone into a recipe (RecipeBank hides the ingredients)
		if (!draggedItem.IsBeingDragged || !draggedItem.gameObject.activeInHierarchy)
		{
			draggedItem = null;
			return;
		}

		float itemScreenX = camera.WorldToScreenPoint(draggedItem.transform.position).x;
		float margin = camera.pixelWidth * edgeMargin;
		float direction = 0;
		if (itemScreenX < margin)
		{
			direction = -1;
		}
		else if (itemScreenX > camera.pixelWidth - margin)
		{
			direction = 1;
		}
		if (direction == 0)
		{
			return;
		}

		Bounds room = RoomDimensions.Instance.Bounds;
		float halfWidth = RoomDimensions.Instance.CameraWidth * 0.5f;
		float minX = room.min.x + halfWidth;
		float maxX = room.max.x - halfWidth;
		if (maxX < minX)
		{
			return;
		}

		Vector3 position = transform.position;
		position.x = Mathf.Clamp(position.x + direction * scrollSpeed * Time.deltaTime, minX, maxX);
		transform.position = position;
	}
}
