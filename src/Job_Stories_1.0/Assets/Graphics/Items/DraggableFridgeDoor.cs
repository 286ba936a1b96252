/*
 * Constrained drag that springs back to its start position after release. Any new touch or move by
 * the owning finger kills a running return tween, so the finger and the tween never both move the
 * door.
 */
using UnityEngine;

using Holoville.HOTween;

public class DraggableFridgeDoor : DraggableConstrained, IInputReceiver
{
	Tweener returnAnim;
	
	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}
	
	public override void DragStarted(Vector2 position, int fingerId)
	{
		// This check repeats the base guard so that a second finger cannot kill the return tween
		// of a door that is already held.
		if (currentFingerId != -1)
		{
			return;
		}
		
		if (returnAnim != null)
		{
			returnAnim.Kill();
		}
		
		base.DragStarted(position, fingerId);
	}
	
	public override void DragMoved (Vector2 position, float deltaTime, int fingerId)
	{
		if (fingerId != currentFingerId)
		{
			return;
		}
		
		if (returnAnim != null)
		{
			returnAnim.Kill();
		}
		
		base.DragMoved(position, deltaTime, fingerId);
	}

	public override void DragEnded (Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
		if (fingerId != currentFingerId)
		{
			return;
		}
		
		if (returnAnim != null)
		{
			returnAnim.Kill();
		}
		
		// After a 0.2 second delay, the door eases back over 1.3 seconds. z is set to 0, not to
		// the start z.
		returnAnim = HOTween.To(transform, 1.3f, new TweenParms().Prop("position", new Vector3(startPos.x, startPos.y, 0)).Ease(EaseType.EaseInSine).Delay(0.2f));
		
		base.DragEnded(position, startPosition, deltaTime, fingerId);
	}
}
