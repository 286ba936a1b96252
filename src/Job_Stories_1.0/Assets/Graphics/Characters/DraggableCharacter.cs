/*
 * Draggable character made of named body-part sprites, which are found in Awake and share sort
 * order and light tint. While the character is on the sidewalk, drags can be handed to the
 * DraggableSidewalk, which then follows the character. Later moves, ends and taps are forwarded to
 * the sidewalk for as long as it follows this character. Otherwise drags clear the walking and
 * sidewalk flags and fall through to DraggableItem. Head and hand surfaces are re-sorted whenever
 * the character's layer order changes.
 */
using UnityEngine;
public class DraggableCharacter : DraggableItem
{
	SpriteRenderer armLeft;
	SpriteRenderer armRight;
	SpriteRenderer body;
	SpriteRenderer head;
	SpriteRenderer face;
	SpriteRenderer legLeft;
	SpriteRenderer legRight;
	SpriteRenderer hairBack;
	public Surface headSurface;
	Surface leftHandSurface;
	Surface rightHandSurface;
	
	Character character;
	
	DraggableSidewalk draggableSidewalk;
	
	public override void Awake()
	{
		base.Awake();
		
		// Parts are matched by substring in a fixed order, so a name containing both "Body" and
		// "Head" counts as the body. A renderer matching no name keeps no reference.
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer r in renderers)
		{
			if(r.gameObject.name.Contains("ArmLeft"))
			{
				armLeft = r;
			}
			else if(r.gameObject.name.Contains("ArmRight"))
			{
				armRight = r;
			}
			else if(r.gameObject.name.Contains("Body"))
			{
				body = r;
			}
			else if(r.gameObject.name.Contains("Head"))
			{
				head = r;
			}
			else if(r.gameObject.name.Contains("Face_Default"))
			{
				face = r;
			}
			else if(r.gameObject.name.Contains("LegLeft"))
			{
				legLeft = r;
			}
			else if(r.gameObject.name.Contains("LegRight"))
			{
				legRight = r;
			}
			else if(r.gameObject.name.Contains("HairBack"))
			{
				hairBack = r;
			}
			
			
			// Children placed deeper than 0.5 in z are pulled in tenfold; a z of 2 becomes 0.2.
			if(r.transform.localPosition.z > 0.5f)
			{
				Vector3 tempPos = r.transform.localPosition;
				tempPos.z = tempPos.z/10;
				r.transform.localPosition = tempPos;
			}
		}
		
		if(head != null)
		{
			headSurface = head.gameObject.GetComponent<Surface>();
		}
		else
		{
			// A character without a head sprite carries hats on its body surface.
			headSurface = body.gameObject.GetComponent<Surface>();
		}
		
		// Both arm renderers must exist here, since their Surface components are read without a
		// null check.
		leftHandSurface = armLeft.gameObject.GetComponent<Surface>();
		rightHandSurface = armRight.gameObject.GetComponent<Surface>();
		
		character = gameObject.GetComponent<Character>();
		
		if(GameObject.Find("Sidewalk") != null)
			draggableSidewalk = GameObject.Find("Sidewalk").GetComponent<DraggableSidewalk>();
	}
	
	// Use this for initialization
	public override void Start () {
		base.Start();
		defaultParentTransform = GameObject.Find("Characters").transform;	
		dragOffset = 0;
		
		if(gameObject.GetComponent<Character>().isSleeping)
		{
			// A sleeping character starts lying at 90 degrees, but originalRotation is still reset
			// to 0.
			RotateToAngle(90);
		}
		
		originalRotation = 0;
	}
	
	public override void DragStarted(Vector2 position, int fingerId)
	{
		if(character.IsOnSidewalk)
		{
			AudioHelper.StopClipWithName("characterWalkFast", this.transform);
			AudioHelper.StopClipWithName("characterWalkSlow", this.transform);
		}
		
		AudioManager.Play(AudioParams.Create("pickUpCharacter", this.transform, 0.3f, false, .1f));
		
		// The sidewalk only takes over when it is not already following a character.
		// DragStartedWithCharacter returning true means it accepted the drag, so the character
		// just records the finger and scales up.
		if(character.IsOnSidewalk && draggableSidewalk != null && draggableSidewalk.FollowingCharacter() == null)
		{
			if(currentFingerId != -1)
			{
				Debug.Log("ERROR! currentFingerId != -1");
				return;
			}
			if(draggableSidewalk.DragStartedWithCharacter(position, fingerId, this))
			{
				ScaleUp();
				previousPosition = ScreenToGamePoint(position);
				currentFingerId = fingerId;
				startDragPosition = transform.position;
				return;
			}
		}
		
		// Flags are cleared only when no finger already holds the character, so a second finger
		// leaves them alone.
		if(currentFingerId == -1)
		{
			character.IsOnSidewalk = false;
			character.IsWalking = false;
		}
		
		base.DragStarted(position, fingerId);
	}
	
	public override void DragMoved(Vector2 position, float deltaTime, int fingerId)
	{
		if(character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this)
		{
			if(fingerId != currentFingerId)
			{
				Debug.Log("ERROR! currentFingerId != fingerId");
				return;
			}
			// If the sidewalk has scrolled out of view, the drag is ended at the current point.
			if(!Utilities.Instance.SidewalkIsVisible())
			{
				Debug.Log("Sidewalk isn't visible, will stop dragging " + this.gameObject.name);
				DragEnded(position, position, deltaTime, fingerId);
			}
			else
			{
				draggableSidewalk.DragMoved(position, deltaTime, fingerId);
			}
			return;
		}
		
		if(fingerId == currentFingerId)
		{
			character.IsOnSidewalk = false;
			character.IsWalking = false;
		}
		
		base.DragMoved(position, deltaTime, fingerId);
	}
	
	public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
		if(fingerId != currentFingerId)
		{
			Debug.Log("ERROR! currentFingerId != fingerId");
			return;
		}
		
		Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);

		AudioManager.Play(AudioParams.Create("putDownCharacter", this.transform, 0.5f, false, .1f));
		
		// In the sidewalk case, the finger is released and the scale restored before the sidewalk
		// finishes the drag; the base DragEnded is skipped.
		if(character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this)
		{
			currentFingerId = -1;
			RestoreScale();
			draggableSidewalk.DragEnded(position, startPosition, deltaTime, fingerId);
			return;
		}
		
		base.DragEnded(position, startPosition, deltaTime, fingerId);
	}
	
	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		if(fingerId != currentFingerId)
		{
			Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + currentFingerId + " when tapping for " + gameObject.name);
			return;
		}
		
		Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);

		if(character.IsOnSidewalk && draggableSidewalk.FollowingCharacter() == this)
		{
			currentFingerId = -1;
			RestoreScale();
			draggableSidewalk.Tap(position, startPosition, fingerId);
			return;
		}
		
		// A character tapped while on a closed toilet plays a sound pitched between 0.8 and 1.2.
		if (previousSurface is ToiletSeatSurface && !FindObjectOfType<TappableToiletLid>().isOpen)
		{
			float pitch = 0.8f + UnityEngine.Random.Range(0f, 0.4f);
			string clipName = "putInToilet";
			// In about 60% of these taps the clip is "fart" followed by a digit from 1 to 6, since
			// the integer Range excludes 7. That clip first stops the custom event sound on this
			// transform.
			if (UnityEngine.Random.Range(0f, 1f) > 0.4f)
			{
				clipName = "fart0".Replace("0", UnityEngine.Random.Range(1, 7).ToString());
			}
			print("clipName: " + clipName);
			if (clipName != "putInToilet")
			{
				AudioHelper.stopEventSound(this.transform, AudioParams.SoundEvents.custom);
			}
			AudioManager.Play(AudioParams.Create(clipName, this.transform, 1f, false, 0f, pitch));
		}
		
		base.Tap(position, startPosition, fingerId);
	}
	
	/// <summary>
	/// Clearing the sidewalk flag and the finger makes DragStarted take the ordinary path and reset
	/// the walking state.
	/// </summary>
	public void DraggedFromSidewalk(Vector2 position, int fingerId)
	{
		character.IsOnSidewalk = false;
		currentFingerId = -1;
		DragStarted(position, fingerId);
	}
	
	public override void SetOrderInLayer(int order)
	{
		// Nothing is sorted while no left arm renderer has been found. The other parts are then
		// set unchecked, except hairBack and head.
		if(armLeft == null)
			return;
		
		armLeft.sortingOrder = order;
		armRight.sortingOrder = order;
		legLeft.sortingOrder = order;
		legRight.sortingOrder = order;
		if(hairBack != null)
			hairBack.sortingOrder = order;
		body.sortingOrder = order;
		if(head != null)
			head.sortingOrder = order;
		face.sortingOrder = order;
		
		SortHatsAndItems();
	}

	public void SortHatsAndItems()
	{
		headSurface.SortItems();
		leftHandSurface.SortItems();
		rightHandSurface.SortItems();
	}
	
	/// <summary>
	/// The character's pivot y is used as its bottom, not the extent of its sprites.
	/// </summary>
	public override float GetBottomPos()
	{
		return transform.position.y;	
	}
	
	/// <summary>
	/// The face's order stands for the whole character.
	/// </summary>
	public override int GetSortingOrder()
	{
		return face.sortingOrder;
	}
	
	public override Vector2 ItemSize()
	{
		if(body == null)
		{
			return gameObject.GetComponent<BoxCollider2D>().size;
		}
		
		// Width comes from the body sprite and height from the collider.
		Vector2 spriteSize = new Vector2(body.sprite.bounds.size.x, gameObject.GetComponent<BoxCollider2D>().size.y);
		return spriteSize;
	}

	public override Vector2 Center()
	{
		return gameObject.GetComponent<BoxCollider2D>().center;
	}

	public override void OnLightningChanged (LightningEvent e)
	{
		lightCharacter();
	}
	
	public void lightCharacter ()
	{		
		if (LightManager.Instance == null)
		{
			return;
		}
		
		if (isLit)
		{
			Color tint = LightManager.Instance.getTintForSprite(body, isLitAsBackground);
	
			armLeft.color = tint;		
			armRight.color = tint;		
			legLeft.color = tint;		
			legRight.color = tint;		
			body.color = tint;			
			if (head != null)
			{
				head.color = tint;
			}

			if (face != null)
			{
				face.color = tint;			
			}
			if (hairBack != null)
			{
				hairBack.color = tint;
			}	
			
			ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();	
			foreach(ParticleSystem particle in particles)
			{	
				particle.startColor = tint;
			}
		}
	}

	/// <summary>
	/// The angle is ignored; the bounds are always the unrotated collider centre and item size.
	/// </summary>
	public override Bounds BoundsForRotation(float angleInDegrees)
	{
		return new Bounds(Center(), ItemSize());
	}
	
	public override void UpdateSortingLayer(float itemPosition)
	{
		// The layer order is looked up as if the character stood at the given y.
		Vector3 tempPos = new Vector3(transform.position.x, itemPosition, transform.position.z);
		
		int order = Utilities.Instance.LayerOrderForPosition(tempPos);
		SetOrderInLayer(order);
	}
	
	public float BodyPositionBottomY()
	{
		// With a body local y of 0.5 and a sprite height of 0.8, this gives 0.1.
		return body.transform.localPosition.y - body.sprite.bounds.size.y*0.5f;
	}
}
