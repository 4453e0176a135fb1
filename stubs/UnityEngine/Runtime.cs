// Stand-in for Unity's runtime services: time, input, screen, camera, application, player prefs, debug log,
// GUI events, audio and renderers. The host sets input and reads sounds through Host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal const float frameTime = 0.02f;
		internal static double now, realNow;
		static float scale = 1;

		/// <summary>The frame time times timeScale; 0 while paused.</summary>
		public static float deltaTime { get { return Application.isPlaying ? frameTime * scale : frameTime; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float timeScale { get { return scale; } set { scale = value; } }
	}

	public enum KeyCode { None = 0, N = 110 }

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool pressed, wasPressed, down, up;
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

		internal static void BeginFrame()
		{
			down = pressed && !wasPressed;
			up = !pressed && wasPressed;
			wasPressed = pressed;
			keys.Clear();
			keys.UnionWith(pendingKeys);
			pendingKeys.Clear();
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	/// <summary>Orthographic camera looking down +z; rotation and scale of its transform don't change the view.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.camera;
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		public float aspect { get { return rect.width * Screen.width / (rect.height * Screen.height); } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			return ViewportToWorldPoint(new Vector3((s.x - rect.x * Screen.width) / (rect.width * Screen.width), (s.y - rect.y * Screen.height) / (rect.height * Screen.height), s.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), Vector3.forward); }
	}

	public static class Application
	{
		public static bool isPlaying { get { return !Host.EditMode; } }
		/// <summary>Loads the scene the host registered under this name, at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingScene = name; }
		/// <summary>Ends the run; the player prefs are written.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Host.QuitRequested = true;
		}
	}

	/// <summary>Kept in a plain "key=value" file whose path the host sets; written on Save and on quit.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		internal static string path;

		internal static void Load(string file)
		{
			path = file;
			values.Clear();
			if (file != null && File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int eq = line.LastIndexOf('=');
					if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
				}
		}

		public static int GetInt(string key, int defaultValue = 0) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			if (path == null) return;
			var lines = new List<string>();
			foreach (var kv in values) lines.Add(kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
			lines.Sort(StringComparer.Ordinal);
			File.WriteAllLines(path, lines);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Log(message + ""); }
		public static void LogError(object message) { Host.Log("ERROR: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public enum EventType { MouseDown, Repaint }

	/// <summary>The GUI event of this frame's OnGUI call: a mouse press, else a repaint. Positions have y down.</summary>
	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
		public Vector2 mousePosition;
		public bool isMouse { get { return type == EventType.MouseDown; } }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	/// <summary>Play records the clip for the host; isPlaying holds for the clip's length in real time.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		[NonSerialized] double startedAt = double.NegativeInfinity;

		public void Play()
		{
			startedAt = Time.realNow;
			if (clip != null) Host.Sounds.Add(clip.name);
		}

		public void Pause() { startedAt = double.NegativeInfinity; }
		public bool isPlaying { get { return clip != null && Time.realNow - startedAt < clip.length; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class Renderer : Component
	{
		bool enabledSelf = true;
		[NonSerialized] Material ownMaterial;
		/// <summary>Size of the drawn mesh before scaling; set by the sprite plug-in (host API).</summary>
		public Vector3 meshSize;

		public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(meshSize, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		public readonly List<Vector3> points = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (points.Count > count) points.RemoveAt(points.Count - 1);
			while (points.Count < count) points.Add(Vector3.zero);
		}

		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}
}
