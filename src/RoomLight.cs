using UnityEngine;

/// <summary>
/// Holds the room's light.
/// </summary>
public class RoomLight : MonoBehaviour
{
    public static RoomLight roomLight;
    public Light lite;

    void Awake()
    {
        roomLight = this;
    }
}
