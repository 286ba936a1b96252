/*
 * A container that turns added items to their rotationInContainer angle and stacks them by z. A
 * child sprite whose name contains "_Back" is placed behind all of them. It also rate-limits the
 * container's full animation.
 */
using UnityEngine;

public class ContainerSurface : Surface
{
	public bool canCookFood;

	private SpriteRenderer backSide;
	private DraggableContainer draggableContainer;

	private float lastAnimationTime;
	
	public override void Start() {
		base.Start();
		
		foreach (Transform child in transform) {
			if (child.gameObject.name.Contains ("_Back") && child.gameObject.GetComponent<SpriteRenderer>() != null) {
				backSide = child.gameObject.GetComponent<SpriteRenderer> ();
				break;
			}
		}
		draggableContainer = GetComponent<DraggableContainer>();
	}
	
	/// <summary>
	/// Repeats the search from Start while the field is still null, for example when read before
	/// Start has run.
	/// </summary>
	public SpriteRenderer BackSide {
		get {
			if (backSide == null) {
				foreach (Transform child in transform) {
					if (child.gameObject.name.Contains ("_Back") && child.gameObject.GetComponent<SpriteRenderer>() != null) {
						backSide = child.gameObject.GetComponent<SpriteRenderer> ();
						break;
					}
				}	
			}
			return backSide;
		}
	}
	
	public float YOffsetForItemWithHeight(float itemHeight) {
		// Items shorter than the collider are offset by itemOffsetY minus half their height, e.g.
		// 0.5 - 0.4 * 0.5 = 0.3. Taller items get a fixed 0.1.
		if (itemHeight < gameObject.GetComponent<BoxCollider2D>().size.y) {
			return itemOffsetY - itemHeight * .5f;
		} else {
			return 0.1f;
		}
	}
	
	public override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		itemsOnSurface.Add (item);
		
		if (item is DraggableItem) {
			(item as DraggableItem).RotateToAngle ((item as DraggableItem).rotationInContainer);
		}
		SortItems (item, itemPositionY);

		if ((item is DraggableItem) && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) {
			Utilities.Instance.AddedToSidewalk(item as DraggableItem);
		}
	}

	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		foreach(GeneralItem item in itemsOnSurface)
		{
			if(item is DraggableItem)
			{
				item.transform.localEulerAngles = new Vector3(0, 0, (item as DraggableItem).rotationInContainer);
				(item as DraggableItem).RotateToAngle((item as DraggableItem).rotationInContainer);
			}
		}
	}
	
	public override void SortItems (GeneralItem itemToSort, float targetPosY)
	{
		float incrementZ = 0.0001f;
		// Z counts down from Count + 1. With two items and a back side, the back gets 0.0003, the
		// first item 0.0002 and the second 0.0001. Only the backSide field is read here, so the
		// back is skipped if it has not yet been found.
		int i = itemsOnSurface.Count + 1;
		
		if (backSide != null) {
			backSide.transform.localPosition = new Vector3(backSide.transform.localPosition.x, backSide.transform.localPosition.y, incrementZ * i);
			i--;
		}

		int orderInLayer = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
		foreach (GeneralItem gItem in itemsOnSurface) {
			gItem.transform.localPosition = new Vector3(gItem.transform.localPosition.x, gItem.transform.localPosition.y, incrementZ * i);
			gItem.SetOrderInLayer(orderInLayer);
			if ((gItem.GetComponent<Surface> () != null) && (gItem.GetComponent<Surface> ().NumberOfItems() > 0)) {
				gItem.GetComponent<Surface> ().SortItems ();
			}
			i--;
		}
	}

	public virtual void DidFinishAddingItem(DraggableItem item)
	{

	}
	
	public void IsFull() {
		if (draggableContainer == null) {
			return;
		}
		// Calls within 0.25 s of the last played animation are dropped, so calling this every
		// frame plays the animation at most about four times a second.
		if (Time.timeSinceLevelLoad < lastAnimationTime + .25f) {
			return;
		}
		lastAnimationTime = Time.timeSinceLevelLoad;
		draggableContainer.IsFullAnimation();
	}
}
