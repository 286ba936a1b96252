using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AnimatedButton : Button, IInputReceiver
{
	public float fadeAwayTime = 0.3f;

	protected Vector3 originalScale = Vector3.one;
	private Sequence tapSequence;

	public virtual void Start()
	{
		originalScale = transform.localScale;
	}

	// A press only counts when the finger lifts as a tap.
	public virtual void DragStarted(Vector2 position, int fingerId)
	{
	}

	public virtual void DragMoved(Vector2 position, float deltaTime, int fingerId)
	{
	}

	public virtual void DragEnded(Vector2 position, Vector2 startPosition, float deltaTime, int fingerId)
	{
	}

	public virtual void Tap(Vector2 position, Vector2 startPosition, int fingerId)
	{
		RunTapAnimation();
		SendButtonEvent();
	}

	// A press bounce: in and back out.
	public virtual void RunTapAnimation()
	{
		if (tapSequence != null)
		{
			tapSequence.Kill();
		}
		tapSequence = new Sequence();
		tapSequence.Append(HOTween.To(transform, 0.1f, new TweenParms().Prop("localScale", originalScale * 0.85f).Ease(EaseType.EaseOutSine)));
		tapSequence.Append(HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", originalScale).Ease(EaseType.EaseOutSine)));
		tapSequence.Play();
	}

	// Fades the button out; it takes no more touches.
	public void StartFadeAway()
	{
		collider2D.enabled = false;
		StartCoroutine(FadeAway());
	}

	IEnumerator FadeAway()
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		Color[] startColors = new Color[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
		{
			startColors[i] = renderers[i].color;
		}

		float time = 0f;
		while (time < fadeAwayTime)
		{
			time += Time.deltaTime;
			float alpha = 1f - Mathf.Clamp01(time / fadeAwayTime);
			for (int i = 0; i < renderers.Length; i++)
			{
				Color c = startColors[i];
				c.a *= alpha;
				renderers[i].color = c;
			}
			yield return null;
		}
	}

	public virtual int GetSortingOrder()
	{
		return renderer.sortingOrder;
	}

	public float GetZValue()
	{
		return transform.position.z;
	}

	public bool CanBeDragged()
	{
		return false;
	}
}
