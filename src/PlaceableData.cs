/*
 * Save record holding two integer ids, furnitureId and furnitureAnchorId, as strings in the data
 * dictionary, which the constructor copies.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlaceableData : SaveData
{
	public int furnitureId
	{
		get
		{
			return int.Parse(data["furnitureId"]);
		}
		set
		{
			data["furnitureId"] = value.ToString();
		}
	}

	public int furnitureAnchorId
	{
		get
		{
			return int.Parse(data["furnitureAnchorId"]);
		}
		set
		{
			data["furnitureAnchorId"] = value.ToString();
		}
	}

	public PlaceableData(string _type, int _id, int _shopID, Dictionary<string, string> _data)
		: base(_type, _id, _shopID, _data)
	{
		id = _id;
		type = _type;
		data = new Dictionary<string, string>(_data);
		shopItemID = _shopID;
	}
}
