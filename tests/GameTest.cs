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
		Directory.CreateDirectory(Path.Combine(dir, "home", "Desktop"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dir, "data"));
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
		CheatManager.lastTypedCharacters = "";
		typeof(Weather).GetField("manualWeather", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	public void Dispose()
	{
		EngineLoop.ResetAll();
		Clear();
		Directory.Delete(dir, true);
	}
}
