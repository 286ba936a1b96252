/*
 * Lets the player pick up, drag and drop an item by touch, then settles it onto the surface below
 * with HOTween animations. DragStarted detaches the item and starts a delayed pick-up coroutine.
 * DragMoved applies finger deltas and checks hands, mouths, lights and camera scrolling. DragEnded
 * or Tap then release it through DropDownToNearestSurface, which picks a placement routine by
 * surface type. currentFingerId ties these calls to one finger, with -1 meaning no drag. Rotation
 * goes through a target angle that Update turns toward, and each animation field lets a newer
 * tween kill the older one.
 */
using UnityEngine;
using System.Collections;

public class DraggableItem : TappableItem, IInputReceiver {
	
	/// <summary>
	/// Target uniform scale for the pick-up tween in ScaleUp; z stays 1.
	/// </summary>
	private float scaleFactor = 1.2f;
	
	/// <summary>
	/// Id of the finger that owns the current drag. It is -1 when idle, and DragMoved, DragEnded
	/// and Tap ignore any other id.
	/// </summary>
	protected int currentFingerId = -1;
	
	public bool doNotMirrorXOffset = true;
	
	/// <summary>
	/// World position recorded at the very end of DragStarted, after the item has been reparented
	/// and re-sorted.
	/// </summary>
	protected Vector3 startDragPosition = Vector3.zero;
	
	[HideInInspector]
	public float maxPosY = -1.6f; //hand level
	[HideInInspector]
	public float minPosY = -6.6f; //shelf level
	
	/// <summary>
	/// Game-space finger point from the previous drag event. DragMoved moves the item by the
	/// difference, not to the finger itself.
	/// </summary>
	protected Vector3 previousPosition;
	
	/// <summary>
	/// True from DragStarted until the first DragMoved that changes position, while the item should
	/// jump to the point dragOffset pixels above the finger.
	/// </summary>
	private bool shouldAnimateToOffset;
	
	/// <summary>
	/// Game-space point dragOffset pixels above the initial touch; DragMoved snaps the item here on
	/// its first real movement.
	/// </summary>
	private Vector3 animateTo;
	
	/// <summary>
	/// Local-space end point of the running move tween. CancelAllAnimations snaps the item here so
	/// a cancelled tween still leaves it in its final place.
	/// </summary>
	private Vector3 localAnimationTargetPosition;
	
	/// <summary>
	/// Tween toward animateTo. It is created paused in DragStarted and played by AnimateDragStart
	/// after the pick-up delay.
	/// </summary>
	private Holoville.HOTween.Tweener animationToPoint;
	
	/// <summary>
	/// Set when DropDownToSurface targets a TrashCanSurface; nothing here clears it.
	/// </summary>
	public bool isBeingTrashed;
	
	/// <summary>
	/// Scale tween slot shared by pick-up, restore, eating and trash shrinking; each new use kills
	/// the previous sequence first.
	/// </summary>
	protected Holoville.HOTween.Sequence scaleSequence;
	private Holoville.HOTween.Sequence bounceSequence;
	private Holoville.HOTween.Sequence fallDownSequence;
	private Holoville.HOTween.Sequence generalMoveSequence;
	private Holoville.HOTween.Sequence eatAnim;
	private Holoville.HOTween.Tweener restoreScaleAction;
	
	/// <summary>
	/// Character told about the hover, so StopHovering can tell the same character when it ends.
	/// The two flags record which hand, at most one at a time.
	/// </summary>
	private Character hoveringAboveCharacter;
	private bool hoveringAboveLeftHand = false;
	private bool hoveringAboveRightHand = false;
	
	/// <summary>
	/// Target rotation that Update turns toward, set only through RotateToAngle.
	/// </summary>
	private Quaternion rotateTo;
	
	/// <summary>
	/// Per-item angles and offsets in degrees and world units, used when held, in a container, on a
	/// shelf-like surface or hanging.
	/// </summary>
	public float rotationWhenHeld;
	public Vector2 offsetWhenHeld;
	public float rotationInContainer;
	public float rotationOnShelf;
	public float rotationWhenHanging;
	
	/// <summary>
	/// When true, Update leaves rotation alone; FreezeRotation sets it for this item and all its
	/// child items.
	/// </summary>
	private bool rotationFrozen = false;
	
	[HideInInspector]
	public float originalRotation;
	
	/// <summary>
	/// Parent used while dragging and by CancelDrag; Start looks it up as the scene object named
	/// "LooseItems" and leaves it null if absent.
	/// </summary>
	protected Transform defaultParentTransform;
	
	/// <summary>
	/// Surface the item was lifted from, read from the old parent in removeItemFromSurface. Tap may
	/// drop the item back on it and CancelDrag reparents to it.
	/// </summary>
	protected Surface previousSurface;
	
	/// <summary>
	/// World position before the drag detached anything, restored by CancelDrag.
	/// </summary>
	private Vector3 positionBeforeDrag;
	
	public bool doNotMirrorRotation = false;
	
	public bool isHangable = false;
	
	public bool fitsInVase = false;
	
	private Transform itemTransform;
	
	private bool isBeingDragged;
	
	/// <summary>
	/// Vertical screen-space distance in pixels between the finger and the dragged item. Start
	/// computes it and DragStarted adds it to the touch y.
	/// </summary>
	[HideInInspector]
	public float dragOffset;
	
	/// <summary>
	/// Target and direction from the last turning frame, used by Update to detect overshoot.
	/// </summary>
	private Quaternion lastRotateTo;
	
	private float lastDir;

	public bool IsBeingDragged
	{
		get {return isBeingDragged;}
	}
	
	public Vector3 StartDragPosition
	{
		get {return startDragPosition;}
	}
	
	/// <summary>
	/// The base Start must run first. The transform is cached because Update reads it every frame.
	/// </summary>
	public override void Start() {
		base.Start();
		itemTransform = transform;
		
		// A zero DPI (unknown) falls back to a fixed value so dragOffset never becomes 0 by
		// accident.
		float dpi = Screen.dpi;
		if(dpi == 0){
			dpi = 163;
		}
		float cmOffset = 0.26993865f;
		// Truncated to whole pixels. For example, DPI 200 gives 200 × 0.26993865 ≈ 53.99, stored
		// as 53.
		dragOffset = (int) (dpi * cmOffset);
		
		if(iPhone.generation == iPhoneGeneration.iPhone4 ||
		   iPhone.generation == iPhoneGeneration.iPhone4S ||
		   iPhone.generation == iPhoneGeneration.iPhone5 ||
		   iPhone.generation == iPhoneGeneration.iPhone5S ||
		   iPhone.generation == iPhoneGeneration.iPhone5C ||
		   iPhone.generation == iPhoneGeneration.iPodTouch4Gen ||
		   iPhone.generation == iPhoneGeneration.iPodTouch5Gen ||
		   iPhone.generation == iPhoneGeneration.iPodTouchUnknown ||
		   iPhone.generation == iPhoneGeneration.iPhoneUnknown) {
			// The listed device generations get 60% of the offset: 53 × 0.6 = 31.8, stored as 31.
			dragOffset = (int) (dragOffset * 0.6f);
		}
		
		originalRotation = 0;
		// Only the target is set here; Update turns the item toward 0 over the next frames.
		RotateToAngle(originalRotation);
		
		if(GameObject.Find("LooseItems") != null) {
			defaultParentTransform = GameObject.Find("LooseItems").transform;
		}
		
	}
	
	/// <summary>
	/// Turns the item toward rotateTo at a speed proportional to the remaining angle, so the turn
	/// slows as it closes in.
	/// </summary>
	public virtual void Update() {
		if(rotationFrozen)
			return;
		
		Quaternion thisRotation = itemTransform.rotation;
		
		if(thisRotation != rotateTo) {
			// Raw difference of z Euler angles in 0..360 space. The branches below turn it into
			// the shorter way round and its direction.
			float rotationDiffrence = rotateTo.eulerAngles.z-thisRotation.eulerAngles.z;
			
			// Within 2 degrees the item snaps, because the proportional step would otherwise
			// approach the target forever.
			if(Mathf.Abs(rotationDiffrence) < 2) {
				itemTransform.rotation = rotateTo;
			} else {
				float dir = 1;
				
				// Wrap cases: current 10 and target 350 give 340, turned into 20 degrees with dir
				// -1. Current 350 and target 10 give -340, turned into 20 with dir +1. A plain -30
				// keeps 30 with dir -1.
				if(rotationDiffrence > 180) {
					rotationDiffrence = 360-rotationDiffrence;
					dir = -1;
				} else if(rotationDiffrence < 0 && Mathf.Abs(rotationDiffrence) < 180) {
					dir = -1;
				} else if(rotationDiffrence < 0 && Mathf.Abs(rotationDiffrence) >= 180) {
					dir = 1;
					rotationDiffrence = 360+rotationDiffrence;
				}
				
				// Ten times the remaining angle per second. With 20 degrees left at 60 fps, the
				// first step is about 3.3 degrees.
				Vector3 move = new Vector3(0, 0, dir) * Time.deltaTime * Mathf.Abs(rotationDiffrence) * 10;
				
				// If the target is unchanged but the direction flipped since the last frame, the
				// previous step overshot. Snapping here stops the item swinging back and forth
				// around the target.
				if(Mathf.Abs(lastRotateTo.eulerAngles.z - rotateTo.eulerAngles.z) < 0.1f && dir != lastDir) {
					itemTransform.rotation = rotateTo;
				} else {
					itemTransform.Rotate(move, Space.World);
				}
				
				lastRotateTo = rotateTo;
				lastDir = dir;
			}
		}
	}
	
	/// <summary>
	/// Detaches the item's bookkeeping from its current surface, but not its Transform parent;
	/// DragStarted reparents afterwards. previousSurface is read first, so later code can return
	/// the item there.
	/// </summary>
	public virtual void removeItemFromSurface() {
		if(transform.parent == null) {
			return;
		}
		previousSurface = transform.parent.GetComponent<Surface>();
		if(Utilities.Instance.GetSidewalkSurface() != null && transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) {
			Utilities.Instance.RemovedFromSidewalk(this);
		}
		
		//stop playing instrument if we're picking it up
		if(GetComponent<Instrument>()){
			GetComponent<Instrument>().stopSound();
		}
		
		// A hat that is itself a HatSurface may be on a character's head; that character drops it
		// before the surface removal below.
		if(this is DraggableHat) {
			if(gameObject.GetComponent<HatSurface>() != null) {
				if(gameObject.GetComponent<HatSurface>().AttachedToCharacter() != null) {
					gameObject.GetComponent<HatSurface>().AttachedToCharacter().RemoveHat(gameObject);
				}
			}
		}
		
		if(previousSurface != null) {
			previousSurface.RemoveItemFromSurface(this);
		}
	}
	
	/// <summary>
	/// A second finger touching an already dragged item is rejected so the drag keeps one owner.
	/// </summary>
	public override void DragStarted(Vector2 position, int fingerId) {
		if(currentFingerId != -1) {
			Debug.Log("Error! currentFingerId " + currentFingerId + " != -1 when drag started for " + gameObject.name);
			return;
		}
		
		// Captured before removeItemFromSurface and reparenting change anything, so CancelDrag can
		// restore the exact start.
		positionBeforeDrag = transform.position;
		
		if(transform.parent != null) {
			removeItemFromSurface();
		} else {
			Debug.Log("Error! Parent is null");
		}
		
		if(defaultParentTransform) {
			transform.parent = defaultParentTransform;
		}
		
		// Snap the target back to upright; Update performs the turn while the item is carried.
		if(originalRotation != transform.eulerAngles.z) {
			RotateToAngle(originalRotation);
		}
		
		// Landing and move tweens still running from an earlier drop would fight the finger, so
		// they are killed.
		if(bounceSequence != null) {
			bounceSequence.Kill();
		}
		if(generalMoveSequence != null) {
			generalMoveSequence.Kill();
		}
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		if(dragOffset != 0) {
			shouldAnimateToOffset = true;
		}
		
		// Initial reference point for the deltas in DragMoved.
		previousPosition = ScreenToGamePoint(position);
		
		currentFingerId = fingerId;
		
		// Sorting order grows with screen height: a 1000-pixel screen gives 20000, above the 15000
		// used for container drops.
		SetOrderInLayer(Screen.height*20);
		if(gameObject.GetComponent<Surface>() != null) {
			gameObject.GetComponent<Surface>().SortItems();
		}
		
		if(shouldAnimateToOffset) {
			// Built paused so it only runs if the finger stays down for the 0.15 s delay in
			// AnimateDragStart. animateTo keeps the same point for the instant jump in DragMoved.
			animationToPoint = Holoville.HOTween.HOTween.To(transform, 0.1f, "position", ScreenToGamePoint(new Vector2(position.x, position.y+dragOffset)) );
			animationToPoint.Pause();
			animateTo = ScreenToGamePoint(new Vector2(position.x, position.y+dragOffset));
		}
		
		if(gameObject.GetComponent<StateChange>()) {
			gameObject.GetComponent<StateChange>().showDraggedState();
		}
		
		// Started by name so StopCoroutine("AnimateDragStart") in DragEnded, Tap and RestoreScale
		// can cancel it; Unity only stops string-started coroutines by name.
		StartCoroutine("AnimateDragStart");
		
		if( this is DraggableCharacter ) {
			GetComponent<Character>().StandUp();
		}
		
		startDragPosition = transform.position;
	}
	
	/// <summary>
	/// Moves the item by the finger's delta since the last event, keeps it above the lowest allowed
	/// screen line, and runs the per-move checks.
	/// </summary>
	public override void DragMoved(Vector2 position, float deltaTime, int fingerId) {
		if(fingerId != currentFingerId) {
			return;
		}
		
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		var updateLights = false;
		
		Vector3 currentPosition = ScreenToGamePoint(position);
		Vector3 offset = currentPosition - previousPosition;
		
		Vector3 newP = new Vector3(transform.position.x + offset.x,
			                           transform.position.y + offset.y,
			                           transform.position.z);
		
		// No movement means no state change: the offset jump, hover and light checks all wait for
		// real motion.
		if(newP == transform.position) {
			return;
		}
		
		// First real movement: jump straight to the offset point and adopt the current finger
		// point as reference. This move's delta is deliberately not applied, or the item would
		// move twice.
		if(shouldAnimateToOffset) {
			if(animationToPoint != null ) {
				animationToPoint.Pause();
			}
			
			previousPosition = currentPosition;
			
			transform.position = animateTo;
			
			shouldAnimateToOffset = false;
			
			return;
		}
		
		isBeingDragged = true;
		
		// Bottom of the item in world y (position + center offset − half height). If it dips below
		// MinYPosition, the item is pushed up so its bottom sits exactly on that line.
		float centerOffsetY = newP.y + Center().y - ItemSize().y*0.5f;
		float queuedItemOffsetY = MinYPosition();
		
		if(centerOffsetY < queuedItemOffsetY) {
			newP = new Vector3(newP.x, queuedItemOffsetY - Center().y + ItemSize().y*0.5f , newP.z);
		}
		
		previousPosition = currentPosition;
		
		transform.position = newP;
		
		// Characters other than babies are never offered to a hand.
		if(this is DraggableBaby || (!(this is DraggableCharacter))) {
			HoverAboveHand();
		}
		
		if(!(this is DraggableCharacter)) {
			if(!isLitAsBackground) {
				if( lightSource != null) {
					// A light source that is off is tinted like any sprite; one that is on instead
					// flags a global light update at the end.
					if(lightSource.currentBrightness == 0) {
						if(LightManager.Instance != null) {
							LightManager.Instance.setTintForSprite(sprite,isLitAsBackground);
						}
					} else {
						updateLights = true;
					}
				} else if(LightManager.Instance != null && LightManager.Instance is LightManager ) {
					if(this is DraggableContainer) {
						((DraggableContainer)this).lightContainer();
					} else {
						LightManager.Instance.setTintForSprite(sprite,isLitAsBackground);
					}
				}
			}
			
			// Non-characters are checked at their own position. Characters are checked via the
			// items in each hand below, so carried items still trigger readers.
			SurfaceManager.Instance.BarCodeReaderAtPosition(transform.position, this);
		} else if(this is DraggableCharacter) {
			if(isLitAsBackground == false) {
				((DraggableCharacter)this).lightCharacter();
			}
			var c = gameObject.GetComponent<Character>();
			if(c.isHoldingLightSource()){
				updateLights = true;
			}
			if(c.ItemInLeftHand) {
				SurfaceManager.Instance.BarCodeReaderAtPosition(c.ItemInLeftHand.transform.position, c.ItemInLeftHand.GetComponent<GeneralItem>());
			}
			if(c.ItemInRightHand) {
				SurfaceManager.Instance.BarCodeReaderAtPosition(c.ItemInRightHand.transform.position, c.ItemInRightHand.GetComponent<GeneralItem>());
			}
		}
		
		if(isDrinkable) {
			// Probe point a quarter of the sprite height above the item's position; touching a
			// mouth there drinks it at once, mid-drag.
			Vector2 mouthCheckPosition = new Vector2(transform.position.x,transform.position.y + sprite.sprite.bounds.size.y*0.25f);
			var characterHeadTouches = (SurfaceManager.Instance.MouthAtPosition(mouthCheckPosition));
			if(characterHeadTouches) {
				DrinkItem(characterHeadTouches);
			}
		}
		
		// Lets the camera react to the item's position for scrolling; stopItemDragging in
		// DragEnded and Tap ends this.
		Camera.main.GetComponent<DraggableCamera>().checkItemScrolling(this);
		
		if(updateLights && LightManager.Instance != null) {
			LightManager.Instance.lightsUpdated = true;
		}
	}
	
	/// <summary>
	/// Releases the item. The order matters: the finger is released first, combining may end the
	/// handling early, and the drop must come before the hand-scale fix that reads the new parent.
	/// </summary>
	public override void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId) {
		if(fingerId != currentFingerId) {
			Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + currentFingerId + " when drag ended for " + gameObject.name);
			return;
		}
		
		StopCoroutine("AnimateDragStart");
		if(animationToPoint != null) {
			animationToPoint.Kill();
		}
		// Reset before anything else so a new touch can start a drag even if the combo path
		// returns early.
		currentFingerId = -1;
		
		GameObject combo = isReplacedWithCombo();
		
		// When a recipe produced a combined object, the rest of the release (state, scale, drop,
		// hover, camera) is skipped for this item.
		if(combo is GameObject) return;
		
		testSetNewState();
		RestoreScale();
		
		StateChange sc = gameObject.GetComponent<StateChange>();
		if(sc){
			sc.showRestedState();
		}
		
		// Drop placement below can move the item for a while, so lighting events keep firing for
		// about a second.
		StartCoroutine("UpdateLightningAfterRelease");
		DropDownToNearestSurface(true, null);
		
		// DropDownToNearestSurface may have just parented the item to a hand. The left hand forces
		// unmirrored scale at once. flipInRightHand mirrors x, and RestoreScale keeps that sign
		// because it reads localScale.x < 0.
		if(sc && transform.parent.GetComponent<CharacterHandSurface>()) {
			if(transform.parent.GetComponent<CharacterHandSurface>().leftHand == true) {
				transform.localScale = Vector3.one;
			} else if(sc.flipInRightHand) {
				transform.localScale = new Vector3(-1,1,1);
				RestoreScale();
			}
		}
		
		StopHovering();
		isBeingDragged = false;
		Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);
		
		if(GetComponent<Emitter>()){
			GetComponent<Emitter>().removeParticles();
		}
	}
	
	/// <summary>
	/// A release without a drag. It may still count as a drag if AnimateDragStart or DragMoved
	/// already set isBeingDragged.
	/// </summary>
	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId) {
		if(fingerId != currentFingerId) {
			Debug.Log("Error! fingerId " + fingerId + " != currentFingerId " + currentFingerId + " when tapping " + gameObject.name);
			return;
		}
		StopCoroutine("AnimateDragStart");
		if(animationToPoint != null) {
			animationToPoint.Kill();
		}
		
		if(gameObject.GetComponent<StateChange>()) {
			gameObject.GetComponent<StateChange>().showRestedState();
		}
		
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.tap, AudioType.hard);
		
		currentFingerId = -1;
		RestoreScale();
		
		// A release within 1% of the camera's pixel height horizontally (10 px on a 1000-px view)
		// returns the item to the surface it came from, unless that was the sidewalk. Larger
		// horizontal moves search for the nearest surface.
		if(Mathf.Abs(position.x-startPosition.x) < Camera.main.pixelHeight*0.01f && !(previousSurface is SidewalkSurface)) {
			DropDownToNearestSurface(isBeingDragged, previousSurface);
		} else{
			DropDownToNearestSurface(isBeingDragged, null);
		}
		
		// Toggles fire only for a genuine tap, not after the pick-up delay has turned the touch
		// into a drag.
		if(animatedSprite != null && !isBeingDragged) {
			animatedSprite.ToggleState();
		}
		
		if(lightSource != null && !isBeingDragged) {
			lightSource.toggleLight();
		}
		
		isBeingDragged = false;
		StopHovering();
		Camera.main.GetComponent<DraggableCamera>().stopItemDragging(this);
	}

	/// <summary>
	/// Tells a character when the dragged item is over one of its free hands, and which one.
	/// </summary>
	void HoverAboveHand() {
		CharacterHandSurface handSurface = null;
		
		Surface s = SurfaceManager.Instance.SurfaceBelowItem(this, true);
		
		if(s != null && s is CharacterHandSurface) {
			handSurface = (CharacterHandSurface)s;
		}
		
		// An occupied hand or a sleeping character counts as no hand at all, which ends any
		// current hover below.
		if(handSurface != null && handSurface.leftHand && handSurface.character.ItemInLeftHand != null) {
			handSurface = null;
		} else if (handSurface != null && handSurface.leftHand == false && handSurface.character.ItemInRightHand != null) {
			handSurface = null;
		} else if (handSurface != null && handSurface.character.isSleeping) {
			handSurface = null;
		}
		
		if(handSurface != null) {
			// Any previous hover is cleared first; StopHovering resets both flags, so the hand
			// branch below then registers the current hand again.
			if(hoveringAboveCharacter != null) {
				StopHovering();
			}
			
			if(handSurface.leftHand && !hoveringAboveLeftHand) {
				handSurface.character.ItemIsHoveringAboveLeftHand(gameObject);
				hoveringAboveCharacter = handSurface.character;
				hoveringAboveLeftHand = true;
				
				if(hoveringAboveRightHand) {
					hoveringAboveCharacter.ItemStoppedHoveringAboveRightHand();
					hoveringAboveRightHand = false;
				}
			} else if(!handSurface.leftHand && !hoveringAboveRightHand) {
				handSurface.character.ItemIsHoveringAboveRightHand(gameObject);
				hoveringAboveCharacter = handSurface.character;
				hoveringAboveRightHand = true;
				
				if(hoveringAboveLeftHand) {
					hoveringAboveCharacter.ItemStoppedHoveringAboveLeftHand();
					hoveringAboveLeftHand = false;
				}
			}
		} else {
			StopHovering();
		}
	}
	
	void StopHovering() {
		hoveringAboveLeftHand = false;
		hoveringAboveRightHand = false;
		
		if(hoveringAboveCharacter == null) return;
		
		hoveringAboveCharacter.ItemStoppedHoveringAboveLeftHand();
		hoveringAboveCharacter.ItemStoppedHoveringAboveRightHand();
		hoveringAboveCharacter = null;
	}
	
	/// <summary>
	/// Runs 0.15 s after the touch. The pick-up sound, scale-up and offset jump only happen if the
	/// finger is still down; DragEnded and Tap stop this coroutine on early release.
	/// </summary>
	IEnumerator AnimateDragStart() {
		yield return new WaitForSeconds(0.15f);
		AudioHelper.playEventSound(transform, AudioParams.SoundEvents.pickup, GetComponent<GeneralItem>().audioType);
		ScaleUp();
		
		// isBeingDragged becomes true here even without finger movement, which makes a later Tap
		// behave like a drop.
		if(shouldAnimateToOffset) {
			animationToPoint.Play();
			isBeingDragged = true;
		}
	}
	
	/// <summary>
	/// Kills any scale tween in progress and animates to scaleFactor on x and y over 0.15 s.
	/// </summary>
	protected void ScaleUp() {
		if(scaleSequence != null) {
			scaleSequence.Kill();
		}
		
		scaleSequence = new Holoville.HOTween.Sequence();
		
		Vector3 scaleTo = new Vector3(scaleFactor, scaleFactor, 1);
		
		scaleSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",scaleTo).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		
		scaleSequence.Play();
	}
	
	/// <summary>
	/// Returns scale to 1, keeping a negative x so mirrored items stay mirrored (-1, 1, 1).
	/// </summary>
	protected void RestoreScale() {
		StopCoroutine("AnimateDragStart");
		
		Vector3 scaleTo = new Vector3(1, 1, 1);
		
		if(transform.localScale.x < 0) {
			scaleTo = new Vector3(-1, 1, 1);
		}
		
		if(restoreScaleAction != null) {
			restoreScaleAction.Kill();
		}

		// Three cases. A finished scale-up is replaced by a fresh restore tween, and with no
		// scale-up a restore tween simply runs. A scale-up still running gets the restore
		// appended, so it completes before shrinking back.
		if(scaleSequence != null && scaleSequence.isComplete){
			scaleSequence.Kill();
			restoreScaleAction = Holoville.HOTween.HOTween.To(transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",scaleTo).Ease(Holoville.HOTween.EaseType.EaseInOutSine));
			restoreScaleAction.Play();
		} else if (scaleSequence == null){
			restoreScaleAction = Holoville.HOTween.HOTween.To(transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",scaleTo).Ease(Holoville.HOTween.EaseType.EaseInOutSine));
			restoreScaleAction.Play();
		} else {
			scaleSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.15f, new Holoville.HOTween.TweenParms().Prop("localScale",scaleTo).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		}
	}
	
	/// <summary>
	/// Returns the object made by combining this item with an edible item under its position, or
	/// null. Characters never combine.
	/// </summary>
	GameObject isReplacedWithCombo() {
		if(this is DraggableCharacter) return null;
		
		// A zero direction makes the cast a point test, so the hits are colliders overlapping the
		// item's position; the first successful recipe wins.
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(0, 0), 300.0f);

		GameObject combo = null;
		
		foreach( RaycastHit2D hit in hits ) {
			DraggableItem item = hit.collider.gameObject.GetComponent<DraggableItem>();
			if(item is DraggableItem) {
				if(item.isEdible){
					combo = RecipeBank.getCombineToRecipe(transform.gameObject, item.gameObject);
					if(combo is GameObject){
						return combo;
					}
				}
			}
		}
		return combo;
	}
	
	/// <summary>
	/// Applies a state-change recipe with the first other draggable item under this one. Only that
	/// first item is tried, even if the recipe fails.
	/// </summary>
	bool testSetNewState() {
		RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, new Vector2(0, 0), 300.0f);
		
		foreach( RaycastHit2D hit in hits ) {
			DraggableItem item = hit.collider.gameObject.GetComponent<DraggableItem>();
			if(item is DraggableItem && item != this) {
				return StateChangeRecipeBank.testSetNewState(transform.gameObject,item.gameObject, false);
			}
		}     
		return false;
	}
	
	/// <summary>
	/// Chooses placement by the surface below, or by addToSurface when given. Branch order decides
	/// ties: a hat on a head is worn before the edible check, so only non-hats are eaten.
	/// </summary>
	public void DropDownToNearestSurface(bool withBounce = true, Surface addToSurface = null) {
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		if(bounceSequence != null) {
			bounceSequence.Kill();
		}
		
		Surface s = null;

		if(addToSurface != null) {
			s = addToSurface;
		} else {
			s = SurfaceManager.Instance.SurfaceBelowItem(this);
		}
		if(s is CharacterHeadSurface && this is DraggableHat) {
			PutHatOnHead((CharacterHeadSurface)s);
		} else if(s is HatSurface) {
			PutHatOnAnotherHat((HatSurface)s);
		} else if(s is CharacterHeadSurface && isEdible) {
			EatItem((CharacterHeadSurface)s);
		} else if(s is TVSurface && this is MovieDisc) {
			StartMovie((TVSurface)s);
		} else if(s is CharacterHandSurface) {
			PutItemInHand((CharacterHandSurface)s);
		} else if(s is StackableSurface) {
			PutOnStackableSurface((StackableSurface)s);
		} else{
			DropDownToSurface(s, withBounce);
		}
	}
	
	/// <summary>
	/// Raises a lighting event every frame for about one second of game time after release.
	/// </summary>
	public System.Collections.IEnumerator UpdateLightningAfterRelease() {
		float time = 1f;
		while(time > 0) {
			time -= Time.deltaTime;
			OnLightningChanged(new LightningEvent());
			yield return null;
		}
	}
	
	/// <summary>
	/// Parents the hat to the head and tweens its local position to the spot the hat computes for
	/// that head.
	/// </summary>
	void PutHatOnHead(CharacterHeadSurface targetSurface) {
		transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddItemToSurface(this, 0);
		
		DraggableHat hat = ((DraggableHat)this);
		
		Vector3 targetPosition = hat.LocalPositionOnHead(targetSurface);
		
		localAnimationTargetPosition = targetPosition;
		
		generalMoveSequence = new Holoville.HOTween.Sequence();
		generalMoveSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localPosition",targetPosition).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		generalMoveSequence.Play();
	}
	
	/// <summary>
	/// Stacks a hat on another: half this item's height above the lower hat's origin plus the hat's
	/// generalOffsetFromCharacter, converted to the lower hat's local space because the tween
	/// drives localPosition.
	/// </summary>
	void PutHatOnAnotherHat(HatSurface targetSurface) {
		transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddItemToSurface(this, 0);
		
		float standardZ = transform.position.z;
		
		Vector2 generalOffset = ((DraggableHat)this).generalOffsetFromCharacter;
		
		Vector3 targetPosition = targetSurface.gameObject.transform.position;
		targetPosition = new Vector3(targetPosition.x, targetPosition.y+ItemSize().y*0.5f, standardZ);
		targetPosition = new Vector3(targetPosition.x+generalOffset.x, targetPosition.y+generalOffset.y, standardZ);
		
		targetPosition = targetSurface.transform.InverseTransformPoint(targetPosition);
		
		localAnimationTargetPosition = targetPosition;

		generalMoveSequence = new Holoville.HOTween.Sequence();
		generalMoveSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localPosition",targetPosition).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		generalMoveSequence.Play();
	}
	
	/// <summary>
	/// Bounds are taken before reparenting. The item's center ends at the surface top + its yOffset
	/// + half the item's height, landing with a bounce.
	/// </summary>
	void PutOnStackableSurface(StackableSurface targetSurface) {
		Bounds bounds = BoundsOnSurface(targetSurface);
		
		transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddItemToSurface(this, 0);
		
		float stackOffsetY = targetSurface.yOffset;
		
		float finalPosY = targetSurface.TopEdge() + stackOffsetY + bounds.extents.y;
		
		RunFallDownAnimation(finalPosY, transform.position.x, true, targetSurface);
	}
	
	/// <summary>
	/// Parents the item to a hand, applies the held rotation and offset, and tweens it into the
	/// grip.
	/// </summary>
	public void PutItemInHand(CharacterHandSurface targetSurface) {
		// Reparenting changes the local angle, so the world z angle is reapplied afterwards to
		// avoid a visible jump before Update turns it.
		float fLocalZAngle = transform.eulerAngles.z;
		transform.parent = targetSurface.gameObject.transform;
		transform.eulerAngles = new Vector3(0, 0, fLocalZAngle);
		
		float actualOffsetXWhenHeld = offsetWhenHeld.x;
		
		StateChange sc = gameObject.GetComponent<StateChange>();
		if(sc){
			sc.showCharacterState();
		}
		// The left hand mirrors the held pose. A rotationWhenHeld of 30 becomes 330 unless
		// doNotMirrorRotation is set, and the x offset flips sign only when doNotMirrorXOffset is
		// false.
		if(targetSurface.leftHand){
			if(doNotMirrorRotation == true){
				RotateToAngle(rotationWhenHeld);
			} else {
				RotateToAngle(360.0f - rotationWhenHeld);
			}
			if(doNotMirrorXOffset == false) {
				actualOffsetXWhenHeld = actualOffsetXWhenHeld * -1;
			}
		} else {
			RotateToAngle(rotationWhenHeld);
		}
		
		targetSurface.AddItemToSurface(this, 0);
		
		// The item keeps its current local depth; only x and y come from the hand's itemPosition
		// plus the offset.
		float zOffset = transform.localPosition.z;
		
		Vector3 targetPosition = targetSurface.itemPosition;
		
		targetPosition = new Vector3(targetPosition.x, targetPosition.y, zOffset);
		
		targetPosition = new Vector3(targetPosition.x+actualOffsetXWhenHeld, targetPosition.y+offsetWhenHeld.y, targetPosition.z);
		
		if(targetPosition != transform.localPosition) {
			localAnimationTargetPosition = targetPosition;
			
			generalMoveSequence = new Holoville.HOTween.Sequence();
			generalMoveSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.2f,
				                                                        new Holoville.HOTween.TweenParms().Prop("localPosition",targetPosition).Ease(Holoville.HOTween.EaseType.EaseInOutSine)
				                                                       ));
			generalMoveSequence.Play();
		}
		
		targetSurface.SortItems();
	}
	
	/// <summary>
	/// Moves the item to the mouth, turns it upright and shrinks it to zero. The collider is
	/// disabled first so the item cannot be picked up during the bite. DidEatFoodItem destroys it
	/// when the move sequence completes.
	/// </summary>
	void EatItem(CharacterHeadSurface targetSurface) {
		TravelObjectsHandler.Instance.ThrewAwayItem(this);
		((Collider2D)transform.collider2D).enabled = false;
		Vector3 mouthTargetFoodPosition = targetSurface.mouthPosition;
		mouthTargetFoodPosition = targetSurface.transform.TransformPoint(mouthTargetFoodPosition);
		
		if(eatAnim != null){
			eatAnim.Kill();
		}
		eatAnim = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(DidEatFoodItem));
		eatAnim.Append(Holoville.HOTween.HOTween.To(transform, 0.4f, new Holoville.HOTween.TweenParms().
			                                            Prop("position", mouthTargetFoodPosition).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		eatAnim.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms().
			                                            Prop("rotation",Quaternion.identity)));
		eatAnim.Play();
		
		if(scaleSequence != null){
			scaleSequence.Kill();
		}
		scaleSequence = new Holoville.HOTween.Sequence();
		scaleSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.4f, new Holoville.HOTween.TweenParms().Prop("localScale",Vector3.zero).Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		scaleSequence.Play();
		// The default chew sound is replaced for crispy or sloppy items, and silent items skip
		// both stopping current clips and playing a chew.
		var chewAudioName = "characterChew";
		if(this.chewAudioType == ChewAudioType.chrispy){
			chewAudioName = "characterChewCrispy";
		}
		if(this.chewAudioType == ChewAudioType.sloppy){
			chewAudioName = "characterChewSloppy";
		}
		if(this.chewAudioType != ChewAudioType.silent){
			AudioHelper.StopClipsInTransform(transform);
			AudioManager.Play(AudioParams.Create(chewAudioName, targetSurface.transform, .3f), false);
		}
		targetSurface.Eat(eatParticlesColor);
	}
	/// <summary>
	/// Plays the drink sound and swaps to an empty sprite. Clearing isDrinkable first keeps
	/// DragMoved from drinking again on the next move.
	/// </summary>
	void DrinkItem(CharacterHeadSurface targetSurface) {
		isDrinkable = false;
		AudioManager.Play(AudioParams.Create("CharacterDrink", targetSurface.transform, 0.3f), false);
		if(name.Contains("Pop")){
			sprite.sprite = SpriteTextureLoader.GetSprite("Graphics/HavannasRoom/Items_"+Utilities.Instance.TextureSuffix(), "Pop_Empty");
		} else if (name.Contains("CoffeeCup_")) {
			sprite.sprite = SpriteTextureLoader.GetSprite("Graphics/FamilyHome/Items_"+Utilities.Instance.TextureSuffix(), name+"_Empty");
		} else if (name.Contains("CoffeeCup")) {
			sprite.sprite = SpriteTextureLoader.GetSprite("Graphics/PoliceStation/Items_"+Utilities.Instance.TextureSuffix(), name+"_Empty");
		} else if (name.Contains("Glas")) {
			sprite.sprite = SpriteTextureLoader.GetSprite("Graphics/Restaurant/Items_"+Utilities.Instance.TextureSuffix(), name+"_Empty");
		}
	}
	
	/// <summary>
	/// Tweens still targeting this transform are killed before the object is destroyed.
	/// </summary>
	void DidEatFoodItem(Holoville.HOTween.TweenEvent data) {
		CancelAllAnimations();
		Destroy(gameObject);
	}
	
	void StartMovie(TVSurface targetSurface) {
		targetSurface.insertDisc(this as MovieDisc);
	}
	
	/// <summary>
	/// Computes the resting x and y for an ordinary surface, adding it to the surface and starting
	/// the matching animation. With a null surface the y stays where it is and no surface receives
	/// the item.
	/// </summary>
	void DropDownToSurface(Surface targetSurface, bool withBounce) {
		float targetPosY = maxPosY;
		float targetPosX = transform.position.x;
		
		Bounds bounds = BoundsOnSurface(targetSurface);
		
		if(targetSurface != null) {
			if(targetSurface is TrashCanSurface) {
				isBeingTrashed = true;
			}
			// On the floor the item keeps its y but is clamped into the band between the floor's
			// top and bottom edges, measured with the item's center offset and half height.
			if(targetSurface is FloorSurface) {
				targetPosY = transform.position.y;
				
				if(targetPosY > targetSurface.TopEdge()-Center().y+bounds.extents.y ) {
					targetPosY = targetSurface.TopEdge()-Center().y+bounds.extents.y;
				} else if(targetPosY < targetSurface.BottomEdge()-Center().y+bounds.extents.y ) {
					targetPosY = targetSurface.BottomEdge()-Center().y+bounds.extents.y;
				} //else leave it
				
				transform.parent = targetSurface.gameObject.transform;
			} else if(targetSurface is ChairSurface) {
				transform.parent = targetSurface.gameObject.transform;
				
				// Chairs seat the item at the seat's bottom edge plus half height plus
				// CharacterOffsetY. Characters drop further by their body bottom, and plain chairs
				// also center x, while sofas keep the dropped x.
				targetPosY = ((ChairSurface)targetSurface).BottomEdge()-Center().y+(ItemSize().y)*0.5f+((ChairSurface)targetSurface).CharacterOffsetY;
				
				if(this is DraggableCharacter) {
					targetPosY -= ((DraggableCharacter)this).BodyPositionBottomY();
				}
				
				if(!(targetSurface is SofaSurface)) {
					targetPosX = targetSurface.transform.position.x+Center().x;
				}
				
				if(GetComponent<Character>() != null) {
					GetComponent<Character>().SitDown();
				}
			} else if(targetSurface is ContainerSurface) {
				// Containers: start with the item's bottom 0.1 above the container bottom. If its
				// top is lower than 0.7 above the rim, it is raised. With bottom 0, top 1 and half
				// height 0.5, y 0.6 becomes 1.7 − 0.5 = 1.2. An item shorter than 0.7 instead sits
				// at rim + half height − 0.1.
				targetPosY = targetSurface.BottomEdge() + bounds.extents.y+0.1f;
				
				if(targetPosY+bounds.extents.y < targetSurface.TopEdge()+0.7f) {
					if(bounds.extents.y*2 >= 0.7f) {
						targetPosY = targetSurface.TopEdge()+0.7f-bounds.extents.y;
					} else {
						targetPosY = targetSurface.TopEdge()+bounds.extents.y-0.1f;
					}
				}
				
				// Trash cans and vases ignore that and sink the item to their bottom, centered on
				// the container.
				if(targetSurface is TrashCanSurface || targetSurface is VaseContainerSurface) {
					targetPosY = targetSurface.BottomEdge() + bounds.extents.y+0.1f;
					targetPosX = targetSurface.transform.position.x;
				}
			} else if(targetSurface is TabletopSurface){
				transform.parent = targetSurface.gameObject.transform;
				
				targetPosY = transform.position.y;
				
				// On tabletops the item's bottom (y − half height) is clamped between the top and
				// bottom edges; a character dropped on a bed lies down without a bounce.
				if(targetPosY-bounds.extents.y > targetSurface.TopEdge() ) {
					targetPosY = targetSurface.TopEdge()+bounds.extents.y;
				} else if(targetPosY-bounds.extents.y < targetSurface.BottomEdge() ) {
					targetPosY = targetSurface.BottomEdge()+bounds.extents.y;
				} //else leave it
				
				if(targetSurface is BedSurface) {
					if(GetComponent<Character>() != null) {
						GetComponent<Character>().LieDown(false);
						withBounce = false;
					}
				}
			} else {
				transform.parent = targetSurface.gameObject.transform;
				
				// Any other surface seats the item on its bottom edge; non-characters get the
				// surface's itemOffsetY added.
				targetPosY = targetSurface.BottomEdge() -Center().y + bounds.extents.y;

				if(!(this is DraggableCharacter)) {
					targetPosY += targetSurface.itemOffsetY;
				}
			}
			
			// Horizontal clamp at the item's resting center height. If the surface's leftmost
			// point there is 2 and the half width 0.5, an item at x 2.3 moves to 2.5. Plain
			// chairs, trash cans and vases skip this.
			if(!(targetSurface is ChairSurface) || targetSurface is SofaSurface) {
				if(!(targetSurface is TrashCanSurface || targetSurface is VaseContainerSurface)) {
					float centerY = targetPosY-bounds.extents.y+Center().y;
					if(transform.position.x-bounds.extents.x < targetSurface.LeftmostPointAtYPos(centerY)) {
						targetPosX = targetSurface.LeftmostPointAtYPos(centerY) + bounds.extents.x;
					} else if(transform.position.x+bounds.extents.x > targetSurface.RightmostPointAtYPos(centerY)) {
						targetPosX = targetSurface.RightmostPointAtYPos(centerY) - bounds.extents.x;
					}
				}
			}
		} else {
			Debug.Log("Couldn't find surface");
			targetPosY = transform.position.y;
		}
		
		// Characters or containers standing at the drop point override the y for non-character
		// items dropped outside containers. Each result is clamped to the surface's vertical
		// range, and an item that is itself that container is ignored.
		if(targetSurface != null && !(this is DraggableCharacter) && !(targetSurface is ContainerSurface)) {
			Character lowestChar = SurfaceManager.Instance.LowestCharacterAtPosition(new Vector3(transform.position.x, targetPosY, transform.position.z));
			if(lowestChar != null) {
				targetPosY = lowestChar.draggableCharacter.GetBottomPos();
				if(targetPosY < targetSurface.BottomEdge() + bounds.extents.y) {
					targetPosY = targetSurface.BottomEdge() + bounds.extents.y;
				}
				if(targetPosY > targetSurface.TopEdge() + bounds.extents.y) {
					targetPosY = targetSurface.TopEdge() + bounds.extents.y;
				}
			}
			
			ContainerSurface containerInWay = SurfaceManager.Instance.LowestContainerAtPosition(new Vector3(transform.position.x, targetPosY - bounds.extents.y, transform.position.z));
			
			if(!(targetSurface is ContainerSurface) && containerInWay != null && GetComponent<Surface>() != containerInWay) {
				targetPosY = containerInWay.BottomEdge();
				if(targetPosY < targetSurface.BottomEdge()+bounds.extents.y) {
					targetPosY = targetSurface.BottomEdge()+bounds.extents.y;
				}
			}
		}
		
		// Final guard: an item whose bottom would fall on or below MinYPosition is lifted so its
		// bottom sits on that line.
		float itemBottomPos = targetPosY-bounds.extents.y+Center().y;
		
		if(itemBottomPos <= MinYPosition()) {
			targetPosY = MinYPosition()+bounds.extents.y-Center().y;
		}
		
		// Container, bed, sidewalk and hook drops each have their own handling; everything else is
		// added at targetPosY and falls there.
		if(targetSurface != null && targetSurface is ContainerSurface) {
			RunAddToContainerAnimation(targetPosY, targetPosX, (ContainerSurface)targetSurface);
		} else if(targetSurface != null && targetSurface is BedSurface) {
			targetSurface.AddItemToSurface(this, targetPosY);
			RunLieDownAnimation((BedSurface)targetSurface);
		} else if(targetSurface != null && targetSurface is SidewalkSurface) {
			targetSurface.AddItemToSurface(this, targetPosY);
		} else if(targetSurface != null && targetSurface is HookSurface) {
			Vector3 targetHookPos = ((HookSurface)targetSurface).hookPosition;
			
			// Hangs the item with its top at the hook: the center goes half a height below
			// hookPosition.
			targetHookPos = new Vector3(targetHookPos.x, targetHookPos.y - bounds.extents.y, targetHookPos.z);
			
			targetSurface.AddItemToSurface(this, targetHookPos.y);
			
			RunMoveToPositionAnimation(targetHookPos);
		} else if(targetSurface != null) {
			targetSurface.AddItemToSurface(this, targetPosY);
			RunFallDownAnimation(targetPosY, targetPosX, withBounce, targetSurface);
		}
		
	}
	
	/// <summary>
	/// Three-step dip: below the target by 0.2, up to 0.1 below, back to 0.2 below. The drop sound
	/// plays only if the item was being dragged.
	/// </summary>
	void RunBounceAnimation(float targetPosY) {
		if(bounceSequence != null) {
			bounceSequence.Kill();
		}
		
		bounceSequence = new Holoville.HOTween.Sequence();
		
		float firstDuration = 0.15f;
		
		bounceSequence.Append(Holoville.HOTween.HOTween.To(transform, firstDuration, new Holoville.HOTween.TweenParms().Prop("position",new Vector3(transform.position.x, targetPosY-0.2f, transform.position.z)).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		bounceSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.07f, new Holoville.HOTween.TweenParms().Prop("position",new Vector3(transform.position.x, targetPosY-0.1f, transform.position.z)).Ease(Holoville.HOTween.EaseType.EaseOutSine)));
		bounceSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.07f, new Holoville.HOTween.TweenParms().Prop("position",new Vector3(transform.position.x, targetPosY-0.2f, transform.position.z)).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		
		if(isBeingDragged) {
			AudioHelper.playEventSound(transform, AudioParams.SoundEvents.dropDown, GetComponent<GeneralItem>().audioType, false, firstDuration);
		}
		
		bounceSequence.Play();
	}
	
	/// <summary>
	/// Re-sorts drawing order for the target first, then tweens the item in the surface's local
	/// space to the resting point, with an optional bounce.
	/// </summary>
	void RunFallDownAnimation(float targetPosY, float targetPosX, bool withBounce, Surface targetSurface) {
		if (targetSurface is ChairSurface ||
            targetSurface is TabletopSurface ||
            targetSurface is StackableSurface ||
            targetSurface is SidewalkSurface) {
			targetSurface.SortItems();
		} else if (targetSurface is ShelfSurface) {
			targetSurface.SortItems(this, targetPosY);
		} else {
			UpdateSortingLayer(targetPosY);
		}
		
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}

		localAnimationTargetPosition = targetSurface.transform.InverseTransformPoint( new Vector3(targetPosX, targetPosY, transform.position.z));
		
		fallDownSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(FinishedFallDownAnimation, targetSurface));
		
		float firstDuration = 0.2f;
		
		if(withBounce) {
			// Bounce height is a tenth of the fall, clamped to 0.1..0.3. A fall from y 5 to 1
			// gives 0.4, capped at 0.3; a fall of 1.5 gives 0.15; a move upward gives a negative
			// value, raised to 0.1.
			float bounceHeight = Mathf.Clamp((targetPosY-transform.position.y)*-0.1f, 0.1f, 0.3f);
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, firstDuration, new Holoville.HOTween.TweenParms().
				                                                     Prop("localPosition", localAnimationTargetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)));
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms().
				                                                     Prop("localPosition", new Vector3(localAnimationTargetPosition.x,localAnimationTargetPosition.y+bounceHeight, localAnimationTargetPosition.z)).Ease(Holoville.HOTween.EaseType.EaseOutSine)));
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms().
				                                                     Prop("localPosition", localAnimationTargetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		} else {
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, firstDuration, new Holoville.HOTween.TweenParms().
				                                                     Prop("localPosition", localAnimationTargetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		}
		
		if(isBeingDragged) {
			AudioHelper.playEventSound(transform, AudioParams.SoundEvents.dropDown, GetComponent<GeneralItem>().audioType, false, firstDuration);
		}
		
		fallDownSequence.Play();
	}
	
	/// <summary>
	/// The surface arrives as the first extra argument passed to OnComplete in
	/// RunFallDownAnimation; surfaces are sorted again once the item has landed.
	/// </summary>
	void FinishedFallDownAnimation(Holoville.HOTween.TweenEvent data) {
		Surface target = (Surface)((object[])data.parms)[0];
		target.SortItems();
	}
	
	/// <summary>
	/// Two-phase container drop: first move to a point 0.2 plus half height above the rim, then
	/// Part2 drops inside. The item is registered with the container before any motion.
	/// </summary>
	void RunAddToContainerAnimation(float finalTargetPosY, float finalTargetPosX, ContainerSurface targetSurface) {
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		Bounds bounds = BoundsForRotation(rotationInContainer);
		
		float temporaryPosY = targetSurface.TopEdge()+0.2f + bounds.extents.y;
		
		transform.parent = targetSurface.gameObject.transform;
		targetSurface.AddItemToSurface(this, finalTargetPosY);
		// Fixed high sorting order while it sits above the rim; Part2 re-sorts the container when
		// the drop begins.
		SetOrderInLayer(15000);
		
		if(!(targetSurface is VaseContainerSurface) && !(targetSurface is TrashCanSurface)) {
			// Open containers keep the item between their left and right edges, while trash cans
			// and vases keep the x chosen earlier.
			if(finalTargetPosX - bounds.extents.x < targetSurface.LeftEdge() ) {
				finalTargetPosX = targetSurface.LeftEdge() + bounds.extents.x;
			} else if(finalTargetPosX + bounds.extents.x > targetSurface.RightEdge() ) {
				finalTargetPosX = targetSurface.RightEdge() - bounds.extents.x;
			}
		}
		
		float firstDuration = 0.2f;
		Vector3 firstPosition = new Vector3(finalTargetPosX, temporaryPosY, transform.position.z);
		firstPosition = targetSurface.transform.InverseTransformPoint(firstPosition);
		
		Vector3 targetPosition = new Vector3(finalTargetPosX, finalTargetPosY, transform.position.z);
		targetPosition = targetSurface.transform.InverseTransformPoint(targetPosition);
		
		localAnimationTargetPosition = targetPosition;
		
		// OnComplete carries the container and the local target, which Part2 reads back by index
		// in the same order.
		fallDownSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(RunAddToContainerAnimationPart2, targetSurface, targetPosition));
		
		fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, firstDuration,
			                                                     new Holoville.HOTween.TweenParms().Prop("localPosition",firstPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)
			                                                    ));
		
		fallDownSequence.Play();
	}
	
	/// <summary>
	/// Second phase: re-sort, then drop 0.1 s into the container. Ordinary containers add a 0.1
	/// bounce, while a trash can instead shrinks the item to 0.8 and then 0.3 scale.
	/// </summary>
	void RunAddToContainerAnimationPart2(Holoville.HOTween.TweenEvent data) {
		ContainerSurface targetSurface = (ContainerSurface)((object[])data.parms)[0];
		Vector3 targetPosition = (Vector3)((object[])data.parms)[1];
		
		targetSurface.SortItems();
		
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		fallDownSequence = new Holoville.HOTween.Sequence(new Holoville.HOTween.SequenceParms().OnComplete(FinishedAddToContainerAnimation, targetSurface));
		
		fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f,
			                                                     new Holoville.HOTween.TweenParms().Prop("localPosition",targetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)
			                                                    ));
		
		if(!(targetSurface is TrashCanSurface)) {
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.07f, new Holoville.HOTween.TweenParms().Prop("localPosition",new Vector3(targetPosition.x, targetPosition.y+0.1f, targetPosition.z)).Ease(Holoville.HOTween.EaseType.EaseOutSine)));
			fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.07f, new Holoville.HOTween.TweenParms().Prop("localPosition",targetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		} else {
			if(scaleSequence != null) {
				scaleSequence.Kill();
			}
			scaleSequence = new Holoville.HOTween.Sequence();
			scaleSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.8f, 0.8f, 0.8f)).Ease(Holoville.HOTween.EaseType.EaseInSine)));
			scaleSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(0.3f, 0.3f, 0.3f)).Ease(Holoville.HOTween.EaseType.EaseInSine)));
			scaleSequence.Play();
		}
		
		fallDownSequence.Play();

		if(isBeingDragged) {
			AudioHelper.playEventSound(transform, AudioParams.SoundEvents.dropDown, GetComponent<GeneralItem>().audioType,false,0.1f);
		}
	}
	
	/// <summary>
	/// Stops any leftover scale tween before telling the container the item is in place; a trashed
	/// item keeps whatever scale it reached.
	/// </summary>
	void FinishedAddToContainerAnimation(Holoville.HOTween.TweenEvent data) {
		if(scaleSequence != null) {
			scaleSequence.Kill();
		}
		
		ContainerSurface target = (ContainerSurface)((object[])data.parms)[0];
		target.DidFinishAddingItem(this);
	}
	
	/// <summary>
	/// Lies the item on the bed, offset along x by half its height; babies go to the bed origin.
	/// The tween drives world position, but the local target is still stored for
	/// CancelAllAnimations.
	/// </summary>
	void RunLieDownAnimation(BedSurface targetSurface) {
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		Vector3 targetPosition = new Vector3(targetSurface.transform.position.x + ItemSize().y*0.5f, targetSurface.transform.position.y, targetSurface.transform.position.z);
		
		if(this is DraggableBaby) {
			targetPosition = targetSurface.transform.position;
		}
		
		localAnimationTargetPosition = targetSurface.transform.InverseTransformPoint( targetPosition);
		
		fallDownSequence = new Holoville.HOTween.Sequence();
		fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().
			                                                     Prop("position", targetPosition).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		
		fallDownSequence.Play();
	}
	
	/// <summary>
	/// Tweens in world space; the local copy uses the current parent, so the item must already be
	/// parented to the hook's surface.
	/// </summary>
	void RunMoveToPositionAnimation(Vector3 position) {
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		
		localAnimationTargetPosition = transform.parent.InverseTransformPoint( position );
		
		fallDownSequence = new Holoville.HOTween.Sequence();
		fallDownSequence.Append(Holoville.HOTween.HOTween.To(transform, 0.2f, new Holoville.HOTween.TweenParms().
			                                                     Prop("position", position).Ease(Holoville.HOTween.EaseType.EaseInSine)));
		
		fallDownSequence.Play();
	}
	
	/// <summary>
	/// Lowest allowed game y: 5 screen pixels up, or 10 while the sidewalk is visible. DragMoved
	/// and DropDownToSurface keep the item's bottom above it.
	/// </summary>
	public float MinYPosition() {
		float minY = ScreenToGamePoint(new Vector3(0, 5, 0)).y;
		if(Utilities.Instance.SidewalkIsVisible()) {
			minY = ScreenToGamePoint(new Vector3(0, 10, 0)).y;
		}
		return minY;
	}
	
	/// <summary>
	/// Only sets the target; Update does the turning. 360 maps to 0 so both values describe the
	/// same target.
	/// </summary>
	public void RotateToAngle(float zAngle) {
		if(zAngle == 360) {
			zAngle = 0;
		}
		
		rotateTo = Quaternion.identity;
		rotateTo.eulerAngles = new Vector3 (0,0,zAngle);
	}
	
	public void FreezeRotation(bool freeze) {
		// GetComponentsInChildren includes this object, so the item itself and every nested
		// draggable item are frozen together.
		foreach(DraggableItem g in GetComponentsInChildren<DraggableItem>()) {
			g.rotationFrozen = freeze;
		}
	}
	
	public LightSource GetLightSource() {
		return lightSource;
	}
	
	public void SetPreviousSurface(Surface s) {
		previousSurface = s;
	}
	
	public override bool CanBeDragged() {
		return true;
	}
	
	/// <summary>
	/// Bounds depend on how the item is rotated where it will rest. Containers and bread baskets
	/// use rotationInContainer, while floors, shelves, tabletops and stackables use
	/// rotationOnShelf. Other or null surfaces use 0.
	/// </summary>
	public override Bounds BoundsOnSurface(Surface surface) {
		float rotationZ = 0f;
		
		if(surface is ContainerSurface || surface is BreadBasketSurface) {
			rotationZ = rotationInContainer;
		} else if (surface is FloorSurface || surface is ShelfSurface || surface is TabletopSurface || surface is StackableSurface) {
			rotationZ = rotationOnShelf;
		}

		return BoundsForRotation(rotationZ);
	}
	
	/// <summary>
	/// Ends every running animation and leaves the item where those animations would have ended.
	/// </summary>
	public void CancelAllAnimations() {
		StopCoroutine("AnimateDragStart");
		// An unfinished eat is detached from its parent; an unfinished fall or move is snapped to
		// its stored local target before being killed.
		if(eatAnim != null && !eatAnim.isComplete) {
			transform.parent = null;
		}
		if(fallDownSequence != null && !fallDownSequence.isComplete) {
			transform.localPosition = localAnimationTargetPosition;
		} else if(generalMoveSequence != null && !generalMoveSequence.isComplete) {
			transform.localPosition = localAnimationTargetPosition;
		}
		
		if(fallDownSequence != null) {
			fallDownSequence.Kill();
		}
		if(bounceSequence != null) {
			bounceSequence.Kill();
		}
		if(scaleSequence != null) {
			scaleSequence.Kill();
		}
		if(generalMoveSequence != null) {
			generalMoveSequence.Kill();
		}
		if(animationToPoint != null) {
			animationToPoint.Kill();
		}
		if(eatAnim != null) {
			eatAnim.Kill();
		}
		if(restoreScaleAction != null) {
			restoreScaleAction.Kill();
		}
	}
	
	/// <summary>
	/// Undoes a drag: stops every animation, then puts the item back under its previous surface, or
	/// the default parent, at the position it had before DragStarted.
	/// </summary>
	public void CancelDrag() {
		Debug.Log("Cancel drag for " + gameObject.name + ", setting parent to " + previousSurface);
		
		CancelAllAnimations();
		
		if(previousSurface != null) {
			transform.parent = previousSurface.gameObject.transform;
		} else {
			transform.parent = defaultParentTransform;
		}
		transform.position = positionBeforeDrag;
	}
}
