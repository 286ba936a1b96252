/*
 * Hangs items from a point marked by a child object named "HookPosition". Start records that point
 * before base Start schedules the delayed initial sorting. Each item is then placed with its top
 * edge at the hook and turned to its rotationWhenHanging angle.
 */
using UnityEngine;

public class HookSurface: Surface
{
	/// <summary>
	/// World position of the hook; it stays at the world origin if no HookPosition child exists.
	/// </summary>
	public Vector3 hookPosition = Vector3.zero;

	public override void Start()
	{
		foreach (Transform child in transform) 
		{
			if (child.gameObject.name == "HookPosition") 
			{
				hookPosition = child.transform.position;
				break;
			}
		}
		base.Start();
	}

	public override void DoInitialSorting()
	{
		base.DoInitialSorting();


		foreach (GeneralItem item in itemsOnSurface) 
		{
			
			Bounds bounds = item.BoundsForRotation(((DraggableItem)item).rotationWhenHanging);
			// This puts the item's top edge at the hook: a hook at y 3 and a bounds extents.y of
			// 0.5 place the item's center at y 2.5.
			float newYPos = hookPosition.y - bounds.extents.y; 
			
			// The x coordinate snaps to the hook, while z is kept.
			item.gameObject.transform.position = new Vector3(hookPosition.x, newYPos, item.gameObject.transform.position.z);
			if (item is DraggableItem) 
			{
				item.transform.localEulerAngles = new Vector3(0f, 0f, ((DraggableItem)item).rotationWhenHanging );
				((DraggableItem)item).RotateToAngle(((DraggableItem)item).rotationWhenHanging);
			}
		}
	}


	public override void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		base.AddItemToSurface(item, itemPositionY);
		if (item is DraggableItem) 
		{
			((DraggableItem)item).RotateToAngle(((DraggableItem)item).rotationWhenHanging);
		}
	}

	public bool IsOccupied()
	{
		return itemsOnSurface.Count > 0;
	}

	public override bool ItemFitsOnSurface(Bounds itemBounds)
	{
		return true;
	}
}
