using UnityEngine;

// A tray carries up to 10 items (SurfaceManager); they are drawn just above the tray itself.
public class TraySurface : TabletopSurface
{
	public override void Awake()
	{
		base.Awake();
		if (tabletopSprite == null) {
			tabletopSprite = GetComponent<SpriteRenderer>();
		}
	}
}
