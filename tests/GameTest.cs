// Each test plays the player's own scene, with a fresh save folder and home folder of its own, and
// the game's statics that cheats and settings set cleared, as a new process would have them.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected string screen;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "data"));
		Directory.CreateDirectory(Path.Combine(dir, "home"));
		Environment.SetEnvironmentVariable("HOME", Path.Combine(dir, "home"));
		Clear();
		Start();
	}

	// As the player starts: the scene, then its first second.
	protected void Start()
	{
		Scene.Build();
		screen = Player.Run("wait 1");
	}

	protected string Run(params string[] lines)
	{
		foreach (string line in lines) screen = Player.Run(line);
		return screen;
	}

	// Quits (saving), lets the save on disk be changed, and starts again with fresh statics.
	protected void Restart(Action<GameState> edit = null)
	{
		Player.Run("quit");
		if (edit != null)
		{
			GameState state = Saved();
			edit(state);
			using FileStream f = File.Create(Path.Combine(Application.persistentDataPath, "gameState.gd"));
			new BinaryFormatter().Serialize(f, state);
		}
		EngineLoop.ResetAll();
		Clear();
		TutorialControl.tutorials.Clear();
		Start();
	}

	// "X Y" of the first listed focusable whose title starts with the given text (and has the given id).
	protected string At(string title, string id = @"-?\d+") => Regex.Match(screen, "\"" + Regex.Escape(title) + "[^\"]*\" #" + id + @" at (-?\d+ -?\d+)").Groups[1].Value;

	// The first free plant anchor listed after the focusable whose title starts with the given text.
	protected string AnchorOn(string title) => Regex.Match(screen, Regex.Escape(title) + "[^\"]*\" #\\d+ at [^\n]*\n  \"plant anchor\" #\\d+ at (-?\\d+ -?\\d+)").Groups[1].Value;

	// The shop's item i in mode 0 plants, 1 furniture or 2 decorations: selected, offered and bought.
	protected void Buy(int mode, int i) => Run("press HUD.OpenMenu", "press ShopView.SetShowMode " + mode, "press ShopItemButton[" + i + "].Select",
		"press ShopItemButton[" + i + "].Select", "press ConfirmationView.Confirm");

	// With needcash, a Cardboard Box (#3) under the open window 1 and a Garden Plant (#5) on it.
	protected void PlantInLight()
	{
		Run("click 400 300", "type needcash");
		Buy(1, 0);
		Run("click 639 81");
		Buy(0, 0);
		Run("click 611 162");
	}

	// The save on disk.
	protected static GameState Saved()
	{
		using FileStream f = File.OpenRead(Path.Combine(Application.persistentDataPath, "gameState.gd"));
		return (GameState)new BinaryFormatter().Deserialize(f);
	}

	protected static GeneralData General => SaveLoad.gameState.generalData;

	static void Clear()
	{
		CheatManager.devMode = CheatManager.screenCaptureMode = HUD.portraitMode = false;
		CheatManager.lastTypedCharacters = GUIUtility.systemCopyBuffer = "";
		typeof(Weather).GetField("manualWeather", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	public void Dispose()
	{
		EngineLoop.ResetAll();
		Clear();
		Directory.Delete(dir, true);
	}
}
