/*
 * Lets one finger drag an object only within a box measured from where it stood at Start. The
 * first finger to start a drag claims it, and input from other fingers is ignored until that
 * finger lifts. Each touch point is converted to game space and clamped into the box before it is
 * applied.
 */
using UnityEngine;
public class DraggableConstrained : TappableItem, IInputReceiver
{
	public float xMin = 0;
	public float xMax = 100;
	public float yMin = 0;
	public float yMax = 0;	
	
	/// <summary>
	/// Holds the finger that owns the drag; -1 means no finger.
	/// </summary>
	protected int currentFingerId = -1;
	
	protected Vector2 startPos;
	
	public override void Start() 
	{
		base.Start();
		
		// The limits are offsets from this position, so moving the object in the editor moves the
		// whole box.
		startPos = transform.position;
	}
	
	public override void DragStarted(Vector2 position, int fingerId)
	{
		if (currentFingerId != -1)
		{
			return;
		}
		
		currentFingerId = fingerId;
		
		setConstrainedPosition(position, fingerId);
	}

	public override void DragMoved (Vector2 position, float deltaTime, int fingerId)
	{
		if (fingerId != currentFingerId)
		{
			return;
		}
		
		setConstrainedPosition(position, fingerId);
	}
	
	public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
		if (fingerId != currentFingerId)
		{
			return;
		}
		
		currentFingerId = -1;
	}
	
	private void setConstrainedPosition(Vector2 position, int fingerId)
	{
		if (fingerId != currentFingerId)
		{
			return;
		}
		
		Vector2 worldPosition = ScreenToGamePoint(position);
		
		// With startPos.x 2 and the default xMin 0 and xMax 100, x is held to 2..102. The default
		// yMin and yMax of 0 lock y to the start height. If xMin exceeds xMax, Min wins and x
		// becomes startPos.x + xMax.
		worldPosition.x = Mathf.Min(startPos.x + xMax, Mathf.Max(startPos.x + xMin, worldPosition.x));
		worldPosition.y = Mathf.Min(startPos.y + yMax, Mathf.Max(startPos.y + yMin, worldPosition.y));
		
		transform.position = worldPosition;
		
	}

	public override bool CanBeDragged ()
	{
		return true;
	}
}
