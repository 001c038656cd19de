/*
 * Keeps inventory items as saved records flagged inInventory instead of as scene objects.
 * AddToInventory flags a record and destroys its object. MoveFromInventory reverses this: it loads
 * a fresh object from the record into the current room, picks it up and saves. Delete drops a
 * record from its game-state list. The three list methods filter those lists for the inventory
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Cached by the inventory property, which searches the scene for the first Inventory on first
    /// use, and again whenever Unity's == reports the cached object destroyed.
    /// </summary>
    private static Inventory _inventory;

    public static Inventory inventory
    {
        get
        {
            if (_inventory == null)
            {
                _inventory = FindObjectOfType<Inventory>();
            }
            return _inventory;
        }
    }

    public void AddToInventory(Focusable focusable)
    {
        // The record stays in its game-state list, so only the scene object goes away.
        focusable.saveData.inInventory = true;
        DestroyImmediate(focusable.gameObject);
    }

    public Focusable MoveFromInventory(SaveData saveData)
    {
        saveData.inInventory = false;
        // The item comes out into whichever room is shown now, whatever room it was taken from.
        saveData.roomID = RoomControl.currentRoom.id;
        Focusable grabbedFocusable = null;

        switch (saveData.type)
        {
            // Furniture and anchor ids are set to -1 before Load reads the record.
            case "Doodad":
                (saveData as DoodadData).furnitureId = -1;
                (saveData as DoodadData).furnitureAnchorId = -1;
                Doodad doodad = Doodad.Load(saveData as DoodadData);
                doodad.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = doodad;
                break;
            case "PlantAndPot":
                (saveData as PlantAndPotData).furnitureId = -1;
                (saveData as PlantAndPotData).furnitureAnchorId = -1;
                PlantAndPot plantAndPot = PlantAndPot.Load(saveData as PlantAndPotData);
                plantAndPot.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = plantAndPot;
                break;
            // The three furniture types share one path, since each record here is read as
            // FurnitureData.
            case "ArtFurniture":
            case "TimeFurniture":
            case "Furniture":
                (saveData as FurnitureData).anchorID = -1;
                Furniture furniture = Furniture.Load(saveData as FurnitureData, false);
                furniture.PickUp();
                FocusController.ChangeViewToFocusOn(null);
                grabbedFocusable = furniture;
                break;
            default:
                // An unknown type yields null, but the record has already left the inventory and
                // is still saved at the end.
                Debug.LogError("didnt know how to move object of this type from inventory.");
                break;
        }
        
        if (grabbedFocusable != null)
        {
            // Puts the picked-up object at (-100, -100, -100) rather than where Load placed it.
            grabbedFocusable.transform.position = Vector3.one * -100;
        }

        SaveLoad.Save();
        return grabbedFocusable;
    }

    public void Delete(SaveData saveData)
    {
        if (saveData.type == "PlantAndPot")
        {
            // A type not named in these branches removes nothing, yet the save still runs.
            SaveLoad.gameState.plantData.Remove(saveData as PlantAndPotData);
        }
        else if (saveData.type == "Furniture" || saveData.type == "ArtFurniture" || saveData.type == "TimeFurniture")
        {
            SaveLoad.gameState.furnitureData.Remove(saveData as FurnitureData);
        }
        else if (saveData.type == "Doodad")
        {
            SaveLoad.gameState.doodadData.Remove(saveData as DoodadData);
        }
        SaveLoad.Save();
    }

    public List<PlantAndPotData> PlantInventory()
    {
        return SaveLoad.gameState.plantData.Where(x => x.inInventory).ToList();
    }
    public List<FurnitureData> FurnitureInventory()
    {
        // Art furniture, to-do lists and mirrors are left out here and listed by DoodadInventory
        // instead, so each inventory furniture record shows in exactly one of the two lists.
        return SaveLoad.gameState.furnitureData.Where(x => x.inInventory && x.type != "ArtFurniture" && x.subType != "Todolist" && x.subType != "Mirror").ToList();
    }
    public List<SaveData> DoodadInventory()
    {
        // Doodad records are cast to SaveData so furniture records can join the same list.
        List<SaveData> saveDatas = SaveLoad.gameState.doodadData.Where(x => x.inInventory).Select(x=> (SaveData)x).ToList();
        saveDatas.AddRange(SaveLoad.gameState.furnitureData.Where(x => x.inInventory && (x.type == "ArtFurniture" || x.subType == "Todolist" || x.subType == "Mirror")));
        return saveDatas;
    }
}
