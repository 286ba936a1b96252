/*
 * After the normal layer-order update, asks the required ClockBehaviour to re-sort its hands.
 */
using UnityEngine;
[RequireComponent(typeof(ClockBehaviour))]
public class DraggableClock : DraggableItem
{
	public override void SetOrderInLayer(int order)
	{
		base.SetOrderInLayer(order);
		GetComponent<ClockBehaviour>().sortHands();
	}
}
