/*
 * Reshapes a door's main BoxCollider2D to match its state. Awake records the closed size and
 * center, and takes the open shape from a child named DoorTapArea. Each drag start flips isOpen
 * and copies the matching shape onto the main collider.
 */
using UnityEngine;

public class TappableDoorItem : TappableItem {

    private Vector2 closedColliderSize;
    private Vector2 closedColliderCenter;

    private BoxCollider2D openDoorCollider;

    public bool isOpen = false;

    public override void Awake()
    {
        base.Awake();
        BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
        if (collider is BoxCollider2D)
        {
            closedColliderSize = collider.size;
            // These saved values are the only record of the closed shape, because the live
            // collider is overwritten while the door is open.
            closedColliderCenter = collider.center;
        }
        else
        {
            print("No box collider for this door! Fix!");
            return;
        }
           
        // Without this child's collider the door keeps its closed shape, and setDoorCollider
        // prints and returns early whenever it is called.
        Transform tapChild = transform.FindChild("DoorTapArea");
        if (tapChild)
        {
            openDoorCollider = tapChild.GetComponent<BoxCollider2D>();
        }

        if (!(openDoorCollider is BoxCollider2D))
        {
            print("No boxCollider2D for this doors open state! Fix!");
            return;
        }
        setDoorCollider();
    }

    public virtual void setDoorCollider()
    {
        BoxCollider2D closedDoorCollider = gameObject.GetComponent<BoxCollider2D>();

        if (!(closedDoorCollider is BoxCollider2D))
        {
            print("This door misses a BoxCollider2D!");
            return;
        }

        if (!(openDoorCollider is BoxCollider2D))
        {
            print("This door misses a BoxCollider2D for its open state!");
            return;
        }

        if (isOpen)
        {
            closedDoorCollider.size = openDoorCollider.size;
            closedDoorCollider.center = openDoorCollider.center;
        }
        else
        {
            closedDoorCollider.size = closedColliderSize;
            closedDoorCollider.center = closedColliderCenter;
        }
    }

    public override void DragStarted(Vector2 position, int fingerId)
    {
        base.DragStarted(position, fingerId);
        // base.DragStarted runs first, so the tap sound and any sprite or light toggle happen
        // before the collider changes.
        isOpen = !isOpen;
        setDoorCollider();
    }
}
