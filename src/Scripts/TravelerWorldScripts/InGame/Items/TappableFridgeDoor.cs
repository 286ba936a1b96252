/*
 * A door that, on each drag start, also flips an assigned ToggleSprite and LightSource, each only
 * if set.
 */
using UnityEngine;

public class TappableFridgeDoor : TappableDoorItem
{
    public LightSource fridgeLight;

    public ToggleSprite toggleSprite;

    public override void DragStarted(Vector2 position, int fingerId)
    {
        base.DragStarted(position, fingerId);
        if (toggleSprite)
            toggleSprite.ToggleState();

        if (fridgeLight)
            fridgeLight.toggleLight();
    }
}
