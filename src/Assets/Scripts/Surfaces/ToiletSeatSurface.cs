using UnityEngine;

// A seat for characters; DraggableCharacter plays the toilet sounds when taken off it with the lid shut.
public class ToiletSeatSurface : ChairSurface
{
}
