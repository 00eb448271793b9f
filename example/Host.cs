// The host's commands over the engine stand-in: boot, taps, swipes, drags, waiting and a look at the menus.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using TMPro;

public static class Host
{
	/// <summary>
	/// Returned whenever the command is unknown or its argument is missing or does not parse, so a
	/// bad line prints this help rather than failing.
	/// </summary>
	const string usage = "commands: tap NAME | swipe left|right | drag DX | wait SECONDS | look | quit";

	/// <summary>
	/// Engine.Reset comes first so that each boot starts from a fresh engine, and the first frame
	/// runs before Run reads any command.
	/// </summary>
	public static void Boot(string dataPath)
	{
		Engine.Reset();
		// Set before any scene is registered or loaded, so components that read persistentDataPath
		// in Awake, such as FacebookConnect building its Data folder, see the directory chosen by
		// the caller.
		Application.persistentDataPath = dataPath;
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Frame();
	}

	public static string Run(string line)
	{
		// Splits on whitespace into at most two parts, the command and the rest: "wait   1.5"
		// gives cmd "wait" and arg "1.5". A null line becomes empty and falls through to usage.
		string[] a = (line ?? "").Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		string cmd = a.Length > 0 ? a[0] : "", arg = a.Length > 1 ? a[1].Trim() : "";
		float f;
		switch (cmd)
		{
			case "tap":
				if (arg == "") break;
				// Checked before the tap, because the tap can change which colliders are enabled;
				// the tap is still sent when nothing matches, and only the note tells the user.
				string note = Tappable(arg) ? "" : "nothing tappable named " + arg;
				FingerGestures.Tap(arg);
				Engine.Wait(0.7f);
				return note;
			case "swipe":
				if (arg != "left" && arg != "right") break;
				FingerGestures.Swipe(arg == "left" ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right);
				Engine.Wait(0.1f);
				return "";
			case "drag":
				// Invariant culture makes "0.5" parse the same whatever the machine's locale is;
				// text that does not parse falls through to usage.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) break;
				FingerGestures.Drag(f);
				Engine.Wait(0.1f);
				return "";
			case "wait":
				// A negative wait is refused and, like text that does not parse, prints usage.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f) || f < 0) break;
				Engine.Wait(f);
				return "";
			case "look":
				return Look();
			case "quit":
				// Returns nothing; Program's loop ends on its own after it sees "quit".
				return "";
		}
		return usage;
	}

	static bool Tappable(string name)
	{
		// A name counts as tappable when any enabled Collider2D sits on an object with exactly
		// that name; Scenes.Btn gives every button a BoxCollider2D.
		foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>())
			if (c.enabled && c.gameObject.name == name) return true;
		return false;
	}

	static string Look()
	{
		StringBuilder sb = new StringBuilder();
		foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			// Only MenuTop, PopUpMenu and GameLoader objects that are active in the hierarchy are
			// listed, one block each.
			if (!(m is MenuTop || m is PopUpMenu || m is GameLoader) || !m.gameObject.activeInHierarchy) continue;
			List<string> taps = new List<string>();
			sb.Append(m.gameObject.name).Append(m is MenuTop && ((MenuTop)m).isOpen ? " (open)" : "").Append('\n');
			Walk(m.transform, sb, taps);
			if (taps.Count > 0) sb.Append("  tap: ").Append(string.Join(" ", taps)).Append('\n');
		}
		return sb.ToString().TrimEnd();
	}

	static void Walk(Transform t, StringBuilder sb, List<string> taps)
	{
		GameObject g = t.gameObject;
		// An inactive object hides its whole subtree; activeSelf is enough because the caller
		// already checked the parents.
		if (!g.activeSelf) return;
		TMP_Text p = g.GetComponent<TMP_Text>();
		TextMesh m = g.GetComponent<TextMesh>();
		// TMP_Text is read first and TextMesh second, and objects with empty text print no line.
		string s = p != null ? p.text : m != null ? m.text : null;
		if (!string.IsNullOrEmpty(s)) sb.Append("  ").Append(g.name).Append(": ").Append(s).Append('\n');
		Collider2D c = g.GetComponent<Collider2D>();
		// Enabled colliders are collected in depth-first order, which becomes the order of the
		// "tap:" line.
		if (c != null && c.enabled) taps.Add(g.name);
		for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), sb, taps);
	}
}
