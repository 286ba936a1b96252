/*
 * Fades currentBrightness toward a target instead of jumping to it. toggleLight sets the target, a
 * delay coroutine then starts the fade, and Update lerps the brightness, retints the sprite and
 * refreshes the light manager each frame until the target is reached. Setup waits 0.3 seconds
 * before reading the sprite and GeneralItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This light source fades into the given state instaid of going rigth into it
/// </summary>
public class FadableLightSource : LightSource
{
    public float speed = 2.2f;
    private bool fadingIsActive = false;

    public float onDelay;      //To toggle delay
    public float offDelay;      //From toggle delay

    private float targetBrightness;
    private float animTime = 0;

    private SpriteRenderer sprite;
    private bool isLitAsBackground;

    void Awake()
    {
        // Until this setup runs, targetBrightness is 0 and sprite is null, so a toggle in that
        // window turns the light on and Update skips the retint.
        StartCoroutine("initWithDelay", 0.3f);
    }

    IEnumerator initWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        targetBrightness = currentBrightness;
        sprite = gameObject.GetComponent<SpriteRenderer>();
        isLitAsBackground = gameObject.GetComponent<GeneralItem>().isLitAsBackground;
        sprite.color = LightManager.Instance.getTintForSprite(sprite, isLitAsBackground);
    }

    void Update()
    {
        if (fadingIsActive && LightManager.Instance != null)
        {
            animTime += Time.deltaTime * speed;
            // The start point moves each frame while animTime grows, and once animTime reaches 1,
            // Lerp returns the target exactly; at speed 2.2 and 60 frames a second that takes
            // about 28 frames.
            currentBrightness = Mathf.Lerp(currentBrightness, targetBrightness, animTime);

            if (sprite != null)
            {
                sprite.color = LightManager.Instance.getTintForSprite(sprite, isLitAsBackground);
            }
           
            if (currentBrightness == targetBrightness)
            {
                fadingIsActive = false;
            }
            LightManager.Instance.UpdateBackgroundAndLightning();
        }
    }

    protected override void turnOn()
    {
        targetBrightness = maxBrightness;
        // Restarting the wait cancels any pending one, so rapid toggles keep only the latest delay
        // and target.
        StopCoroutine("waitToFade");
        StartCoroutine("waitToFade", onDelay);
    }

    protected override void turnOff()
    {
        targetBrightness = 0;
        StopCoroutine("waitToFade");
        StartCoroutine("waitToFade", offDelay);
    }

    public override void toggleLight()
    {
        if (LightManager.Instance == null)
        {
            return;
        }
        
        // Deciding by the target rather than the current brightness lets a toggle reverse a fade
        // that is still running.
        if (targetBrightness == 0)
        {
            turnOn();
        }
        else
        {
            turnOff();
        }

        if (lightBackground)
        {
            LightManager.Instance.UpdateBackgroundAndLightning();
        }
        else
        {
            LightManager.Instance.lightsUpdated = true;
        }
    }
    
    private IEnumerator waitToFade(float delay)
    {
        yield return new WaitForSeconds(delay);
        animTime = 0f;
        fadingIsActive = true;
    }
}
