/*
 * Serializable save record for a doodad: identity fields plus a string dictionary, with typed on
 * and color accessors over it. NewGenericDoodadData supplies defaults for a new doodad, including
 * a roomID placeholder that must be replaced.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DoodadData : PlaceableData{

    public DoodadData(string _type, string _subType, int _id, int _shopID, Dictionary<string, string> _data) : base(_type,_id, _shopID, _data){

        id = _id;
        type = _type;
        subType = _subType;

        // Copying the dictionary keeps the record from sharing the caller's instance.
        data = new Dictionary<string, string>(_data);
        shopItemID = _shopID;
    }

    public static Dictionary<string, string> NewGenericDoodadData()
    {
        return new Dictionary<string, string>
        {
            {"roomID", "MUST RESET"},
            {"inInventory", "True"},
            {"pickedUp", "False"},
            {"furnitureId", "-1"},
            {"furnitureAnchorId", "-1"},

            {"on", "True"},
            {"color", "0"},
        };
    }

    public bool on{
        // A missing key or any value other than "True" reads as off. bool.ToString writes "True"
        // or "False", which matches this check.
        get{return data.ContainsKey("on") && data["on"] == "True";}
        set{data["on"] = value.ToString();}
    }

    public int color{
        // int.Parse throws if the key is missing or not numeric.
        get{return int.Parse(data["color"]);}
        set{data["color"] = value.ToString();}
    }

}
