/*
 * Flickers a sprite at random intervals by flipping its ToggleSprite and swapping its color
 * between the light manager's full-light and background colors, until its LightSource has
 * brightness above zero.
 */
using UnityEngine;

public class BlinkingLight : MonoBehaviour
{
    private ToggleSprite toggleSprite;
    private float timer;
    private float nextBlinkTime;
    private SpriteRenderer ren; 
    private LightSource source;
    private float startingBrightness;

    void Awake()
    {
        toggleSprite = this.GetRequiredComponent<ToggleSprite>();
        ren = renderer as SpriteRenderer;
        source = this.GetRequiredComponent<LightSource>();
    }

    void Update()
    {
        //There's another light source active
        if (source.currentBrightness > 0)
        {
            if (toggleSprite.hasBeenToggled)
                toggleSprite.ToggleState();

            // Once disabled, Update stops running, so blinking won't resume by itself.
            this.enabled = false;
            return;
        }

        timer += Time.deltaTime;
        // nextBlinkTime starts at 0, so the first frame blinks at once; each later gap is random,
        // from 0.05 to 0.75 seconds.
        if (timer >= nextBlinkTime)
        {
            timer = 0f;
            nextBlinkTime = UnityEngine.Random.Range(0.05f, 0.75f);
            ToggleLight();
        }

    }

    void ToggleLight()
    {
        toggleSprite.ToggleState();
        if (toggleSprite.hasBeenToggled == false)
        {
            ren.color = LightManager.Instance.maxLightColor;
        }
        else
        {
            ren.color = LightManager.Instance.bgColor;
        }
    }
}
