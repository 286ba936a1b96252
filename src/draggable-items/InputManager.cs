using UnityEngine;
using System.Collections.Generic;

// Turns the touches of each frame into drags and taps on the IInputReceiver in front.
public class InputManager : MonoBehaviour
{
	private class TouchInfo
	{
		public IInputReceiver receiver;
		public Vector2 startPosition;
		public bool dragged;
	}

	private Dictionary<int, TouchInfo> touches = new Dictionary<int, TouchInfo>();

	void Update()
	{
		foreach (Touch touch in Input.touches)
		{
			switch (touch.phase)
			{
			case TouchPhase.Began:
				TouchBegan(touch);
				break;
			case TouchPhase.Moved:
				TouchMoved(touch);
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				TouchEnded(touch);
				break;
			}
		}
	}

	void TouchBegan(Touch touch)
	{
		touches.Remove(touch.fingerId);

		IInputReceiver receiver = ReceiverAtPosition(touch.position);
		if (receiver == null)
		{
			return;
		}

		TouchInfo info = new TouchInfo();
		info.receiver = receiver;
		info.startPosition = touch.position;
		touches[touch.fingerId] = info;

		receiver.DragStarted(touch.position, touch.fingerId);
	}

	void TouchMoved(Touch touch)
	{
		TouchInfo info = ActiveTouch(touch.fingerId);
		if (info == null || !info.receiver.CanBeDragged())
		{
			return;
		}

		info.dragged = true;
		info.receiver.DragMoved(touch.position, touch.deltaTime, touch.fingerId);
	}

	void TouchEnded(Touch touch)
	{
		TouchInfo info = ActiveTouch(touch.fingerId);
		touches.Remove(touch.fingerId);
		if (info == null)
		{
			return;
		}

		if (info.dragged || touch.phase == TouchPhase.Canceled)
		{
			info.receiver.DragEnded(touch.position, info.startPosition, touch.deltaTime, touch.fingerId);
		}
		else
		{
			info.receiver.Tap(touch.position, info.startPosition, touch.fingerId);
		}
	}

	// the touch's receiver, unless it has been destroyed since the touch began
	TouchInfo ActiveTouch(int fingerId)
	{
		TouchInfo info;
		if (!touches.TryGetValue(fingerId, out info))
		{
			return null;
		}
		if ((info.receiver as Object) == null)
		{
			touches.Remove(fingerId);
			return null;
		}
		return info;
	}

	IInputReceiver ReceiverAtPosition(Vector2 screenPosition)
	{
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(screenPosition);
		RaycastHit2D[] hits = Physics2D.RaycastAll(worldPoint, Vector2.zero);

		IInputReceiver front = null;
		foreach (RaycastHit2D hit in hits)
		{
			IInputReceiver receiver = hit.collider.gameObject.GetComponent<IInputReceiver>();
			if (receiver == null)
			{
				continue;
			}
			if (front == null
			    || receiver.GetSortingOrder() > front.GetSortingOrder()
			    || (receiver.GetSortingOrder() == front.GetSortingOrder() && receiver.GetZValue() < front.GetZValue()))
			{
				front = receiver;
			}
		}
		return front;
	}

	public void CancelAllInputs()
	{
		touches.Clear();
	}
}
