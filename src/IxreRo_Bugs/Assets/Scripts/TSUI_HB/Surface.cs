/*
 * Base behaviour for anything items can be placed on. It keeps an ordered list of GeneralItems and
 * measures its edges from a PolygonCollider2D if present, else from its BoxCollider2D. Start
 * caches the polygon's corner points and schedules a one-time rebuild of the list from child
 * objects 0.2 s later. Adding an item places it in the list by the height of its bottom through
 * IndexInList. SortItems then gives each item a z offset from its list position, updates sorting
 * layers and recurses into items that are themselves surfaces holding items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Surface : MonoBehaviour
{	
	// ------------------------------ ATTACHED PROPERTIES ------------------------------
	public bool hasLimitedHeight = false;
	public bool onlyForCharacters = false;
	public float itemOffsetY;
	private BoxCollider2D box;
	private PolygonCollider2D polygonCollider;
	public bool hasDoneInitialSorting = false;
	
	// ------------------------------ CLASS PROPERTIES ------------------------------
	
	protected ArrayList itemsOnSurface = new ArrayList();
	
	/// <summary>
	/// These corners hold -1000 in both coordinates until Start sets them, which happens only when
	/// a PolygonCollider2D exists.
	/// </summary>
	private Vector2 topRightPolygonPoint = new Vector2(-1000,-1000);
	private Vector2 topLeftPolygonPoint = new Vector2(-1000,-1000);
	private Vector2 bottomRightPolygonPoint = new Vector2(-1000,-1000);
	private Vector2 bottomLeftPolygonPoint = new Vector2(-1000,-1000);
	
	// ------------------------------ GETTERS AND SETTERS ------------------------------
	public int NumberOfItems()
	{
		return itemsOnSurface.Count;
	}
	
	public ArrayList ItemsOnSurface
	{
		get {
			
			return itemsOnSurface;
		}
	}

	public BoxCollider2D Box
	{
		get {
			// The collider is looked up lazily, and the lookup is retried on each access while no
			// BoxCollider2D is found.
			if (box == null) 
			{
				box = GetComponent<BoxCollider2D>();
			}
			return box;
		}
	}

	public PolygonCollider2D PolygonCollider
	{
		get {
			if (polygonCollider == null) 
			{
				polygonCollider = GetComponent<PolygonCollider2D>();
			}
			return polygonCollider;
		}
	}
	
	public float BottomEdge()
	{

		// Polygon edges come from PolygonColliderUtilities as offsets added to the transform
		// position; box edges are position plus center, minus or plus half the size.
		if (PolygonCollider != null) 
		{
			return transform.position.y + PolygonColliderUtilities.Instance.BottomEdge(PolygonCollider);
		}
		return transform.position.y + Box.center.y - Box.size.y*0.5f;
	}

	public float TopEdge()
	{
		if (PolygonCollider != null) 
		{
			return transform.position.y + PolygonColliderUtilities.Instance.TopEdge(PolygonCollider);
		}
		return transform.position.y + Box.center.y + Box.size.y*0.5f;
	}

	public float LeftEdge()
	{

		if (PolygonCollider != null) 
		{
			return transform.position.x + PolygonColliderUtilities.Instance.LeftEdge(PolygonCollider);
		}
		return transform.position.x + Box.center.x - Box.size.x*0.5f;
	}

	public float RightEdge()
	{
		if (PolygonCollider != null) 
		{
			return transform.position.x + PolygonColliderUtilities.Instance.RightEdge(PolygonCollider);
		}
		
		return transform.position.x + Box.center.x + Box.size.x*0.5f;
	}

	public float RightmostPointAtYPos(float yPos)
	{
		if (PolygonCollider == null) 
		{
			return RightEdge();
		}
		
		// C is the angle between the right edge and the vertical, and tan(C) times the height
		// above the bottom corner gives the sideways shift. Example: bottom (2,0), top (1,2), yPos
		// one unit above the transform. This gives bc 2, ca 2.236, tan(C) 0.5 and a shift of 0.5,
		// negated to -0.5, so the result is x + 1.5.
		float bc = topRightPolygonPoint.y - bottomRightPolygonPoint.y;
		float ca = (topRightPolygonPoint - bottomRightPolygonPoint).magnitude;
		float C = Mathf.Acos(bc/ca);
		float opposite = yPos - (transform.position.y + bottomRightPolygonPoint.y);
		float adjacent = Mathf.Tan(C)*opposite;
		// When the bottom corner lies right of the top corner, the edge slants left going up, so
		// the shift is made negative.
		if (bottomRightPolygonPoint.x > topRightPolygonPoint.x) 
		{
			adjacent*=-1;
		}
		
		return transform.position.x + bottomRightPolygonPoint.x + adjacent;
	}

	public float LeftmostPointAtYPos(float yPos)
	{
		if (PolygonCollider == null) 
		{
			return LeftEdge();
		}
		
		float bc = topLeftPolygonPoint.y - bottomLeftPolygonPoint.y;
		float ca = (topLeftPolygonPoint - bottomLeftPolygonPoint).magnitude;
		float C = Mathf.Acos(bc/ca);
		float opposite = yPos - (transform.position.y + bottomLeftPolygonPoint.y);
		float adjacent = Mathf.Tan(C)*opposite;
		if (bottomLeftPolygonPoint.x > topLeftPolygonPoint.x) 
		{
			adjacent*=-1;
		}

		return transform.position.x + bottomLeftPolygonPoint.x + adjacent;
	}

	// ------------------------------ UNITY METHODS ------------------------------
	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		if (PolygonCollider != null) 
		{
			topRightPolygonPoint = PolygonColliderUtilities.Instance.TopRightPolygonPoint(PolygonCollider);
			topLeftPolygonPoint = PolygonColliderUtilities.Instance.TopLeftPolygonPoint(PolygonCollider);
			bottomRightPolygonPoint = PolygonColliderUtilities.Instance.BottomRightPolygonPoint(PolygonCollider);
			bottomLeftPolygonPoint = PolygonColliderUtilities.Instance.BottomLeftPolygonPoint(PolygonCollider);
		}
		// Subclass overrides of Start must call this base method to get the delayed initial
		// sorting.
		StartCoroutine(DoInitialSortingAfterDelay(0.2f));
	}

	public virtual bool ItemFitsOnSurface(Bounds itemBounds)
	{
		// Height is tested only when hasLimitedHeight is set; width is always tested.
		if (hasLimitedHeight) 
		{
			if (TopEdge() - BottomEdge() < itemBounds.size.y) 
			{
				return false;
			}
		}
		
		if (RightEdge() - LeftEdge() < itemBounds.size.x) 
		{
			return false;
		}
		return true;
	}
	
	public bool ItemIsOnSurface(Bounds itemBounds)
	{
		// Only the item's bottom-center point counts, and it must lie strictly inside the edges,
		// so an item resting exactly on the bottom edge is not on the surface.
		Vector2 bottomCenter = new Vector2(itemBounds.center.x,itemBounds.center.y-itemBounds.size.y*0.5f);
		
		if (bottomCenter.x > LeftEdge() && 
		    bottomCenter.x < RightEdge() && 
		    bottomCenter.y < TopEdge() && 
		    bottomCenter.y > BottomEdge()) 
		{
			return true;
			
		}
		
		return false;
	}
	
	public virtual void AddItemToSurface(GeneralItem item, float itemPositionY) 
	{
		// A duplicate is taken out and reinserted at its newly computed index, leaving one copy.
		if (itemsOnSurface.Contains(item)) 
		{
			Debug.LogWarning("Warning! " + item.gameObject.name + " is already on surface: " + gameObject.name);
			itemsOnSurface.Remove(item);
		}
		
		int insertionIndex = IndexInList(item, itemsOnSurface, itemPositionY,false);
		
		itemsOnSurface.Insert(insertionIndex, item);
		
		// The new item's layer is set from the requested y. SortItems skips this item, so the
		// value is not replaced by its current position.
		item.UpdateSortingLayer(itemPositionY);
		
		SortItems(item,itemPositionY);

		if (item is DraggableItem) 
		{
			if (Utilities.Instance.GetSidewalkSurface() != null) 
			{
				if (item.gameObject.transform.IsChildOf(Utilities.Instance.GetSidewalkSurface().transform)) 
				{
					Utilities.Instance.AddedToSidewalk ((DraggableItem)item);
				}
			}
		}

	}

	public virtual void RemoveItemFromSurface(GeneralItem item) 
	{
		itemsOnSurface.Remove(item);		
	}
	
	// ------------------------------ SORTING ------------------------------
	
	protected IEnumerator DoInitialSortingAfterDelay(float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		// This rebuilds the list; SortItems() then passes no item, so every item's sorting layer
		// is refreshed.
		DoInitialSorting ();
		SortItems ();
	}
	
	public virtual void DoInitialSorting()
	{

		// Runs only once; a surface whose hasDoneInitialSorting is already true keeps its current
		// list.
		if (hasDoneInitialSorting) 
		{
			return;
		}
		
		hasDoneInitialSorting = true;
		
		itemsOnSurface.Clear();
		// Only direct children that have a GeneralItem are collected, ordered by world y and, on
		// ties, by z.
		foreach (Transform child in transform) 
		{
			GeneralItem item = child.gameObject.GetComponent<GeneralItem>();
			
			if (item == null) 
			{
				continue;
			}
			
			int insertIndex = IndexInList(item, itemsOnSurface, child.position.y,true);
			
			itemsOnSurface.Insert(insertIndex, item);
			
		}
	}
	
	public virtual void SortItems()
	{
		SortItems((GeneralItem)null,0);
	}
	
	public virtual void SortItems(GeneralItem itemToSort, float targetPosY)
	{
		
		float transformOrder = 0.001f;
		int offset = 1; 
		for (int j = 0; j < itemsOnSurface.Count; j++) 
		{
			GeneralItem item = (GeneralItem)itemsOnSurface[j];    
			
			// Later list entries get more negative local z: the first gets -0.001 and the second
			// -0.002.
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, -transformOrder*((int)offset));
			
			if (item != itemToSort) 
			{
				item.UpdateSortingLayer(item.transform.position.y);
			}
			// Items that are themselves surfaces holding items re-sort their own contents.
			if (item.GetComponent<Surface>() != null && item.GetComponent<Surface>().NumberOfItems() > 0) 
			{
				item.GetComponent<Surface>().SortItems();
			}
			offset++;
		}
	}
	
	
	/// <summary>
	/// Returns the index of the first listed item whose bottom lies below the new item's bottom,
	/// which keeps the list ordered from highest bottom to lowest. targetPosY is treated as the
	/// item's center y. Example: with bottoms 3.0 and 2.0, a targetPosY of 2.5 and an extents.y of
	/// 0.25 give 2.25. That is not above 3.0 but is above 2.0, so the index is 1.
	/// </summary>
	protected virtual int IndexInList(GeneralItem item, ArrayList tempList, float targetPosY, bool useZPos) 
	{
		if (tempList.Count == 0) 
		{
			return 0;
		}
		
		int insertionIndex = -1;
		int offset = 0;
		foreach (GeneralItem surfaceItem in tempList)
		{
			
			float surfaceBottom = surfaceItem.GetBottomPos();
			
			Bounds itemBounds = item.BoundsOnSurface(this);
			
			float interestBottom = targetPosY - itemBounds.extents.y;
			
			// Rounding to 3 decimals makes bottoms that differ only by float noise compare as
			// equal.
			if (System.Math.Round((double)interestBottom, 3) > System.Math.Round((double)surfaceBottom, 3)) 
			{
				insertionIndex = (int)offset;
				break;
			}
			
			else if (useZPos && System.Math.Round((double)interestBottom,3) == System.Math.Round((double)surfaceBottom,3))
			{
				// On an equal bottom when useZPos is set, an item with smaller z goes right after
				// that item; otherwise the scan continues.
				if (System.Math.Round((double)item.gameObject.transform.position.z, 3) < System.Math.Round((double)surfaceItem.gameObject.transform.position.z, 3)) 
				{
					insertionIndex = (int)offset + 1;
					break;
				}
			}
			
			offset++;
		}
		// if still didn't find it
		
		if (insertionIndex == -1) 
		{
			// No lower bottom was found, so the item goes at the end.
			insertionIndex = tempList.Count;
		}
		
		return insertionIndex;

	}
}
