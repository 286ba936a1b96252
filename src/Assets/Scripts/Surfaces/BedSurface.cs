/*
 * A tabletop that accepts one added item at a time and lays a character on it sideways at 90
 * degrees. The taken flag blocks further adds until a character is removed.
 */
using UnityEngine;

public class BedSurface : TabletopSurface
{
	[HideInInspector]
	public bool taken = false;

	public override bool ItemFitsOnSurface (Bounds itemBounds)
	{
		return true;
	}

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item is DraggableCharacter)
			{
				taken = true;
				item.transform.localEulerAngles = new Vector3(0, 0, 90f);
				(item as DraggableItem).originalRotation = 0f;
				(item as DraggableItem).RotateToAngle(90f);
			}
		}
	}

	public override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		// The item is refused silently and is not added to itemsOnSurface.
		if (taken) {
			return;
		}
		taken = true;
		base.AddItemToSurface(item, itemPositionY);
		
		if(item is DraggableCharacter)
		{
			(item as DraggableItem).RotateToAngle(90f);
		}
	}

	public override void RemoveItemFromSurface (GeneralItem item)
	{
		if(item is DraggableCharacter) {
			taken = false;
		}
		base.RemoveItemFromSurface (item);
	}


}
