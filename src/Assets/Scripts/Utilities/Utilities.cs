using UnityEngine;

public class Utilities
{
	public enum GraphicsGeneration { sd, hd, iPadhd }

	private static Utilities instance;
	private SidewalkSurface sidewalkSurface;

	public static Utilities Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Utilities();
			}
			return instance;
		}
	}

	// sd: 480x320 iPhones; hd: retina iPhones and 1024x768 iPads; iPadhd: retina iPads
	public GraphicsGeneration GetGraphicsGeneration()
	{
		int longestSide = Mathf.Max(Screen.width, Screen.height);
		if (longestSide >= 2048)
		{
			return GraphicsGeneration.iPadhd;
		}
		if (longestSide >= 960)
		{
			return GraphicsGeneration.hd;
		}
		return GraphicsGeneration.sd;
	}

	public string TextureSuffix()
	{
		return GetGraphicsGeneration().ToString();
	}

	public string SetDefaultSuffixInPath(string path)
	{
		return path.Replace("SUFFIX", TextureSuffix());
	}

	// sorting order for a world point: the lower on screen, the further in front
	public int LayerOrderForPosition(Vector3 position)
	{
		Vector2 screenPoint = Camera.main.WorldToScreenPoint(position);
		return Screen.height * 10 - (int)screenPoint.y * 10;
	}

	public SidewalkSurface GetSidewalkSurface()
	{
		if (sidewalkSurface == null)
		{
			sidewalkSurface = Object.FindObjectOfType<SidewalkSurface>();
		}
		return sidewalkSurface;
	}

	public bool SidewalkIsVisible()
	{
		if (Camera.main == null)
		{
			return false;
		}
		CameraMoveToSideWalk cameraMove = Camera.main.GetComponent<CameraMoveToSideWalk>();
		return cameraMove != null && cameraMove.ShowingSidewalk();
	}

	public void AddedToSidewalk(DraggableItem item)
	{
		Character character = item.GetComponent<Character>();
		if (character != null)
		{
			character.IsOnSidewalk = true;
			SidewalkCharacterPositioner positioner = Object.FindObjectOfType<SidewalkCharacterPositioner>();
			if (positioner != null)
			{
				positioner.AddCharacter(character);
			}
		}
		if (TravelObjectsHandler.Instance != null)
		{
			TravelObjectsHandler.Instance.OnAddedToSidewalk(item);
		}
	}

	public void RemovedFromSidewalk(DraggableItem item)
	{
		Character character = item.GetComponent<Character>();
		if (character != null)
		{
			SidewalkCharacterPositioner positioner = Object.FindObjectOfType<SidewalkCharacterPositioner>();
			if (positioner != null)
			{
				positioner.RemoveCharacter(character);
			}
		}
		if (TravelObjectsHandler.Instance != null)
		{
			TravelObjectsHandler.Instance.OnRemovedFromSidewalk(item);
		}
	}
}
