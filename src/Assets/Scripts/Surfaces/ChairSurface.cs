/*
 * A seat that holds one item at a time. Taken is set by the first add or by a GeneralItem child
 * found at initial sorting, and any removal clears it. Items stack in list order and draw one
 * order above the chair's own sprite when it has one.
 */
using UnityEngine;

public class ChairSurface : Surface
{
	public float CharacterOffsetY;
	private SpriteRenderer spriteRenderer;

	public bool onlyForBabies;
	
	[HideInInspector]
	public bool taken = false;
	
	public override void Start ()
	{
		base.Start ();
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();

	}

	public override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		if (taken) {
			return;
		}
		taken = true;
		
		// The item is appended here rather than through base.AddItemToSurface, then the whole list
		// is restacked.
		itemsOnSurface.Add(item);
		if (spriteRenderer != null) {
			item.SetOrderInLayer (spriteRenderer.sortingOrder+1);
		} else {
			item.UpdateSortingLayer(itemPositionY);
		}
		SortItems (item, itemPositionY);
	}
	
	public override void RemoveItemFromSurface (GeneralItem item)
	{
		taken = false;
		base.RemoveItemFromSurface (item);
	}
	
	public override void DoInitialSorting ()
	{
		if (hasDoneInitialSorting)
			return;
		
		itemsOnSurface.Clear ();
		// The list was just cleared, so the count check passes for every child, and a single
		// GeneralItem child is enough to mark the chair taken.
		foreach (Transform itemTransform in this.transform) {
			if (itemTransform.GetComponent<GeneralItem>() == null) {
				continue;
			} else if (itemsOnSurface.Count == 0) {
				taken = true;
			}
		}
		base.DoInitialSorting ();
	}
	
	public override void SortItems (GeneralItem itemToSort, float targetPosY)
	{
		float incrementZ = 0.001f;
		int i = 1;
		for (int itemIndex = 0; itemIndex < itemsOnSurface.Count; itemIndex++) {
			GeneralItem generalItem = (GeneralItem)itemsOnSurface [itemIndex];
			generalItem.transform.localPosition = new Vector3 (generalItem.transform.localPosition.x, generalItem.transform.localPosition.y, -incrementZ * i);
			if (spriteRenderer != null) {
				generalItem.SetOrderInLayer(spriteRenderer.sortingOrder+1);
			} else {
				// Without a sprite, sorting follows each item's world y position.
				generalItem.UpdateSortingLayer (generalItem.transform.position.y);
			}
			if ((generalItem.GetComponent<Surface>() != null) && (generalItem.GetComponent<Surface>().NumberOfItems() > 0)) {
				generalItem.GetComponent<Surface>().SortItems();
			}
			i++;
		}
	}
	
	public override bool ItemFitsOnSurface (Bounds itemBounds)
	{
		return true;
	}
}
