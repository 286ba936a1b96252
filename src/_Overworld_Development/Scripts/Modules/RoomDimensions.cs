/*
 * Lazily created singleton that measures the camera view and the background's extent when it
 * wakes. It parents itself under Room and takes pixel size from GUICamera if present, otherwise
 * from the main camera. It converts that size to world units via the orthographic size, and when a
 * Background object exists, it grows Bounds to enclose every child sprite's rectangle. Other
 * scripts read the results through read-only properties.
 */
using UnityEngine;

public class RoomDimensions : MonoBehaviour
{
	private static RoomDimensions instance;
	public static RoomDimensions Instance
	{
		get
		{
			if(instance == null)
			{
				// AddComponent on the new active object runs Awake immediately, so the values are
				// ready when the instance is returned.
				instance = new GameObject("RoomDimensions").AddComponent<RoomDimensions>();
			}
			return instance;
		}
	}
	
	void Awake()
	{
		GameObject room = GameObject.Find ("Room");
		this.transform.parent = room.transform;
		
		// Initialize values
		Camera mainCamera = Camera.main;

		if (GameObject.Find ("GUICamera") != null && GameObject.Find ("GUICamera").GetComponent<Camera>() != null)
		{
			mainCamera = GameObject.Find("GUICamera").GetComponent<Camera>();
		}

		this.screenWidthInPixels =  mainCamera.pixelWidth;
		this.screenHeightInPixels = mainCamera.pixelHeight;
		
		// Example: pixel height 768 with orthographic size 5 gives 76.8 pixels per unit, so a
		// width of 1024 pixels is about 13.33 units.
		this.pixelsPerUnit = mainCamera.pixelHeight / (mainCamera.orthographicSize * 2);
		
		this.cameraWidth = this.screenWidthInPixels / this.pixelsPerUnit;
		this.cameraHeight = this.screenHeightInPixels / this.pixelsPerUnit;

		GameObject bgParent = GameObject.Find("Background");

		if (bgParent == null)
		{
			// With no Background object, Bounds stays at its default zero size.
			return;
		}
		
		// These starting extremes are replaced by any sprite inside ±1000 units.
		float minX = 1000;
		float maxX = -1000;
		float minY = 1000;
		float maxY = -1000;
		
		foreach(SpriteRenderer ren in bgParent.GetComponentsInChildren<SpriteRenderer>())
		{
			
			float currMinX = ren.transform.position.x - ren.sprite.bounds.size.x * 0.5f;
			float currMaxX = ren.transform.position.x + ren.sprite.bounds.size.x * 0.5f;
			
			float currMinY = ren.transform.position.y - ren.sprite.bounds.size.y * 0.5f;
			float currMaxY = ren.transform.position.y + ren.sprite.bounds.size.y * 0.5f;
			
			if (currMinX < minX) 
				minX = currMinX;
			if (currMaxX > maxX) 
				maxX = currMaxX;
			
			if (currMinY < minY) 
				minY = currMinY;
			if (currMaxY > maxY) 
				maxY = currMaxY;
		}

		bounds.SetMinMax(new Vector3(minX, minY, 0), new Vector3(maxX, maxY));
	}
	
	
	#region Fields and properties
	
	// Convenient fields
	private float pixelsPerUnit;
	
	private float screenWidthInPixels;
	private float screenHeightInPixels;
	private float cameraWidth;
	private float cameraHeight;

    private Bounds bounds;
	
	public float PixelsPerUnit
	{
		get
		{
			return this.pixelsPerUnit;
		}
	}
	
	public float ScreenWidthInPixels
	{
		get
		{
			return this.screenWidthInPixels;
		}
	}
	
	public float ScreenHeightInPixels
	{
		get
		{
			return this.screenHeightInPixels;
		}
	}	
	
	public float CameraWidth
	{
		get
		{
			return this.cameraWidth;
		}
	}
	
	public float CameraHeight
	{
		get
		{
			return this.cameraHeight;
		}
	}

    public Bounds Bounds
    {
        get { return this.bounds; }
    }

	#endregion
	
}
