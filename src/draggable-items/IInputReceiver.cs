using UnityEngine;

// Anything a touch can start on; positions are screen pixels (InputManager).
public interface IInputReceiver
{
	void DragStarted(Vector2 position, int fingerId);
	void DragMoved(Vector2 position, float deltaTime, int fingerId);
	void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId);
	void Tap(Vector2 position, Vector2 startPosition, int fingerId);
	int GetSortingOrder();
	float GetZValue();
	bool CanBeDragged();
}
