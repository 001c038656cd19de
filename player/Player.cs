// The host: runs the frames, turns typed lines into input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static state shared by every call to Run: a quit flag, plus the engine's own state reached
/// through EngineLoop. Each command reads or changes the live scene and then runs a batch of
/// frames.
/// </summary>
public static class Player
{
	/// <summary>
	/// Each frame advances the engine by 1/30 s. A command with no frame count of its own is
	/// followed by 60 frames, which is two seconds of game time.
	/// </summary>
	public const int FramesPerSecond = 30, FramesPerCommand = 60;
	/// <summary>
	/// Set by Quit and reset by Scene.Build. Main stops reading input once it is true, and Quit
	/// uses it so that EngineLoop.Quit runs only once.
	/// </summary>
	public static bool quit;

	// Runs one input line, then the frames after it, and returns the screen.
	public static string Run(string line)
	{
		// Splits the line into at most two parts, so the argument keeps its spaces: "type hello
		// world" gives "type" and "hello world". An empty line gives the command "", which reaches
		// the default case and is reported as an unknown command.
		string[] w = line.Trim().Split(' ', 2);
		string rest = w.Length > 1 ? w[1] : "", error = "";
		// wait replaces this count and show sets it to 0, so show prints the screen without
		// advancing time.
		int frames = FramesPerCommand;
		try
		{
			switch (w[0])
			{
				// One frame runs between moving the pointer and pressing the button, so the engine
				// has the new position before it sees the press.
				case "click": Mouse(rest); Frames(1); Input.PressMouse(0); break;
				case "move": Mouse(rest); break;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(rest, true)); break;
				case "type": Input.Type(rest); break;
				case "press": Press(rest); break;
				case "set": Set(rest); break;
				// Seconds become frames, rounded: "wait 1.5" gives 1.5 × 30 = 45 frames. The
				// invariant culture means the decimal separator is always a dot.
				case "wait": frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * FramesPerSecond); break;
				case "show": frames = 0; break;
				// quit returns at once, so no frames run and no screen is printed.
				case "quit": Quit(); return "";
				default: throw new Exception("unknown command: " + line);
			}
		}
		catch (Exception e)
		{
			// A failed command still runs its frames and prints the screen, with the message first
			// after "! ". A TargetInvocationException, as reflection raises around an exception
			// thrown inside the called method, is replaced by its inner exception so the real
			// message shows.
			error = "! " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n";
		}
		// Frames run after errors too, so time advances exactly as it would for a command that
		// worked.
		Frames(frames);
		// The game may ask to quit during these frames; running Quit then sets the quit flag, so
		// Main stops.
		if (EngineLoop.quitRequested) Quit();
		return error + Screen();
	}

	static void Frames(int n)
	{
		// Stops early once the engine has a quit request, so no frame runs after one.
		for (int i = 0; i < n && !EngineLoop.quitRequested; i++) EngineLoop.RunFrame(1f / FramesPerSecond);
	}

	static void Mouse(string xy)
	{
		// Takes "x y" in screen pixels, the same form as the "at x y" positions Screen prints. A
		// missing number throws and is reported as an error.
		float[] v = xy.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		Input.SetMouse(new Vector3(v[0], v[1], 0));
	}

	// Escape, then Confirm on the quit question it raises; leaving the player sends OnApplicationQuit.
	static void Quit()
	{
		// The in-game route is tried only on the first call and only if the engine has not already
		// been asked to quit.
		if (!quit && !EngineLoop.quitRequested)
		{
			// Confirm is pressed only on a dialog that this Escape raised. A confirmation that was
			// already open before is never confirmed here.
			bool open = ConfirmationView.confirmationView.IsOpen();
			Input.PressKey(KeyCode.Escape);
			Frames(1);
			if (!open && ConfirmationView.confirmationView.IsOpen()) ConfirmationView.confirmationView.Confirm();
			// One more frame lets the confirmation take effect before the engine is told to quit.
			Frames(1);
		}
		// The engine is told to quit whether or not the dialog appeared, but only once, because
		// quit latches after this.
		if (!quit) EngineLoop.Quit();
		quit = true;
	}

	// The active components of a type, in the order the screen lists them.
	public static Component[] Actives(Type t) =>
		UnityEngine.Object.FindObjectsOfType<Component>().Where(c => t.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)).ToArray();

	// T.M or T[i].M: the i-th active T, or with no index the focused one if it is a T, else the first.
	static Component Target(string spec, out string member)
	{
		// Accepts "Type.member" or "Type[index].member", for example
		// "PlaceableView.rotationSlider" or "ShopItemButton[2].Select".
		Match m = Regex.Match(spec, @"^(\w+)(?:\[(\d+)\])?\.(\w+)$");
		// The type name is looked up in the game's assembly. A spec that does not match the
		// pattern, or names no such type, gives the same error.
		Type t = m.Success ? Scene.game.GetType(m.Groups[1].Value) : null;
		if (t == null) throw new Exception("no such component: " + spec);
		member = m.Groups[3].Value;
		// With no index, the focused object wins if it is of the type. Only otherwise is the first
		// active one used.
		if (!m.Groups[2].Success && FocusController.viewFocus != null && t.IsInstanceOfType(FocusController.viewFocus)) return FocusController.viewFocus;
		Component[] all = Actives(t);
		// An index counts in the order Actives returns, the same order Label uses when it prints
		// item buttons. For example, asking for index 3 with only two actives gives "no active
		// T[3]".
		int i = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
		if (i >= all.Length) throw new Exception("no active " + t.Name + (i > 0 ? "[" + i + "]" : ""));
		return all[i];
	}

	// The parts of the screen: each open view, the HUD, the status buttons, the file samples, the focused object.
	static IEnumerable<(string name, GameObject root, bool always)> Parts()
	{
		// Views are listed from a copied list. Views, the HUD and the samples are always printed,
		// even when empty; status and focused are printed only when they have content.
		foreach (View v in View.AllViews().ToList())
			if (v.IsOpen() && v.gameObject.activeInHierarchy && v.canvas.enabled) yield return (v.GetType().Name, v.gameObject, true);
		yield return ("HUD", HUD.hUD.gameObject, true);
		yield return ("status", StatusButtonControl.statusButtonControl.canvas.gameObject, false);
		yield return ("samples", Scene.samples, true);
		if (FocusController.viewFocus != null) yield return ("focused", FocusController.viewFocus.gameObject, false);
	}

	/// <summary>
	/// Every control under any screen part. Press and Set accept only these, so a control that is
	/// not on screen cannot be used.
	/// </summary>
	static Selectable[] Controls() => Parts().SelectMany(p => p.root.GetComponentsInChildren<Selectable>()).ToArray();

	// The button the screen shows as [T.M ARG] or [T[i].M]: a click calls what the scene wires to it.
	static void Press(string rest)
	{
		// Matches the label without case and ignores Label's state suffix. The first enabled
		// button whose label matches wins.
		Button b = Controls().OfType<Button>().FirstOrDefault(x => x.enabled && string.Equals(Label(x, out _), rest, StringComparison.OrdinalIgnoreCase));
		(b ?? throw new Exception("no button on screen: " + rest)).onClick.Invoke();
	}

	static void Set(string rest)
	{
		// "spec value": the value keeps its spaces, so input field text can contain them.
		string[] p = rest.Split(' ', 2);
		Component c = Target(p[0], out string name);
		string v = p.Length > 1 ? p[1] : "";
		// Only public fields are found. A field that is missing or holds null gives the same "no
		// such field" error.
		object widget = c.GetType().GetField(name)?.GetValue(c) ?? throw new Exception("no such field: " + p[0]);
		// The widget must lie under a screen part, as with Press.
		if (!Controls().Contains(widget)) throw new Exception(p[0] + " is not on screen");
		switch (widget)
		{
			// Parsed with the invariant culture, so "0.5" works in any locale.
			case Slider s: s.value = float.Parse(v, CultureInfo.InvariantCulture); break;
			// bool.Parse accepts "true" or "false" in any letter case.
			case Toggle t: t.isOn = bool.Parse(v); break;
			case TMP_InputField f: f.text = v; break;
		}
	}

	public static string Screen()
	{
		var sb = new StringBuilder();
		HUD hud = HUD.hUD;
		// Carried furniture takes priority over a carried placeable. "-" is printed when nothing
		// is carried.
		Focusable carried = Furniture.pickedUpFurniture != null ? Furniture.pickedUpFurniture : Placeable.pickedUpPlaceable != null ? Placeable.pickedUpPlaceable : null;
		sb.AppendLine($"leaves {hud.leafCount.text.text}  blossoms {hud.blossomCount.text.text}  screen {UnityEngine.Screen.width}x{UnityEngine.Screen.height}");
		sb.AppendLine($"focus {Name(FocusController.viewFocus)}  carried {Name(carried)}");
		Weather w = Weather.weather;
		AmbientAudio ambient = UnityEngine.Object.FindObjectOfType<AmbientAudio>();
		// Reads the mixer's exposed volume parameters, printed below in decibels.
		ambient.outdoorsGroup.audioMixer.GetFloat("OutsideVolume", out float outside);
		UnityEngine.Object.FindObjectOfType<MasterAudio>().masterGroup.audioMixer.GetFloat("MasterVolume", out float master);
		sb.AppendLine($"weather {Weather.weatherType} {Weather.weatherTypeLerp:F2}  rain {w.GetRainLerp():F2}  wind {w.windMag:F2} outside {w.outsideWindMag:F2}"
			+ $"  rain sound {(ambient.rainAudio.isPlaying ? ambient.rainAudio.volume : 0):F2}  volume outside {outside:F1} dB master {master:F1} dB");
		// The clipboard line appears only when the clipboard holds something.
		if (GUIUtility.systemCopyBuffer != "") sb.AppendLine("clipboard " + GUIUtility.systemCopyBuffer);
		foreach (var (name, root, always) in Parts()) Section(sb, name, root, always);
		// Goes through a copy of the list of focusables.
		foreach (Focusable f in Focusable.All().ToList())
		{
			// Empty anchors are listed only while a carried object fits them. Plant anchors show
			// while a placeable is carried. Furniture anchors show while carried furniture has the
			// same movement type. Occupied anchors are always skipped.
			if (!f.gameObject.activeInHierarchy || f is Anchor a && (a.occupied || (a.movementType == Anchor.movementTypes.plant
				? Placeable.pickedUpPlaceable == null : Furniture.pickedUpFurniture == null || Furniture.pickedUpFurniture.movementType != a.movementType)))
				continue;
			// The printed position can be given straight to click or move.
			Vector3 s = Camera.main.WorldToScreenPoint(f.transform.position);
			try
			{
				Focusable.status status = f.GetStatus(out string text, out bool noShow);
				string line = $"  {Name(f)} at {s.x:F0} {s.y:F0}";
				if (f is PlantAndPot p)
					line += $" stage {p.plantAndPotData.growthStage} {p.plantAndPotData.growthStageProgress:P0} light {p.plantAndPotData.lightAmount}";
				sb.AppendLine(line + (status == Focusable.status.none ? "" : $" {status} {text}"));
			}
			catch (Exception e)
			{
				// A record that failed to load leaves its object half made.
				sb.AppendLine($"  #{f.objId} at {s.x:F0} {s.y:F0} ! {e.Message}");
			}
		}
		return sb.ToString();
	}

	static string Name(Focusable f)
	{
		// "-" stands for no object, as in "focus -".
		if (f == null) return "-";
		var names = new List<string>();
		// A plant builds its title from the name parts GetName gives; blank parts are dropped when
		// they are joined below.
		if (f is PlantAndPot p) p.GetName(ref names, false);
		// Furniture and doodads use their title. An anchor is named by its movement type.
		string title = f is Furniture u ? u.title : f is Doodad d ? d.title : f is Anchor a ? a.movementType + " anchor"
			: string.Join(" ", names.Where(n => n != ""));
		return $"\"{title}\" #{f.objId}";
	}

	// A screen part: its visible texts, then its buttons with their texts, sliders, toggles and fields.
	static void Section(StringBuilder sb, string name, GameObject root, bool always)
	{
		// Graphics inside a control are left out here; the control's own entry below lists them.
		var parts = root.GetComponentsInChildren<Graphic>().Where(t => t.GetComponentInParent<Selectable>() == null).Select(Text).Where(t => t != "").ToList();
		// Sliders, toggles and input fields show as name=value. Any other control shows in
		// brackets with its label, its state and its visible texts.
		foreach (Selectable s in root.GetComponentsInChildren<Selectable>())
			parts.Add(s switch
			{
				Slider l => $"{l.name}={l.value}",
				Toggle g => $"{g.name}={g.isOn}",
				TMP_InputField f => $"{f.name}=\"{f.text}\"",
				_ => "[" + string.Join(" ", new[] { Label(s, out string state) + state }.Concat(s.GetComponentsInChildren<Graphic>().Select(Text).Where(t => t != ""))) + "]",
			});
		// An empty part is printed only if it is marked always.
		if (always || parts.Count > 0) sb.AppendLine($"{name}: {string.Join(" ", parts)}");
	}

	static string Text(Graphic g)
	{
		// Only TMP and legacy UI texts give text; other graphics give "".
		string s = g is TMP_Text t ? t.text : g is Text x ? x.text : "";
		// A raw image showing a Texture2D is described by its size, whether or not it is enabled.
		if (g is RawImage { texture: Texture2D i }) return $"image {i.width}x{i.height}";
		// Disabled or empty graphics give "", which callers drop. Newlines are escaped so each
		// part stays on one line.
		return g.enabled && s != "" ? "\"" + s.Replace("\n", "\\n") + "\"" : "";
	}

	// A button's name as press takes it; state is what the screen adds: selected, disabled, or a status.
	static string Label(Selectable b, out string state)
	{
		// A GlowingButton's disabled flag takes priority over selected. Buttons without one have
		// no state.
		GlowingButton g = b.GetComponent<GlowingButton>();
		state = g == null ? "" : g.disabled ? " (disabled)" : g.selected ? " *" : "";
		// Item and status buttons are named by type and position in Actives, for example
		// "ShopItemButton[0].Select". These are the methods Scene wires to them.
		foreach (MonoBehaviour m in b.GetComponents<MonoBehaviour>())
			if (m is ShopItemButton || m is InventoryItemButton || m is StatusButton)
			{
				// A status button's state shows its status and the id of the object it belongs to.
				if (m is StatusButton s) state = $" {s.status} #{s.focusable.objId}";
				return $"{m.GetType().Name}[{Array.IndexOf(Actives(m.GetType()), m)}]." + (m is StatusButton ? "OnClick" : "Select");
			}
		// Other buttons go by their object name, which Scene.Ui builds as "Type.Method" or
		// "Type.Method arg".
		return b.name;
	}
}

/// <summary>
/// Console entry point. Each input line is one command, and each reply is the screen after it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Builds the whole scene, then runs one second of frames before printing the first screen.
		Scene.Build();
		Console.WriteLine(Player.Run("wait 1"));
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Player.Run(line));
		// Runs the quit path if input ended first. After an earlier quit it changes nothing,
		// because Quit checks the flag.
		Player.Run("quit");
	}
}
