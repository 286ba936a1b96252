/*
 * A floor strip that accepts every item and builds its own wide collider in Awake. It re-sorts all
 * items after each add or remove, and passes the sidewalk's own y to each item's sorting-layer
 * update.
 */
using UnityEngine;

public class SidewalkSurface: FloorSurface
{
	public Sidewalk Sidewalk;
	public float colliderOffsetY = 0.2f;

	public override void Awake()
	{
		base.Awake();
		// The collider spans twice the room width (a 10-unit room gives 20) with Sidewalk.Height
		// as its height, centered at x 0 and raised by colliderOffsetY.
		BoxCollider2D nCollider = gameObject.AddComponent<BoxCollider2D>();
		float roomWidth = RoomDimensions.Instance.Bounds.max.x - RoomDimensions.Instance.Bounds.min.x;
		nCollider.size = new Vector2(roomWidth*2, this.Sidewalk.Height);
		nCollider.center = new Vector2(0, colliderOffsetY);
	
	}

	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		return true;
	}

	public override void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		base.AddItemToSurface(item, itemPositionY);
		// With no item passed, the new item's sorting layer is also reset to the sidewalk's y.
		SortItems();
	}

	public override void RemoveItemFromSurface(GeneralItem item) 
	{
		base.RemoveItemFromSurface(item);
		SortItems();
	}

	/// <summary>
	/// Left empty, so the item list is not rebuilt from children and hasDoneInitialSorting stays
	/// false.
	/// </summary>
	public override void DoInitialSorting()
	{
	}

	public override void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		float transformOrder = 0.001f;
		int offset = 1; 
		for (int j = 0; j < itemsOnSurface.Count; j++) 
		{
			GeneralItem item = (GeneralItem)itemsOnSurface[j];
			
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -transformOrder*((int)offset));
			
			if (item != itemToSort) 
			{
				// Unlike the base method, every item is given the sidewalk's y rather than its
				// own.
				item.UpdateSortingLayer(gameObject.transform.position.y);
			}
			if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0) 
			{
				item.GetComponent<Surface>().SortItems();
			}
			offset++;
		}
	}
}
