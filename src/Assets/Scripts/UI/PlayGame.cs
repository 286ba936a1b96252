using UnityEngine;
using Holoville.HOTween;

// The title screen's play button; TitleMusic bounces it on the beat, a tap starts the game at the Map.
public class PlayGame : AnimatedButton
{
	public float bounceScale = 1.15f;
	public float bounceTime = 0.12f;

	private Sequence bounceSequence;

	public override void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		base.Tap(position, startPosition, fingerId);
		SceneSwitch.Instance.StartFadeOutCustom("Map", false);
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
