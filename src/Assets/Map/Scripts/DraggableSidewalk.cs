using UnityEngine;

// On the "Sidewalk" GameObject, beside Sidewalk. Dragging a character of the line sideways scrolls
// the whole line (the SidewalkSurface with its characters, and the sidewalk's tiles); a drag that
// turns upward hands the character to the room (DraggableCharacter.DraggedFromSidewalk).
public class DraggableSidewalk : MonoBehaviour
{
	// how far up, as a share of the screen's height, a finger must go to take the character off the line
	public float dragUpDistance = 0.04f;

	private Sidewalk sidewalk;
	private Transform surfaceTransform;
	private SidewalkCharacterPositioner positioner;

	private DraggableCharacter followingCharacter;
	private int followingFingerId = -1;
	private Vector2 lastPosition;
	private Vector2 upwardStartPosition;

	private float minPosition;
	private float maxPosition;

	void Awake()
	{
		sidewalk = GetComponent<Sidewalk>();
	}

	void Start()
	{
		surfaceTransform = Utilities.Instance.GetSidewalkSurface().transform;
		positioner = FindObjectOfType<SidewalkCharacterPositioner>();

		// the characters standing on the sidewalk when the scene starts join the line
		foreach (DraggableCharacter character in surfaceTransform.GetComponentsInChildren<DraggableCharacter>())
		{
			if (character.transform.parent == surfaceTransform)
			{
				Utilities.Instance.AddedToSidewalk(character);
			}
		}
		// they stand in their places in the line, on the sidewalk, wherever they were when they left their room
		foreach (Character character in positioner.CharactersOnSidewalk)
		{
			character.transform.localPosition = new Vector3(character.SidewalkPosition.x, character.SidewalkPosition.y, character.transform.localPosition.z);
		}
	}

	public DraggableCharacter FollowingCharacter()
	{
		return followingCharacter;
	}

	// True when the sidewalk takes the drag: the character stays in the line and the line follows the finger.
	public bool DragStartedWithCharacter(Vector2 position, int fingerId, DraggableCharacter character)
	{
		if (followingCharacter != null || !Utilities.Instance.SidewalkIsVisible())
		{
			return false;
		}

		followingCharacter = character;
		followingFingerId = fingerId;
		lastPosition = position;
		upwardStartPosition = position;
		UpdateMinAndMaxPositions(false);
		return true;
	}

	public void DragMoved(Vector2 position, float deltaTime, int fingerId)
	{
		if (followingCharacter == null || fingerId != followingFingerId)
		{
			return;
		}

		Vector2 move = position - lastPosition;
		if (Mathf.Abs(move.x) >= move.y)
		{
			upwardStartPosition = position;
		}
		else if (position.y - upwardStartPosition.y > Screen.height * dragUpDistance)
		{
			DraggableCharacter character = followingCharacter;
			StopFollowing();
			character.DraggedFromSidewalk(position, fingerId);
			return;
		}

		float dx = ScreenToWorldX(position) - ScreenToWorldX(lastPosition);
		lastPosition = position;
		Scroll(dx);
	}

	public void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
		if (fingerId != followingFingerId)
		{
			return;
		}
		StopFollowing();
	}

	public void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		if (fingerId != followingFingerId)
		{
			return;
		}
		StopFollowing();
	}

	// The line may scroll until its last character is just inside the screen; a line narrower than
	// the screen stays where it is. centerOnCamera puts the line's middle at the camera.
	public void UpdateMinAndMaxPositions(bool centerOnCamera)
	{
		float cameraX = Camera.main.transform.position.x;
		float halfLineWidth = positioner.CharactersOnSidewalk.Count * positioner.targetPositionSpacing * 0.5f;
		float reach = Mathf.Max(0f, halfLineWidth - RoomDimensions.Instance.CameraWidth * 0.5f);

		minPosition = cameraX - reach;
		maxPosition = cameraX + reach;

		if (centerOnCamera)
		{
			MoveLine(cameraX - surfaceTransform.position.x);
		}
	}

	void Scroll(float dx)
	{
		float x = surfaceTransform.position.x;
		float newX = x + dx;
		// never pushed further out than it already is
		if (dx > 0)
		{
			newX = Mathf.Min(newX, Mathf.Max(x, maxPosition));
		}
		else
		{
			newX = Mathf.Max(newX, Mathf.Min(x, minPosition));
		}
		MoveLine(newX - x);
	}

	void MoveLine(float dx)
	{
		if (dx == 0f)
		{
			return;
		}

		// the surface with its characters and the sidewalk with its tiles, whichever way they hang together
		Vector3 offset = new Vector3(dx, 0, 0);
		if (!surfaceTransform.IsChildOf(transform))
		{
			surfaceTransform.position += offset;
		}
		if (!transform.IsChildOf(surfaceTransform))
		{
			transform.position += offset;
		}
		sidewalk.UpdateWrapping();
	}

	void StopFollowing()
	{
		followingCharacter = null;
		followingFingerId = -1;
	}

	float ScreenToWorldX(Vector2 position)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0)).x;
	}
}
