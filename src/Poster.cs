/*
 * Adds nothing to RotateableWallFurniture; it is its own furniture type.
 */
using UnityEngine;

public class Poster : RotateableWallFurniture
{
}
