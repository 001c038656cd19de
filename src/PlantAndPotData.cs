/*
 * Save record for a plant in a pot. All of its state lives as strings in the data dictionary, and
 * typed properties parse on read and format on write. NewGenericPlantAndPotData supplies the key
 * set that new records start from. Its "MUST RESET" entries have to be overwritten before the int
 * getters read them, or int.Parse throws. Decimal and time values use invariant culture. A few
 * getters tolerate missing or bad values: potStyle defaults to mason, the check time falls back to
 * now, and the prize flag falls back to the prize list.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class PlantAndPotData : PlaceableData
{
    public PlantAndPotData(string _type, string _subType, int _id, int _shopID, Dictionary<string, string> _data) : base(_type, _id, _shopID, _data)
    {
        // Fields are set here from the arguments, and data becomes a copy of _data, so later edits
        // to the caller's dictionary do not reach this record.
        id = _id;
        type = _type;
        subType = _subType;
        data = new Dictionary<string, string>(_data);
        shopItemID = _shopID;
    }

    public static Dictionary<string, string> NewGenericPlantAndPotData()
    {
        // Each call builds a fresh dictionary, so callers can change one record's defaults without
        // touching another's.
        return new Dictionary<string, string>
        {
            // PlaceableData
            ["name"] = "",
            ["roomID"] = "MUST RESET",
            ["inInventory"] = "True",
            ["pickedUp"] = "False",
            ["furnitureId"] = "-1",
            ["furnitureAnchorId"] = "-1",
            ["furnitureSurfacePosition"] = "(0, 0)",

            // PlantData
            ["plantSeed"] = "MUST RESET",
            ["growthStage"] = "0",
            ["growthStageProgress"] = "0",
            ["lightAmount"] = "none",
            ["growthStageLastCheckTime"] = "10/10/2019 11:46:40 AM",
            ["growthStagePrizesGiven"] = "",

            // Pot Data
            ["potColor"] = "0",
            ["potScaleMod"] = "0",
            ["potRotation"] = "0",

            // flags
            ["newRandomizer"] = "True",
            ["static"] = "False",
            ["growthStagePrizeGiven"] = "False",
        };
    }

    #region Properties

    // Plant Type
    public Plant.PlantType plantType
    {
        // subType must hold the exact name of a PlantType member; Enum.Parse is case-sensitive and
        // throws otherwise.
        get { return (Plant.PlantType)System.Enum.Parse(typeof(Plant.PlantType), subType); }
        set { subType = value.ToString(); }
    }

    // name
    public string name
    {
        get { return data["name"]; }
        set { data["name"] = value; }
    }

    // furniture surface position
    public Vector2 furnitureSurfacePosition
    {
        get { return H.Vector2FromString(data["furnitureSurfacePosition"]); }
        set { data["furnitureSurfacePosition"] = value.ToString("F8"); }
    }

    // plantseed
    public int plantSeed
    {
        // Throws while the value is still the "MUST RESET" default.
        get { return int.Parse(data["plantSeed"]); }
        set { data["plantSeed"] = value.ToString(); }
    }

    // growth stage
    public int growthStage
    {
        get { return int.Parse(data["growthStage"]); }
        set { data["growthStage"] = value.ToString(); }
    }

    public List<int> growthStagePrizesGiven
    {
        get
        {
            // Stored as comma-joined ints, so [1, 3] is saved as "1,3". The empty string is
            // checked first, because splitting it yields one empty entry that int.Parse would
            // reject.
            string _growthStagePrizesGiven = data["growthStagePrizesGiven"];
            if (_growthStagePrizesGiven != "")
            {
                // Each read builds a new list, so adding to the result changes nothing until the
                // list is assigned back.
                return _growthStagePrizesGiven.Split(',').Select(x => int.Parse(x)).ToList();
            }
            else
            {
                return new List<int>();
            }
        }
        set
        {
            data["growthStagePrizesGiven"] = string.Join(",", value);
        }
    }

    // growth stage progress
    public double growthStageProgress
    {
        // Invariant culture keeps the decimal point stable whatever the device locale, so a value
        // written as "0.5" parses back as 0.5.
        get { return double.Parse(data["growthStageProgress"], CultureInfo.InvariantCulture); }
        set { data["growthStageProgress"] = value.ToString(CultureInfo.InvariantCulture); }
    }

    // growth stage last check time
    public System.DateTime growthStageLastCheckTime
    {
        get
        {
            try
            {
                // Any unparsable stored time yields the current time instead of an exception.
                return System.DateTime.Parse(data["growthStageLastCheckTime"], CultureInfo.InvariantCulture);
            }
            catch (System.Exception)
            {
                return System.DateTime.Now;
            }
        }
        set { data["growthStageLastCheckTime"] = value.ToString(CultureInfo.InvariantCulture); }
    }

    // pot color
    public int potColor
    {
        get { return int.Parse(data["potColor"]); }
        set { data["potColor"] = value.ToString(); }
    }

    // pot scale mod
    public int potScaleMod
    {
        get { return int.Parse(data["potScaleMod"]); }
        set { data["potScaleMod"] = value.ToString(); }
    }

    // pot rotation
    public float potRotation
    {
        get { return float.Parse(data["potRotation"], CultureInfo.InvariantCulture); }
        set { data["potRotation"] = value.ToString(CultureInfo.InvariantCulture); }
    }

    // light amount
    public LightSource.LightAmount lightAmount
    {
        get
        {
            // Parse throws unless the stored text names a LightAmount member, which the default
            // "none" must do.
            return (LightSource.LightAmount)System.Enum.Parse(
                typeof(LightSource.LightAmount),
                data["lightAmount"]
            );
        }
        set { data["lightAmount"] = value.ToString(); }
    }

    // pot type
    public Pot.PotStyles potStyle
    {
        get
        {
            // potStyle is not among the generic defaults, so a record without it reads as mason
            // until a value is set.
            if (!data.ContainsKey("potStyle")) return Pot.PotStyles.mason;
            return (Pot.PotStyles)System.Enum.Parse(
                typeof(Pot.PotStyles),
                data["potStyle"]
            );
        }
        set { data["potStyle"] = value.ToString(); }
    }

    public bool growthStagePrizeGiven
    {
        get
        {
            // Records that lack this key fall back to whether any growth stage prize has been
            // recorded; for example, a stored list "2" reads as true.
            if (data.ContainsKey("growthStagePrizeGiven"))
            {
                return data["growthStagePrizeGiven"] == "True";
            }
            else
            {
                return growthStagePrizesGiven.Count > 0;
            }
        }
        set
        {
            data["growthStagePrizeGiven"] = value.ToString();
        }
    }
    #endregion

}
