/*
 * Holds the save-wide settings and progress as strings in the data dictionary: leaf and blossom
 * counts, shop unlocks, time settings, display and sound options, quest states and scanned plant
 * seeds. Integer lists are stored comma-separated, and several getters return a default when their
 * key is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

[Serializable]
public class GeneralData : SaveData
{
	public string version
	{
		get
		{
			// A missing key reads as "1.0.0".
			if (data.ContainsKey("version"))
			{
				return data["version"];
			}
			return "1.0.0";
		}
		set
		{
			data["version"] = value;
		}
	}

	public int leaves
	{
		get
		{
			return int.Parse(data["leaves"]);
		}
		set
		{
			data["leaves"] = value.ToString();
		}
	}

	public int blossoms
	{
		get
		{
			return int.Parse(data["blossoms"]);
		}
		set
		{
			data["blossoms"] = value.ToString();
		}
	}

	public List<int> shopUnlocks
	{
		get
		{
			// "" stands for the empty list; otherwise e.g. "3,12" parses to [3, 12], and the
			// setter joins back to the same text, with an empty list giving "".
			string text = data["shopUnlocks"];
			if (text != "")
			{
				return text.Split(',').Select(x => int.Parse(x)).ToList();
			}
			return new List<int>();
		}
		set
		{
			data["shopUnlocks"] = string.Join(",", value);
		}
	}

	public float timeScale
	{
		get
		{
			// The invariant culture keeps "0.5" readable regardless of the system's decimal
			// separator.
			return float.Parse(data["timeScale"], CultureInfo.InvariantCulture);
		}
		set
		{
			data["timeScale"] = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public float timeBoost
	{
		get
		{
			return float.Parse(data["timeBoost"], CultureInfo.InvariantCulture);
		}
		set
		{
			data["timeBoost"] = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public bool showWatermark
	{
		get
		{
			return bool.Parse(data["showWatermark"]);
		}
		set
		{
			data["showWatermark"] = value.ToString();
		}
	}

	public bool showPlantTags
	{
		get
		{
			// A missing key reads as true; fullScreen below does the same.
			if (data.ContainsKey("showPlantTags"))
			{
				return bool.Parse(data["showPlantTags"]);
			}
			return true;
		}
		set
		{
			data["showPlantTags"] = value.ToString();
		}
	}

	public bool fullScreen
	{
		get
		{
			if (!data.ContainsKey("fullScreen"))
			{
				return true;
			}
			return bool.Parse(data["fullScreen"]);
		}
		set
		{
			data["fullScreen"] = value.ToString();
		}
	}

	public float sfxVolume
	{
		get
		{
			try
			{
				// A value above 1 or unparsable text is replaced by 0.5 both in the returned value
				// and in the stored data, so the correction stays in the save.
				float volume = float.Parse(data["sfxVolume"], CultureInfo.InvariantCulture);
				if (volume > 1f)
				{
					data["sfxVolume"] = ".5";
					return 0.5f;
				}
				return volume;
			}
			catch (FormatException exception)
			{
				UnityEngine.Debug.LogError(exception);
				data["sfxVolume"] = ".5";
				return 0.5f;
			}
		}
		set
		{
			data["sfxVolume"] = value.ToString(CultureInfo.InvariantCulture);
		}
	}

	public int resolution
	{
		get
		{
			return int.Parse(data["resolution"]);
		}
		set
		{
			data["resolution"] = value.ToString();
		}
	}

	public List<int> questsActive
	{
		get
		{
			string text = data["questsActive"];
			if (text != "")
			{
				return text.Split(',').Select(x => int.Parse(x)).ToList();
			}
			return new List<int>();
		}
		set
		{
			data["questsActive"] = string.Join(",", value);
		}
	}

	public List<int> questsComplete
	{
		get
		{
			string text = data["questsComplete"];
			if (text != "")
			{
				return text.Split(',').Select(x => int.Parse(x)).ToList();
			}
			return new List<int>();
		}
		set
		{
			data["questsComplete"] = string.Join(",", value);
		}
	}

	public List<int> questsClaimed
	{
		get
		{
			string text = data["questsClaimed"];
			if (text != "")
			{
				return text.Split(',').Select(x => int.Parse(x)).ToList();
			}
			return new List<int>();
		}
		set
		{
			data["questsClaimed"] = string.Join(",", value);
		}
	}

	public List<int> plantSeedsScanned
	{
		get
		{
			// A missing key and empty text both give an empty list.
			if (data.ContainsKey("plantSeedsScanned"))
			{
				string text = data["plantSeedsScanned"];
				if (text != "")
				{
					return text.Split(',').Select(x => int.Parse(x)).ToList();
				}
				return new List<int>();
			}
			return new List<int>();
		}
		set
		{
			data["plantSeedsScanned"] = string.Join(",", value);
		}
	}

	public GeneralData(string _type, int _id, int _shopID, Dictionary<string, string> _data)
		: base(_type, _id, _shopID, _data)
	{
		id = _id;
		type = _type;
		data = new Dictionary<string, string>(_data);
		shopItemID = _shopID;
	}

	/// <summary>
	/// The getter builds a fresh list, so the seed is kept only because the list is assigned back;
	/// a seed already present is added again.
	/// </summary>
	public void AddScannedPlant(int seed)
	{
		List<int> list = plantSeedsScanned;
		list.Add(seed);
		plantSeedsScanned = list;
	}
}
