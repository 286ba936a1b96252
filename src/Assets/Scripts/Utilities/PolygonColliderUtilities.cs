using UnityEngine;
using System.Linq;

// Edges and corners of a PolygonCollider2D in the collider's local units (Surface).
public class PolygonColliderUtilities
{
	private static PolygonColliderUtilities instance;

	public static PolygonColliderUtilities Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PolygonColliderUtilities();
			}
			return instance;
		}
	}

	public float BottomEdge(PolygonCollider2D collider)
	{
		return collider.points.Min(point => point.y);
	}

	public float TopEdge(PolygonCollider2D collider)
	{
		return collider.points.Max(point => point.y);
	}

	public float LeftEdge(PolygonCollider2D collider)
	{
		return collider.points.Min(point => point.x);
	}

	public float RightEdge(PolygonCollider2D collider)
	{
		return collider.points.Max(point => point.x);
	}

	// Corners: the outermost point (in x) of the upper or lower half of the polygon.
	public Vector2 TopRightPolygonPoint(PolygonCollider2D collider)
	{
		return CornerPoint(collider, true, true);
	}

	public Vector2 TopLeftPolygonPoint(PolygonCollider2D collider)
	{
		return CornerPoint(collider, true, false);
	}

	public Vector2 BottomRightPolygonPoint(PolygonCollider2D collider)
	{
		return CornerPoint(collider, false, true);
	}

	public Vector2 BottomLeftPolygonPoint(PolygonCollider2D collider)
	{
		return CornerPoint(collider, false, false);
	}

	private Vector2 CornerPoint(PolygonCollider2D collider, bool top, bool right)
	{
		float middleY = (TopEdge(collider) + BottomEdge(collider)) * 0.5f;
		bool found = false;
		Vector2 corner = Vector2.zero;

		foreach (Vector2 point in collider.points)
		{
			bool inHalf = top ? point.y > middleY : point.y < middleY;
			if (!inHalf)
			{
				continue;
			}

			if (!found)
			{
				corner = point;
				found = true;
				continue;
			}

			float dx = right ? point.x - corner.x : corner.x - point.x;
			float dy = top ? point.y - corner.y : corner.y - point.y;
			if (dx > 0 || (dx == 0 && dy > 0))
			{
				corner = point;
			}
		}

		if (!found)
		{
			// a flat polygon has no halves: its outermost point on that side
			corner = new Vector2(right ? RightEdge(collider) : LeftEdge(collider), top ? TopEdge(collider) : BottomEdge(collider));
		}
		return corner;
	}
}
