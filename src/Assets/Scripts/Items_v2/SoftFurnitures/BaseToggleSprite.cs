/*
 * Base for sprites with an on/off state: Awake caches the renderer and keeps its starting sprite
 * as the default, and subclasses fill in ToggleState.
 */
using UnityEngine;

public class BaseToggleSprite : MonoBehaviour
{
	[HideInInspector]
	public Sprite defaultStateSprite;
	public bool hasBeenToggled = false;
	protected SpriteRenderer spriteRenderer;
	
	public virtual void Awake()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		defaultStateSprite = spriteRenderer.sprite;
	}
	
	public virtual void ToggleState()
	{		
	}
	
	public virtual void startToggleSounds(bool startFlag = false)
	{
		AudioParams.SoundEvents turnOn = AudioParams.SoundEvents.toggleOn;
		AudioParams.SoundEvents turnOff =  AudioParams.SoundEvents.toggleOff;
		
		// When toggled, toggleOn plays and toggleOff stops; otherwise the pair is swapped. The
		// stop always runs, but the play runs only when a GeneralItem is attached.
		if(!hasBeenToggled)
		{
			turnOn = AudioParams.SoundEvents.toggleOff;
			turnOff = AudioParams.SoundEvents.toggleOn;
		}
		AudioHelper.stopEventSound(this.transform, turnOff);
		if(GetComponent<GeneralItem>())
			AudioHelper.playEventSound(transform, turnOn, GetComponent<GeneralItem>().audioType, startFlag, 0.0f);
	}
}
