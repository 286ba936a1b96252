/*
 * Lets a hat hold items stacked on top of it. AttachedToCharacter climbs through parent hats to
 * the CharacterHeadSurface beneath the stack. Adding is refused when no such head is found. An
 * accepted item is passed to that character's AddHat and given the hat's own sorting order.
 */
using UnityEngine;

public class HatSurface : Surface
{
	public Character AttachedToCharacter()
	{
		// A chain such as head, hat, hat resolves by recursing one parent at a time; any other
		// parent, or none, gives null.
		if (gameObject.transform.parent == null)
		{
			return null;
		}
		if (gameObject.transform.parent.gameObject.GetComponent<CharacterHeadSurface>() != null)
		{
			return gameObject.transform.parent.gameObject.GetComponent<CharacterHeadSurface>().character;
		}
		if (gameObject.transform.parent.gameObject.GetComponent<HatSurface>() != null)
		{
			return gameObject.transform.parent.gameObject.GetComponent<HatSurface>().AttachedToCharacter();
		}
		return null;
	}

	public override void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		if (AttachedToCharacter() == null)
		{
			Debug.Log("Error! Hat is not attached to a character");
			return;
		}
		
		// The item is appended without IndexInList or a duplicate check, since SortItems here
		// gives every item the same z.
		itemsOnSurface.Add(item);
		AttachedToCharacter().AddHat(item.gameObject,false);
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

	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		foreach (GeneralItem item in itemsOnSurface) 
		{
			// Both arguments are ignored. Every item gets local z -0.00001 and this hat's own
			// sorting order, then nested surfaces that hold items re-sort themselves.
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -0.00001f);
			item.SetOrderInLayer(gameObject.GetComponent<SpriteRenderer>().sortingOrder);
			
			if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0) 
			{
				item.GetComponent<Surface>().SortItems();
			}
		}
	}

	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		return true;
	}
}
