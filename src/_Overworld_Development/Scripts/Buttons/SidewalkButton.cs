/*
 * A button that toggles the sidewalk view. In Start it adds its own sprite renderer, sprite loader
 * and 2D collider, derives a sorting order from its screen height, and names its event
 * ToggleSideWalkView. Each matching event swaps its sprite between closed and open. After a tap,
 * further taps are ignored until at least one second has passed and a new drag starts. Until it is
 * first tapped, it sways its parent after thirty seconds and every ten seconds after that.
 */
using UnityEngine;

public class SidewalkButton : AnimatedButton
{
	private Sprite closedSprite;
	private Sprite openSprite; 
	private SpriteRenderer spriteRen;
	private bool hasTappedButton = false;
	private bool disabled = false;
	/// <summary>
	/// The first sway fires once timer exceeds 30 s. Resetting timer to 20 makes each later sway
	/// come 10 s apart.
	/// </summary>
	const int maxPanelShownFrequency = 30;
	private float timer = 0.0f;
	

	const float buttonBlockTime = 1.0f;
	/// <summary>
	/// Advances only while disabled, so it measures time since the last accepted tap.
	/// </summary>
	private float timeSinceLastPressed = 0f;

	
	Holoville.HOTween.Sequence swaySequence;

	void Awake()
	{
	}

	public override void Start()
	{
		base.Start();

		string suffix = Utilities.Instance.TextureSuffix();
		
		string path = "Graphics/GUI/Buttons_SUFFIX/Buttons_2";
		path = path.Replace("SUFFIX", suffix);

		closedSprite = SpriteTextureLoader.GetSprite(path, "CharacterPicker_Button");

		openSprite = SpriteTextureLoader.GetSprite(path, "CharacterClose_Button");

		spriteRen = this.gameObject.AddComponent<SpriteRenderer>();
		spriteRen.sprite = closedSprite;
		SpriteTextureLoader loader = this.gameObject.AddComponent<SpriteTextureLoader>();
		loader.spritePath =	path;
		loader.spriteName = "CharacterPicker_Button";
		loader.LoadSprite();

		spriteRen.sortingLayerName = "Items";

		Vector2 bottomLeft = Camera.main.WorldToScreenPoint(this.transform.position - new Vector3(0, this.spriteRen.sprite.bounds.size.y * 0.5f, 0));
		// Lower on screen means a higher order. Example: screen height 1080 and a sprite bottom at
		// y = 100 give 10800 − 1000 = 9800.
		int calculatedOrder = Screen.height * 10 - (int)bottomLeft.y * 10;
		spriteRen.sortingOrder = calculatedOrder;

		this.gameObject.AddComponent<BoxCollider2D>();
		// Matched in OnToggleSideWalk and used as this button's event name when tapped.
		this.EventName = "ToggleSideWalkView";
	}

	public override void DragStarted (Vector2 position, int fingerId)
	{
		// Drags starting within one second of the last tap are dropped before reaching the base
		// class. A later drag clears disabled so the next tap is accepted.
		if (timeSinceLastPressed < buttonBlockTime)
		{
			return;
		}
		else 
		{
			disabled = false;
		}
		
		base.DragStarted (position, fingerId);
	}

	public override void Tap (Vector2 position, Vector2 startPosition, int fingerId)
	{
		if ( disabled) 
		{
			return;
		}

		// The counter restarts here, and Update counts it up while disabled stays true.
		timeSinceLastPressed = 0f;

		disabled = true;
		
		base.Tap (position, startPosition, fingerId);
		
		// The idle sway timer in Update stops for good once this is set.
		hasTappedButton = true;
	}

	public override void RunTapAnimation()
	{
		// Shrinks to 95% over 0.15 s, then returns to full size over 0.2 s.
		const float ShrinkAndGrowAnimTime 	= 0.15f;
		Holoville.HOTween.Sequence sequence = new Holoville.HOTween.Sequence();

		
		sequence.Append(
			Holoville.HOTween.HOTween.To(transform, ShrinkAndGrowAnimTime, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one * 0.95f ).Ease(Holoville.HOTween.EaseType.EaseInOutBounce)));
		
		sequence.Append(
			Holoville.HOTween.HOTween.To(transform, ShrinkAndGrowAnimTime + 0.05f, new Holoville.HOTween.TweenParms().Prop("localScale", Vector3.one).Ease(Holoville.HOTween.EaseType.EaseOutSine)));

		sequence.Play();
	}
	
	void Update()
	{
		if (disabled)
		{
			timeSinceLastPressed += Time.deltaTime;	
		}

		if (!hasTappedButton)
		{
			timer += Time.deltaTime;
			
			if (timer > maxPanelShownFrequency)
			{
				timer = 20.0f;
				RunSwayAnimation();
			}
		}
	}
	
	private void RunSwayAnimation()
	{
		// Stops any running sway and zeroes the parent's rotation, so the relative tweens below do
		// not stack on a half-finished sway.
		if (swaySequence != null)
		{
			swaySequence.Kill();
			transform.parent.transform.eulerAngles = Vector3.zero;
		}
		swaySequence = new Holoville.HOTween.Sequence();
		
		// The relative steps +7, −14, +11 and −4 pass through 7°, −7° and 4° and end at 0°, back
		// where the sway began.
		swaySequence.Append(Holoville.HOTween.HOTween.To(transform.parent.transform, 
		                                                 0.5f, 
		                                                 new Holoville.HOTween.TweenParms()
		                                                 .Prop("eulerAngles", new Vector3(0, 0, 7), true)
		                                                 .Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		
		swaySequence.Append(Holoville.HOTween.HOTween.To(transform.parent.transform,
		                                                 0.5f, 
		                                                 new Holoville.HOTween.TweenParms()
		                                                 .Prop("eulerAngles", new Vector3(0, 0, -14), true)
		                                                 .Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		
		swaySequence.Append(Holoville.HOTween.HOTween.To(transform.parent.transform,
		                                                 0.5f, 
		                                                 new Holoville.HOTween.TweenParms()
		                                                 .Prop("eulerAngles", new Vector3(0, 0, 11), true)
		                                                 .Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		
		swaySequence.Append(Holoville.HOTween.HOTween.To(transform.parent.transform,
		                                                 0.3f, 
		                                                 new Holoville.HOTween.TweenParms()
		                                                 .Prop("eulerAngles", new Vector3(0, 0, -4), true)
		                                                 .Ease(Holoville.HOTween.EaseType.EaseInOutSine)));
		
		swaySequence.Play();
	}

	public override int GetSortingOrder ()
	{
		// Returns a fixed value instead of the renderer's computed sortingOrder.
		return 10000;
	}

	void OnDisable()
	{
		this.UnsubscribeFromEvent<Button.ButtonEvent>(this.OnToggleSideWalk);
	}
	
	/// <summary>
	/// Subscribing only while enabled keeps toggle events from reaching a disabled button.
	/// </summary>
	void OnEnable()
	{
		this.SubscribeToEvent<Button.ButtonEvent>(this.OnToggleSideWalk);
	}
    
    void OnToggleSideWalk(Button.ButtonEvent e)
    {
        if (e.Name != this.EventName)
        {
            return;
        }

		// Compares sprite references, so the swap alternates only between the two sprites loaded
		// in Start.
		if (spriteRen.sprite == closedSprite) 
		{
			spriteRen.sprite = openSprite;
		}
		else 
		{
			spriteRen.sprite = closedSprite;
		}
	}

}
