using UnityEngine;
using Holoville.HOTween;

// The title screen's play button; TitleMusic bounces it on the beat.
public class PlayGame : MonoBehaviour
{
	public float bounceScale = 1.15f;
	public float bounceTime = 0.12f;

	private Vector3 originalScale;
	private Sequence bounceSequence;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	public void Bounce()
	{
		if (bounceSequence != null)
		{
			bounceSequence.Kill();
		}
		bounceSequence = new Sequence();
		bounceSequence.Append(HOTween.To(transform, bounceTime, new TweenParms().Prop("localScale", originalScale * bounceScale).Ease(EaseType.EaseOutQuad)));
		bounceSequence.Append(HOTween.To(transform, bounceTime * 2f, new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseOutSine)));
		bounceSequence.Play();
	}
}
