/*
 * Gift variant that vanishes when opened. Instead of showing an open wrap, it hides its renderer
 * and collider and leaves its surface. DraggableGift.Tap still calls FinishUpTap for this type,
 * which destroys the object one second later.
 */
using UnityEngine;

public class DraggableGashapon : DraggableGift
{
	protected override bool openGiftWrap (bool fromStart = false)
	{
		hasBeenUnwrapped = true;
		
		if (!fromStart)
		{
			AudioManager.Play(AudioParams.Create("puff", null, 0.7f));
		}
		
		// Unlike the base gift, this passes true to the travel handler's removal call.
		TravelObjectsHandler.Instance.HandleObjectSceneRemoval(GetComponent<DraggableItemData>(), true);
		
		gameObject.renderer.enabled = false;
		
		GetComponent<BoxCollider2D>().enabled = false;
		
		removeItemFromSurface();
		
		AudioHelper.StopClipsInTransform(transform);
		
		// Returning false marks the gift as gone, but the tap still reveals the contents.
		return false;
	}

	protected override void FinishUpTap (Vector3 newPos)
	{
		AudioHelper.StopClipsInTransform(transform);
		
		CancelAllAnimations();
		Destroy(gameObject, 1f);
	}
}
