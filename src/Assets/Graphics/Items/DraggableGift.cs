/*
 * Gift that keeps its wrapped items hidden as children until it is tapped open. On Start every
 * descendant GeneralItem is hidden, and a gift saved as unwrapped shows its open sprite again
 * without sound. A tap runs openGiftWrap, which either swaps in an open-wrap sprite or destroys
 * the gift. The hidden children are then shown, dropped to the nearest surface and given a
 * particle burst. FinishUpTap only runs when the gift survives, or for the DraggableGashapon
 * subclass.
 */
using UnityEngine;

public class DraggableGift : DraggableItem 
{
	public string wrappedObjectId = null;
	
	public bool hasBeenUnwrapped = false;
	
	public override void Start()
	{
		base.Start();
		
		// GetComponentsInChildren includes this object, so the gift itself is skipped.
		GeneralItem[] wrappedItems = GetComponentsInChildren<GeneralItem>(true);
		foreach(var item in wrappedItems)
		{
			if(item.transform == transform)
				continue;
			
			makeVisible(item, false);
		}
		
		if (hasBeenUnwrapped)
		{
			openGiftWrap(true);
		}
	}
	
	/// <summary>
	/// Reparents the item under the gift, records its unique ID and hides it; the item needs a
	/// DraggableItemData component.
	/// </summary>
	public void wrapItem(GeneralItem item)
	{
		item.transform.parent = transform;
		wrappedObjectId = item.GetComponent<DraggableItemData>().uniqueID;
		makeVisible(item, false);
	}
	
	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		// A gift on a gift table, or one whose sprite name contains "_open", behaves as an
		// ordinary tappable item.
		if ((previousSurface is GiftTableSurface) || sprite.sprite.name.Contains("_open"))
		{
			base.Tap(position, startPosition, fingerId);
			return;
		}
		
		if (fingerId != currentFingerId)
			return;
		
		base.Tap(position, startPosition, fingerId);
		
		if (hasBeenUnwrapped)
		{
			return;
		}
		
		// This is false when the gift destroyed itself instead of showing an open sprite.
		bool removeGift = openGiftWrap();
		
		removeItemFromSurface();
		
		Vector3 newPos = transform.position;
		
		// The search includes inactive children, so hidden wrapped items are found.
		GeneralItem[] wrappedItems = GetComponentsInChildren<GeneralItem>(true);
		foreach(var item in wrappedItems)
		{
			if(item.transform == transform)
				continue;
			
			makeVisible(item, true);
			// Only direct children that are draggable are dropped and get particles; deeper items
			// are only made visible.
			if(item.transform.parent == transform && item.GetComponent<DraggableItem>() != null)
			{
				DraggableItem draggableItem = item.GetComponent<DraggableItem>();
		        draggableItem.removeItemFromSurface();
				
				draggableItem.DropDownToNearestSurface(true, previousSurface);
	            
	            ParticleManager.addTransformEffect(item.gameObject, "PresentOpeningParticles", Vector2.zero, draggableItem.GetSortingOrder()+1);
				
				// The gift is placed just above the revealed item. With a bottom of 1.0 and a gift
				// height of 0.6, y becomes 1.0 + 0.1 + 0.3 = 1.4. When several items qualify, the
				// last one wins.
				newPos.y = draggableItem.GetBottomPos() + 0.1f + ItemSize().y*0.5f;
				
				this.previousSurface.SortItems();
			}
		}
		
		if (removeGift || this is DraggableGashapon)
		{
			FinishUpTap(newPos);
		}
	}
	
	/// <summary>
	/// This expects the drop to leave the gift parented under an object that has a Surface.
	/// </summary>
	protected virtual void FinishUpTap(Vector3 newPos)
	{
		transform.position = newPos;
		DropDownToNearestSurface();
		
		transform.parent.GetComponent<Surface>().SortItems();
	}
	
	
	/// <summary>
	/// Returns true when the gift stays with an open sprite, and false after it schedules its own
	/// destruction.
	/// </summary>
	protected virtual bool openGiftWrap(bool fromStart = false)
	{
		hasBeenUnwrapped = true;
		
		if (!fromStart)
		{
			AudioManager.Play(AudioParams.Create("wrapGift", null, 0.7f));
			AudioManager.Play(AudioParams.Create("puff", null, 0.7f));
		}
		
		int maximumSpecialGfts = 8;
		
		openedGiftWrap[] alreadyOpenedPresents = FindObjectsOfType(typeof(openedGiftWrap)) as openedGiftWrap[];
		// Random.Range(0, 3) yields 0, 1 or 2, so a tap keeps the gift open one time in three
		// while fewer than 8 opened wraps exist. A restore from Start always keeps it.
		if (fromStart || (alreadyOpenedPresents.Length < maximumSpecialGfts && UnityEngine.Random.Range(0, 3) == 1))
		{
			string spriteName = gameObject.name + "_Open";
	
			SpriteTextureLoader textureLoader = GetComponent<SpriteTextureLoader>();
			if (textureLoader == null)
			{
				textureLoader = gameObject.AddComponent<SpriteTextureLoader>();
			}

			textureLoader.spritePath = "Graphics/Store/Items_SUFFIX/Items_4";
			textureLoader.spriteName = spriteName;
			textureLoader.LoadSprite();
		}
		else
		{
			// In the else branch the gift is removed from the surface and the travel handler and
			// then destroyed, leaving only its revealed contents.
			AudioHelper.StopClipsInTransform(transform);
			
			removeItemFromSurface();
			
			TravelObjectsHandler.Instance.HandleObjectSceneRemoval(GetComponent<DraggableItemData>(), false);
			
			CancelAllAnimations();
			Destroy (gameObject);
		
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Toggles every sprite renderer and box collider under the item. The DraggableItem is only
	/// switched on when the item is shown, never off when it is hidden.
	/// </summary>
	private void makeVisible(GeneralItem item, bool visible)
	{
		SpriteRenderer[] renderers = item.GetComponentsInChildren<SpriteRenderer>();
		foreach(var r in renderers)
			r.enabled = visible;
		
		BoxCollider2D[] colliders = item.GetComponentsInChildren<BoxCollider2D>();
		foreach(var c in colliders)
			c.enabled = visible;
		
		if(visible && item.GetComponent<DraggableItem>())
			item.GetComponent<DraggableItem>().enabled = true;
	}
	
}
