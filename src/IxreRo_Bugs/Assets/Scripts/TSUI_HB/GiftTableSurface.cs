/*
 * Wraps items dropped on this table in a randomly chosen gift. AddItemToSurface always places the
 * item through TabletopSurface. For an item that passes the exclusion checks, it first disables
 * the item's collider and starts a delayed coroutine. The coroutine takes the item off the surface
 * and spawns a wrapping prefab from Resources at the item's position. It then hands the item to
 * that prefab's DraggableGift, drops the gift onto the nearest surface and registers it with
 * TravelObjectsHandler under the same resource path.
 */
using UnityEngine;
using System.Collections;

public class GiftTableSurface: TabletopSurface
{
	public override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		print("add!");
		// Gifts, gashapons, containers, stackable or tabletop surfaces, and hats that carry items
		// are left unwrapped; any other item is wrapped.
		bool giftWrap = true;
		if (item.transform.GetComponent<DraggableGift>()) 
		{
			giftWrap = false;
		}
		if (item.transform.GetComponent<DraggableGashapon>()) 
		{
			giftWrap = false;
		}
		if (item.transform.GetComponent<DraggableContainer>()) 
		{
			giftWrap = false;
		}
		if (item.transform.GetComponent<StackableSurface>()) 
		{
			giftWrap = false;
		}
		if (item.transform.GetComponent<TabletopSurface>()) 
		{
			giftWrap = false;
		}
		if (item.transform.GetComponent<HatSurface>() != null && item.transform.GetComponent<HatSurface>().NumberOfItems() > 0) 
		{
			giftWrap = false;
		}

		if (giftWrap) 
		{
			// With its collider off, the item takes no collider hits during the 0.4 s wait before
			// wrapping.
			item.GetComponent<BoxCollider2D>().enabled = false;
			// The coroutine is started by its name string, so renaming wrapItemAfterDelay breaks
			// this call without a compile error.
			StartCoroutine ("wrapItemAfterDelay", item);
		} 
		else 
		{
			print ("Can not giftwrap this item!");
		}
		// The item is still placed on the table whether or not it will be wrapped.
		base.AddItemToSurface (item, itemPositionY);
	}

	IEnumerator wrapItemAfterDelay(GeneralItem item)
	{

		yield return new WaitForSeconds (0.4f);
		
		AudioManager.Play(AudioParams.Create("puff", transform, 1f, false, 0f, 1f, 60f, 0f, 0f), false);
		
		RemoveItemFromSurface (item);
		
		AudioManager.Play(AudioParams.Create("wrapGift", transform, 1f, false, 0f, 1f, 60f, 0f, 0f), false);
		
		string wrappingName = GiftWrap.getRandomWrapping();
		
		GameObject giftWrap = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Store/items/"+ wrappingName, typeof(GameObject)));
		SpriteTextureLoader stl = giftWrap.AddComponent<SpriteTextureLoader>(
			);
		stl.spritePath = "Graphics/Store/Items_SUFFIX/Items_4";
		stl.spriteName = wrappingName;
		stl.spriteRenderer = giftWrap.GetComponent<SpriteRenderer>();
		stl.LoadSprite();
		
		ColliderTools.SetMinSizeForCollider(giftWrap.GetComponent<BoxCollider2D>());
		
		// Instantiate appends "(Clone)" to the object name; removing it leaves the bare wrapping
		// name.
		giftWrap.name = giftWrap.name.Replace("(Clone)", string.Empty);
		
		giftWrap.transform.parent = item.transform.parent;
		giftWrap.transform.position = item.transform.position;
		
		giftWrap.renderer.sortingLayerName = "Items";
		giftWrap.renderer.sortingOrder = item.renderer.sortingOrder;
		
		giftWrap.GetComponent<DraggableGift>().wrapItem(item);
		giftWrap.GetComponent<DraggableItem>().DropDownToNearestSurface(true, null);

		// The gift stays hidden for 0.2 s while the transform particle effect plays over it.
		giftWrap.renderer.enabled = false;
		ParticleManager.addTransformEffect (giftWrap, "FoodTransformParticles");
		yield return new WaitForSeconds (0.2f);
		giftWrap.renderer.enabled = true;

		TravelObjectsHandler.Instance.HandleObjectSceneAddition(giftWrap.GetComponent<DraggableItem>(), "Prefabs/Store/items/"+wrappingName);


	}

}
