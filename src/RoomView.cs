using UnityEngine;

/// <summary>
/// The top-level view of the room, shown when nothing is in focus.
/// </summary>
public class RoomView : View
{
    private static RoomView _roomView;
    public static RoomView roomView
    {
        get
        {
            if (_roomView == null)
            {
                _roomView = FindObjectOfType<RoomView>();
            }
            return _roomView;
        }
    }

    protected override void Awake()
    {
        _roomView = this;
        base.Awake();
    }

    /// <summary>
    /// Furniture and placeables can be clicked while nothing is carried; free anchors always.
    /// </summary>
    public override bool IsClickable(Focusable f)
    {
        return f is Anchor || (Furniture.pickedUpFurniture == null && Placeable.pickedUpPlaceable == null);
    }
}
