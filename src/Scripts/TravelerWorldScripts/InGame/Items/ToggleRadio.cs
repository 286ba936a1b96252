/*
 * A toggle that plays looping music named by musicName, with note particles, and lets at most one
 * radio play at a time.
 */
using UnityEngine;

public class ToggleRadio : ToggleLogic
{
    public string musicName;

    public override void Start()
    {
        if (hasBeenToggled)
            startToggleSounds(true);
    }

    public override void ToggleState()
    {
        hasBeenToggled = !hasBeenToggled;
        startToggleSounds(true);
    }

    public override void startToggleSounds(bool startFlag)
    {
        // ToggleState has already flipped the flag, so with music off the radio changes state
        // without any sound.
        if (!AudioManager.AllowedToPlayMusic())
        {
            Debug.Log("No radio, music is turned off");
            return;
        }

        if (hasBeenToggled)                                                 //Only one radio and music at a time!
        {
            // Each other radio that is on gets toggled off; its own call sees hasBeenToggled
            // false, so it stops its clip and skips this search.
            ToggleRadio[] toggleRadios = FindObjectsOfType<ToggleRadio>();
            foreach (ToggleRadio toggleRadio in toggleRadios)
            {
                if (toggleRadio != this && toggleRadio.hasBeenToggled)
                    toggleRadio.ToggleState();
            }
        }

        AudioParams aParams = GetComponent<AudioParams>();

        if (hasBeenToggled)
        {
            aParams.clipName = musicName;
            aParams.loop = true;
            aParams.maxDistance = 80.0F;
            aParams.priority = 10;

            ParticleManager.addEffect(gameObject, "NotesParticels", Vector2.zero, 0);
            AudioManager.Play(aParams, false);
        }
        else
        {
            AudioHelper.StopClipWithName(musicName, transform);
            ParticleManager.removeEffect(gameObject, 0f);
        }
    }
}
