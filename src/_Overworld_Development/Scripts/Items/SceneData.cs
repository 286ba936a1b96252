/*
 * Serializable record of one scene's saved state, stored in PersistentData. It holds the scene's
 * name, whether it has been set up, and object-record lists for draggable, static, removed and
 * added objects and for characters holding items. Each list becomes an XML element whose entries
 * are named Object.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class SceneData
{
	[XmlAttribute("SceneHasBeenInitialized")]
	public bool SceneHasBeenInitialized = false;

	[XmlAttribute("SceneName")]
	public string SceneName = string.Empty;

	[XmlArray("DraggableObjectsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> DraggableObjectsInScene = new List<TravelObjectData>();

	[XmlArray("StaticObjectsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> StaticObjectsInScene = new List<TravelObjectData>();

	[XmlArray("RemovedObjects")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> RemovedTravelObjectDatas = new List<TravelObjectData>();

	[XmlArray("AddedObjects")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> AddedTravelObjectDatas = new List<TravelObjectData>();

	[XmlArray("CharactersWithItemsInScene")]
	[XmlArrayItem("Object")]
	public List<TravelObjectData> CharactersWithItemsInScene = new List<TravelObjectData>();
}
