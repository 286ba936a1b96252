/*
 * Draggable item type with no members of its own; all behaviour comes from DraggableItem.
 */
using UnityEngine;
public class DraggableCoffeePot : DraggableItem
{
}
