#pragma warning disable SYSLIB0011
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// Save and load: the file, the backup, the 1.0 migration, the newer-version warning, the load-problem path.
public class SaveTests : GameTest
{
	string Data(string name) => Path.Combine(dir, "data", name);

	// Quits as the player does, writes the save as edited (and, if asked, the backup as edited further), then starts again.
	void StartFrom(Action<GameState> edit, Action<GameState> backupEdit = null)
	{
		Player.Run("quit");
		EngineLoop.ResetAll();
		// The edits start from whatever SaveLoad.gameState holds after the quit and reset, so they
		// apply to the running game's last state.
		GameState state = SaveLoad.gameState;
		edit(state);
		Write("gameState.gd", state);
		// The backup edit runs on the same object after the main file is written, so the backup
		// carries both edits; in UnreadableSaveOffersTheBackup it overwrites gameState.gd with
		// text instead, and the backup keeps leaves 88.
		if (backupEdit != null)
		{
			backupEdit(state);
			Write("gameState-backup.gd", state);
		}
		Start();
	}

	void Write(string file, GameState state)
	{
		using (FileStream s = File.Create(Data(file))) new BinaryFormatter().Serialize(s, state);
	}

	[Fact]
	public void RestartShowsSavedStateAndBackupComesEveryFiveMinutes()
	{
		Run("click 400 300", "type needcash");
		Restart();
		Assert.True(File.Exists(Data("gameState.gd")));
		Assert.Equal(504, General.leaves);
		Assert.Contains("leaves 504  blossoms 1000", screen);
		Assert.Equal(3, SaveLoad.gameState.furnitureData.Count(f => f.roomID == 1));
		// The first restart writes no backup; moving lastBackupTime six minutes back, past the
		// five-minute spacing, makes the next restart write it.
		Assert.False(File.Exists(Data("gameState-backup.gd")));
		SaveLoad.saveLoad.lastBackupTime = DateTime.Now.AddMinutes(-6);
		Restart();
		Assert.True(File.Exists(Data("gameState-backup.gd")));
	}

	[Fact]
	public void OldSaveIsMigrated()
	{
		// Strips what a 1.0 save lacks: the version key, the room 1 records, the static and
		// visualBoolZero keys, and tutorials past id 1; migration must bring back -10 to -12,
		// static windows and four tutorials.
		StartFrom(s =>
		{
			s.generalData.data.Remove("version");
			s.furnitureData.RemoveAll(f => f.roomID == 1);
			foreach (FurnitureData f in s.furnitureData) { f.data.Remove("static"); f.data.Remove("visualBoolZero"); }
			s.tutorialData.RemoveAll(t => t.id > 1);
		});
		Assert.Equal("1.1.0", General.version);
		Assert.False(ConfirmationView.confirmationView.IsOpen());
		Assert.Equal(new[] { -10, -11, -12 }, SaveLoad.gameState.furnitureData.Where(f => f.roomID == 1).Select(f => f.id));
		Assert.All(SaveLoad.gameState.furnitureData.Where(f => f.subType == "Window"), f => Assert.True(f.isStatic));
		Assert.Equal(4, SaveLoad.gameState.tutorialData.Count);
		Run("click 400 300");
		Assert.Contains("\"Window\" #0", screen);
	}

	[Fact]
	public void SaveFromNewerVersionWarns()
	{
		StartFrom(s => s.generalData.version = "1.2.0");
		Assert.True(ConfirmationView.confirmationView.IsOpen());
		Assert.Contains("newer version", screen);
		Assert.Contains("Your save version: 1.2.0", screen);
	}

	[Fact]
	public void BrokenRecordOffersBackupThenWipeOrQuit()
	{
		GameState.attemptedLoadFromBackup = false;
		StartFrom(s =>
		{
			s.generalData.leaves = 77;
			// The unknown subtype breaks the load; the backup differs only by 88 leaves, so it
			// breaks too, and the Deny chain ends at the erase prompt, whose Confirm leaves a new
			// game with 4 leaves.
			s.furnitureData.Add(new FurnitureData("Furniture", "NoSuchThing", 9, 100, FurnitureData.NewGenericFurnitureDataData()) { roomID = 0, inInventory = false });
		}, s => s.generalData.leaves = 88);
		Assert.Contains("problem loading", screen);
		Assert.Contains("NoSuchThing", screen);
		Assert.Equal(77, General.leaves);
		Run("press ConfirmationView.Deny");
		Assert.Contains("load from backup", screen);
		Run("press ConfirmationView.Deny");
		Assert.Equal(88, General.leaves);
		Assert.Contains("problem loading", screen);
		Run("press ConfirmationView.Deny");
		Assert.Contains("erase all your data", screen);
		Run("press ConfirmationView.Confirm");
		Assert.Equal(4, General.leaves);
		Assert.DoesNotContain(SaveLoad.gameState.furnitureData, f => f.subType == "NoSuchThing");
		GameState.attemptedLoadFromBackup = false;
	}

	// A save that can't be read is kept, and the backup is offered in its place.
	[Fact]
	public void UnreadableSaveOffersTheBackup()
	{
		GameState.attemptedLoadFromBackup = false;
		StartFrom(s => s.generalData.leaves = 88, s => File.WriteAllText(Data("gameState.gd"), "not a save"));
		Assert.Contains("load from backup", screen);
		Assert.Equal("not a save", File.ReadAllText(Data("gameState.gd")));
		Run("press ConfirmationView.Deny");
		Assert.Equal(88, General.leaves);
		GameState.attemptedLoadFromBackup = false;
	}

	[Fact]
	public void IdsStayUniqueAcrossRestartsAndSavesKeepInventoryAndOtherRooms()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		Run("click 639 81");
		Buy(2, 0);
		Run("click 667 162", "click 667 162", "press PlaceableView.StashPlaceable");
		Assert.True(SaveLoad.gameState.doodadData.Single(d => d.id == 5).inInventory);

		Restart();
		Run("click 400 300");
		// The stashed doodad keeps id 5 after the restart, so the next box is #6 and no id is
		// reused; the sorted ids also include the bathroom's fixed -12 to -10.
		Assert.Equal(5, SaveLoad.gameState.highestId);
		Assert.DoesNotContain("Candle", screen);
		Buy(1, 0);
		Assert.Contains("carried \"Cardboard Box\" #6", screen);
		Run("click 963 81");
		Restart();
		var ids = SaveLoad.gameState.furnitureData.Select(f => f.id).Concat(SaveLoad.gameState.doodadData.Select(d => d.id)).ToList();
		Assert.Equal(new[] { -12, -11, -10, 0, 1, 2, 3, 4, 5, 6 }, ids.OrderBy(i => i));
	}
}
