/*
 * Ties a ParticleController to the toggle flag. Start switches particles on for items that begin
 * toggled, and each toggle flips the flag, the particles and the on/off sound.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleController))]
public class ToggleParticles : BaseToggleSprite {

    public void Start()
    {
        if (hasBeenToggled)
        {
            transform.GetComponent<ParticleController>().toggleParticles(hasBeenToggled);
        }
        startToggleSounds(true);
    }

    public override void ToggleState()
    {
        hasBeenToggled = !hasBeenToggled;
        transform.GetComponent<ParticleController>().toggleParticles(hasBeenToggled);
        startToggleSounds(false);
    }
}
