/*
 * Stores the save record of a piece of art furniture as string entries in the data dictionary,
 * adding an integer art seed and two integer colour values to the furniture fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ArtFurnitureData : FurnitureData
{
	public int artSeed
	{
		get
		{
			return int.Parse(data["artSeed"]);
		}
		set
		{
			data["artSeed"] = value.ToString();
		}
	}

	public int primaryColor
	{
		get
		{
			return int.Parse(data["primaryColor"]);
		}
		set
		{
			data["primaryColor"] = value.ToString();
		}
	}

	public int secondaryColor
	{
		get
		{
			return int.Parse(data["secondaryColor"]);
		}
		set
		{
			data["secondaryColor"] = value.ToString();
		}
	}

	public ArtFurnitureData(string _type, string _subType, int _id, int _shopID, Dictionary<string, string> _data)
		: base(_type, _subType, _id, _shopID, _data)
	{
		id = _id;
		type = _type;
		subType = _subType;
		data = new Dictionary<string, string>(_data);
		shopItemID = _shopID;
	}

	/// <summary>
	/// Starting dictionary for new art furniture; the three art keys hold "MUST RESET", which
	/// int.Parse rejects, so artSeed and both colours must be assigned before their getters run.
	/// </summary>
	public static Dictionary<string, string> NewGenericArtFurnitureDataData()
	{
		return new Dictionary<string, string>
		{
			{ "roomID", "MUST RESET" },
			{ "anchorID", "-1" },
			{ "inInventory", "True" },
			{ "pickedUp", "False" },
			{ "visualFloatZero", "0" },
			{ "visualBoolZero", "False" },
			{ "artSeed", "MUST RESET" },
			{ "primaryColor", "MUST RESET" },
			{ "secondaryColor", "MUST RESET" },
			{ "static", "False" }
		};
	}
}
