/*
 * Wraps a furniture save record whose values all live as strings in the data dictionary and are
 * converted on each property read and write. Bools round-trip through "True"/"False", and the
 * float uses the invariant culture so the saved text does not depend on the system locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class FurnitureData : SaveData
{
	public bool open
	{
		get
		{
			return data["open"] == "True";
		}
		set
		{
			data["open"] = value.ToString();
		}
	}

	public float visualFloatZero
	{
		get
		{
			return float.Parse(data["visualFloatZero"], CultureInfo.InvariantCulture);
		}
		set
		{
			data["visualFloatZero"] = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public int anchorID
	{
		get
		{
			return int.Parse(data["anchorID"]);
		}
		set
		{
			data["anchorID"] = value.ToString();
		}
	}

	public bool visualBoolZero
	{
		get
		{
			return data["visualBoolZero"] == "True";
		}
		set
		{
			data["visualBoolZero"] = value.ToString();
		}
	}

	public FurnitureData(string _type, string _subType, int _id, int _shopID, Dictionary<string, string> _data)
		: base(_type, _id, _shopID, _data)
	{
		id = _id;
		type = _type;
		subType = _subType;
		// The dictionary is copied, so later writes through these properties never touch the
		// caller's dictionary.
		data = new Dictionary<string, string>(_data);
		shopItemID = _shopID;
	}

	/// <summary>
	/// Template for new furniture; it has no "open" key, so open must be set before it is read, and
	/// roomID holds "MUST RESET" until replaced.
	/// </summary>
	public static Dictionary<string, string> NewGenericFurnitureDataData()
	{
		return new Dictionary<string, string>
		{
			{ "roomID", "MUST RESET" },
			{ "anchorID", "-1" },
			{ "inInventory", "True" },
			{ "pickedUp", "False" },
			{ "visualFloatZero", "0" },
			{ "visualBoolZero", "False" },
			{ "static", "False" }
		};
	}

	public static bool UsesDoodadBackgroundBySubtype(string subtype)
	{
		return subtype == "Todolist" || subtype == "Mirror";
	}
}
