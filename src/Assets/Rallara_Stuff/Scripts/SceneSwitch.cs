using UnityEngine;
using System.Collections;

// Fades the screen out in front of the main camera, then loads the next level.
public class SceneSwitch : MonoBehaviour
{
	private static SceneSwitch instance;
	public static SceneSwitch Instance
	{
		get { return instance; }
	}

	public float fadeTime = 0.5f;
	public Color fadeColor = Color.black;

	private bool fading = false;
	public bool Fading
	{
		get { return fading; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void StartFadeOutCustom(string level, bool saveScene = true)
	{
		if (fading)
		{
			return;
		}
		fading = true;
		StartCoroutine(FadeOutAndLoad(level, saveScene));
	}

	IEnumerator FadeOutAndLoad(string level, bool saveScene)
	{
		SpriteRenderer fader = CreateFader();
		float time = 0f;
		while (time < fadeTime)
		{
			time += Time.deltaTime;
			Color c = fadeColor;
			c.a = Mathf.Clamp01(time / fadeTime);
			fader.color = c;
			yield return null;
		}

		if (saveScene && TravelObjectsHandler.Instance != null)
		{
			TravelObjectsHandler.Instance.OnLeaveScene();
		}
		Application.LoadLevel(level);
	}

	// A one-pixel sprite stretched over everything the main camera sees, drawn in front of all.
	SpriteRenderer CreateFader()
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, Color.white);
		texture.Apply();
		SpriteRenderer fader = Camera.main.AddChild<SpriteRenderer>();
		fader.name = "SceneSwitchFade";
		fader.sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 1f);
		fader.transform.localPosition = new Vector3(0, 0, 1f);
		fader.transform.localScale = new Vector3(1000f, 1000f, 1f);
		fader.sortingLayerName = "Items";
		fader.sortingOrder = short.MaxValue;
		Color c = fadeColor;
		c.a = 0f;
		fader.color = c;
		return fader;
	}
}
