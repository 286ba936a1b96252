/*
 * Lets an animated sofa bed switch between a SofaSurface and a BedSurface. Start swaps any
 * existing Surface for the one matching the toggled state and forces initial sorting, and
 * ToggleState swaps the surface after starting the animation.
 */
using UnityEngine;

public class AnimatedSofaBedSprite : AnimatedSprite {

	Surface currentSurface;

	public override void Start()
	{
		base.Start();
		Destroy(gameObject.GetComponent<Surface>());
		if(hasBeenToggled)
		{
			currentSurface = gameObject.AddComponent<BedSurface>();
			((BedSurface)currentSurface).tabletopSprite = spriteRenderer;
		}else{
			currentSurface =  gameObject.AddComponent<SofaSurface>();
			((SofaSurface)currentSurface).CharacterOffsetY = 1.5f;
		}
		currentSurface.hasDoneInitialSorting = false;
		currentSurface.DoInitialSorting();
	}
	
	public override void ToggleState ()
	{
		// Refuses to fold or unfold while anything rests on the surface.
		if(currentSurface.NumberOfItems() > 0)
			return;
		
		base.ToggleState();
		if(currentSurface is SofaSurface)
		{
			Destroy(currentSurface);
			currentSurface = gameObject.AddComponent<BedSurface>();
			((BedSurface)currentSurface).tabletopSprite = spriteRenderer;
		}else{
			Destroy(currentSurface);
			currentSurface =  gameObject.AddComponent<SofaSurface>();
			((SofaSurface)currentSurface).CharacterOffsetY = 1.5f;
		}
	}
}
