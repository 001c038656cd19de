using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the scene's rooms (living room 0, bathroom 1) and swaps the current one, saving and
/// unloading its placed items and loading the other room's.
/// </summary>
public class RoomControl : MonoBehaviour
{
    private static RoomControl _roomController;
    public static RoomControl roomController
    {
        get
        {
            if (_roomController == null)
            {
                _roomController = FindObjectOfType<RoomControl>();
            }
            return _roomController;
        }
    }

    public static Room currentRoom;

    public List<Room> rooms;

    public void LoadARoom(int id, bool saveCurrentRoom)
    {
        if (currentRoom != null)
        {
            if (saveCurrentRoom)
            {
                SaveLoad.Save();
            }
            SaveLoad.gameState.UnloadRoom(currentRoom.id);
        }

        // Every other room is switched off, also at the start when no room is current yet.
        foreach (Room room in rooms.Where(x => x.id != id))
        {
            room.DisableAll();
        }
        currentRoom = rooms.First(x => x.id == id);
        currentRoom.EnableAll();

        SaveLoad.gameState.generalData.roomID = id;
        SaveLoad.gameState.LoadRoom(id);
    }

    /// <summary>
    /// The room already shown stays as it is.
    /// </summary>
    public void SwitchToRoom(int id)
    {
        if (currentRoom.id != id)
        {
            LoadARoom(id, true);
        }
        FocusController.ChangeViewToFocusOn(null);
    }

    public static bool RoomUnlocked(int id)
    {
        return id == 0 || SaveLoad.gameState.generalData.shopUnlocks.Contains(114);
    }
}
