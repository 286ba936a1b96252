/*
 * A scene-wide singleton that works out where a dragged item would land, and which barcode reader
 * or character mouth sits under a point. It does this by casting zero-length point rays and
 * downward 2D rays, then filtering the Surface components it hits through a long chain of
 * placement rules. SurfaceBelowItem is the main entry. It builds five probe points around the item
 * and gathers candidate surfaces, either hands only or every valid surface plus shortcuts. It then
 * keeps the candidate with the highest sorting order and redirects hats and heads to a character's
 * top hat. Every surface the ray helpers return has passed SurfaceIsValidForItem, which itself
 * uses the sorting-order, character, door and container helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SurfaceManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Instance is null until some SurfaceManager has woken; a second manager in
	/// the scene would overwrite it.
	/// </summary>
	private static SurfaceManager instance;
	/// <summary>
	/// Surface on the object named "FloorSurfaceBottom", cached in Start; it stays null when that
	/// object is absent, and then SurfaceBelowItem can return null.
	/// </summary>
	private Surface bottomSurface;	
	
	public static SurfaceManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>
	/// Pushes the "Surfaces" root to z = 1 while keeping its x and y, then caches the bottom floor
	/// fallback.
	/// </summary>
	void Start () {	
 		GameObject surfaces = GameObject.Find("Surfaces");
		if (surfaces != null) {
			surfaces.transform.position = new Vector3(surfaces.transform.position.x, surfaces.transform.position.y, 1);
		}
		if(GameObject.Find("FloorSurfaceBottom") != null) {
			bottomSurface = GameObject.Find("FloorSurfaceBottom").GetComponent<Surface>();
		}
	}

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The zero direction turns RaycastAll into a point query, so every hit collider whose object
	/// carries a BarCodeReader gets a Scan call for the item.
	/// </summary>
	public void BarCodeReaderAtPosition(Vector3 startPosForRay, GeneralItem item) {
		if(item is DraggableCharacter) {
			//do not scan the characters.
			return;
		}
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0, 0));
		foreach(RaycastHit2D hit in hits) {
			BarCodeReader barCodeReader = hit.collider.gameObject.GetComponent<BarCodeReader>();
			if(barCodeReader) {
				barCodeReader.Scan(item);
			}
		}
	}
	
	/// <summary>
	/// Returns the first head in hit order whose mouth point is within 0.35 world units;
	/// mouthPosition is local to the head and is converted to world space first. Example: probe
	/// (1,2) and mouth at (1.2,2.2) give a distance of about 0.283, so that head is returned.
	/// </summary>
	public CharacterHeadSurface MouthAtPosition(Vector2 startPosForRay) {
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0, 0));
		foreach(RaycastHit2D hit in hits) {
			CharacterHeadSurface headSurface = hit.collider.gameObject.GetComponent<CharacterHeadSurface>();
			if(headSurface) {
				Vector2 mouthPos = headSurface.transform.TransformPoint(new Vector2(headSurface.mouthPosition.x, headSurface.mouthPosition.y));
				float distance = Vector2.Distance(startPosForRay, mouthPos);
				if(distance < 0.35f) {
					return headSurface;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Full search, not limited to hands.
	/// </summary>
	public Surface SurfaceBelowItem(DraggableItem item) {
		return SurfaceBelowItem(item, false);
	}
	
	public Surface SurfaceBelowItem(DraggableItem item, bool onlyLookForHands) {
		// Probe points come from the rotated bounds extents, and centerTop is in fact the top-left
		// corner. Example: an item at (0,0) with extents (1,0.5) gives centerPos (0,-0.5),
		// centerTop (-1,0.5), rightTop (1,0.5), leftBottom (-1,-0.5), rightBottom (1,-0.5) and
		// anchor (0,0).
		Bounds itemBounds = item.BoundsForRotation(item.transform.eulerAngles.z);
		Vector2 centerPos = new Vector2(item.transform.position.x, item.transform.position.y - itemBounds.extents.y);
	
		Vector2 centerTop = new Vector2(item.transform.position.x - itemBounds.extents.x, item.transform.position.y + itemBounds.extents.y);
		Vector2 rightTop = new Vector2(item.transform.position.x + itemBounds.extents.x, item.transform.position.y + itemBounds.extents.y);
		Vector2 leftBottom = new Vector2(item.transform.position.x - itemBounds.extents.x, item.transform.position.y - itemBounds.extents.y);
		Vector2 rightBottom = new Vector2(item.transform.position.x + itemBounds.extents.x, item.transform.position.y - itemBounds.extents.y);
		Vector2 anchor = new Vector2(item.transform.position.x, item.transform.position.y);
	
		// Characters are probed from ItemSize instead: the bottom corners sit at pivot height, the
		// top corners 30% of the height above it, and the anchor is shifted by Center().x and
		// raised by 15% of the height.
		if(item is DraggableCharacter) {
			centerTop = new Vector2(item.transform.position.x - item.ItemSize().x * 0.5f, item.transform.position.y + item.ItemSize().y * 0.3f);
			rightTop = new Vector2(item.transform.position.x + item.ItemSize().x * 0.5f, item.transform.position.y + item.ItemSize().y * 0.3f);
			leftBottom = new Vector2(item.transform.position.x - item.ItemSize().x * 0.5f, item.transform.position.y);
			rightBottom = new Vector2(item.transform.position.x + item.ItemSize().x * 0.5f, item.transform.position.y);
			
			centerPos = new Vector2(item.transform.position.x, item.transform.position.y);
			anchor = new Vector2(item.transform.position.x + item.Center().x, item.transform.position.y + item.ItemSize().y * 0.15f);
		}

		List<Surface> nearbySurfaces = new List<Surface>();
		
		// Hand-only mode collects hands at all five points without removing duplicates; duplicates
		// do not change the highest-order selection below.
		if(onlyLookForHands) {
			foreach(Surface handSurfaceCenter in HandSurfacesAtPos(centerTop, item)) {
				nearbySurfaces.Add(handSurfaceCenter as Surface);
			}
			foreach(Surface handSurfaceRight in HandSurfacesAtPos(rightTop, item)) {
				nearbySurfaces.Add(handSurfaceRight as Surface);
			}
			foreach(Surface handSurfaceLeft in HandSurfacesAtPos(leftBottom, item)) {
				nearbySurfaces.Add(handSurfaceLeft as Surface);
			}
			foreach(Surface handSurfaceBottomLeft in HandSurfacesAtPos(rightBottom, item)) {
				nearbySurfaces.Add(handSurfaceBottomLeft as Surface);
			}
			foreach(Surface handSurfaceTop in HandSurfacesAtPos(anchor, item)) {
				nearbySurfaces.Add(handSurfaceTop as Surface);
			}
		}
		else {
			// Shortcut: look for a container or stackable within 0.5 units below the bottom
			// centre. If its top edge lies 0 to 0.4 below centerPos, it is returned at once,
			// skipping the sort-order choice and the hat redirect. Example: centerPos.y 1.3 with
			// TopEdge 1.0 gives 0.3 and returns; TopEdge 0.8 gives 0.5 and falls through. A null
			// result fails both type tests.
			Surface directlyBelowSurface = NearestSurfaceBelowPos(centerPos, item, true, 0.5f);
			if(directlyBelowSurface is ContainerSurface || directlyBelowSurface is StackableSurface) {
				if(centerPos.y - directlyBelowSurface.TopEdge() >= 0f && centerPos.y - directlyBelowSurface.TopEdge() < 0.4f) {
					//return immediately
					return directlyBelowSurface;
				}
			}

		
			// At the four corners, edible items ignore heads and the top corners ignore
			// containers; the anchor accepts every valid surface. Contains keeps each surface in
			// the list once.
			foreach(Surface surface in NearestSurfacesAtPos(centerTop, item)) {
				if(item.isEdible && surface is CharacterHeadSurface) {
					continue;
				}
				//containers only work for the bottom corners.
				if(surface is ContainerSurface) {
					continue;
				}
				if(!nearbySurfaces.Contains(surface)) {
					nearbySurfaces.Add(surface);
				}
			}
			foreach(Surface surface in NearestSurfacesAtPos(rightTop, item)) {
				if(item.isEdible && surface is CharacterHeadSurface) {
					continue;
				}
				//containers only work for the bottom corners.
				if(surface is ContainerSurface) {
					continue;
				}

				if(!nearbySurfaces.Contains(surface)) {
					nearbySurfaces.Add(surface);
				}
			}
			foreach(Surface surface in NearestSurfacesAtPos(leftBottom, item)) {
				if(item.isEdible && surface is CharacterHeadSurface) {
					continue;
				}
				if(!nearbySurfaces.Contains(surface)) {
					nearbySurfaces.Add(surface);
				}
			}
			foreach(Surface surface in NearestSurfacesAtPos(rightBottom, item)) {
				if(item.isEdible && surface is CharacterHeadSurface) {
					continue;
				}
				if(!nearbySurfaces.Contains(surface)) {
					nearbySurfaces.Add(surface);
				}
			}
			foreach(Surface surface in NearestSurfacesAtPos(anchor, item)) {
				//all in
				if(!nearbySurfaces.Contains(surface)) {
					nearbySurfaces.Add(surface);
				}
			}
			
			// When no probe point found anything, a 100-unit downward ray from centerPos accepts a
			// surface of any type.
			if(nearbySurfaces.Count == 0) {
				directlyBelowSurface = null;
				directlyBelowSurface = NearestSurfaceBelowPos(centerPos, item, false, 100f);
				if(directlyBelowSurface != null) {
					nearbySurfaces.Add(directlyBelowSurface);
				}
			}
		}
		
		// The highest sorting order wins. On a tie, a container or a hand replaces a head; other
		// ties keep the earlier entry, so the probe order top-left, top-right, bottom-left,
		// bottom-right, anchor decides.
		Surface nearestSurface = null;
		foreach(Surface nearby in nearbySurfaces) {
			if(nearestSurface == null) {
				nearestSurface = nearby;
			}
			else if(SortingOrderForSurface(nearby) > SortingOrderForSurface(nearestSurface)) {
				nearestSurface = nearby;
			}
			else if(SortingOrderForSurface(nearby) == SortingOrderForSurface(nearestSurface)) {
				if(nearby is ContainerSurface && nearestSurface is CharacterHeadSurface) {
					nearestSurface = nearby;
				}
				else if(nearby is CharacterHandSurface && nearestSurface is CharacterHeadSurface) {
					nearestSurface = nearby;
				}
			}
		}

		// A chosen floor is swapped for the first valid surface straight below centerPos, but only
		// if that surface is also a floor.
		if(nearestSurface is FloorSurface) {
			Surface otherFloor = NearestSurfaceBelowPos(centerPos, item, false, 100f);
			if(otherFloor != null && otherFloor is FloorSurface) {
				nearestSurface = otherFloor;
			}
		}
		
		
		if(nearestSurface != null) {
			// A hat worn by a character redirects to that character's top hat, and a hat dropped
			// on a head that already wears one goes to the top hat as well.
			if(nearestSurface is HatSurface && ((HatSurface)nearestSurface).AttachedToCharacter() != null) {
				nearestSurface = ((HatSurface)nearestSurface).AttachedToCharacter().TopHatSurface();
			}
			else if(nearestSurface is CharacterHeadSurface && (item is DraggableHat) && ((CharacterHeadSurface)nearestSurface).character.TopHatSurface() != null) {
				nearestSurface = ((CharacterHeadSurface)nearestSurface).character.TopHatSurface();
			}
		
			return nearestSurface;
		}
		//really should not need to return bottomSurface here, but for edge cases where all surfaces are removed and the player's paused and dragging a character
		//keeping it in the scene right now to also mark the fact that we need to be bullitproof in this area.
		return bottomSurface;
	}
	
	/// <summary>
	/// Order of precedence: the surface's own SpriteRenderer, then the tabletop sprite, then a
	/// position-derived order from the tabletop's bottom edge. Without any of these a floor gives
	/// 0, a shelf 1 and any other surface 2.
	/// </summary>
	private int SortingOrderForSurface(Surface aSurface) {
		if(aSurface.gameObject.GetComponent<SpriteRenderer>() != null) {
			return aSurface.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
		}
		else if(aSurface as TabletopSurface != null && ((TabletopSurface)aSurface).tabletopSprite != null) {
			return ((TabletopSurface)aSurface).tabletopSprite.sortingOrder;
		}
		else if(aSurface as TabletopSurface != null && ((TabletopSurface)aSurface).tabletopSprite == null) {
			return Utilities.Instance.LayerOrderForPosition(new Vector3(aSurface.transform.position.x, aSurface.BottomEdge(), aSurface.transform.position.z));
		}
		else if(aSurface as FloorSurface != null) {
			return 0;
		}
		else if(aSurface as ShelfSurface != null) {
			return 1;
		}
		return 2;
	}
	
	/// <summary>
	/// Returns every valid surface under the point, in RaycastAll order and unsorted.
	/// </summary>
	private List<Surface> NearestSurfacesAtPos(Vector2 startPosForRay, DraggableItem item) {
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay,Vector2.zero);
		List<Surface> nearbySurfaces = new List<Surface>();
		foreach(RaycastHit2D hit in hits)
		{
			Surface anotherItem = hit.collider.gameObject.GetComponent<Surface>();
			if(anotherItem != null && SurfaceIsValidForItem(anotherItem, item)) {
				nearbySurfaces.Add(anotherItem);
			}
		}
		return nearbySurfaces;
	}
	
	/// <summary>
	/// Same point query, restricted to CharacterHandSurface components.
	/// </summary>
	private List<Surface> HandSurfacesAtPos(Vector2 startPosForRay, DraggableItem item) {
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay,Vector2.zero);
		List<Surface> nearbyHandSurfaces = new List<Surface>();
		foreach(RaycastHit2D hit in hits)
		{
			CharacterHandSurface handSurface = hit.collider.gameObject.GetComponent<CharacterHandSurface>();
			if(handSurface != null && SurfaceIsValidForItem(handSurface, item)) {
				nearbyHandSurfaces.Add(handSurface);
			}
		}
		return nearbyHandSurfaces;
	}
	
	/// <summary>
	/// Casts downward for rayDistance units and returns the first valid surface in the order
	/// RaycastAll reports.
	/// </summary>
	private Surface NearestSurfaceBelowPos(Vector2 startPosForRay, DraggableItem item, bool shouldBeContainerOrStackable, float rayDistance) {
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0, -1), rayDistance);
		foreach(RaycastHit2D hit in hits)
		{
			Surface anotherItem = hit.collider.gameObject.GetComponent<Surface>();
			// With the flag set, anything that is neither container nor stackable is skipped,
			// including colliders without a Surface.
			if(shouldBeContainerOrStackable && anotherItem as ContainerSurface == null && anotherItem as StackableSurface == null) {
				continue;
			}
			
			// Heads, hats and hands count only when the item's bottom is at most 3 units above
			// their bottom edge. Example: item bottom 5 and head bottom 1.5 give 3.5, so that head
			// is skipped.
			if(anotherItem is CharacterHeadSurface || anotherItem is HatSurface || anotherItem is CharacterHandSurface) {
				float distanceFromItem = item.GetBottomPos() - anotherItem.BottomEdge();
				if(distanceFromItem > 3) {
					continue;
				}
			}
			
			if(anotherItem != null && SurfaceIsValidForItem(anotherItem, item)) {
				return anotherItem;
			}
		}
		return null;
	}
	
	/// <summary>
	/// An ordered rejection chain in which the first failing rule returns false. An item passes
	/// only when it clears every rule and then fits the surface's bounds. Several rules cast
	/// further rays through the helpers below.
	/// </summary>
	private bool SurfaceIsValidForItem(Surface nearestSurface, DraggableItem item) {
		if(nearestSurface == null) {
			return false;
		}
		// A surface that belongs to an item currently being trashed accepts nothing.
		if(nearestSurface.gameObject.GetComponent<DraggableItem>() != null && nearestSurface.gameObject.GetComponent<DraggableItem>().isBeingTrashed) {
			return false;
		}
		if(nearestSurface is SidewalkSurface && !Utilities.Instance.SidewalkIsVisible()) {
			return false;
		}
		if(nearestSurface is SidewalkSurface && !(item is DraggableCharacter)) {
			return false;
		}
		// Hands take non-characters or babies only. A character cannot hold itself, a baby cannot
		// hold a baby, and sleeping characters hold nothing. leftHand picks which held-item slot
		// must be empty.
		if(nearestSurface is CharacterHandSurface) {
			if(item is DraggableCharacter && !(item is DraggableBaby)) {
				return false;
			}
			if(((CharacterHandSurface)nearestSurface).character.draggableCharacter == item) {
				return false;
			}
			if(((CharacterHandSurface)nearestSurface).character.draggableCharacter is DraggableBaby && item is DraggableBaby) {
				return false;
			}

			if(((CharacterHandSurface)nearestSurface).character.isSleeping) {
				return false;
			}	
			
			if(((CharacterHandSurface)nearestSurface).leftHand && ((CharacterHandSurface)nearestSurface).character.ItemInLeftHand != null) {
				return false;
			}	
			if(!((CharacterHandSurface)nearestSurface).leftHand && ((CharacterHandSurface)nearestSurface).character.ItemInRightHand != null) {
				return false;
			}	
		}

		//container surfaces only on the floor.
		if(nearestSurface is ContainerSurface && item as DraggableContainer != null) {
			return false;
		}
		if(nearestSurface is ContainerSurface && item as DraggableCharacter != null) {
			return false;
		}
		
		//special case: characters on sidewalk only
		if(nearestSurface.onlyForCharacters && !(item is DraggableCharacter)) {
			return false;
		}	
		
		//these items cannot be placed on an empty character head 
		if(!(item is DraggableHat) && !item.isEdible && nearestSurface as CharacterHeadSurface != null) {
			return false;
		}
		
		//these items cannot be placed on a hat
		if(!(item is DraggableHat) && nearestSurface as HatSurface != null) {
			return false;
		}
		
		//only hats on the heads of characters
		if(item as DraggableHat != null) {
			// A hat may go on an awake character's head, or on a hat only when that hat is worn by
			// an awake character.
			if(nearestSurface as CharacterHeadSurface != null && ((CharacterHeadSurface)nearestSurface).character.isSleeping) {
				return false;
			}
			else if(nearestSurface as HatSurface != null && (((HatSurface)nearestSurface).AttachedToCharacter() == null || ((HatSurface)nearestSurface).AttachedToCharacter().isSleeping) ) {
				return false;
			}
		}
		
		//do not accept myself
		if(nearestSurface == item.GetComponent<Surface>()) {
			return false;
		}
		
		//special case: beds only for sleepy characters.
		if(!(item is DraggableCharacter) && nearestSurface as BedSurface != null) {
			return false;
		}

		//special case: characters can not be put on the floor unless we are dealing with beds.
		if(item is DraggableCharacter && nearestSurface as TabletopSurface != null && !(nearestSurface is BedSurface)) {
			return false;
		}	
		
		//special case: characters do not go on the floor surface	
		if(item is DraggableCharacter && nearestSurface as ShelfSurface != null) {
			return false;
		}
		
		//taken beds aint good.
		if(nearestSurface as BedSurface != null && ((BedSurface)nearestSurface).taken) {
			return false;
		}
	
		// Chairs take characters only, and baby-only chairs take babies only. A taken chair
		// rejects the item unless it is a SofaSurface.
		if(nearestSurface as ChairSurface != null && ((ChairSurface)nearestSurface).onlyForBabies && !(item is DraggableBaby)) {
			return false;
		}
		
		if(nearestSurface as ChairSurface != null && !(item is DraggableCharacter)) {
			return false;
		}
	
		if(nearestSurface as ChairSurface != null && !(nearestSurface as SofaSurface) && ((ChairSurface)nearestSurface).taken) {
			return false;
		}
		
		//certain checks are only applicable to containers
		if(nearestSurface as ContainerSurface != null && item.GetComponent<StackableSurface>() != null) {
			// A stackable item cannot drop into a container that is already in its own stack,
			// which would put the item inside something resting on it.
			StackableSurface stackableItem = item.GetComponent<StackableSurface>();
			foreach(GeneralItem surfaceInStack in stackableItem.ItemsOnSurface) {
				if(surfaceInStack.transform == nearestSurface.transform) {
					return false;
				}
			}
		}
		
		//certain checks are only applicable to stackable surfaces
		if(nearestSurface as StackableSurface != null && item.GetComponent<ContainerSurface>() != null) {
		
			// A stackable surface refuses any item that carries a container.
			return false;
		}
		
		//only certain content for trash cans
		if(nearestSurface as TrashCanSurface != null && item as DraggableHat != null) {
			
			// Trash cans refuse hats, containers or stacks that still hold items, and anything
			// with a tabletop surface.
			return false;
		}
		if(nearestSurface as TrashCanSurface != null && item.GetComponent<ContainerSurface>() != null && item.GetComponent<ContainerSurface>().NumberOfItems() > 0) {
			
			return false;
		}
		if(nearestSurface as TrashCanSurface != null && item.GetComponent<StackableSurface>() != null && item.GetComponent<StackableSurface>().NumberOfItems() > 0) {
			
			return false;
		}
		if(nearestSurface as TrashCanSurface != null && item.GetComponent<TabletopSurface>() != null) {
			
			return false;
		}
		
		// special case: food on stack only
		if(nearestSurface as StackableSurface != null && item as DraggableCharacter != null) {
				return false;	
		}
		
		// Stacking limits: an occupied stack or one already in the item's stack is refused, and a
		// stackable item cannot join a non-empty stack. Three items is the cap, so a fourth is
		// rejected; trays allow up to 10.
		if(nearestSurface as StackableSurface != null && ((StackableSurface)nearestSurface).IsOccupiedByStackableSurface()) {
				return false;	
		}
		if(nearestSurface as StackableSurface != null && item.GetComponent<StackableSurface>() != null && item.GetComponent<StackableSurface>().HasSurfaceInStack(nearestSurface)) {
				return false;	
		}
		if(nearestSurface as StackableSurface != null && nearestSurface.NumberOfItems() > 0 && item.GetComponent<StackableSurface>() != null) {
			return false;
		}
		if(nearestSurface as StackableSurface != null && nearestSurface.NumberOfItems() >= 3) {
			return false;
		}

		if(nearestSurface as TraySurface != null && nearestSurface.NumberOfItems() >= 10) {
			return false;
		}
		// Hooks need a hangable item and must be free.
		if(nearestSurface as HookSurface != null && !item.isHangable) {
			return false;
		}
		
		if(nearestSurface as HookSurface != null && ((HookSurface)nearestSurface).IsOccupied()) {
			return false;
		}
		
		// TVs take only movie discs, money surfaces only money, and vases only items that fit in
		// vases.
		if(nearestSurface as TVSurface != null && !(item is MovieDisc)) {
			return false;
		}
		
		if(nearestSurface as MoneySurface != null && !(item is DraggableMoney)) {
			return false;
		}
		
		if(nearestSurface as VaseContainerSurface != null && !(item.fitsInVase)) {
			return false;
		}
		
		// For non-character items, a character standing in front of the surface blocks it. Hands,
		// heads and a hat worn by that same character are the exceptions.
		if(!(item is DraggableCharacter) && CharacterInFrontOfSurface(nearestSurface, item) != null && (!(nearestSurface as CharacterHandSurface) && !(nearestSurface as CharacterHeadSurface))) {
			if(!(nearestSurface as HatSurface) || ((HatSurface)nearestSurface).AttachedToCharacter() != CharacterInFrontOfSurface(nearestSurface, item)) {
				return false;
			}
		}
		// Non-conveyor shelves whose bottom edge sits above the item's bottom are refused.
		if(nearestSurface as ShelfSurface != null && nearestSurface as ConveyoringSurface == null && nearestSurface.BottomEdge() > item.GetBottomPos()) {
			return false;
		}

		if(DoorIsInFrontOfSurface(nearestSurface)) {
			return false;
		}
		
		
		// Only the size from BoundsOnSurface is kept; the box is re-centred on the item's pivot
		// before the fit test.
		Bounds itemBoundsOnSurface = item.BoundsOnSurface(nearestSurface);
		
		//recalcualting the bounds for the item, because itemBoundsOnSurface can trust some colliders that were not top level.
		itemBoundsOnSurface = new Bounds(item.transform.position, itemBoundsOnSurface.size);
		
		if(nearestSurface as ContainerSurface != null) {
			// Probes just under the item's bottom centre. If a different container that is not the
			// item itself is drawn above the candidate there, the candidate is rejected so the
			// front container wins.
			ContainerSurface lowestContainerSurface = LowestContainerAtPosition(item.transform.position - new Vector3(0, itemBoundsOnSurface.extents.y, 0));
			if(lowestContainerSurface != null && lowestContainerSurface != (ContainerSurface)nearestSurface 
				&& item.gameObject.GetComponent<Surface>() != lowestContainerSurface 
				&& lowestContainerSurface.gameObject.GetComponent<SpriteRenderer>().sortingOrder > nearestSurface.gameObject.GetComponent<SpriteRenderer>().sortingOrder) {
				return false;
			}
		}
		
		
		// Containers hold at most 10 items. IsFull is invoked before rejecting, and its return
		// value is not used.
		if(nearestSurface as ContainerSurface != null && ((ContainerSurface)nearestSurface).NumberOfItems() >= 10) {
			((ContainerSurface)nearestSurface).IsFull();
			return false;
		}
		
		// The final gate is the surface's own fit test on the re-centred bounds.
		if(!nearestSurface.ItemFitsOnSurface(itemBoundsOnSurface)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// The ray point keeps the item's x, and its y is clamped into the surface's vertical span.
	/// Example: edges 2 to 3 with item bottom 4 cast at y = 3. The lowest character there counts as
	/// in front only if its bottom is below the surface's bottom edge and it is drawn above the
	/// surface.
	/// </summary>
	Character CharacterInFrontOfSurface(Surface surface, DraggableItem item) {
		//get character topside in position of surface. if the topside char has lower botedge than the surface, this is a hit.
		Vector2 rayPos = item.transform.position;
		if(item.GetBottomPos() > surface.TopEdge()) {
			rayPos = new Vector2(rayPos.x, surface.TopEdge());
		} else if(item.GetBottomPos() < surface.BottomEdge()) {
			rayPos = new Vector2(rayPos.x, surface.BottomEdge());
		}
		Character character = LowestCharacterAtPosition(rayPos);
		if( character != null && character.draggableCharacter.GetBottomPos() < surface.BottomEdge() && SortingOrderForSurface(surface) < character.draggableCharacter.GetSortingOrder()) {
			return character;
		}
		return null;
	}
	
	/// <summary>
	/// A point query at the surface pivot; a door or fridge door drawn above the surface blocks it.
	/// </summary>
	bool DoorIsInFrontOfSurface(Surface surface) {
		RaycastHit2D[] hits = Physics2D.RaycastAll(surface.transform.position, new Vector2(0, 0));
		foreach(RaycastHit2D hit in hits)
		{
			TappableDoorItem doorItem = hit.collider.gameObject.GetComponent<TappableDoorItem>();
			if(doorItem != null && doorItem.GetComponent<SpriteRenderer>() != null && doorItem.GetComponent<SpriteRenderer>().sortingOrder > SortingOrderForSurface(surface)) {
				return true;
			}
			DraggableFridgeDoor fridgeDoorItem = hit.collider.gameObject.GetComponent<DraggableFridgeDoor>();
			if(fridgeDoorItem != null && fridgeDoorItem.GetComponent<SpriteRenderer>() != null && fridgeDoorItem.GetComponent<SpriteRenderer>().sortingOrder > SortingOrderForSurface(surface)) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Among all characters under the point, returns the one whose bottom position is lowest, or
	/// null when none is there.
	/// </summary>
	public Character LowestCharacterAtPosition(Vector3 startPosForRay) {
		Character closestCharacter = null;
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0, 0));
		foreach(RaycastHit2D hit in hits)
		{
			Character character = hit.collider.gameObject.GetComponent<Character>();
			if(character != null && closestCharacter == null) {
				closestCharacter = character;
			}
			else if(character != null && character.draggableCharacter.GetBottomPos() < closestCharacter.draggableCharacter.GetBottomPos()) {
				closestCharacter = character;
			}
		}
		return closestCharacter;
	}
	
		/// <summary>
		/// Casts downward without a length limit and ignores containers whose top edge is more than
		/// 0.2 below the start. Example: start y 1.0 and top edge 0.7 give 0.3, so that container
		/// is skipped. Of the rest, the one with the lowest bottom edge wins.
		/// </summary>
		public ContainerSurface LowestContainerAtPosition(Vector3 startPosForRay) {
		ContainerSurface closestContainer = null;
		RaycastHit2D[] hits = Physics2D.RaycastAll(startPosForRay, new Vector2(0, -1));
		foreach(RaycastHit2D hit in hits)
		{
			ContainerSurface containerSurface = hit.collider.gameObject.GetComponent<ContainerSurface>();
			if(containerSurface == null) {
				continue;
			}
			if(startPosForRay.y - containerSurface.TopEdge() > 0.2f) {
				continue;
			}
			if(containerSurface != null && closestContainer == null) {
				closestContainer = containerSurface;
			}
			else if(containerSurface != null && containerSurface.BottomEdge() < closestContainer.BottomEdge()) {
				closestContainer = containerSurface;
			}
		}
		return closestContainer;
	}

}
