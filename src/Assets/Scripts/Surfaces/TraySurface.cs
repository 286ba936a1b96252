using UnityEngine;

// A tray carries up to 10 items (SurfaceManager).
public class TraySurface : TabletopSurface
{
}
