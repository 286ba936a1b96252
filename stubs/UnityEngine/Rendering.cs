// Stand-in for Unity 4's rendering classes: Camera (orthographic screen/world mapping), Renderer, SpriteRenderer,
// MeshRenderer, ParticleSystemRenderer, Sprite, Texture, Texture2D, TextMesh, ParticleSystem, Animator, and the
// drawing devices GUI.DrawTexture and Handheld.PlayFullScreenMovie, which only record and print.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float near = 0.3f, far = 1000f, fieldOfView = 60f;
		bool customProjection;
		Matrix4x4 projection;

		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);

		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		public Matrix4x4 projectionMatrix
		{
			get { return customProjection ? projection : DefaultProjection(); }
			set { projection = value; customProjection = true; }
		}
		public void ResetProjectionMatrix() { customProjection = false; }

		Matrix4x4 DefaultProjection()
		{
			if (orthographic)
				return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, near, far);
			float f = 1f / MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / aspect; m.m11 = f;
			m.m22 = -(far + near) / (far - near); m.m23 = -2f * far * near / (far - near);
			m.m32 = -1f;
			return m;
		}

		// World units per screen pixel at distance z in front of the camera.
		float UnitsPerPixel(float z)
		{
			float halfHeight = orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return pixelHeight == 0 ? 0f : 2f * halfHeight / pixelHeight;
		}

		// Screen pixels (origin bottom-left, z = distance in front of the camera) to world space.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float u = UnitsPerPixel(position.z);
			Vector3 local = new Vector3((position.x - pixelWidth * 0.5f) * u, (position.y - pixelHeight * 0.5f) * u, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float u = UnitsPerPixel(local.z);
			if (u == 0f) return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
			return new Vector3(local.x / u + pixelWidth * 0.5f, local.y / u + pixelHeight * 0.5f, local.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		// The drawn shape's bounds in the object's own space; a renderer without a shape has none.
		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.zero); }

		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
				return world;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		internal override Bounds LocalBounds() { return sprite == null ? base.LocalBounds() : sprite.bounds; }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { w = width; h = height; name = ""; }

		// A new texture's contents are undefined until set: here they read as clear. Apply uploads to the GPU: none here.
		public void SetPixel(int x, int y, Color color) { if (pixels == null) pixels = new Color[w * h]; pixels[y * w + x] = color; }
		public Color GetPixel(int x, int y) { return pixels == null ? Color.clear : pixels[y * w + x]; }
		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
		Rect spriteRect;
		Texture2D spriteTexture;
		Vector2 normalizedPivot;
		float pixelsPerUnit;

		Sprite() { }

		// pivot is normalized within rect: (0.5, 0.5) is the centre.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsToUnits)
		{
			if (pixelsToUnits <= 0) throw new ArgumentException("pixelsToUnits must be positive");
			return new Sprite { spriteTexture = texture, spriteRect = rect, normalizedPivot = pivot, pixelsPerUnit = pixelsToUnits, name = "" };
		}

		public Rect rect { get { return spriteRect; } }
		public Texture2D texture { get { return spriteTexture; } }

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(spriteRect.width / pixelsPerUnit, spriteRect.height / pixelsPerUnit, 0f);
				return new Bounds(new Vector3((0.5f - normalizedPivot.x) * size.x, (0.5f - normalizedPivot.y) * size.y, 0f), size);
			}
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component
	{
		bool playing;
		public Color startColor = Color.white;
		public float time;
		// Every particle emitted since the system was made (bursts from Emit); nothing here makes them die.
		public int particleCount;

		public bool isPlaying { get { return playing; } }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { ForEach(withChildren, p => p.playing = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { ForEach(withChildren, p => p.playing = false); }
		public void Emit(int count) { if (count > 0) particleCount += count; }

		// Fast-forwards the system by t seconds (it plays from there unless restart is false).
		public void Simulate(float t) { Simulate(t, true, true); }
		public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			ForEach(withChildren, p => { p.time = (restart ? 0f : p.time) + t; p.playing = false; });
		}

		void ForEach(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren) { action(this); return; }
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		// The state last asked for with Play (host-readable; Unity keeps it in its state machine).
		public string playingState { get; private set; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { playingState = stateName; }
	}

	public static class GUI
	{
		// Host-readable: the last texture drawn and where.
		public static Texture lastTexture { get; private set; }
		public static Rect lastRect { get; private set; }
		public static int drawCount { get; private set; }

		public static void DrawTexture(Rect position, Texture image)
		{
			bool changed = !ReferenceEquals(image, lastTexture) || position.x != lastRect.x || position.y != lastRect.y
				|| position.width != lastRect.width || position.height != lastRect.height;
			lastTexture = image; lastRect = position; drawCount++;
			if (changed) Console.WriteLine("[GUI] DrawTexture " + (image == null ? "null" : string.IsNullOrEmpty(image.name) ? image.width + "x" + image.height + " texture" : image.name) + " at " + position);
		}
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		// Host-readable: the last movie asked for.
		public static string lastMoviePath { get; private set; }

		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit);
		}
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			lastMoviePath = path;
			Console.WriteLine("[Handheld] PlayFullScreenMovie " + path + " (" + controlMode + ", " + scalingMode + ")");
			return true;
		}
	}
}
