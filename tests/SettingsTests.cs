/*
 * Checks the settings view end to end: toggles, the volume slider and window-size steps go into
 * the save and are applied to the plant tag, HUD corners, Screen and the audio mixer, then applied
 * again after a restart. Reset, save-to-file and load-from-file run through confirmation dialogs;
 * the file panel reads its path from Console input, so a blank line cancels it. Saves land in a
 * Desktop folder under the test's home directory, and the browser download writes into the current
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SettingsTests : GameTest
{
	/// <summary>
	/// Reads the mixer's exposed MasterVolume in decibels; a 0.25 slider should give
	/// 20·log10(0.25), about -12.04 dB, checked to within 0.05.
	/// </summary>
	static float MasterVolume()
	{
		Object.FindObjectOfType<MasterAudio>().masterGroup.audioMixer.GetFloat("MasterVolume", out float db);
		return db;
	}

	// Watermark, plant tags, full screen, volume and window size are saved and applied, and
	// applied and shown again after a restart.
	[Fact]
	public void SettingsAreSavedAndApplied()
	{
		Run("click 500 500", "press HUD.OpenMenu", "press ShopItemButton[0].Select", "press ShopItemButton[0].Select", "press ConfirmationView.Confirm");
		string plant = At("plant anchor");
		Run("click " + plant, "click " + plant);
		Assert.True(PlantAndPot.AllPlantAndPots().Single().plantTag.text.enabled);
		Run("press HUD.OpenMenu", "press ShopView.SwitchToSettings");
		Assert.Contains("\"Med\"", screen);
		// Settings opens at "Med"; two -1 steps reach "Tiny", which Applied expects as a 960x540
		// window.
		Run("set SettingsView.watermarkToggle false", "set SettingsView.plantTagToggle false", "set SettingsView.fullScreenToggle true",
			"set SettingsView.volumeSlider 0.25", "press SettingsView.SetWindowSize -1", "press SettingsView.SetWindowSize -1");
		Assert.Contains("\"Tiny\"", screen);
		GeneralData saved = Saved().generalData;
		Assert.Equal((false, false, true, 0.25f), (saved.showWatermark, saved.showPlantTags, saved.fullScreen, saved.sfxVolume));
		// Shared by the live check and the post-restart check so both demand the same applied
		// state.
		void Applied()
		{
			Assert.False(PlantAndPot.AllPlantAndPots().Single().plantTag.text.enabled);
			Assert.False(HUD.hUD.cameraCorners.Single().activeSelf);
			Assert.Equal((960, 540, true), (Screen.width, Screen.height, Screen.fullScreen));
			Assert.InRange(MasterVolume(), 20 * Mathf.Log10(0.25f) - 0.05f, 20 * Mathf.Log10(0.25f) + 0.05f);
			Assert.Equal((false, false, true), (General.showWatermark, General.showPlantTags, General.fullScreen));
		}
		Run("press SettingsView.Hide", "press HUD.TogglePortraitMode");
		Applied();
		Restart();
		Run("click 500 500");
		Run("click " + At("Garden Plant"), "press HUD.TogglePortraitMode");
		Applied();
		Run("press HUD.TogglePortraitMode", "press FocusController._ChangeViewToTopLevel", "press HUD.OpenMenu", "press ShopView.SwitchToSettings");
		Assert.Contains("fullScreenToggle=True", screen);
		Run("set SettingsView.fullScreenToggle false");
		Assert.False(Screen.fullScreen || General.fullScreen);
	}

	// Reset asks first: denied it keeps the game, confirmed it starts a new one in the living room,
	// even from the bathroom, at the new game's window size.
	[Fact]
	public void ResetStartsOver()
	{
		Run("click 500 500", "type needcash", "press HUD.OpenMenu", "press ShopView.SetShowMode 1", "press ShopItemButton[14].Select",
			"press ShopItemButton[14].Select", "press ConfirmationView.Confirm", "press ConfirmationView.Deny", "press ChangeRoomView.SwitchToRoom 1",
			"press HUD.OpenMenu", "press ShopView.SwitchToSettings", "press SettingsView.SetWindowSize 1", "press SettingsView.TryResetGame");
		Assert.Contains("Erase all save data?", screen);
		Run("press ConfirmationView.Deny");
		// Deny leaves the game untouched: 504 leaves, 950 blossoms after the 50-blossom bathroom,
		// and still in room 1.
		Assert.Equal((504, 950, 1), (General.leaves, General.blossoms, RoomControl.currentRoom.id));
		Run("press SettingsView.TryResetGame", "press ConfirmationView.Confirm");
		// Confirm builds a new game in room 0 with 4 leaves, the bathroom locked, the window back
		// at 1440x810 despite the earlier +1 step, and Window #2 shown while #-10 is gone.
		Assert.Equal((4, 0, 0, false), (General.leaves, General.blossoms, RoomControl.currentRoom.id, RoomControl.RoomUnlocked(1)));
		Assert.Contains("screen 1440x810", screen);
		Assert.Contains("\"Window\" #2 at", screen);
		Assert.DoesNotContain("\"Window\" #-10 at", screen);
		Assert.False(SettingsView.settingsView.IsOpen());
		Run("type needcash");
		Assert.Equal(504, General.leaves);
	}

	// A save written to the Desktop (numbered when the name is taken) loads back from the path the
	// file panel is given, replacing the game, its save and its window size; a cancelled panel changes nothing.
	[Fact]
	public void SaveToFileAndLoadFromFile()
	{
		string desktop = Path.Combine(dir, "home", "Desktop");
		Run("click 500 500", "type needcash", "press HUD.OpenMenu", "press ShopView.SwitchToSettings", "press SettingsView.SaveToFile");
		// Captures the written path from the message, up to the closing period and quote.
		string file = Regex.Match(screen, "Saved your game to (" + Regex.Escape(desktop) + "/[^\"]*)\\.\"").Groups[1].Value;
		Assert.True(File.Exists(file));
		Run("press ConfirmationView.Deny", "press SettingsView.SaveToFile", "press ConfirmationView.Deny");
		// The second save, made under a name already taken, sits beside the first as a separate
		// .savegame file.
		Assert.Equal(2, Directory.GetFiles(desktop, "*.savegame").Length);
		Run("press SettingsView.TryResetGame", "press ConfirmationView.Confirm", "press HUD.OpenMenu", "press SettingsView.SetWindowSize -1");
		// A blank line cancels the panel: leaves stay 4 and settings stay open.
		Console.SetIn(new StringReader("\n"));
		Run("press SettingsView.TryLoadFromFile", "press ConfirmationView.Confirm");
		Assert.Equal(4, General.leaves);
		Assert.True(SettingsView.settingsView.IsOpen());
		// The file, saved at the default 1440x810, replaces the reset game and undoes the -1 size
		// step, and the restart shows it also replaced the save.
		Console.SetIn(new StringReader(file + "\n"));
		Run("press SettingsView.TryLoadFromFile", "press ConfirmationView.Confirm");
		Assert.Equal(504, General.leaves);
		Assert.Contains("screen 1440x810", screen);
		Assert.False(SettingsView.settingsView.IsOpen());
		Restart();
		Assert.Equal(504, General.leaves);

		// A file that holds anything but a save is refused before any of it is made.
		string other = Path.Combine(desktop, "other.savegame");
		using (FileStream f = File.Create(other)) new BinaryFormatter().Serialize(f, new NotASave());
		Console.SetIn(new StringReader(other + "\n"));
		Run("click 500 500", "press HUD.OpenMenu", "press ShopView.SwitchToSettings", "press SettingsView.TryLoadFromFile", "press ConfirmationView.Confirm");
		Assert.Contains("Not a save type", screen);
		// The static flag stays false because NotASave's OnDeserialized callback never ran.
		Assert.False(NotASave.made);
		Assert.Equal(504, General.leaves);
	}

	/// <summary>
	/// A serializable type that is not GameState; its callback sets made if any deserializer builds
	/// it.
	/// </summary>
	[Serializable]
	class NotASave
	{
		public static bool made;
		[OnDeserialized] void Made(StreamingContext context) => made = true;
	}

	// On a desktop only the desktop settings show; the web page's download button hands the save to RunJS.
	[Fact]
	public void DownloadSaveThroughTheBrowser()
	{
		Run("click 500 500", "type needcash", "press HUD.OpenMenu", "press ShopView.SwitchToSettings");
		Assert.True(SettingsView.settingsView.desktopOnlySettings.Single().activeSelf);
		Assert.False(SettingsView.settingsView.browserOnlySettings.Single().activeSelf);
		// DownloadSave writes into the current directory, so the directory is pointed at dir and
		// restored in finally even if the call throws.
		string cwd = Environment.CurrentDirectory;
		Environment.CurrentDirectory = dir;
		try { SettingsView.settingsView.DownloadSave(); }
		finally { Environment.CurrentDirectory = cwd; }
		using FileStream f = File.OpenRead(Directory.GetFiles(dir, "*.savegame").Single());
		Assert.Equal(504, ((GameState)new BinaryFormatter().Deserialize(f)).generalData.leaves);
	}
}
