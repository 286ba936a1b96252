using UnityEngine;

// What TravelObjectsHandler saves an object under.
public class ItemData : MonoBehaviour
{
	public string uniqueID;
	public string texturePath;
	public bool shouldBeSaved;
}
