/*
 * Sets the sidewalk and wall heights at startup. The sidewalk gets a fixed local height offset by
 * half its height, and the wall is placed below a fixed world height.
 */
using UnityEngine;

public class CharacterPickerArea : MonoBehaviour
{
	public Wall Wall;
	
	public Sidewalk Sidewalk;
	
	public SidewalkSurface SidewalkSurface;

	private float sidewalkBottomPos = -4.1549997f;
	
	void Start ()
	{
		Vector3 sidewalkPos = Vector3.zero;
		sidewalkPos.y = sidewalkBottomPos + Sidewalk.Height * 0.5f;
		this.Sidewalk.transform.localPosition = sidewalkPos;
		
		Vector3 wallPos = Vector3.zero;
		
		wallPos.y = -6.69f - Wall.Height * 0.5f - 0.04f;
		this.Wall.transform.position = wallPos;
		
		// Only y is set in world space; x and z are then zeroed in local space, so the wall stays
		// centred on its parent.
		Vector3 wallLocalPos = this.Wall.transform.localPosition;
		wallLocalPos.x = 0;
		wallLocalPos.z = 0;
		this.Wall.transform.localPosition = wallLocalPos;
	}
}
