// The host's command runner: plays the game as a player would, on the commands click NAME, drag NAME DX DY
// (world units from NAME), key K, wait SECONDS and screen (what would be drawn, and the sounds played since).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Player
{
	/// <summary>Starts the game as the engine would: its first scene, with the player prefs kept in the file.</summary>
	public static void Start(string prefsFile)
	{
		Host.Reset();
		Host.UsePrefs(prefsFile);
		Scenes.Register();
		Host.LoadScene("MenuScene");
		Host.Frame();
	}

	/// <summary>Runs one command; returns what it prints (the screen, or why the command can't be done).</summary>
	public static string Do(string command)
	{
		string[] word = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float x = 0, y = 0;
		bool numbers = word.Length < 4 || float.TryParse(word[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(word[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
		GameObject target = word.Length > 1 ? Find(word[1]) : null;
		KeyCode key;
		float seconds;
		switch (word.Length > 0 ? word[0] : "")
		{
			case "screen":
				return Screen();
			case "wait" when word.Length == 2 && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds):
				Host.Run(seconds);
				return "";
			case "key" when word.Length == 2 && Enum.TryParse(word[1], out key):
				Host.PressKey(key);
				Host.Frame();
				return "";
			case "click" when word.Length == 2:
			case "drag" when word.Length == 4 && numbers:
				if (target == null) return "nothing named " + word[1] + " on screen";
				Vector3 from = Where(target), to = from + new Vector3(x, y, 0), press = OnScreen(from);
				Host.SetMouse(press, true);
				Host.Frame();
				for (int i = 1; word.Length == 4 && i <= 10; i++)
				{
					Host.SetMouse(OnScreen(Vector3.Lerp(from, to, i / 10f)), true);
					Host.Frame();
				}
				Host.SetMouse(word.Length == 4 ? OnScreen(to) : press, false);
				Host.Frame();
				return "";
			default:
				return "unknown command: " + command + " (click NAME, drag NAME DX DY, key K, wait SECONDS, screen)";
		}
	}

	/// <summary>An active object by name, or by a path from one ("Pack1/Point2").</summary>
	public static GameObject Find(string name)
	{
		string[] path = name.Split(new[] { '/' }, 2);
		GameObject go = GameObject.Find(path[0]);
		if (go == null || path.Length == 1) return go;
		Transform child = go.transform.Find(path[1]);
		return child != null && child.gameObject.active ? child.gameObject : null;
	}

	static Vector3 Where(GameObject go) { return go.collider != null ? go.collider.bounds.center : go.transform.position; }
	static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	/// <summary>Each active object in view with its shown text or sprite, in hierarchy order, then the sounds played.</summary>
	public static string Screen()
	{
		var text = new StringBuilder();
		foreach (GameObject root in Host.Roots()) Show(root, 0, text);
		text.Append("sounds: " + (Host.Sounds.Count == 0 ? "-" : string.Join(", ", Host.Sounds)));
		Host.Sounds.Clear();
		return text.ToString();
	}

	static void Show(GameObject go, int depth, StringBuilder text)
	{
		var label = go.GetComponent<tk2dTextMesh>();
		var sprite = go.GetComponent<tk2dSprite>();
		string shown = label != null && label.ShownText != "" ? "\"" + label.ShownText + "\"" : sprite != null && go.renderer.enabled ? "[" + sprite.ShownName + "]" : null;
		if (go.active && shown != null && InView(go))
			text.Append(new string(' ', depth * 2)).Append(go.name).Append(' ').Append(shown).Append('\n');
		foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, text);
	}

	static bool InView(GameObject go)
	{
		Camera cam = Camera.main;
		if (cam == null) return false;
		Vector3 low = cam.ViewportToWorldPoint(Vector3.zero), high = cam.ViewportToWorldPoint(Vector3.one);
		Bounds b = go.renderer != null ? go.renderer.bounds : new Bounds(go.transform.position, Vector3.zero);
		return b.max.x >= low.x && b.min.x <= high.x && b.max.y >= low.y && b.min.y <= high.y;
	}
}
