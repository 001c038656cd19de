/*
 * Holds the whole saved game as lists of furniture, plant, doodad and tutorial records plus one
 * general record, and turns them into scene objects. LoadAll opens the saved room and the
 * tutorials, then recomputes highestId, which GetHighestIDAndBump hands out as new ids. LoadRoom
 * and UnloadRoom create and destroy the placed objects of one room. Every record passes through
 * Load, where a thrown exception starts a dialog chain that first offers the backup save and,
 * after a second failure, offers to wipe the save or quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Windows;

[Serializable]
public class GameState
{
	public List<FurnitureData> furnitureData = new List<FurnitureData>();

	public List<PlantAndPotData> plantData = new List<PlantAndPotData>();

	public List<DoodadData> doodadData = new List<DoodadData>();

	public GeneralData generalData;

	public List<TutorialData> tutorialData = new List<TutorialData>();

	/// <summary>
	/// Largest id in use across furniture, plants and doodads, or -1 when there are none; tutorial
	/// ids are not counted.
	/// </summary>
	public int highestId = -1;

	/// <summary>
	/// Static, so it is shared by every GameState instance and tells LoadingProblem which dialog to
	/// show.
	/// </summary>
	public static bool attemptedLoadFromBackup;

	/// <summary>
	/// Templates for the bathroom's fixed windows and tub; their negative ids stay below every id
	/// from GetHighestIDAndBump, and callers get copies through GetBathroomStaticFurniture.
	/// </summary>
	public static List<FurnitureData> bathroomStaticFurniture;

	public static List<TutorialData> bathroomTutorialData;

	static GameState()
	{
		attemptedLoadFromBackup = false;
		bathroomStaticFurniture = new List<FurnitureData>
		{
			new FurnitureData("Furniture", "Window", -10, -1, new Dictionary<string, string>
			{
				{ "roomID", "1" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "0" },
				{ "visualBoolZero", "False" },
				{ "open", "True" },
				{ "static", "True" }
			}),
			new FurnitureData("Furniture", "Window", -11, -1, new Dictionary<string, string>
			{
				{ "roomID", "1" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "0" },
				{ "visualBoolZero", "False" },
				{ "open", "True" },
				{ "static", "True" }
			}),
			new FurnitureData("Furniture", "Tub", -12, -1, new Dictionary<string, string>
			{
				{ "roomID", "1" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "1" },
				{ "visualBoolZero", "False" },
				{ "open", "True" },
				{ "static", "True" }
			})
		};
		bathroomTutorialData = new List<TutorialData>
		{
			new TutorialData("Tutorial", 2, new Dictionary<string, string>
			{
				{ "currentSegment", "0" },
				{ "currentSegmentActive", "False" }
			}),
			new TutorialData("Tutorial", 3, new Dictionary<string, string>
			{
				{ "currentSegment", "0" },
				{ "currentSegmentActive", "False" }
			})
		};
	}

	public void LoadAll()
	{
		QuestControl.questControl.LoadActiveQuests();
		// A deserialized save may leave this null, so an empty list is put in place before the
		// loop below.
		if (tutorialData == null)
		{
			tutorialData = new List<TutorialData>();
		}
		RoomControl.roomController.LoadARoom(generalData.roomID, saveCurrentRoom: false);
		FocusController.focusController.viewCam = RoomControl.currentRoom.titleScreenCamera;
		foreach (TutorialData tutorialDatum in tutorialData)
		{
			Load(tutorialDatum);
		}
		// Per-list maximum by sorting, -1 when empty; e.g. furniture ids 0, 1, 2 and -10 with one
		// plant id 7 give highestId 7, so the next new object gets 8.
		int highestFurnitureId = furnitureData.Count > 0 ? furnitureData.OrderBy(x => x.id).Last().id : -1;
		int highestPlantId = plantData.Count > 0 ? plantData.OrderBy(x => x.id).Last().id : -1;
		int highestDoodadId = doodadData.Count > 0 ? doodadData.OrderBy(x => x.id).Last().id : -1;
		highestId = Mathf.Max(Mathf.Max(highestFurnitureId, highestPlantId), highestDoodadId);
	}

	public void Load(SaveData data)
	{
		// Inventory records have no scene object and are skipped; tutorials are loaded whatever
		// their inventory flag.
		if (!(data is TutorialData) && data.inInventory)
		{
			return;
		}
		try
		{
			// Art, time and plain furniture share one loader that also receives the static flag;
			// an unknown type matches no case and does nothing.
			switch (data.type)
			{
			case "PlantAndPot":
				PlantAndPot.Load(data);
				break;
			case "Doodad":
				Doodad.Load(data);
				break;
			case "ArtFurniture":
			case "TimeFurniture":
			case "Furniture":
				Furniture.Load(data, data.isStatic);
				break;
			case "Tutorial":
				Tutorial.Load(data);
				break;
			}
		}
		catch (Exception exception)
		{
			// The exception is caught here, so LoadAll and LoadRoom go on with the next record
			// after the dialog opens.
			LoadingProblem(data, exception, attemptedLoadFromBackup);
		}
	}

	public void LoadingProblem(SaveData data, Exception exception, bool backupAlreadyAttempted)
	{
		// The message joins the failing record's type, subtype, stack trace and every key/value
		// pair, so a screenshot shows the bad data.
		string text = "<size=24>Uh Oh. There was a problem loading your game.\n<b>Please take a screenshot and post it in the 'Support' thread</b></size>\n\n";
		text = text + "Error loading " + data.type + ", " + data.subType + "\n";
		text = text + exception.StackTrace + "\n";
		foreach (string key in data.data.Keys)
		{
			text = text + key + ": " + data.data[key] + ", ";
		}
		ConfirmationView.confirmationView.hideOnStart = false;
		// The first failure offers a backup load; once attemptedLoadFromBackup is set, the
		// backup-failed dialog is shown instead.
		if (!attemptedLoadFromBackup)
		{
			ConfirmationView.confirmationView.Reveal(text, null, LoadBackupConfirmation, _revealNo: false);
			return;
		}
		ConfirmationView.confirmationView.Reveal(text, null, BackupFailedConfirmation, _revealNo: false);
	}

	public void LoadBackupConfirmation()
	{
		// Set before the backup load starts, so a failure during that load reaches
		// BackupFailedConfirmation.
		attemptedLoadFromBackup = true;
		ConfirmationView.confirmationView.Reveal("Will try to load from backup.", null, SaveLoad.LoadBackup, _revealNo: false, large: false);
	}

	public void BackupFailedConfirmation()
	{
		// Yes calls ClearSave and starts a new game; No quits the application.
		ConfirmationView.confirmationView.Reveal("Sorry, it looks like loading from the backup failed :(\n\n<b>Do you want to erase all your data and start again?</b>\n\nIf not, click 'No', and the game will quit. Please post the screenshot of the error in the support thread so Robin can try to help.", ClearSave, Application.Quit, _revealNo: true);
	}

	public void ClearSave()
	{
		SaveLoad.Load(forceNewGame: true);
	}

	public void LoadRoom(int id)
	{
		// Only placed records of the given room are loaded, each still through Load and its error
		// handling.
		foreach (FurnitureData furniture in furnitureData.Where(x => !x.inInventory && x.roomID == id))
		{
			Load(furniture);
		}
		foreach (DoodadData doodad in doodadData.Where(x => !x.inInventory && x.roomID == id))
		{
			Load(doodad);
		}
		foreach (PlantAndPotData plant in plantData.Where(x => !x.inInventory && x.roomID == id))
		{
			Load(plant);
		}
	}

	public void UnloadRoom(int id)
	{
		// Matches are collected with ToList before any Destroy call, so each loop runs over a
		// fixed list.
		foreach (PlantAndPot plantAndPot in (from x in PlantAndPot.AllPlantAndPots()
			where x.saveData.roomID == id
			select x).ToList())
		{
			UnityEngine.Object.Destroy(plantAndPot.gameObject);
		}
		foreach (Furniture furniture in (from x in Furniture.AllFurniture()
			where x.saveData.data != null && x.saveData.roomID == id
			select x).ToList())
		{
			// Static furniture such as the windows and tub stays in the scene; only movable
			// furniture is destroyed.
			if (!furniture.saveData.isStatic)
			{
				UnityEngine.Object.Destroy(furniture.gameObject);
			}
		}
		foreach (Doodad doodad in (from x in Doodad.AllDoodads()
			where x.saveData.roomID == id
			select x).ToList())
		{
			UnityEngine.Object.Destroy(doodad.gameObject);
		}
	}

	public void AssignDefaults()
	{
		// New-game defaults: room 0, four leaves, quests 0, 1 and 2 active, and the resolution
		// index chosen by GetDefaultResolution.
		generalData = new GeneralData("General", -1, -1, new Dictionary<string, string>
		{
			{
				"version",
				Application.version
			},
			{ "roomID", "0" },
			{ "leaves", "4" },
			{ "blossoms", "0" },
			{ "shopUnlocks", "" },
			{ "timeScale", "1" },
			{ "timeBoost", "0" },
			{ "showWatermark", "True" },
			{ "sfxVolume", ".5" },
			{
				"resolution",
				GetDefaultResolution().ToString()
			},
			{ "questsActive", "0,1,2" },
			{ "questsComplete", "" },
			{ "questsClaimed", "" },
			{ "fullScreen", "True" }
		});
		// Three static windows in room 0 with ids 0 to 2; the bathroom copies added next complete
		// the furniture of a new game.
		furnitureData = new List<FurnitureData>
		{
			new FurnitureData("Furniture", "Window", 0, -1, new Dictionary<string, string>
			{
				{ "roomID", "0" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "0" },
				{ "visualBoolZero", "False" },
				{ "open", "False" },
				{ "static", "True" }
			}),
			new FurnitureData("Furniture", "Window", 1, -1, new Dictionary<string, string>
			{
				{ "roomID", "0" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "0" },
				{ "visualBoolZero", "False" },
				{ "open", "True" },
				{ "static", "True" }
			}),
			new FurnitureData("Furniture", "Window", 2, -1, new Dictionary<string, string>
			{
				{ "roomID", "0" },
				{ "anchorID", "-1" },
				{ "inInventory", "False" },
				{ "pickedUp", "False" },
				{ "visualFloatZero", "0" },
				{ "visualBoolZero", "False" },
				{ "open", "False" },
				{ "static", "True" }
			})
		};
		furnitureData.AddRange(GetBathroomStaticFurniture());
		plantData = new List<PlantAndPotData>();
		doodadData = new List<DoodadData>();
		tutorialData = new List<TutorialData>
		{
			new TutorialData("Tutorial", 0, new Dictionary<string, string>
			{
				{ "currentSegment", "0" },
				{ "currentSegmentActive", "False" }
			}),
			new TutorialData("Tutorial", 1, new Dictionary<string, string>
			{
				{ "currentSegment", "0" },
				{ "currentSegmentActive", "False" }
			})
		};
		tutorialData.AddRange(GetBathroomTutorialData());
	}

	public void AddLeaves(int count)
	{
		generalData.leaves += count;
	}

	public void AddBlossoms(int count)
	{
		generalData.blossoms += count;
	}

	/// <summary>
	/// The shopUnlocks getter parses a new list on each call, so the changed list has to be
	/// assigned back for the unlock to be stored.
	/// </summary>
	public void AddShopUnlock(int shopID)
	{
		List<int> list = generalData.shopUnlocks;
		list.Add(shopID);
		generalData.shopUnlocks = list;
	}

	public void ClearInCurrentRoomData()
	{
		// Inventory entries are kept; only records placed in the current room are dropped.
		plantData.RemoveAll(x => !x.inInventory && x.roomID == RoomControl.currentRoom.id);
		doodadData.RemoveAll(x => !x.inInventory && x.roomID == RoomControl.currentRoom.id);
		furnitureData.RemoveAll(x => !x.inInventory && x.roomID == RoomControl.currentRoom.id);
	}

	/// <summary>
	/// Increments before returning, so with highestId at -1 the first id handed out is 0.
	/// </summary>
	public int GetHighestIDAndBump()
	{
		highestId++;
		return highestId;
	}

	/// <summary>
	/// Walks down from the last entry while either screen side is not larger than that resolution,
	/// returning the highest index whose width and height are both below the screen, else 0. E.g.
	/// with (1280,720), (1920,1080), (2560,1440) and a 1920x1080 screen, indices 2 and 1 fail and 0
	/// is returned.
	/// </summary>
	public int GetDefaultResolution()
	{
		int index = SettingsView.resolutions.Count - 1;
		while (index > 0 && (Screen.currentResolution.width <= SettingsView.resolutions[index].x || Screen.currentResolution.height <= SettingsView.resolutions[index].y))
		{
			index--;
		}
		return index;
	}

	public static List<FurnitureData> GetBathroomStaticFurniture()
	{
		// The FurnitureData constructor copies the data dictionary, so each returned record can
		// change without altering the static template.
		return bathroomStaticFurniture.Select(x => new FurnitureData(x.type, x.subType, x.id, x.shopItemID, x.data)).ToList();
	}

	public static List<TutorialData> GetBathroomTutorialData()
	{
		// The dictionary is copied here as well, keeping the static tutorial templates unchanged.
		return bathroomTutorialData.Select(x => new TutorialData(x.type, x.id, new Dictionary<string, string>(x.data))).ToList();
	}
}
