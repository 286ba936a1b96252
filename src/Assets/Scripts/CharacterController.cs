/*
 * Drives one character's limbs, held items, hat stack, sitting and sleeping poses, and its hopping
 * walk along the sidewalk. Awake loads arm and leg sprites by the object's name, and the hand
 * methods swap arm sprites while tracking what each hand holds and whether any held item has a
 * light source. LieDown and StandUp freeze or release limbs and held items and start the
 * sleep-effect coroutines by name, so that each can cancel the other. Update only moves the
 * character while IsOnSidewalk and IsWalking are both set, hopping toward the target given to
 * SetSidewalkPosition.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
    // Values of GameObjects that character is currently holding in each hand
	private GameObject itemInLeftHand;
    private GameObject itemInRightHand;

    // The character's arms. These will be different sprites depending on whether it's holding an object
    public SpriteRenderer leftArmSpriteRenderer;
    public SpriteRenderer rightArmSpriteRenderer;
    
    [HideInInspector]
    private Sprite leftArmDefaultSprite;
    [HideInInspector]
	private Sprite rightArmDefaultSprite;
    private Sprite leftArmHoldSprite;
    private Sprite rightArmHoldSprite;
	private Sprite armSleepSprite;

    // The character's legs. These only change from default when the character sleeps or sits
    public SpriteRenderer leftLegSpriteRenderer;
    public SpriteRenderer rightLegSpriteRenderer;

    [HideInInspector]
    private Sprite leftLegDefaultSprite;
    [HideInInspector]
    private Sprite rightLegDefaultSprite;
    private Sprite leftLegSitSprite;
    private Sprite rightLegSitSprite;
	private Sprite leftLegSleepSprite;
	private Sprite rightLegSleepSprite;

    private bool isHoldingLight; // whether or not a light source is being held

    [HideInInspector]
    public DraggableCharacter draggableCharacter;

    // animation stuff
    private bool isOnSidewalk;
    private bool isWalking;
    public float WalkSpeed = 5.0f;
	/// <summary>
	/// Stack of HatSurface objects in the order they were added, so the last entry is the top of
	/// the pile.
	/// </summary>
	private ArrayList hats = new ArrayList();
	public bool isSleeping;
	public bool isSittingDown;
    private Vector3 sidewalkPosition = Vector3.zero;
	private float walkTimer = 0.0f;
	/// <summary>
	/// Scales both horizontal speed and hop height in UpdateWalk: 1 when walking in, 0.5 when
	/// walking back.
	/// </summary>
	private float walkSpeedModifier = 1.0f;
	/// <summary>
	/// Sign alternates on every new step, giving a ±3 degree sway.
	/// </summary>
	private float currentWalkAngle = 3.0f;
	/// <summary>
	/// Starts at 0, so the first UpdateWalk call immediately begins a step and picks a real length.
	/// </summary>
	private float currentWalkStepLength = 0.0f;
	public float walkStepLengthMax = 0.16f;
	public float walkStepLengthMin = 0.14f;
	private float walkStepAmplitude = 0.0f;
	
	private FaceExpressions faceExpressions;
	private ParticleSystem sleepParticles;
	private GameObject snottHolder;
	private DraggableItem draggableItem;

    public GameObject ItemInLeftHand
    {
        get{ return itemInLeftHand; }
    }

    public GameObject ItemInRightHand
    {
        get { return itemInRightHand; }
    }

    public ArrayList Hats
    {
        get { return hats; }
    }

    public Vector3 SidewalkPosition
    {
        get { return sidewalkPosition; }
    }

    /// <summary>
    /// With walkingIn false the character moves at half speed and hops half as high.
    /// </summary>
    public void SetSidewalkPosition(Vector3 position, bool walkingIn = true)
    {
        sidewalkPosition = position;
        walkSpeedModifier = walkingIn ? 1.0f : 0.5f;
    }

    public bool IsOnSidewalk
    {
        get { return isOnSidewalk; }
        set { isOnSidewalk = value; }
    }

    public bool IsWalking
    {
        get { return isWalking; }
        set { isWalking = value; }
    }

    // Use this for initialization
    void Awake ()
	{
        draggableCharacter = GetComponent<DraggableCharacter>();
		faceExpressions = this.GetRequiredComponent<FaceExpressions>();
		draggableItem = this.GetRequiredComponent<DraggableItem>();
		LoadSprites();
		// Applied once here, so an inspector value of 5 becomes an effective speed of 7.5.
		WalkSpeed = WalkSpeed * 1.5f;

	}

    private void LoadSprites()
    {
		string textureSuffix = Utilities.Instance.TextureSuffix();
		// Instantiated copies carry "(Clone)" in their name; stripping it lets clones find the
		// same sprites. For an object named "Guard(Clone)" and suffix "HD" the base path is
		// "Graphics/Characters/Guard_HD/Character_Guard".
		string charName = gameObject.name.Replace("(Clone)", string.Empty);
		string baseSpritePath = "Graphics/Characters/" + charName + "_" + textureSuffix + "/Character_" + charName;

		// Each sprite is first requested by name from the sheet at the base path; only when that
		// yields null is a separate sprite asset loaded from base path plus suffix. A sprite found
		// by neither route stays null, which the pose methods check before applying leg and hold
		// sprites.
		leftArmHoldSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_ArmLeft_Holding");
		if (leftArmHoldSprite == null) leftArmHoldSprite = Resources.Load<Sprite> (baseSpritePath + "_ArmLeft_Holding");
		rightArmHoldSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_ArmRight_Holding");
		if (rightArmHoldSprite == null) rightArmHoldSprite = Resources.Load<Sprite> (baseSpritePath + "_ArmRight_Holding");
		leftLegSitSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_LegLeft_Sitting");
		if (leftLegSitSprite == null) leftLegSitSprite = Resources.Load<Sprite> (baseSpritePath + "_LegLeft_Sitting");
		rightLegSitSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_LegRight_Sitting");
		if (rightLegSitSprite == null) rightLegSitSprite = Resources.Load<Sprite> (baseSpritePath + "_LegRight_Sitting");
		leftLegSleepSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_LegLeft_Sleeping");
		if (leftLegSleepSprite == null) leftLegSleepSprite = Resources.Load<Sprite> (baseSpritePath + "_LegLeft_Sleeping");
		rightLegSleepSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_LegRight_Sleeping");
		if (rightLegSleepSprite == null) rightLegSleepSprite = Resources.Load<Sprite> (baseSpritePath + "_LegRight_Sleeping");
		armSleepSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_ArmRight_Sleeping");
		if (armSleepSprite == null) armSleepSprite = Resources.Load<Sprite> (baseSpritePath + "_ArmRight_Sleeping");			

		leftArmDefaultSprite = SpriteTextureLoader.GetSprite(baseSpritePath, "Character_" + charName + "_ArmLeft_Default");
		if (leftArmDefaultSprite == null) leftArmDefaultSprite = Resources.Load<Sprite> (baseSpritePath + "_ArmLeft_Default");
		rightArmDefaultSprite = SpriteTextureLoader.GetSprite (baseSpritePath, "Character_" + charName + "_ArmRight_Default");
		if (rightArmDefaultSprite == null) rightArmDefaultSprite = Resources.Load<Sprite> (baseSpritePath + "_ArmRight_Default");
		leftLegDefaultSprite = SpriteTextureLoader.GetSprite (baseSpritePath, "Character_" + charName + "_LegLeft_Default");
		if (leftLegDefaultSprite == null) leftLegDefaultSprite = Resources.Load<Sprite> (baseSpritePath + "_LegLeft_Default");
		rightLegDefaultSprite = SpriteTextureLoader.GetSprite (baseSpritePath, "Character_" + charName + "_LegRight_Default");
		if (rightLegDefaultSprite == null) rightLegDefaultSprite = Resources.Load<Sprite> (baseSpritePath + "_LegRight_Default");
	}

	/// <summary>
	/// Runs after Awake, so sprites are loaded before an inspector-set sleeping or sitting pose is
	/// applied; LieDown(true) skips the lie-down sound and delays the sleep effects.
	/// </summary>
	void Start()
	{
		if (isSleeping)
		{
			LieDown(true);
		}
		else if (isSittingDown)
		{
			SitDown();
		}
	}

    // Update is called once per frame
    void Update()
    {
        if (!isOnSidewalk || !isWalking) return;

        // Only horizontal distance counts; the hop's vertical offset is ignored.
        float distance = Mathf.Abs(transform.localPosition.x - SidewalkPosition.x);
        if (distance > 0.2f)
        {
            UpdateWalk();
        }
        else
        {
            // Within 0.2 units the walk ends: x stays where the last step left it, local y is set
            // to 0, both walk sounds are stopped and the body is rotated upright.
            transform.localPosition = new Vector3(transform.localPosition.x, 0.0f, transform.localPosition.z);
            AudioParams ap = AudioHelper.GetParametersForClipName("characterWalkFast", transform);
            if (ap) AudioManager.Stop(ap);
            ap = AudioHelper.GetParametersForClipName("characterWalkSlow", transform);
            if (ap) AudioManager.Stop(ap);

            draggableItem.RotateToAngle(0.0f);

            // Clearing this stops Update from walking again until a caller sets IsWalking.
            isWalking = false;
        }
    }

    private void UpdateWalk()
    {
        walkTimer += Time.deltaTime;

        // A step ends when the timer passes its length; the next step gets a random length between
        // walkStepLengthMin and walkStepLengthMax seconds and a hop height between 0.25 and 0.3,
        // and the sway flips.
        if (walkTimer > currentWalkStepLength)
        {
            walkTimer = 0.0f;
			currentWalkStepLength = UnityEngine.Random.Range(walkStepLengthMin, walkStepLengthMax);
			walkStepAmplitude = UnityEngine.Random.Range(0.25f, 0.3f);

			UpdateWalkRotation();
        }

		// Progress runs from 0 to 1 across a step, and the hop height is amplitude * modifier *
		// |sin(progress * π)|, peaking mid-step. With amplitude 0.28 at progress 0.5 the body sits
		// 0.28 above SidewalkPosition.y when walking in, or 0.14 when walking back.
		float progress = walkTimer / currentWalkStepLength;
        Vector3 newPosition = transform.localPosition;

        // Moves WalkSpeed * modifier units per second toward the target, e.g. 7.5 * 1 * 0.02 =
        // 0.15 in a 0.02 s frame.
        float direction = (sidewalkPosition.x > transform.localPosition.x) ? 1 : -1;
		float moveX = direction * Time.deltaTime * WalkSpeed * walkSpeedModifier;
		newPosition.x += moveX;

        // Clamping to the target keeps a large frame step from overshooting and oscillating back
        // and forth.
        if (direction > 0.0f)
        {
            if (newPosition.x > SidewalkPosition.x) newPosition.x = SidewalkPosition.x;
        }

        if (direction < 0.0f)
        {
            if (newPosition.x < SidewalkPosition.x) newPosition.x = SidewalkPosition.x;
        }

        // Steps shouldn't be as large when walking back to position on sidewalk

		newPosition.y = SidewalkPosition.y + walkStepAmplitude * walkSpeedModifier * Mathf.Abs(Mathf.Sin(progress * Mathf.PI));

        transform.localPosition = newPosition;
    }

    private void UpdateWalkRotation()
    {
        currentWalkAngle = currentWalkAngle * -1.0f;
        float rot = currentWalkAngle;
        // RotateToAngle is given angles in 0–360, so -3 is passed as 357.
        if (rot < 0f) rot = 360f + rot;
        draggableItem.RotateToAngle(rot);
    }
    
	/// <summary>
	/// fromStart suppresses the put-on sound for hats placed during setup.
	/// </summary>
	public void AddHat(GameObject hat, bool fromStart = false)
	{
        if (!fromStart) AudioManager.Play(AudioParams.Create("characterPutOnWig", transform));

        // Each HatSurface child of the hat is pushed onto the stack, so a hat with several
        // surfaces adds several entries. The hat is reset to its original rotation and frozen so
        // it stays straight on the head.
        ArrayList surfaces = new ArrayList();
		foreach (HatSurface hs in hat.GetComponentsInChildren<HatSurface>())
        {
			surfaces.Add(hs.gameObject);
        }

		foreach (GameObject surface in surfaces)
        {
			hats.Add(surface);
			hat.transform.localEulerAngles = new Vector3(0,0, hat.GetComponent<DraggableItem>().originalRotation);
			hat.GetComponent<DraggableItem>().FreezeRotation(true);
        }

        // Integer Range(0, 20) yields 0–19, so Happy plays 7 times in 20 (35%). Otherwise, with 3
        // or more entries, Surprised plays on half of the remaining rolls. With 8 or more entries
        // the last branch catches the rest, so the outcome is Happy 35% and Surprised otherwise.
        if (!isSleeping)
        {
            // chance of expressing regardless of hats added
            if (UnityEngine.Random.Range(0, 20) >= 13)
            {
                faceExpressions.PlayExpression("Happy", 2.0f);
            }
            // chance when with many hats, which increases with each
            else if (hats.Count >= 3 && UnityEngine.Random.Range(0, 10) >= 5)
            {
                faceExpressions.PlayExpression("Surprised", 1.0f);
            }
            // with a tall stack of hats, always surprised
            else if ( hats.Count >= 8)
            {
                faceExpressions.PlayExpression("Surprised", 1.0f);
            }
        }
    }

	public void RemoveHat(GameObject hat)
	{
		// Rotation is released even when the object is not in the stack.
		hat.GetComponent<DraggableItem>().FreezeRotation(false);
		if (!hats.Contains(hat)) return;
		
		// Removing an entry also removes everything stacked above it: with [A, B, C, D], removing
		// B leaves [A].
		int index = hats.IndexOf(hat);

        ArrayList hatsToRemove = new ArrayList();
        // Entries are collected first and removed afterwards, because removing inside this loop
        // would shift the indices being read.
        for (int i = index; i < hats.Count; i++)
        {
            hatsToRemove.Add(hats[i]);
        }
        foreach (GameObject hatToRemove in hatsToRemove)
        {
            hats.Remove(hatToRemove);
        }
	}

	public HatSurface TopHatSurface()
    {
        if (hats.Count == 0)
            return null;

        // Returns the HatSurface on the top entry; the result is null for an empty stack.
        GameObject hatHolder = (GameObject)hats[hats.Count - 1];

        return hatHolder.GetComponent<HatSurface>();
    }

    public void AddItemToLeftHand(GameObject item, bool fromStart = false)
    {
        // Cancels a pending reset so the arm is not switched back to its default sprite after a
        // new item is added; ResetLeftHand also rechecks the hand before changing anything.
        StopCoroutine("ResetLeftHand");
        AddItemToHand(item, true, fromStart);
    }

    public void AddItemToRightHand(GameObject item, bool fromStart = false)
    {
        StopCoroutine("ResetRightHand");
        AddItemToHand(item, false, fromStart);
    }

    private void AddItemToHand(GameObject item, bool leftHand, bool fromStart = false)
    {
        SpriteRenderer arm = null;
        if (leftHand)
        {
            arm = leftArmSpriteRenderer;
        }
        else
        {
            arm = rightArmSpriteRenderer;
        }

        Sprite holdingSprite = null;
        if (leftHand)
        {
            holdingSprite = leftArmHoldSprite;
        }
        else
        {
            holdingSprite = rightArmHoldSprite;
        }

        // An occupied hand rejects the item outright: nothing is stored, no sprite changes and no
        // sound plays.
        if ((leftHand && itemInLeftHand != null) ||
            (!leftHand && itemInRightHand != null))
        {
            Debug.Log("ERROR! Character is already holding " + itemInLeftHand +
                      " and " + itemInRightHand + " when trying to add " + item.name);
            return;
        }
        
        if (leftHand)
        {
            itemInLeftHand = item;
        }
        else
        {
            itemInRightHand = item;
        }

        // A hold sprite that failed to load leaves the arm sprite unchanged.
        if ( holdingSprite != null)
        {
            arm.sprite = holdingSprite;
        }

        if (!fromStart) AudioManager.Play(AudioParams.Create("characterGrabObject", transform, 0.4f));

		// Instruments only start playing when the character's parent has no SidewalkSurface
		// component; transform.parent must be set when an instrument is added.
		if(item.GetComponent<Instrument>() && !transform.parent.GetComponent<SidewalkSurface>()){
			item.GetComponent<Instrument>().startSound();
		}

        // Recomputed after every add and remove, so isHoldingLightSource always reflects the
        // current hands.
        checkIfHoldingLightSource();

        // force items to point downward when sleeping
        if (isSleeping)
        {
            // Gives an item picked up while asleep the same pose LieDown gives items already held,
            // including the 350 degree right arm used when that hand holds something.
            item.transform.localEulerAngles = new Vector3(0, 0, item.GetComponent<DraggableItem>().rotationWhenHeld);
            item.GetComponent<DraggableItem>().FreezeRotation(true);

            if (!leftHand) arm.gameObject.GetComponent<FollowLimb>().FreezeAtAngle(350.0f);
        }
    }

    public void RemoveItemFromHands(GameObject item)
    {
        // An item in neither hand is still unfrozen and triggers a light recheck, but no hand
        // state changes.
        item.GetComponent<DraggableItem>().FreezeRotation(false);
        if (item == itemInLeftHand)
        {
            itemInLeftHand = null;
            StopCoroutine("ResetLeftHand");
            // The arm keeps its hold sprite for 0.2 s; the reset coroutine skips the swap if the
            // hand was refilled in the meantime.
            StartCoroutine(ResetLeftHand());
        }
        else if (item == itemInRightHand)
        {
            itemInRightHand = null;
            StopCoroutine("ResetRightHand");
            StartCoroutine(ResetRightHand());
        }

        checkIfHoldingLightSource();
    }

    private IEnumerator ResetRightHand()
    {
        // wait before resetting to avoid blink between characters holding in-between being picked up and dropped back
        // such as if dropped back in the same hand. If another item wasn't just added to the hand (checking for null),
        // then set back to default
        yield return new WaitForSeconds(0.2f);
        // The renderer check covers a character destroyed during the wait.
        if (rightArmSpriteRenderer != null)
        {
            if (itemInRightHand == null) rightArmSpriteRenderer.sprite = rightArmDefaultSprite;
        }
    }

    private IEnumerator ResetLeftHand()
    {
        // wait before resetting to avoid blink between characters holding in-between being picked up and dropped back
        // such as if dropped back in the same hand. If another item wasn't just added to the hand (checking for null),
        // then set back to default
        yield return new WaitForSeconds(0.2f);
        if (leftArmSpriteRenderer != null)
        {
            if (itemInLeftHand == null) leftArmSpriteRenderer.sprite = leftArmDefaultSprite;
        }
    }

	/// <summary>
	/// Points the arm's FollowLimb at an item hovering above the hand; the matching Stopped method
	/// clears it.
	/// </summary>
	public void ItemIsHoveringAboveLeftHand(GameObject item) {
		leftArmSpriteRenderer.gameObject.GetComponent<FollowLimb> ().TargetItem = item;
	}
	public void ItemIsHoveringAboveRightHand(GameObject item) {
		rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb> ().TargetItem = item;
	}
	public void ItemStoppedHoveringAboveLeftHand() {
		leftArmSpriteRenderer.gameObject.GetComponent<FollowLimb> ().TargetItem = null;
	}
	public void ItemStoppedHoveringAboveRightHand() {
		rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb> ().TargetItem = null;
	}

	public void SitDown()
	{
        isSittingDown = true;

        // The flag is set even when sit sprites or leg renderers are missing; in that case the
        // legs stay as they are and no Happy expression plays.
        if (leftLegSitSprite == null || rightLegSitSprite == null || leftLegSpriteRenderer == null || rightLegSpriteRenderer == null) return;

        leftLegSpriteRenderer.sprite = leftLegSitSprite;
        rightLegSpriteRenderer.sprite = rightLegSitSprite;

        faceExpressions.PlayExpression("Happy", 2.0f);
    }

	public void StandUp()
	{
		isSleeping = false;
        isSittingDown = false;
        
        // Missing leg renderers end the method here, so the arm sprite, expression, limb freezes,
        // item rotations, snore and sleep effects are left as they were.
        if (leftLegSpriteRenderer == null || rightLegSpriteRenderer == null) return;

        if (leftLegDefaultSprite != null && rightLegDefaultSprite != null)
        {
            leftLegSpriteRenderer.sprite = leftLegDefaultSprite;
            rightLegSpriteRenderer.sprite = rightLegDefaultSprite;
        }
		
		// if holding item, revert back to holding item sprite
		if (itemInRightHand == null) rightArmSpriteRenderer.sprite = rightArmDefaultSprite;
		else rightArmSpriteRenderer.sprite = rightArmHoldSprite;

        faceExpressions.PlayDefaultExpression();

        // Undoes the FreezeAtAngle and FreezeAtOriginalRotation calls made in LieDown.
        leftArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().UnFreeze();
		rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().UnFreeze();
		leftLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().UnFreeze();
		rightLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().UnFreeze();

        if (itemInLeftHand != null) itemInLeftHand.GetComponent<DraggableItem>().FreezeRotation(false);
        if (itemInRightHand != null) itemInRightHand.GetComponent<DraggableItem>().FreezeRotation(false);

        // The snore clip stopped here is chosen by the same DraggableBaby test used when it was
        // started in showSleepParticles.
        string sleepSnoreAudioClipName = "characterSleepAdult";
        if (GetComponent<DraggableBaby>()) sleepSnoreAudioClipName = "characterSleepChild";
        AudioHelper.StopClipWithName(sleepSnoreAudioClipName, transform);

        // Started by name so that showSleepParticles can cancel it; the effects are stopped at
        // once, and their objects are destroyed 6 seconds later unless the character lies down
        // again first.
        StartCoroutine("removeSleepParticles", 6.0f);
	}

	public void LieDown(bool fromStart = false)
	{
        if (!fromStart) AudioManager.Play(AudioParams.Create("characterLieDown", transform));

        isSleeping = true;
		// Sleeping pose: left arm at 10 degrees; an empty right arm goes to 250 degrees with the
		// sleep sprite, while an arm holding an item goes to 350 and keeps its hold sprite.
		leftArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().FreezeAtAngle(10.0f);
        if (itemInRightHand == null)
        {
            rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().FreezeAtAngle(250.0f);
            rightArmSpriteRenderer.sprite = armSleepSprite;
        }
        else
        {
            rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().FreezeAtAngle(350.0f);
        }
		// Legs are locked at their original rotation so the sleep sprites line up.
		leftLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().FreezeAtOriginalRotation();
		rightLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().FreezeAtOriginalRotation();

		// In the sleeping position, objects that will stand up will point downward
		if (itemInLeftHand != null)
		{
			itemInLeftHand.transform.localEulerAngles = new Vector3(0, 0, itemInLeftHand.GetComponent<DraggableItem>().rotationWhenHeld);
			itemInLeftHand.GetComponent<DraggableItem>().FreezeRotation(true);
		}
		
		if (itemInRightHand != null)
		{
			itemInRightHand.transform.localEulerAngles = new Vector3(0, 0, itemInRightHand.GetComponent<DraggableItem>().rotationWhenHeld);
			itemInRightHand.GetComponent<DraggableItem>().FreezeRotation(true);
		}

        // leg sprites
        if (leftLegSleepSprite != null && rightLegSleepSprite != null)
        {
            leftLegSpriteRenderer.sprite = leftLegSleepSprite;
            rightLegSpriteRenderer.sprite = rightLegSleepSprite;
        }
		
		// zzz's
				
		float delay = 0.0f;
		// A character asleep from the start waits 1 second before its effects appear; otherwise
		// they appear at once. Starting by name lets removeSleepParticles cancel a pending start.
		if (fromStart) delay = 1.0f;
		StartCoroutine("showSleepParticles", delay); // slight delay to calibrate with interior lighting
		
		faceExpressions.PlayExpression("Sleep");
	}
	
	private IEnumerator showSleepParticles(float delay)
	{
		yield return new WaitForSeconds(delay);

		Color tint = Color.white;
		// Without a LightManager the effects are untinted.
		if (LightManager.Instance) tint = LightManager.Instance.getTintForSprite(leftArmSpriteRenderer);
		// Ten above the character's own sorting order, so the effects draw over it on the "Items"
		// layer.
		int sortOrder = draggableCharacter.GetSortingOrder() + 10;

		// Cancelling a pending removal keeps the existing particle and snot objects alive so they
		// are reused below.
		StopCoroutine("removeSleepParticles");
		
		// create and assocating  z'd and set it's position to the head of the current character
		if (sleepParticles == null)
		{
			// Fresh effects are created only when none remain from a previous sleep; the snot has
			// a 34 in 100 chance, rolled each time the effects are created.
			GameObject zParticlesObject = (GameObject)Instantiate(Resources.Load("Prefabs/Effects/Zsleep_Particles", typeof(GameObject)));

            if (UnityEngine.Random.Range(0, 100) < 34)
            {
                snottHolder = (GameObject)Instantiate(Resources.Load("Prefabs/Effects/SnottHolder", typeof(GameObject)));
            }

			CharacterHeadSurface chs = draggableCharacter.headSurface as CharacterHeadSurface;
			// Without a CharacterHeadSurface the particles are left unparented and unstyled, and
			// the snot is not placed or animated.
			if (chs)
			{
				zParticlesObject.transform.parent = chs.transform;
				zParticlesObject.transform.localPosition = chs.sleepZPosition;
				zParticlesObject.renderer.sortingLayerName = "Items";
				zParticlesObject.renderer.sortingOrder = sortOrder;
				zParticlesObject.transform.localRotation = Quaternion.Euler(0, 90, 0);
				zParticlesObject.GetComponent<ParticleSystem>().startColor = tint;
				ParticleSystem[] pss = zParticlesObject.transform.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem ps in pss)
				{
					ps.renderer.sortingLayerName = "Items";
					ps.renderer.sortingOrder = sortOrder;
				}

                if (snottHolder)
                {
                    snottHolder.transform.parent = chs.transform;
                    snottHolder.transform.localPosition = chs.nosePosition;
                    snottHolder.transform.rotation = Quaternion.Euler(0, 0, 0);
                    var snottGo = snottHolder.transform.Find("Snott").gameObject;
                    snottGo.renderer.sortingLayerName = "Items";
                    snottGo.renderer.sortingOrder = sortOrder;
                    snottGo.GetComponent<SpriteRenderer>().color = tint;
                    var snottAnimator = snottHolder.GetComponentInChildren<Animator>();
                    if (snottAnimator) snottAnimator.speed = 2.65f;
                    snottAnimator.Play("Snott");
                }
			}
			
			sleepParticles = zParticlesObject.GetComponent<ParticleSystem>();
		}
        else if (snottHolder != null)
        {
            // Reused effects only get the snot reactivated and restyled with the current tint and
            // order; a character that lost the 34% roll gets no snot until the effects are
            // destroyed and created again.
            snottHolder.SetActive(true);
            var snottGo = snottHolder.transform.Find("Snott").gameObject;
            snottGo.renderer.sortingLayerName = "Items";
            snottGo.renderer.sortingOrder = sortOrder;
            snottGo.GetComponent<SpriteRenderer>().color = tint;
            var snottAnimator = snottHolder.GetComponentInChildren<Animator>();
            if (snottAnimator) snottAnimator.speed = 2.65f;
            snottAnimator.Play("Snott");
        }
		// Reapplied on every show because the character's sorting order may have changed since the
		// effects were made.
		sleepParticles.renderer.sortingOrder = sortOrder;
		sleepParticles.Play();

        // The snore plays with a 20-unit max distance and volume 0.2; the clip differs for
        // characters with a DraggableBaby component.
        string sleepSnoreAudioClip = "characterSleepAdult";
        if (GetComponent<DraggableBaby>()) sleepSnoreAudioClip = "characterSleepChild";
        AudioParams ap = AudioParams.Create(sleepSnoreAudioClip, transform, 1.0f, true);
        ap.maxDistance = 20.0f;
        ap.volume = 0.2f;
        AudioManager.Play(ap);
		
		yield return null;
	}
	
	private IEnumerator removeSleepParticles(float delay)
	{
		// Cancels a pending show, so a StandUp during LieDown's delay prevents the effects from
		// appearing.
		StopCoroutine("showSleepParticles");

        // Visible effects stop immediately; only destruction waits for the delay.
        if (snottHolder) snottHolder.SetActive(false);
        
        if (sleepParticles)
            sleepParticles.Stop();
        
        // If showSleepParticles runs during this wait, it stops this coroutine and the objects
        // survive for reuse.
        yield return new WaitForSeconds(delay);
		
		if (sleepParticles)
            Destroy(sleepParticles.gameObject);
        if (snottHolder)
            Destroy(snottHolder);

		// Clearing both references makes the next sleep create new effects.
		snottHolder = null;
		sleepParticles = null;
	}

    /// <summary>
    /// The flag is true when either hand holds an item whose DraggableItem reports a light source,
    /// and false otherwise, including when both hands are empty.
    /// </summary>
    void checkIfHoldingLightSource()
    {
        if (itemInLeftHand && itemInLeftHand.GetComponent<DraggableItem>().GetLightSource() != null)
        {
            isHoldingLight = true;
            return;
        }
        if (itemInRightHand && itemInRightHand.GetComponent<DraggableItem>().GetLightSource() != null)
        {
            isHoldingLight = true;
            return;
        }
        isHoldingLight = false;
    }

    /// <summary>
    /// Returns the cached result of the last checkIfHoldingLightSource call.
    /// </summary>
    public bool isHoldingLightSource()
    {
        return isHoldingLight;
    }

    /// <summary>
    /// Has no effect while no snot object exists.
    /// </summary>
    public void setSnotPosition(Vector3 pos)
    {
        if (snottHolder)
            snottHolder.transform.position = pos;
    }

    public void SetupForStartMenu()
    {
        rightArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().isOnStartMenu = true;
        leftArmSpriteRenderer.gameObject.GetComponent<FollowLimb>().isOnStartMenu = true;
        rightLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().isOnStartMenu = true;
        leftLegSpriteRenderer.gameObject.GetComponent<FollowLimb>().isOnStartMenu = true;

        // walk faster
        walkStepLengthMax = 0.35f;
        // Each step lasts 0.25–0.35 s instead of 0.14–0.16 s, so hops and sway flips happen less
        // often; horizontal speed comes only from WalkSpeed and walkSpeedModifier.
        walkStepLengthMin = 0.25f;
    }
}
