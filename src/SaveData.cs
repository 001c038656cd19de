/*
 * Base save record made of a type and subType pair, a shop item id and a string dictionary that
 * holds every persisted field. Bool and int properties parse that dictionary. The record maps its
 * type to a display title and works out recycle rewards as half of the matching shop item's costs.
 * TaskFurnitureData extends FurnitureData with a task index, progress value, last check time,
 * completion flag and a comma-separated int list. It also supplies a default key set for new
 * records. Both classes are marked Serializable for use with binary serialization.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;


[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Read by GetShopItem; the three-argument constructor leaves it at 0.
    /// </summary>
    public int shopItemID;
    public string type;
    public string subType;
    /// <summary>
    /// The base constructors keep the passed dictionary itself, while the subclasses shown here
    /// store a copy.
    /// </summary>
    public Dictionary<string, string> data;
    public bool preview = false;

    // property to determine if item is in inventory
    public bool inInventory
    {
        // Bools are stored as the "True"/"False" text from bool.ToString; any other text reads as
        // false, and a missing key throws.
        get { return data["inInventory"] == "True"; }
        set { data["inInventory"] = value.ToString(); }
    }

    // property to determine if item is being carried
    public bool pickedUp
    {
        get { return data["pickedUp"] == "True"; }
        set { data["pickedUp"] = value.ToString(); }
    }

    // property to determine which room item is in
    public int roomID
    {
        get
        {
            // A missing key reads as room 0, while a non-numeric value such as "MUST RESET" makes
            // int.Parse throw.
            if (data.ContainsKey("roomID"))
            {
                return int.Parse(data["roomID"]);
            }
            else
            {
                return 0;
            }
        }
        set { data["roomID"] = value.ToString(); }
    }

    // save data properties
    public string GetTitleFromType()
    {
        // Plant records take their title from Plant, the four furniture-like types share the
        // ShopItems lookup, and every other type gets an empty title.
        switch (type)
        {
            case "PlantAndPot":
                return Plant.NameFromSubtype(subType);
            case "ArtFurniture":
            case "Furniture":
            case "Doodad":
            case "TimeFurniture":
                return ShopItems.NameFromSubtype(subType);
            default:
                return "";
        }
    }

    public virtual bool SaveIfNotInRoom()
    {
        // SaveLoad._Save keeps a record from another room only when this returns true; the base
        // record never opts in.
        return false;
    }

    public bool isStatic
    {
        // Has no fallback, so a record without the "static" key throws here; MigrationCheck adds
        // that key to older saves.
        get { return data["static"] == "True"; }
    }

    public int id = -1;

    public SaveData(string _type, int _id, int _shopID, Dictionary<string, string> _data)
    {
        id = _id;
        type = _type;
        data = _data;
        shopItemID = _shopID;
    }

    public SaveData(string _type, int _id, Dictionary<string, string> _data)
    {
        id = _id;
        type = _type;
        data = _data;
    }

    public ShopItem GetShopItem()
    {
        // First throws when no shop item carries this id.
        return ShopItems.shopItems.items.First(x => x.id == shopItemID);
    }

    // Recycling
    public bool IsRecyclable()
    {
        if (subType == "Todolist")
        {
            return false;
        }
        return true;
    }

    public void GetRecycleReward(out int leaves, out int blossoms)
    {
        // Each cost is halved and rounded down: a leafCost of 5 gives 2 leaves, and a blossomCost
        // of 3 gives 1 blossom. An unmatched type and subtype gives 0 of each.
        ShopItem shopItem = ShopItems.shopItems.ShopItemFromTypeAndSubtype(type, subType);
        if (shopItem != null)
        {
            leaves = Mathf.FloorToInt(shopItem.leafCost / 2f);
            blossoms = Mathf.FloorToInt(shopItem.blossomCost / 2f);
        }
        else
        {
            leaves = 0;
            blossoms = 0;
        }
    }
}

[System.Serializable]
public class TaskFurnitureData : FurnitureData
{
    // new save data instance
    public TaskFurnitureData(string _type, string _subType, int _id, int _shopID, Dictionary<string, string> _data) : base(_type, _subType, _id, _shopID, _data)
    {
        // As with plant records, data is a copy of the passed dictionary.
        id = _id;
        type = _type;
        subType = _subType;
        data = new Dictionary<string, string>(_data);
        shopItemID = _shopID;
    }

    // This is where you cycle out SaveData entries with new properties
    public static Dictionary<string, string> NewGenericTimeFurnitureData()
    {
        // Each call returns a fresh dictionary. taskID starts at -1 and handyIntArray starts
        // empty.
        return new Dictionary<string, string> {
            // FurnitureData
            ["roomID"] = "MUST RESET",
            ["anchorID"] = "-1",
            ["inInventory"] = "True",
            ["pickedUp"] = "False",
            ["visualFloatZero"] = "0",
            ["visualBoolZero"] = "False",

            // task Data
            ["taskLastCheckTime"] = "10/10/2019 11:46:40 AM",
            ["taskWasCompleted"] = "False",
            ["taskProgress"] = "0",
            ["taskID"] = "-1",

            // Handy Int Array
            ["handyIntArray"] = "",

            // flags
            ["static"] = "False",
        };
    }

    #region Properties
    // task index
    public int taskIndex
    {
        // The property is named taskIndex but is stored under the "taskID" key.
        get { return int.Parse(data["taskID"]); }
        set { data["taskID"] = value.ToString(); }
    }

    // task progress
    public double taskProgress
    {
        get { return double.Parse(data["taskProgress"], CultureInfo.InvariantCulture); }
        set { data["taskProgress"] = value.ToString(CultureInfo.InvariantCulture); }
    }

    // task last check time
    public DateTime taskLastCheckTime
    {
        get
        {
            try
            {
                // An unparsable stored time falls back to the current time.
                return DateTime.Parse(data["taskLastCheckTime"], CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }
        set { data["taskLastCheckTime"] = value.ToString(CultureInfo.InvariantCulture); }
    }

    public List<int> handyIntArray
    {
        get
        {
            // Uses the same comma-joined format as the plant prize list; an empty string gives an
            // empty list, and each read returns a new list.
            string _handyIntArray = data["handyIntArray"];
            if (_handyIntArray != "")
            {
                return _handyIntArray.Split(',').Select(x => int.Parse(x)).ToList();
            }
            else
            {
                return new List<int>();
            }
        }
        set
        {
            data["handyIntArray"] = string.Join(",", value);
        }
    }

    // task was completed
    public bool taskWasCompleted
    {
        get { return data["taskWasCompleted"] == "True"; }
        set { data["taskWasCompleted"] = value.ToString(); }
    }
    #endregion
}
