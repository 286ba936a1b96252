/*
 * A container that asks StateChangeRecipeBank for a new state for each edible item, passing this
 * container's object, both after an add finishes and at initial sorting.
 */
using UnityEngine;

public class FryingContainerSurface : ContainerSurface
{
	public override void DidFinishAddingItem(DraggableItem item)
	{
		if(item.isEdible)
		{
			StateChangeRecipeBank.testSetNewState(item.gameObject, gameObject, false);
		}
		
		base.DidFinishAddingItem(item);
	}
	
	public override void DoInitialSorting ()
	{
		base.DoInitialSorting ();
		foreach(GeneralItem i in itemsOnSurface)
		{
			if(i.isEdible)
			{
				StateChangeRecipeBank.testSetNewState(i.gameObject, gameObject, false);
			}
		}
	}

}
