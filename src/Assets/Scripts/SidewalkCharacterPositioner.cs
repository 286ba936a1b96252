/*
 * Keeps a left-to-right list of characters on a sidewalk, gives each an evenly spaced slot, and
 * toggles a "sidewalk view" on a named button event. Entering the view makes everyone walk to
 * their slot, starting characters that are not already walking just off the nearer screen edge.
 * Leaving sends each character off the nearer edge and silences any instruments or toggled radios
 * they hold. In both cases, looping footstep audio plays on the two characters nearest either side
 * of the camera. AddCharacter and RemoveCharacter keep the list ordered and re-lay the slots, and
 * while in the view a newly added character hops into place with a tween.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SidewalkCharacterPositioner : MonoBehaviour
{
	public SidewalkSurface SidewalkSurface;
	private DraggableSidewalk draggableSidewalk;
	
	/// <summary>
	/// Flipped by every matching button event; AddCharacter and RemoveCharacter use it to decide
	/// whether to animate or re-lay the slots right away.
	/// </summary>
	private bool isSidewalkView = false;
	
	/// <summary>
	/// List order is layout order: ReorganizeCharacters gives increasing slot x to later entries,
	/// so index 0 is the leftmost slot.
	/// </summary>
	public List<Character> charactersOnSidewalk = new List<Character>();
	
	/// <summary>
	/// Hop tweens started by AddCharacter, keyed by the character's GameObject name, so an old
	/// tween can be killed before a new one starts or the character is removed.
	/// </summary>
	private Dictionary<string, Sequence> currentAnimations = new Dictionary<string, Sequence> ();
	
	/// <summary>
	/// Distance between neighbouring slot centres along x.
	/// </summary>
	public float targetPositionSpacing = 3.5f;
	
	private string buttonEventName = "ToggleSideWalkView";

	public List<Character> CharactersOnSidewalk
	{
		get { return charactersOnSidewalk; }
		set { charactersOnSidewalk = value; }
	}
	
	void Awake()
	{
		// The scene must contain an object named "SidewalkSurface"; the slot and edge positions
		// are all in its local space.
		SidewalkSurface = GameObject.Find("SidewalkSurface").GetComponent<SidewalkSurface>();
	}

	void Start()
	{
		// A "Sidewalk" object is optional; without it EnterSidewalk skips the min/max update.
		if (GameObject.Find ("Sidewalk") != null) {
			draggableSidewalk = GameObject.Find ("Sidewalk").GetComponent<DraggableSidewalk> ();
		}
		
		this.SubscribeToEvent<Button.ButtonEvent>(OnToggleSideWalk);
		
	}
	
	void OnEnable()
	{
		this.SubscribeToEvent<Button.ButtonEvent>(OnToggleSideWalk);
	}
	
	void OnDisable()
	{
		this.UnsubscribeFromEvent<Button.ButtonEvent>(OnToggleSideWalk);
	}
	
	void OnToggleSideWalk(Button.ButtonEvent e)
	{
		// Every button event arrives here, so events from other buttons are ignored.
		if (e.Name != buttonEventName) return;
		
		isSidewalkView = !isSidewalkView;
		
		if(isSidewalkView)
		{
			EnterSidewalk();
		}
		else
		{
			LeaveSidewalk();
		}
	}
	
	public void  EnterSidewalk()
	{
		if (draggableSidewalk != null)
			draggableSidewalk.UpdateMinAndMaxPositions (true);
		
		// Figure out who is first, and which way people should walk
		
		ReorganizeCharacters();
	
		// firstCharacter becomes the first list entry whose slot lies right of the camera, and
		// lastCharacter the entry just before it, so they are the nearest pair on either side of
		// the camera.
		Character firstCharacter = null;
		Character lastCharacter = null;
		
		foreach (Character thisCharacter in charactersOnSidewalk)
		{
			// Slots are stored in sidewalk-local space, so they are converted to world space
			// before comparing with the camera's world x.
			Vector3 characterPosition = SidewalkSurface.transform.TransformPoint (thisCharacter.SidewalkPosition);
			
			if(firstCharacter == null)
			{
				if(characterPosition.x > Camera.main.transform.position.x)
				{
					firstCharacter = thisCharacter;
					
					// AddCharacter removes duplicates before inserting, so this index is the
					// current loop position.
					int characterIndex = charactersOnSidewalk.IndexOf (firstCharacter);
					
					if(characterIndex > 0)
					{
						lastCharacter = charactersOnSidewalk [characterIndex - 1];
					}
				}
			}
			
			// Characters already walking continue from where they are; the others are placed 3
			// units inside the off-screen start point, which is still 5 units past the screen edge
			// on their side.
			if(!thisCharacter.IsWalking)
			{
				if(characterPosition.x < Camera.main.transform.position.x)
				{
					thisCharacter.transform.localPosition = StartPositionLeft() + new Vector3(3, 0, 0);
				}
				else
				{
					thisCharacter.transform.localPosition = StartPositionRight () - new Vector3(3, 0, 0);
				}	
			}
			
			thisCharacter.IsWalking = true;
		}
		
		// With no slot right of the camera, the first list entry carries the rear footstep sound.
		if(lastCharacter == null && firstCharacter == null && charactersOnSidewalk.Count > 0)
		{
			lastCharacter = charactersOnSidewalk[0];
		}
		
		if(lastCharacter != null)
		{
			// Both clips are stopped first so a character never plays the fast and slow loop at
			// once.
			AudioHelper.StopClipWithName("characterWalkFast", lastCharacter.transform);
			AudioHelper.StopClipWithName("characterWalkSlow", lastCharacter.transform);
		
			AudioParams ap = AudioParams.Create("characterWalkFast", lastCharacter.transform, 1f, false, 0, 1, 60, 0, 0);
			ap.maxDistance = 30;
			ap.loop = true;
			AudioManager.Play(ap, false);
		}
		
		if(firstCharacter != null)
		{
			AudioHelper.StopClipWithName("characterWalkFast", firstCharacter.transform);
			AudioHelper.StopClipWithName("characterWalkSlow", firstCharacter.transform);
		
			AudioParams ap = AudioParams.Create("characterWalkFast", firstCharacter.transform, 1f, false, 0, 1, 60, 0, 0);
			ap.maxDistance = 30;
			// The lower pitch on the front character keeps its loop distinct from the rear one.
			ap.pitch = 0.85f;
			ap.loop = true;
			AudioManager.Play(ap, false);
		}
	}
	
	public void  LeaveSidewalk()
	{
		Character firstCharacter = null;
		Character lastCharacter = null;
		
		// Unlike EnterSidewalk, sides are decided by each character's current world position, not
		// by its slot.
		foreach (Character thisCharacter in charactersOnSidewalk)
		{
				if(firstCharacter == null)
				{
					if(thisCharacter.transform.position.x > Camera.main.transform.position.x)
					{
						firstCharacter = thisCharacter;
						
						int characterIndex = charactersOnSidewalk.IndexOf (firstCharacter);
						
						if(characterIndex > 0)
						{
							lastCharacter = charactersOnSidewalk [characterIndex - 1];
						}
					}
				}

				if(thisCharacter.transform.position.x < Camera.main.transform.position.x)
				{
					thisCharacter.SetSidewalkPosition(StartPositionLeft(), false);
				}
				else
				{
					thisCharacter.SetSidewalkPosition(StartPositionRight(), false);
				}
				
				thisCharacter.IsWalking = true;
			
				// Held items may contain instruments or radios; their sound is shut off so nothing
				// keeps playing while characters walk away.
				if(thisCharacter.ItemInLeftHand)
				{
					Instrument[] instruments = thisCharacter.ItemInLeftHand.GetComponentsInChildren<Instrument>();
					
					foreach(Instrument i in instruments)
					{
						i.stopSound();
					}
					
					ToggleRadio[] radios = thisCharacter.ItemInLeftHand.GetComponentsInChildren<ToggleRadio>();
					
					foreach(ToggleRadio r in radios)
					{
						// Only radios that are on are toggled, so radios that are already off are
						// not turned on.
						if(r.hasBeenToggled)
						{
							r.ToggleState();
						}
					}	
				}
				
				if(thisCharacter.ItemInRightHand)
				{
					Instrument[] instruments =  thisCharacter.ItemInRightHand.GetComponentsInChildren<Instrument>();
					
					foreach(Instrument i in instruments)
					{
						i.stopSound();
					}
					
					ToggleRadio[] radios =  thisCharacter.ItemInRightHand.GetComponentsInChildren<ToggleRadio>();
					
					foreach(ToggleRadio r in radios)
					{
						if(r.hasBeenToggled)
						{
							r.ToggleState();
						}
					}	
				}
		}
		
		
		if(lastCharacter == null && firstCharacter == null && charactersOnSidewalk.Count > 0)
		{
			lastCharacter = charactersOnSidewalk[0];
		}
		
		if(lastCharacter != null)
		{
			AudioHelper.StopClipWithName("characterWalkFast", lastCharacter.transform);
			AudioHelper.StopClipWithName("characterWalkSlow", lastCharacter.transform);
			
			// Leaving uses the slow loop with a shorter audible range (20 instead of 30).
			AudioParams ap = AudioParams.Create("characterWalkSlow", lastCharacter.transform, 1f, false, 0, 1, 60, 0, 0);
			ap.maxDistance = 20;
			ap.loop = true;
			AudioManager.Play(ap, false);
		}
		
		if(firstCharacter != null)
		{
			AudioHelper.StopClipWithName("characterWalkFast", firstCharacter.transform);
			AudioHelper.StopClipWithName("characterWalkSlow", firstCharacter.transform);
		
			AudioParams ap = AudioParams.Create("characterWalkSlow", firstCharacter.transform, 1f, false, 0, 1, 60, 0, 0);
			ap.maxDistance = 20;
			ap.pitch = 0.85f;
			ap.loop = true;
			AudioManager.Play(ap, false);
		}
	}
	
	public void AddCharacter(Character characterToAdd)
	{
		// Removing first keeps each character in the list once when it is re-added.
		if (charactersOnSidewalk.Contains (characterToAdd))
			charactersOnSidewalk.Remove (characterToAdd);
		
		// Defaults to appending, used when the new character is right of everyone.
		int indexToAddTo = charactersOnSidewalk.Count;
		
		Character lastCharacter = null;
		
		// Figure out new position
		foreach(Character thisCharacter in charactersOnSidewalk)
		{
			// Only the first entry takes this branch: a character at or left of it goes to index
			// 0.
			if(lastCharacter == null)
			{
				if(characterToAdd.transform.position.x <= thisCharacter.transform.position.x)
				{
					indexToAddTo = charactersOnSidewalk.IndexOf(thisCharacter);
					break;
				}
			}
			
			if(lastCharacter != null)
			{
				// Later entries insert between a neighbour pair; e.g. current x of 0, 4, 8 and a
				// new character at 5 gives index 2.
				if(characterToAdd.transform.position.x > lastCharacter.transform.position.x)
				{
					if(characterToAdd.transform.position.x <= thisCharacter.transform.position.x)
					{
						indexToAddTo = charactersOnSidewalk.IndexOf(thisCharacter);
						break;
					}
				}
			}
			
			lastCharacter = thisCharacter;
		}
		
		charactersOnSidewalk.Insert(indexToAddTo, characterToAdd);
		
		ReorganizeCharacters();
		
		if (isSidewalkView)
		{
			// The added character is left out because it moves by the tween below instead.
			MakeCharactersWalk(characterToAdd);
			
			Vector3 workingPosition = characterToAdd.SidewalkPosition;
			
			// Killing an existing tween before adding keeps the dictionary key unique, so the Add
			// below does not throw.
			if(currentAnimations.ContainsKey (characterToAdd.gameObject.name))
			{
				currentAnimations[characterToAdd.gameObject.name].Kill ();
				currentAnimations.Remove (characterToAdd.gameObject.name);
			}
			
			Sequence animationSequence = new Sequence ();
			
			// Three steps, 0.4 s in total: glide to the slot, rise 0.2 units, drop back, giving a
			// small hop on arrival.
			animationSequence.Append(HOTween.To (characterToAdd.transform, 0.2f, new TweenParms ().Prop ("localPosition", workingPosition).Ease(EaseType.EaseOutQuad)));
			animationSequence.Append(HOTween.To (characterToAdd.transform, 0.1f, new TweenParms ().Prop ("localPosition", new Vector3 (workingPosition.x, workingPosition.y + 0.2f, workingPosition.z)).Ease(EaseType.EaseOutCirc)));
			animationSequence.Append(HOTween.To (characterToAdd.transform, 0.1f, new TweenParms ().Prop ("localPosition", workingPosition).Ease(EaseType.EaseOutCirc)));
			
			animationSequence.Play ();
			
			currentAnimations.Add (characterToAdd.gameObject.name, animationSequence);
		}
	}
	
	public void RemoveCharacter(Character characterToRemove)
	{
		if(currentAnimations.ContainsKey (characterToRemove.gameObject.name))
		{
			currentAnimations[characterToRemove.gameObject.name].Kill ();
			currentAnimations.Remove (characterToRemove.gameObject.name);
		}
		
		charactersOnSidewalk.Remove (characterToRemove);
		
		// Outside the view, slots are not re-laid here; EnterSidewalk re-lays them when the view
		// opens.
		if(isSidewalkView)
		{
			ReorganizeCharacters();
			
			MakeCharactersWalk(null);
		}
	}
	
	void MakeCharactersWalk(Character excludeCharacter)
	{
		foreach (Character thisCharacter in charactersOnSidewalk)
		{
			if(thisCharacter != excludeCharacter)
			{
				thisCharacter.IsWalking = true;
			}
		}
	}
	
	void ReorganizeCharacters()
	{
		Vector3 workingPosition = Vector3.zero;
		
		// Centres the row on x = 0: for 3 characters at spacing 3.5, x starts at -5.25, moves to
		// -3.5 for the first slot, giving slots -3.5, 0 and 3.5.
		workingPosition.x -= charactersOnSidewalk.Count * 0.5f * targetPositionSpacing;
		
		workingPosition.x += targetPositionSpacing * 0.5f;
		
		foreach (Character thisCharacter in charactersOnSidewalk)
		{
			// z is reset each pass so every slot sits at depth 0.
			workingPosition.z = 0;
			
			thisCharacter.SetSidewalkPosition(workingPosition, true);
			
			workingPosition.x += targetPositionSpacing;
		}
	}
	
	Vector3 StartPositionRight()
	{
		Vector3 workingPosition = Vector3.zero;
		// The camera's x is taken in sidewalk-local space so the result matches the slots' space.
		workingPosition.x = SidewalkSurface.transform.InverseTransformPoint(Camera.main.transform.position).x;
		// Half the screen width in world units plus a margin of 8, so the point is off screen;
		// e.g. 1920 pixels at 100 pixels per unit gives camera x + 17.6.
		workingPosition.x += (RoomDimensions.Instance.ScreenWidthInPixels / RoomDimensions.Instance.PixelsPerUnit * 0.5f) + 8;
		return workingPosition;
	}
	
	Vector3 StartPositionLeft()
	{
		Vector3 workingPosition = Vector3.zero;
		workingPosition.x = SidewalkSurface.transform.InverseTransformPoint(Camera.main.transform.position).x;
		// Same offset as StartPositionRight, mirrored to the left of the camera.
		workingPosition.x -= (RoomDimensions.Instance.ScreenWidthInPixels / RoomDimensions.Instance.PixelsPerUnit * 0.5f) + 8;
		return workingPosition;
	}
}
