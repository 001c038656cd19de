// Each test plays the player's own scene, with a fresh save folder and home folder of its own.
using System;
using System.IO;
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

	protected void Restart()
	{
		Player.Run("quit");
		EngineLoop.ResetAll();
		Start();
	}

	protected static GeneralData General => SaveLoad.gameState.generalData;

	public void Dispose()
	{
		EngineLoop.ResetAll();
		Directory.Delete(dir, true);
	}
}
