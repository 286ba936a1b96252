/*
 * Gives a container's sprite, its surface's back side if there is one, and each item on that
 * surface the same sorting order; the items pass it on through their own SetOrderInLayer.
 */
using UnityEngine;

public class Container : GeneralItem
{
	public override void SetOrderInLayer(int order)
	{
		sprite.renderer.sortingOrder = order;
		if(gameObject.GetComponent<ContainerSurface>() != null)
		{
			if (gameObject.GetComponent<ContainerSurface>().BackSide != null)
				gameObject.GetComponent<ContainerSurface>().BackSide.renderer.sortingOrder = order;
			foreach(GeneralItem item in gameObject.GetComponent<ContainerSurface>().ItemsOnSurface)
			{
				item.SetOrderInLayer(order);
			}
		}
	}
}
