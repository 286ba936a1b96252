/*
 * After each sprite toggle, and in Start, tells the TVSurface on the same object whether the set
 * is now on.
 */
using UnityEngine;

public class ToggleTV : ToggleSprite
{
    public override void Start()
    {
        base.Start();
        GetComponent<TVSurface>().updateTV(hasBeenToggled);
    }
    public override void ToggleState()
    {
        base.ToggleState();
        GetComponent<TVSurface>().updateTV(hasBeenToggled);
    }
}
