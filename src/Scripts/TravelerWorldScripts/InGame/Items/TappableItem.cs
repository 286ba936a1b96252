/*
 * Base for items that react to touch. A drag start stops clips on draggable items, plays the tap
 * sound, and toggles any BaseToggleSprite and LightSource on the same object. Lighting changes
 * retint the sprite. The other input callbacks are empty hooks.
 */
using UnityEngine;

public class TappableItem : GeneralItem, IInputReceiver
{
    protected BaseToggleSprite animatedSprite;
    protected LightSource lightSource;

    public override void Awake()
    {
        base.Awake();
        animatedSprite = gameObject.GetComponent<BaseToggleSprite>();
        lightSource = gameObject.GetComponent<LightSource>();
    }

    public virtual void DragStarted(Vector2 position, int fingerId)
    {

        if (this is DraggableItem)
        {
            AudioHelper.StopClipsInTransform(transform);
        }

        AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap, AudioType.hard, false, 0F);

        if (animatedSprite != null)
            animatedSprite.ToggleState();

        if (lightSource != null)
            lightSource.toggleLight();
    }

    public virtual void DragMoved(Vector2 position, float deltaTime, int fingerId)
    {
		
    }

    public virtual void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
    {
		
    }

    public virtual void Tap(Vector2 position, Vector2 startPosition, int fingerId)
    {
		
    }

    public override void OnLightningChanged(LightningEvent e)
    {
        if (LightManager.Instance == null)
            return;

        if (!isLit)
            return;

        if (lightSource != null)
        {
            // An item whose own light is on keeps its current color here unless that light is
            // fadable; at brightness 0, the manager tints it like any other sprite.
            if (lightSource.currentBrightness == 0 || lightSource is FadableLightSource)
                LightManager.Instance.setTintForSprite(sprite, isLitAsBackground);
        }
        else
        {
            // Without a light source, the same tint goes to the sprite and to the start color of
            // every child particle system.
            Color tint = LightManager.Instance.getTintForSprite(sprite, isLitAsBackground);
            sprite.color = tint;

            ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                particle.startColor = tint;
            }
        }
    }

    public virtual bool CanBeDragged()
    {
        return false;
    }

    float IInputReceiver.GetZValue()
    {
        return GetZValue();
    }
}
