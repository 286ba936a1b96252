/*
 * Plays the "coffeeMaker" clip while a DraggableCoffeePot sits on this tabletop. The clip starts
 * when a pot is added, or at initial sorting if one is already there, and clips on this transform
 * stop when a pot is removed.
 */
using UnityEngine;



public class HeatSurface: TabletopSurface
{
	public override void AddItemToSurface(GeneralItem item, float itemPositionY)
	{
		if (item is DraggableCoffeePot) 
		{
			AudioManager.Play(AudioParams.Create("coffeeMaker", transform, 0.4f, true, 0f, 1f, 60f, 0f, 0f), false);
		}
	
		base.AddItemToSurface(item, itemPositionY);
	}


	public override void DoInitialSorting()
	{
		base.DoInitialSorting();
		foreach(GeneralItem item in this.itemsOnSurface)
		{
			if (item is DraggableCoffeePot) 
			{
				AudioManager.Play(AudioParams.Create("coffeeMaker", transform, 0.4f, true, 0f, 1f, 60f, 0f, 0f), false);
				// Returning after the first pot found means only one clip starts, even if several
				// pots are present.
				return;
			}
		}



	}
	public override void RemoveItemFromSurface(GeneralItem item)
	{
		if (item is DraggableCoffeePot) 
		{
			AudioHelper.StopClipsInTransform(transform);
		}
		base.RemoveItemFromSurface (item);
	}
}
