/*
 * Hat that places itself on a character's head surface. It starts at the surface's hat bottom
 * edge, is lifted by half its own height, and is then shifted by an offset. The offset is chosen
 * per character name, falling back to a general one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Holoville.HOTween;

public class DraggableHat : DraggableItem
{
	public Vector2 generalOffsetFromCharacter = new Vector2(0, 0);
	
	public List<Vector2> specificOffsetFromCharacter = new List<Vector2>();
	public List<string> characters = new List<string>();
	
	private Dictionary<string, Vector2> characterOffsets = new Dictionary<string, Vector2>();
	
	/// <summary>
	/// Offsets pair with character names by index. When the two lists differ in length, an error is
	/// logged and the map stays empty, so every character uses the general offset. A duplicated
	/// name makes Dictionary.Add throw.
	/// </summary>
	public new void Start()
	{
		base.Start();
		
		if (specificOffsetFromCharacter.Count !=  characters.Count)
		{
			Debug.Log("ERROR! Offsets for " + name + " are not specified correctly");
		}
		else
		{
			int i = 0;
			foreach(string character in characters)
			{
				characterOffsets.Add(character, specificOffsetFromCharacter[i]);
				++i;
			}
		}
	}
	
	public Dictionary<string, Vector2> CharacterOffsets
	{
		get
		{
			return characterOffsets;
		}
	}
	
	public Vector3 LocalPositionOnHead(CharacterHeadSurface targetSurface)
	{
		Vector2 offsetFromHead = this.generalOffsetFromCharacter;
		
		if (CharacterOffsets.ContainsKey(targetSurface.character.name))
		{
			offsetFromHead = CharacterOffsets[targetSurface.character.name];
		}
		
        Vector3 localPositionOnHead = targetSurface.hatPositionBottomEdge;
		// With a bottom edge y of 0.3, a hat height of 0.4 and an offset of (0.05, 0.1), the
		// result is (x + 0.05, 0.6, -0.02).
		localPositionOnHead = new Vector3(localPositionOnHead.x, localPositionOnHead.y + ItemSize().y*0.5f, 0);
        localPositionOnHead = new Vector3(localPositionOnHead.x + offsetFromHead.x, localPositionOnHead.y + offsetFromHead.y, -0.02f);
		

		return localPositionOnHead;
	}
}
