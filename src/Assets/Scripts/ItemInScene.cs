/*
 * Pairs a travel object's data with its item data in one public-field holder.
 */
using System.Xml.Serialization;


public class ItemInScene
{
	public TravelObjectData tod;
	public ItemData itemData;
}
