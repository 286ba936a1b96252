using System.Collections.Generic;

// A movable object's save data: where it comes from and, for a recipe result, what it was made of
// (each entry: uniqueID, scene).
public class DraggableItemData : ItemData
{
	public string prefabPath;
	public string originalScene;
	public List<List<string>> combinedFrom = new List<List<string>>();
}
