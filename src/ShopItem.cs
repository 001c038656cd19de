/*
 * Describes one shop item and turns a purchase into saved state. An unlock is added to the save's
 * unlock list and saved at once. Every other type gets a fresh id from the game state and a new
 * record of the matching data class, placed in the current room and added to the plant, furniture
 * or doodad list. Affordable, Unlocked and AlreadyBought read the live save data on every call.
 */
using UnityEngine;

/// <summary>
/// One catalogue entry of the shop: what it is, what it costs, and how buying it makes its record.
/// </summary>
public class ShopItem
{
    public int id;
    /// <summary>
    /// Chooses the branch in DoPurchase: "Unlock", "PlantAndPot", "ArtFurniture", "TimeFurniture"
    /// and "Doodad" are matched exactly and case-sensitively, and any other value becomes plain
    /// furniture.
    /// </summary>
    public string type;
    public string subType;
    public string title;
    public string description;
    public int leafCost;
    public int blossomCost;
    public bool comingSoon;
    public bool needsBathroom;

    /// <summary>
    /// The first optional flag is needsBathroom and the second is comingSoon, so a call like
    /// ShopItem(..., 0, 10, true) marks a bathroom item, not a coming-soon one.
    /// </summary>
    public ShopItem(int _id, string _type, string _subType, string _title, string _description, int _leafCost, int _blossomCost, bool _needsBathroom = false, bool _comingSoon = false)
    {
        id = _id;
        type = _type;
        subType = _subType;
        title = _title;
        description = _description;
        leafCost = _leafCost;
        blossomCost = _blossomCost;
        needsBathroom = _needsBathroom;
        comingSoon = _comingSoon;
    }

    public bool Affordable()
    {
        // Both balances must cover their cost, so a cost of zero is always met.
        return SaveLoad.gameState.generalData.leaves >= leafCost && SaveLoad.gameState.generalData.blossoms >= blossomCost;
    }

    public bool Unlocked()
    {
        // RoomUnlocked(1) is true only once unlock 114 is in shopUnlocks, so bathroom items stay
        // locked until then.
        return !needsBathroom || RoomControl.RoomUnlocked(1);
    }

    public string LockedString()
    {
        return "Unlock the bathroom to buy " + title + "!";
    }

    public bool AlreadyBought()
    {
        // Only unlocks count as bought; every other item can be bought again and again.
        return type == "Unlock" && SaveLoad.gameState.generalData.shopUnlocks.Contains(id);
    }

    /// <summary>
    /// Makes the new record in the inventory and adds it to the save; an unlock is only recorded.
    /// The cost is taken by the caller.
    /// </summary>
    public SaveData DoPurchase(string seed)
    {
        if (type == "Unlock")
        {
            SaveLoad.gameState.AddShopUnlock(id);
            SaveLoad.Save();
            return null;
        }

        // Taken only after the unlock branch has returned, so unlocks use up no ids.
        // RoomControl.currentRoom must already be set for the records below.
        int newID = SaveLoad.gameState.GetHighestIDAndBump();
        switch (type)
        {
            case "PlantAndPot":
                PlantAndPotData plantData = new PlantAndPotData(type, subType, newID, id, PlantAndPotData.NewGenericPlantAndPotData());
                plantData.roomID = RoomControl.currentRoom.id;
                // An empty seed gives a random one from 0 to 999. Any other string must parse as
                // an int, or int.Parse throws before the record is added.
                plantData.plantSeed = seed == "" ? Random.Range(0, 1000) : int.Parse(seed);
                plantData.growthStageLastCheckTime = System.DateTime.Now;
                SaveLoad.gameState.plantData.Add(plantData);
                return plantData;
            case "ArtFurniture":
                ArtFurnitureData artData = new ArtFurnitureData(type, subType, newID, id, ArtFurnitureData.NewGenericArtFurnitureDataData());
                artData.roomID = RoomControl.currentRoom.id;
                artData.artSeed = Random.Range(0, 99999);
                // With a palette length of 8 and primary 6, an offset of 3 gives a secondary of (6
                // + 3) % 8 = 1. The offset runs from 1 to length - 1, so it never wraps back to
                // the primary.
                artData.primaryColor = Random.Range(0, Constants.standardColorPalleteLength);
                // Never the primary colour, so the picture shows on its background.
                artData.secondaryColor = (artData.primaryColor + Random.Range(1, Constants.standardColorPalleteLength)) % Constants.standardColorPalleteLength;
                SaveLoad.gameState.furnitureData.Add(artData);
                return artData;
            case "TimeFurniture":
                TaskFurnitureData taskData = new TaskFurnitureData(type, subType, newID, id, TaskFurnitureData.NewGenericTimeFurnitureData());
                taskData.roomID = RoomControl.currentRoom.id;
                SaveLoad.gameState.furnitureData.Add(taskData);
                return taskData;
            case "Doodad":
                DoodadData doodadData = new DoodadData(type, subType, newID, id, DoodadData.NewGenericDoodadData());
                doodadData.roomID = RoomControl.currentRoom.id;
                SaveLoad.gameState.doodadData.Add(doodadData);
                return doodadData;
            default:
                FurnitureData furnitureData = new FurnitureData(type, subType, newID, id, FurnitureData.NewGenericFurnitureDataData());
                furnitureData.roomID = RoomControl.currentRoom.id;
                SaveLoad.gameState.furnitureData.Add(furnitureData);
                return furnitureData;
        }
    }
}
