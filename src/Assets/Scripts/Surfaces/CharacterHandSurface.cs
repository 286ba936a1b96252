/*
 * A character's hand used as a surface. Adding or removing an item also attaches it to, or
 * detaches it from, the owning Character's left or right hand, and every held item draws at the
 * character's own sorting order. Awake sets leftHand from the game object's name, replacing any
 * inspector value.
 */
using UnityEngine;

public class CharacterHandSurface : Surface
{
	public Character character;
	
	public Vector3 itemPosition;
	
	public bool leftHand;
	
	public override void Awake() {
		base.Awake();

		// Falls back to the Character component on the parent object.
		if (character == null) {
			character = transform.parent.gameObject.GetComponent<Character>();
		}

		if (gameObject.name.Contains("Left")) {
			leftHand = true;
		} else {
			leftHand = false;
		}
	}

	public new void Start() {
		base.Start ();
	}
	
	public override void AddItemToSurface(GeneralItem item, float itemPositionY) {
		itemsOnSurface.Add(item);
		if (leftHand) {
			character.AddItemToLeftHand(item.gameObject, false);
		} else {
			character.AddItemToRightHand(item.gameObject, false);
		}
		SortItems(item, itemPositionY);
		
		// If the placed item now lies anywhere beneath the sidewalk surface's transform, Utilities
		// is told it was added to the sidewalk.
		if (item is DraggableItem && Utilities.Instance.GetSidewalkSurface() != null && item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) {
			Utilities.Instance.AddedToSidewalk(item as DraggableItem);
		}
	}
	
	public override void SortItems(GeneralItem itemToSort, float targetPosY) {
		foreach (GeneralItem gItem in itemsOnSurface) {
			// A fixed local z of -0.05 is used however many items are held, so held items do not
			// stack against each other.
			gItem.transform.localPosition = new Vector3(gItem.transform.localPosition.x, gItem.transform.localPosition.y, -0.05f);
			gItem.SetOrderInLayer(character.draggableCharacter.GetSortingOrder());
			if ((gItem.GetComponent<Surface> () != null) && (gItem.GetComponent<Surface> ().NumberOfItems() > 0)) {
				gItem.GetComponent<Surface> ().SortItems ();
			}
		}
	}

	public override void DoInitialSorting ()
	{
		if (hasDoneInitialSorting)
			return;

		base.DoInitialSorting ();
		// Every item on a hand must be a DraggableItem, because this foreach casts each entry to
		// that type.
		foreach (DraggableItem item in itemsOnSurface) {
			StateChange state = item.GetComponent<StateChange>();
			
			// Have props show their character state when found
			if(state)
			{
				state.showCharacterState();
				
				// Also have props adjust their size to 'natural' if they are flipped
				if(state.flipInRightHand)
				{
					item.transform.localScale = new Vector3(1,1,1);
				}
			}


			if (leftHand) {
				character.AddItemToLeftHand (item.gameObject, true);
			} else {
				// Flip objects that need it back to 'out of the box' scale
				if(state && state.flipInRightHand)
					item.transform.localScale = new Vector3(-1,1,1);
					
				character.AddItemToRightHand (item.gameObject, true);
			}

			// On the left side, mirror the held rotation unless the item opts out
			if (leftHand) {
				if(item.doNotMirrorRotation)
				{
					item.RotateToAngle(item.rotationWhenHeld);
				}
				else
				{
					// For example, a rotationWhenHeld of 30 becomes 330 on the left hand.
					item.RotateToAngle(360f - item.rotationWhenHeld);
				}
			} else {
				item.RotateToAngle(item.rotationWhenHeld);
			}
		}
	}
	
	public override bool ItemFitsOnSurface (Bounds itemBounds)
	{
		return true;
	}
	
	public override void RemoveItemFromSurface (GeneralItem item)
	{
		base.RemoveItemFromSurface (item);
		character.RemoveItemFromHands(item.gameObject);
	}	
}
