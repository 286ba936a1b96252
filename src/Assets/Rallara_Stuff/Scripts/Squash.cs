using UnityEngine;
using Holoville.HOTween;

// Squashes a map button on the music's beats and while a finger holds it down.
public class Squash : MonoBehaviour
{
	public float squashAmount = 0.08f;
	public float bigSquashAmount = 0.15f;
	public float squashTime = 0.1f;
	public float pushedScale = 0.9f;

	private Vector3 originalScale;
	private Sequence squashSequence;
	private bool isPushed = false;
	private bool stopped = false;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	// Flattens and springs back; big on the beats where every button squashes.
	public void DoSquash(bool big)
	{
		if (stopped || isPushed)
		{
			return;
		}

		float amount = big ? bigSquashAmount : squashAmount;
		Vector3 squashed = new Vector3(originalScale.x * (1f + amount), originalScale.y * (1f - amount), originalScale.z);

		PlaySequence(HOTween.To(transform, squashTime, new TweenParms().Prop("localScale", squashed).Ease(EaseType.EaseOutQuad)),
		             HOTween.To(transform, squashTime * 2f, new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseOutSine)));
	}

	public void SetPushed(bool pushed)
	{
		if (stopped || pushed == isPushed)
		{
			return;
		}
		isPushed = pushed;

		Vector3 target = pushed ? originalScale * pushedScale : originalScale;
		PlaySequence(HOTween.To(transform, squashTime, new TweenParms().Prop("localScale", target).Ease(pushed ? EaseType.EaseOutQuad : EaseType.EaseOutSine)));
	}

	// No more squashing: back to its own size for good.
	public void Stop()
	{
		stopped = true;
		isPushed = false;
		PlaySequence(HOTween.To(transform, squashTime, new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseOutSine)));
	}

	// The scale tweens, one after the other, in place of the ones under way.
	void PlaySequence(params Tweener[] tweens)
	{
		if (squashSequence != null)
		{
			squashSequence.Kill();
		}
		squashSequence = new Sequence();
		foreach (Tweener tween in tweens)
		{
			squashSequence.Append(tween);
		}
		squashSequence.Play();
	}
}
