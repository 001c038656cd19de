using UnityEngine;

/// <summary>
/// Lays out a length x height grid of anchors, each linked to its neighbours: x runs right and y
/// runs up, each step y moving by spacing.y and spacing.z.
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
        Anchor[,] anchors = new Anchor[length, height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < length; x++)
            {
                Anchor anchor = Instantiate(prefab, parentToThis).GetComponent<Anchor>();
                anchor.transform.localPosition = new Vector3(x * spacing.x, y * spacing.y, y * spacing.z);
                anchor.objId = startID + y * length + x;
                anchor.roomID = roomID;
                anchors[x, y] = anchor;
                if (x > 0)
                {
                    anchor.leftAnchor = anchors[x - 1, y];
                    anchors[x - 1, y].rightAnchor = anchor;
                }
                if (y > 0)
                {
                    anchor.bottomAnchor = anchors[x, y - 1];
                    anchors[x, y - 1].topAnchor = anchor;
                }
            }
        }
    }
}
