/*
 * Serializable record of one object's saved state, used in scene lists and the sidewalk list. It
 * holds identity and origin strings, asset paths, a parent name, a position, brightness, several
 * state flags and the names it was combined from. Scalar fields are written as attributes on one
 * element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class TravelObjectData
{
	[XmlAttribute("IsSleeping")]
	public bool IsSleeping = false;

	[XmlAttribute("IsSittingDown")]
	public bool IsSittingDown = false;

	[XmlAttribute("AnimationHasBeenToggled")]
	public bool AnimationHasBeenToggled = false;

	[XmlAttribute("UnwrappedGift")]
	public bool UnwrappedGift = false;

	[XmlAttribute("IsCooked")]
	public bool IsCooked = false;

	[XmlAttribute("Name")]
	public string Name = string.Empty;

	[XmlAttribute("UniqueID")]
	public string UniqueID = string.Empty;

	[XmlAttribute("OriginalScene")]
	public string OriginalScene = string.Empty;

	/// <summary>
	/// Each position coordinate starts at −1 until a value is assigned.
	/// </summary>
	[XmlAttribute("xPos")]
	public float xPos = -1f;

	[XmlAttribute("yPos")]
	public float yPos = -1f;

	[XmlAttribute("zPos")]
	public float zPos = -1f;

	[XmlAttribute("PrefabPath")]
	public string PrefabPath = string.Empty;

	[XmlAttribute("TexturePath")]
	public string TexturePath = string.Empty;

	[XmlAttribute("Parent")]
	public string Parent = string.Empty;

	[XmlAttribute("CurrentBrightness")]
	public float CurrentBrightness = 10f;

	[XmlArray("CombinedFrom")]
	[XmlArrayItem("string")]
	public List<string> CombinedFrom = new List<string>();
}
