/*
 * Adds nothing to ChairSurface; it only gives sofas a component type of their own.
 */
using UnityEngine;

public class SofaSurface: ChairSurface
{
}
