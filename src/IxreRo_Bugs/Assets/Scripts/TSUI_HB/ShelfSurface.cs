/*
 * Rests items on the shelf's bottom edge at their rotationOnShelf angle. Items are kept in the
 * order they arrive instead of being sorted by height.
 */
using UnityEngine;
using System.Collections;


public class ShelfSurface: Surface
{
	public override void DoInitialSorting()
	{
		base.DoInitialSorting();
		foreach (GeneralItem item in itemsOnSurface) 
		{
			Bounds bounds = item.BoundsOnSurface(this);
			// The item's bottom sits on the shelf edge: an edge at 1.0 and an extents.y of 0.3 put
			// the item's center at 1.3.
			float newYPos = BottomEdge() + bounds.extents.y; 
			item.gameObject.transform.position = new Vector3(item.gameObject.transform.position.x, newYPos, item.gameObject.transform.position.z);
			if (item is DraggableItem) 
			{
				item.transform.localEulerAngles = new Vector3(0f, 0f, ((DraggableItem)item).rotationOnShelf );
				((DraggableItem)item).RotateToAngle(((DraggableItem)item).rotationOnShelf);
			}
		}
	}
	public override void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		base.AddItemToSurface(item, itemPositionY);
		if (item is DraggableItem) 
		{
			((DraggableItem)item).RotateToAngle(((DraggableItem)item).rotationOnShelf);
		}
	}

	protected override int IndexInList(GeneralItem item, ArrayList tempList, float targetPosY, bool useZPos) 
	{
		// Always appends, so the z depth assigned in SortItems follows arrival order.
		return tempList.Count;
	}
}
