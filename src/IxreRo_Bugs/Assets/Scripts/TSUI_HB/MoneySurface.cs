/*
 * Passes only DraggableMoney on to the trash-can handling. For any finished item, it toggles the
 * AnimatedSprite once if it has not been toggled yet.
 */
using UnityEngine;

public class MoneySurface: TrashCanSurface
{
	public override void DidFinishAddingItem(DraggableItem item)
	{
		if (item is DraggableMoney) 
		{
			base.DidFinishAddingItem(item);
		}

		if (!GetComponent<AnimatedSprite>().hasBeenToggled) 
			GetComponent<AnimatedSprite>().ToggleState();
	}
}
