/*
 * Lowers a camera, and an optional mirror camera, 4 units when a button event named
 * "ToggleSideWalkView" fires, and raises them again on the next such event. Update then eases both
 * toward their target heights each frame.
 */
using UnityEngine;
public class CameraMoveToSideWalk : MonoBehaviour
{
	private bool showSidewalk;
	private float startYPosition, targetYPosition;
	public Transform mirrorCamera;
	private float startMirrorYPosition, targetMirrorYPosition;
	private string buttonEventName = "ToggleSideWalkView";
	private float lerpSpeed = 4.0f;

	void Awake()
	{
		this.SubscribeToEvent<Button.ButtonEvent>(OnToggleSideWalk);

		startYPosition = transform.position.y;
		targetYPosition = transform.position.y;

		if (mirrorCamera)
		{
			startMirrorYPosition = mirrorCamera.position.y;
			targetMirrorYPosition = mirrorCamera.position.y;
		}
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
		if (e.Name != buttonEventName) return;

		// Each matching event flips the state, so the view alternates between lowered and raised;
		// the targets are always measured from the heights captured in Awake, so repeated toggles
		// never drift further down.
		showSidewalk = !showSidewalk;

		if (showSidewalk)
		{
			AudioManager.Play(AudioParams.Create("callButton"));
			targetYPosition = startYPosition - 4.0f;
			targetMirrorYPosition = startMirrorYPosition - 4.0f;
		}
		else
		{
			targetYPosition = startYPosition;
			targetMirrorYPosition = startMirrorYPosition;
		}
	}

	void Update()
	{
		// Only y is driven; x and z keep whatever they are. The lerp factor deltaTime * 4 closes a
		// fixed share of the remaining gap per frame, e.g. about 6.7% at 60 fps, so motion slows
		// as it nears the target.
		Vector3 targetPosition = transform.position;
		targetPosition.y = targetYPosition;
		if (transform.position != targetPosition)
		{
			transform.position = Vector3.Lerp(transform.position,
										      targetPosition,
											  Time.deltaTime * lerpSpeed);
		}

		if (mirrorCamera)
		{
			Vector3 mirrorTargetPosition = mirrorCamera.position;
			mirrorTargetPosition.y = targetMirrorYPosition;
			mirrorCamera.position = Vector3.Lerp(mirrorCamera.position,
												 mirrorTargetPosition,
												 Time.deltaTime * lerpSpeed);
		}
	}

	public bool ShowingSidewalk()
	{
		return showSidewalk;
	}
}
