/*
 * Swaps a sprite between a default image and an active image on each toggle. The active image is
 * loaded lazily, from the SpriteTextureLoader's atlas or from Resources, by switching "Off" and
 * "On" in the default sprite's name.
 */
using UnityEngine;
using System;

public class ToggleSprite : BaseToggleSprite {

    private Sprite activeStateSprite;
    public override void Awake()
    {
        base.Awake();
    }

    public virtual void Start()
    {
        if (hasBeenToggled)
        {
            LoadSprite();
            spriteRenderer.sprite = activeStateSprite;
            startToggleSounds(true);
        }
    }

    public override void ToggleState()
    {
        //Load the sprite the first time the item is toggled
        if (activeStateSprite == null)
        {
            LoadSprite();
        }
       
        // State follows the sprite currently shown, not the flag, so a renderer showing anything
        // but the default sprite flips back to it.
        if (spriteRenderer.sprite == defaultStateSprite)
        {
            spriteRenderer.sprite = activeStateSprite;
            hasBeenToggled = true;
        }
        else
        {
            spriteRenderer.sprite = defaultStateSprite;
            hasBeenToggled = false;
        }

        //Play the button_on/off sound 
        startToggleSounds(false);
    }

    private void LoadSprite()
    {
        SpriteTextureLoader spriteTextureLoader = gameObject.GetComponent<SpriteTextureLoader>();
        if (spriteTextureLoader == null)
        {
            print(gameObject.name + " has no SpriteTextureLoader");
            return;   
        }

        string path = spriteTextureLoader.spritePath;
        // Removes every occurrence of the current sprite name from the loader path; for example, a
        // path ending in "/LampOff" becomes its folder ending in "/".
        path = path.Replace(spriteRenderer.sprite.name, string.Empty);

        // Must run while the default sprite is showing, because the current sprite's name is taken
        // as the default.
        string defaultName = spriteRenderer.sprite.name;
        defaultStateSprite = SpriteTextureLoader.GetSprite(path, defaultName);

        if (defaultStateSprite == null)
        {
            defaultStateSprite = Resources.Load<Sprite>(path + defaultName);
        }

        string activeName = defaultName;
        // For example, "LampOff" gives "LampOn", and "LampOn" gives "LampOff"; a name with neither
        // stays unchanged.
        if (activeName.Contains("Off"))
        {
            activeName = activeName.Replace("Off", "On");
        }
        else
        {
            activeName = activeName.Replace("On", "Off");
        }

        activeStateSprite = SpriteTextureLoader.GetSprite(path, activeName);
        if (activeStateSprite == null)
        {
            activeStateSprite = Resources.Load<Sprite>(path + activeName);
        }
    }
}
