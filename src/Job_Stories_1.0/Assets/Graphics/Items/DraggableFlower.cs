/*
 * Toggles an attached ToggleFlower every time a drag starts, then drags normally.
 */
using UnityEngine;

public class DraggableFlower : DraggableItem 
{
	
	public override void DragStarted(Vector2 position, int fingerId)
	{
		ToggleFlower toggle = GetComponent<ToggleFlower>();
		if (toggle)
		{
			toggle.ToggleState();
		}
		
		base.DragStarted(position, fingerId);
	}
	
}
