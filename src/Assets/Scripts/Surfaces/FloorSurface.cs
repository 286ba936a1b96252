/*
 * A floor that turns each draggable item to its rotationOnShelf angle, both for items present at
 * initial sorting and for items added later.
 */
using UnityEngine;

public class FloorSurface : Surface
{
	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item is DraggableItem)
			{
				item.transform.localEulerAngles = new Vector3(0, 0, (item as DraggableItem).rotationOnShelf);
				(item as DraggableItem).RotateToAngle((item as DraggableItem).rotationOnShelf);
			}
		}
	}

	public override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface (item, itemPositionY);
		if(item is DraggableItem)
		{
			(item as DraggableItem).RotateToAngle((item as DraggableItem).rotationOnShelf);
		}
	}
}
