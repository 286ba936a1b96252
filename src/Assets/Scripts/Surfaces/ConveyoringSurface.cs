/*
 * A shelf that works as a conveyor. While its AnimatedSprite reports hasBeenToggled, each frame
 * moves every item along direction until it reaches a stop point set by its width, and items near
 * that point are scanned. When nothing has moved for runningTime seconds, the animation is
 * toggled. Adding an item toggles the animation if it is not yet toggled.
 */
using UnityEngine;

public class ConveyoringSurface : ShelfSurface {

	public bool isOn = true;
	public SpriteRenderer tabletopSprite;
	public Vector3 direction;
	public float speed;
	public BarCodeReader barCodeReader;
	public float conveyorEnd;
	
	float emptyTime = 0;
	float runningTime = 5f;

	float speedFactor = 60f;

	public override void Start() {
		base.Start ();
		// Replaces any inspector value of conveyorEnd with 1.97.
		conveyorEnd = 1.97f;
	}

	void Update() {
		AnimatedSprite animatedSprite = GetComponent<AnimatedSprite>();
		if (!animatedSprite.hasBeenToggled) {
			return;
		}
		bool allMoved = false;
		float conveyorMax = 3.4f;
		foreach (GeneralItem conveyoringItem in itemsOnSurface) {

			float left;
			float right;
			Vector2 end;
			
			Bounds t = conveyoringItem.renderer.bounds;
			// The stop point is conveyorEnd plus half the item's width, capped so it plus that
			// half-width stays within 3.4. An item 1.0 wide stops at 2.47; one 3.0 wide would
			// reach 3.47, so it stops at 1.9.
			left = t.size.x * 0.5f;
			right = conveyorEnd + left;
			if (right + left > conveyorMax) {
				right = conveyorMax - left;
			}
			
			if (conveyoringItem.transform.localPosition.x < right) {
				allMoved = true;
				emptyTime = 0f;
				
				// Movement scales with deltaTime times 60, so speed reads as distance per frame at
				// 60 fps.
				end = conveyoringItem.transform.localPosition + direction * speed * Time.deltaTime * speedFactor;

				conveyoringItem.transform.localPosition = new Vector3(end.x, end.y, conveyoringItem.transform.localPosition.z);
				
				// Scanning happens in the last 0.0125 before the stop point, which can fall on
				// more than one frame when steps are small.
				if(conveyoringItem.transform.localPosition.x > (right - 0.0125) && barCodeReader)
				{
					barCodeReader.Scan(conveyoringItem);
				}
			}
		}
		
		// When no item moved this frame, a deadline runningTime (5 s) ahead is set once. Any later
		// movement clears it.
		if (!allMoved && emptyTime == 0f) {
			emptyTime = Time.time + runningTime;
		}
		
		if (emptyTime != 0f && emptyTime < Time.time) {
			emptyTime = 0f;
			animatedSprite.ToggleState();
		}
	}

	public override void AddItemToSurface (GeneralItem item, float itemPositionY)
	{
		base.AddItemToSurface (item, itemPositionY);
		AnimatedSprite animatedSprite = GetComponent<AnimatedSprite>();
		if (!animatedSprite.hasBeenToggled) {
			animatedSprite.ToggleState();
		}
	}
	
	public override void SortItems (GeneralItem itemToSort, float targetPosY)
	{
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
