using UnityEngine;

public class ToggleFlower : ToggleSprite {
    /// <summary>
    /// Toggles only once, so later calls do nothing; the first call also spawns grass particles
    /// offset left of and below the item.
    /// </summary>
    public override void ToggleState()
    {
        if (!hasBeenToggled)
        {
            base.ToggleState();
			ParticleManager.addTransformEffect(gameObject, "GrasParticels", new Vector2(-0.1f, -0.4f), 0);
        }
    }
}
