using UnityEngine;

public class TabletopSurface : Surface
{
	public SpriteRenderer tabletopSprite;

	public override void DoInitialSorting()
	{
		base.DoInitialSorting();
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item is DraggableItem && !(item is DraggableCharacter))
			{
				item.transform.localEulerAngles = new Vector3(0, 0, (item as DraggableItem).rotationOnShelf);
				(item as DraggableItem).RotateToAngle((item as DraggableItem).rotationOnShelf);
			}
		}
	}

	public override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface(item, itemPositionY);
		if(item is DraggableItem && !(item is DraggableCharacter))
		{
			(item as DraggableItem).RotateToAngle((item as DraggableItem).rotationOnShelf);
		}
	}

	public override void SortItems(GeneralItem itemToSort, float targetPosY) {
		float incrementZ = 0.001f;
		int i = 1;
		for (int itemIndex = 0; itemIndex < itemsOnSurface.Count; itemIndex++) {
			GeneralItem generalItem = (GeneralItem)itemsOnSurface[itemIndex];
			generalItem.transform.localPosition = new Vector3(generalItem.transform.localPosition.x, generalItem.transform.localPosition.y, -incrementZ*i);
			if (tabletopSprite != null) {
				generalItem.SetOrderInLayer(tabletopSprite.sortingOrder+1);
			} else {
				float itemRotation = generalItem.transform.eulerAngles.z;
				if (generalItem is DraggableItem && !(generalItem is DraggableCharacter)) {
					itemRotation = (generalItem as DraggableItem).rotationOnShelf;
				}
				Bounds itemBounds = generalItem.BoundsForRotation(itemRotation);
				generalItem.UpdateSortingLayer(BottomEdge() + itemBounds.extents.y);
			}
			if ((generalItem.GetComponent<Surface>() != null) && (generalItem.GetComponent<Surface>().NumberOfItems() > 0)) {
				generalItem.GetComponent<Surface>().SortItems();
			}
			i++;
		}
	}
}
