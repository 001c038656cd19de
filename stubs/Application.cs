// Stands in for UnityEngine's Application, Time, Screen and Debug.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, WebGLPlayer }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer in this stub; Unity reports the platform the player is actually
		/// running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static string version =>
			AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Assembly-CSharp").GetName().Version.ToString(3);
		public static string dataPath => Environment.CurrentDirectory;
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		/// <summary>
		/// Only sets the flag the host loop checks; Unity's Quit closes the running player.
		/// </summary>
		public static void Quit() { EngineLoop.quitRequested = true; }
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }
		/// <summary>
		/// A fixed 1920x1080 here, even after SetResolution; Unity reports the display's current
		/// mode.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		internal static void Reset() { SetResolution(1920, 1080, false); }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine(e);
	}
}
