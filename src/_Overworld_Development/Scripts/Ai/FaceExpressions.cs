using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FaceExpressions : MonoBehaviour
{
	public SpriteRenderer FaceSpriteRenderer;

	private EyeBlink eyeBlink;
	private string spritePath;
	private string spriteNamePrefix;
	private Sprite defaultFaceSprite;
	private Dictionary<string, Sprite> expressionSprites = new Dictionary<string, Sprite>();

	void Awake()
	{
		eyeBlink = GetComponent<EyeBlink>();

		if (FaceSpriteRenderer == null)
		{
			foreach (SpriteRenderer r in GetComponentsInChildren<SpriteRenderer>())
			{
				if (r.gameObject.name.Contains("Face_Default"))
				{
					FaceSpriteRenderer = r;
					break;
				}
			}
		}

		string suffix = Utilities.Instance.TextureSuffix();
		string characterName = gameObject.name.Replace("(Clone)", string.Empty);
		spritePath = "Graphics/Characters/" + characterName + "_" + suffix + "/Character_" + characterName;
		spriteNamePrefix = "Character_" + characterName + "_Face_";

		defaultFaceSprite = GetExpressionSprite("Default");
		if (defaultFaceSprite == null && FaceSpriteRenderer != null)
		{
			defaultFaceSprite = FaceSpriteRenderer.sprite;
		}
	}

	private Sprite GetExpressionSprite(string expression)
	{
		Sprite sprite;
		if (expressionSprites.TryGetValue(expression, out sprite))
		{
			return sprite;
		}

		sprite = SpriteTextureLoader.GetSprite(spritePath, spriteNamePrefix + expression);
		if (sprite == null)
		{
			sprite = Resources.Load<Sprite>(spritePath + "_Face_" + expression);
		}
		expressionSprites[expression] = sprite;
		return sprite;
	}

	// Shows the expression; with a duration it goes back to the default face after that time.
	public void PlayExpression(string expression, float duration = 0f)
	{
		Sprite sprite = GetExpressionSprite(expression);
		if (sprite == null || FaceSpriteRenderer == null)
		{
			Debug.LogWarning(gameObject.name + " has no face for expression " + expression);
			return;
		}

		StopCoroutine("ReturnToDefaultExpression");

		if (eyeBlink != null)
		{
			eyeBlink.PauseBlink();
		}
		FaceSpriteRenderer.sprite = sprite;

		if (duration > 0f)
		{
			StartCoroutine("ReturnToDefaultExpression", duration);
		}
	}

	public void PlayDefaultExpression()
	{
		StopCoroutine("ReturnToDefaultExpression");

		if (FaceSpriteRenderer != null)
		{
			FaceSpriteRenderer.sprite = defaultFaceSprite;
		}
		if (eyeBlink != null)
		{
			eyeBlink.ResumeBlink();
		}
	}

	private IEnumerator ReturnToDefaultExpression(float duration)
	{
		yield return new WaitForSeconds(duration);
		PlayDefaultExpression();
	}
}
