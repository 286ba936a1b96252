using UnityEngine;

// Takes only items that fit in a vase (SurfaceManager); they drop in at its middle (DraggableItem).
public class VaseContainerSurface : ContainerSurface
{
}
