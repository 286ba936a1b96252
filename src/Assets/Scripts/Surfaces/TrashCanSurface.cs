using UnityEngine;

public class TrashCanSurface : ContainerSurface
{
	// the item has fallen in: it is thrown away (it respawns in its own room later)
	public override void DidFinishAddingItem(DraggableItem item)
	{
		base.DidFinishAddingItem(item);

		RemoveItemFromSurface(item);
		TravelObjectsHandler.Instance.ThrewAwayItem(item);
		item.CancelAllAnimations();
		Destroy(item.gameObject);
	}
}
