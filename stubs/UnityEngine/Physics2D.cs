// Stand-in for Unity 4's 2D physics queries: Collider2D, BoxCollider2D, PolygonCollider2D, RaycastHit2D and
// Physics2D.RaycastAll. Shapes live in world space through the transform's position, lossy scale and z rotation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		// The outline in the collider's local units (before position, scale and rotation).
		internal abstract Vector2[] LocalPath();

		// Unity sizes a new 2D collider to the sprite beside it; null when there is none.
		internal Bounds? SpriteBounds()
		{
			SpriteRenderer sr = gameObject == null ? null : gameObject.GetComponent<SpriteRenderer>();
			if (sr == null || sr.sprite == null) return null;
			return sr.sprite.bounds;
		}

		internal Vector2[] WorldPath()
		{
			Vector2[] local = LocalPath();
			Vector3 pos = transform.position, scale = transform.lossyScale;
			float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = MathF.Cos(a), s = MathF.Sin(a);
			Vector2[] world = new Vector2[local.Length];
			for (int i = 0; i < local.Length; i++)
			{
				float x = local[i].x * scale.x, y = local[i].y * scale.y;
				world[i] = new Vector2(pos.x + c * x - s * y, pos.y + s * x + c * y);
			}
			return world;
		}

		public Bounds bounds
		{
			get
			{
				Vector2[] path = WorldPath();
				float z = transform.position.z;
				if (path.Length == 0) return new Bounds(new Vector3(transform.position.x, transform.position.y, z), Vector3.zero);
				Bounds b = new Bounds(new Vector3(path[0].x, path[0].y, z), Vector3.zero);
				foreach (Vector2 p in path) b.Encapsulate(new Vector3(p.x, p.y, z));
				return b;
			}
		}

		public bool OverlapPoint(Vector2 point) { return Contains(WorldPath(), point); }

		internal static bool Contains(Vector2[] poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				Vector2 a = poly[i], b = poly[j];
				if (OnSegment(a, b, p)) return true;
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
			}
			return inside;
		}

		static bool OnSegment(Vector2 a, Vector2 b, Vector2 p)
		{
			float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
			if (Math.Abs(cross) > 1e-6f) return false;
			return p.x >= Math.Min(a.x, b.x) - 1e-6f && p.x <= Math.Max(a.x, b.x) + 1e-6f
				&& p.y >= Math.Min(a.y, b.y) - 1e-6f && p.y <= Math.Max(a.y, b.y) + 1e-6f;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		bool shaped;
		Vector2 boxSize = new Vector2(1, 1), boxCenter;

		void Shape()
		{
			if (shaped) return;
			Bounds? sb = SpriteBounds();
			if (sb == null) return;
			shaped = true;
			boxSize = sb.Value.size;
			boxCenter = sb.Value.center;
		}

		public Vector2 size { get { Shape(); return boxSize; } set { Shape(); shaped = true; boxSize = value; } }
		public Vector2 center { get { Shape(); return boxCenter; } set { Shape(); shaped = true; boxCenter = value; } }

		internal override Vector2[] LocalPath()
		{
			Vector2 h = size * 0.5f, c = center;
			return new[] { new Vector2(c.x - h.x, c.y - h.y), new Vector2(c.x + h.x, c.y - h.y), new Vector2(c.x + h.x, c.y + h.y), new Vector2(c.x - h.x, c.y + h.y) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] path;

		public Vector2[] points
		{
			get
			{
				if (path == null)
				{
					Bounds? sb = SpriteBounds();
					Vector3 min = sb == null ? new Vector3(-0.5f, -0.5f, 0) : sb.Value.min, max = sb == null ? new Vector3(0.5f, 0.5f, 0) : sb.Value.max;
					path = new[] { new Vector2(min.x, min.y), new Vector2(max.x, min.y), new Vector2(max.x, max.y), new Vector2(min.x, max.y) };
				}
				return (Vector2[])path.Clone();
			}
			set { path = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		internal override Vector2[] LocalPath() { return points; }
	}

	public struct RaycastHit2D
	{
		Collider2D hitCollider;
		public Vector2 point;
		public float fraction;
		public float distance;

		internal RaycastHit2D(Collider2D collider, Vector2 point, float distance, float fraction)
		{
			hitCollider = collider; this.point = point; this.distance = distance; this.fraction = fraction;
		}

		public Collider2D collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider == null ? null : hitCollider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.hitCollider != null; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, float.PositiveInfinity); }

		// A zero direction gives every collider containing the origin; otherwise those the segment
		// origin..origin+direction*distance crosses, nearest first (one starting inside is hit at the origin).
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			bool still = direction.sqrMagnitude < 1e-12f;
			Vector2 d = still ? Vector2.zero : direction.normalized;
			foreach (Collider2D col in Object.FindObjectsOfType<Collider2D>())
			{
				if (!col.enabled) continue;
				Vector2[] poly = col.WorldPath();
				if (poly.Length < 3) continue;
				if (Collider2D.Contains(poly, origin)) { hits.Add(new RaycastHit2D(col, origin, 0f, 0f)); continue; }
				if (still) continue;
				float best = float.PositiveInfinity;
				for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				{
					float t = Crossing(origin, d, poly[j], poly[i]);
					if (t >= 0 && t <= distance && t < best) best = t;
				}
				if (!float.IsPositiveInfinity(best))
					hits.Add(new RaycastHit2D(col, origin + d * best, best, float.IsPositiveInfinity(distance) ? 0f : best / distance));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// Distance along the ray (unit direction d) to the segment a..b, or -1 when it misses.
		static float Crossing(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
		{
			Vector2 e = b - a;
			float denom = d.x * e.y - d.y * e.x;
			if (Math.Abs(denom) < 1e-9f) return -1;
			Vector2 ao = a - o;
			float t = (ao.x * e.y - ao.y * e.x) / denom;
			float u = (ao.x * d.y - ao.y * d.x) / denom;
			return u >= -1e-6f && u <= 1 + 1e-6f && t >= 0 ? t : -1;
		}
	}
}
