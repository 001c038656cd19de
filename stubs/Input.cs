// Stands in for UnityEngine.Input: the mouse and keys the host sets for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	}

	public static class Input
	{
		static readonly HashSet<int> buttons = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static string inputString { get; private set; } = "";

		public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
		/// <summary>
		/// Reads the same one-frame set as GetMouseButtonDown; Unity's GetMouseButton stays true
		/// for as long as the button is held.
		/// </summary>
		public static bool GetMouseButton(int button) => buttons.Contains(button);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

		public static void SetMouse(Vector3 pos) { mousePosition = pos; }
		public static void PressMouse(int button) { buttons.Add(button); }
		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void Type(string s) { inputString += s; }

		internal static void EndFrame()
		{
			buttons.Clear();
			keys.Clear();
			inputString = "";
		}
		internal static void Reset()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}
}
