/*
 * A draggable character type that adds nothing to DraggableCharacter.
 */
using UnityEngine;

public class DraggableBaby : DraggableCharacter
{
	
}
