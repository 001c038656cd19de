using UnityEngine;

/// <summary>
/// Holds the grid settings for wall anchors. Generate is empty and creates nothing.
/// </summary>
public class WallAnchorCreator : MonoBehaviour
{
    public int length;
    public int height;
    public int startID = 0;
    public int roomID = 0;
    public Vector3 spacing;
    public GameObject prefab;
    public Transform parentToThis;

    public void Generate()
    {
    }
}
