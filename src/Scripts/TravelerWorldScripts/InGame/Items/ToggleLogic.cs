/*
 * Toggles only the hasBeenToggled flag and its on/off sound, with no sprite change; items that
 * start toggled play the start sound.
 */
using UnityEngine;

public class ToggleLogic : BaseToggleSprite
{
    public override void Awake()
    {
        base.Awake();
    }
    public virtual void Start()
    {
        if (hasBeenToggled)
            startToggleSounds(true);
    }

    public override void ToggleState()
    {
        hasBeenToggled = !hasBeenToggled;
        //Play the button_on/off sound 
        startToggleSounds(false);
    }
}
