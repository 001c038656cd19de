/// <summary>
/// Wall furniture, the base of art and posters; it has no behaviour of its own.
/// </summary>
public class RotateableWallFurniture : Furniture
{
}
