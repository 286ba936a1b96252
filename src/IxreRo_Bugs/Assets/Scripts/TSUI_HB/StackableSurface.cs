/*
 * A surface that other items stack on. Added items are turned to their shelf angle and appended to
 * the list. All items share this surface's sorting order and are separated by tiny z steps. The
 * fit test allows 0.3 units of overhang on each side. It can also report whether a
 * StackableSurface heads the stack and whether a given surface appears further up the chain.
 */
using UnityEngine;
using System.Collections.Generic;


public class StackableSurface: Surface
{
	public float yOffset = 0.1f;

	public override void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		if (item is DraggableItem) 
		{
			((DraggableItem)item).RotateToAngle(((DraggableItem)item).rotationOnShelf);

		}
		// The item is appended without a duplicate check or IndexInList ordering.
		itemsOnSurface.Add(item);
		SortItems(item, itemPositionY);

		if (item is DraggableItem) 
		{
			if (Utilities.Instance.GetSidewalkSurface() != null) 
			{
				if (item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) 
				{
					Utilities.Instance.AddedToSidewalk ((DraggableItem)item);
				}
			}
		}

	}

	public override void RemoveItemFromSurface(GeneralItem item) 
	{
		itemsOnSurface.Remove(item);
	}

	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		// Steps of 0.00001 keep the stack in a very thin z range: the first item gets -0.00001 and
		// the second -0.00002.
		float transformOrder = 0.00001f;
		int offset = 1; 
		foreach (GeneralItem item in itemsOnSurface)
		{
			item.transform.localPosition = new Vector3(item.transform.localPosition.x,
			                                           item.transform.localPosition.y,
			                                           -transformOrder*((int)offset));
			offset++;
			item.SetOrderInLayer(gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			
			if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0) 
			{
				item.GetComponent<Surface>().SortItems();
			}
			
		}		
	}

	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		// Height is measured from the box size times the local y scale, not from the edges.
		if (hasLimitedHeight) 
		{
			if (Box.size.y * transform.localScale.y < itemBounds.size.y) 
			{
				return false;
			}
		}

		// Overhang example: with the left edge at 0, an item centered at 0.2 with width 0.8
		// reaches -0.2, which is within the -0.3 limit, so it fits.
		if (itemBounds.center.x - itemBounds.size.x*0.5f < LeftEdge() - 0.3f) 
		{
			return false;
		}
		if (itemBounds.center.x + itemBounds.size.x*0.5f > RightEdge() + 0.3f) 
		{
			return false;
		}

		return true;
	}

	public bool IsOccupiedByStackableSurface()
	{
		if (itemsOnSurface.Count == 0) 
		{
			return false;
		}
		// Only the first listed item is checked.
		return ((GeneralItem)itemsOnSurface[0]).gameObject.GetComponent<StackableSurface>() != null;
	}

	public bool HasSurfaceInStack(Surface surface)
	{
		// Descends only through the first item that carries a StackableSurface; later items are
		// not examined.
		foreach (GeneralItem item in itemsOnSurface)
		{
			if (item.GetComponent<StackableSurface>() != null) 
			{
				if (surface == item.GetComponent<StackableSurface>()) 
				{
					return true;
				}
				else
				{
					return item.GetComponent<StackableSurface>().HasSurfaceInStack(surface);
				}
			}
		}
		return false;
	}
}
