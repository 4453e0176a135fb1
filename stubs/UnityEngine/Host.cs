// Stand-in for the Unity player loop, and the small host-facing API (apart from Unity's names) that the
// example and the tests drive it with: register and load scenes, step frames, set mouse and keys, choose
// player or edit mode, make prefabs and sound clips, read the log and the sounds played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int building;
		static long frame;
		internal static string pendingScene;

		/// <summary>Edit mode: Application.isPlaying is false and only [ExecuteInEditMode] behaviours run.</summary>
		public static bool EditMode;
		public static bool QuitRequested { get; internal set; }
		/// <summary>Names of the clips played, in order; the host empties it when it has shown them.</summary>
		public static readonly List<string> Sounds = new List<string>();
		public static Action<string> Log = Console.WriteLine;
		public static string CurrentScene { get; private set; }

		/// <summary>Back to an empty world: no objects, scenes, prefs file, input or sounds; time 0, timeScale 1.</summary>
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); scenes.Clear(); Sounds.Clear();
			Physics.Reset();
			PlayerPrefs.Load(null);
			Input.pressed = Input.wasPressed = Input.down = Input.up = false;
			Input.mouse = Vector3.zero;
			Input.keys.Clear(); Input.pendingKeys.Clear();
			Time.now = Time.realNow = 0;
			Time.timeScale = 1;
			Random.generator = new System.Random(0);
			EditMode = QuitRequested = false;
			pendingScene = CurrentScene = null;
			building = 0;
		}

		public static void Seed(int seed) { Random.generator = new System.Random(seed); }
		public static void UsePrefs(string path) { PlayerPrefs.Load(path); }
		public static void Register(string scene, Action build) { scenes[scene] = build; }

		/// <summary>Removes every scene object not kept by DontDestroyOnLoad, then builds the named scene.</summary>
		public static void LoadScene(string scene)
		{
			Action build;
			if (!scenes.TryGetValue(scene, out build))
			{
				Debug.LogError("Scene " + scene + " is not registered");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
			CurrentScene = scene;
			Build(build);
		}

		/// <summary>Runs the builder, then wakes what it made, as a scene load does.</summary>
		static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			foreach (GameObject go in objects.ToArray()) Awake(go);
		}

		/// <summary>Takes the object and its children out of the scene: an asset for Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.inScene = false;
			objects.Remove(go);
			foreach (Transform child in go.transform) Prefab(child.gameObject);
			return go;
		}

		public static AudioClip Clip(string name, float length)
		{
			var clip = new AudioClip();
			clip.name = name;
			clip.length = length;
			return clip;
		}

		/// <summary>Mouse position in screen pixels and the left button's state for the next frames.</summary>
		public static void SetMouse(Vector3 screenPosition, bool pressed)
		{
			Input.mouse = screenPosition;
			Input.pressed = pressed;
		}

		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		/// <summary>Scene objects without a parent, in creation order.</summary>
		public static List<GameObject> Roots() { return objects.FindAll(go => !go.destroyed && go.transform.parent == null); }

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.frameTime); i++) Frame();
		}

		/// <summary>
		/// One frame: pending Starts, FixedUpdate and a physics step (unless paused), Update, coroutines, OnGUI,
		/// end-of-frame destruction, then a pending scene load.
		/// </summary>
		public static void Frame()
		{
			frame++;
			Input.BeginFrame();
			Time.now += Time.deltaTime;
			Time.realNow += Time.frameTime;
			StartPass();
			if (Application.isPlaying && Time.timeScale > 0)
			{
				Broadcast("FixedUpdate");
				Physics.Step(Time.deltaTime);
			}
			Broadcast("Update");
			if (Application.isPlaying) RunCoroutines();
			Event.current = new Event { type = Input.down ? EventType.MouseDown : EventType.Repaint, mousePosition = new Vector2(Input.mouse.x, Screen.height - Input.mouse.y) };
			Broadcast("OnGUI");
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
		}

		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
		}

		static bool Runs(MonoBehaviour b)
		{
			return Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteInEditMode), true);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && !b.destroyed && go.activeSelf && b.enabled && Runs(b)) yield return b;
		}

		/// <summary>Awake once the object exists and is active (not while a scene or clone is being built).</summary>
		internal static void Awake(GameObject go)
		{
			if (building > 0 || !go.inScene || !go.activeSelf || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.awoken && !b.destroyed && Runs(b))
				{
					b.awoken = true;
					Invoke(b, "Awake", null);
				}
		}

		internal static void SetActive(GameObject go, bool value)
		{
			go.activeSelf = value;
			if (value) Awake(go);
			else coroutines.ForEach(co => { if (co.owner.gameObject == go) co.done = true; });
		}

		static void StartPass()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in Behaviours())
					if (b.awoken && !b.started)
					{
						b.started = again = true;
						Invoke(b, "Start", null);
					}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && !b.destroyed && b.gameObject.activeSelf && Methods(b.GetType(), message).Length > 0) Invoke(b, message, null);
		}

		/// <summary>Methods of that name, most derived first, private ones of base classes included.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
				methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>
		/// Calls the method a message names: one taking the argument if there is one, else a parameterless one.
		/// A method returning IEnumerator is started as a coroutine. Exceptions are logged, as Unity does.
		/// </summary>
		internal static bool Invoke(Component target, string name, object arg)
		{
			MethodInfo withArg = null, without = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 && without == null) without = m;
				else if (ps.Length == 1 && withArg == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) withArg = m;
			}
			MethodInfo pick = arg != null ? withArg ?? without : without ?? withArg;
			if (pick == null) return false;
			try
			{
				object result = pick.Invoke(target, pick.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = owner };
			if (owner.destroyed || !owner.gameObject.activeSelf)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			coroutines.ForEach(co => { if (co.owner == owner) co.done = true; });
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogError(e);
				return;
			}
			object wait = co.routine.Current;
			co.frame = frame;
			co.waitFor = wait as Coroutine;
			co.until = wait is WaitForSeconds w ? Time.now + w.seconds : 0;
		}

		/// <summary>A coroutine stops when its object is deactivated or destroyed; waits use scaled time.</summary>
		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeSelf) co.done = true;
				else if (co.frame < frame && (co.waitFor == null || co.waitFor.done) && Time.now + 1e-6 >= co.until) Step(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				go.transform.Attach(null);
				objects.Remove(go);
			}
			else if (o is Transform) Debug.LogError("A Transform can't be destroyed");
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// <summary>
		/// Instantiate: clones the object with its children and components. Script fields are copied as the
		/// inspector saves them (public or [SerializeField], lists and arrays copied, null ones made empty);
		/// references into the cloned hierarchy point at the clone's parts.
		/// </summary>
		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			building++;
			try
			{
				copy = CloneTree(source, null, map);
				foreach (var pair in map)
					if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			}
			finally { building--; }
			copy.name = source.name + "(Clone)";
			copy.transform.position = place ? position : source.transform.position;
			copy.transform.rotation = place ? rotation : source.transform.rotation;
			AwakeTree(copy);
			return original is GameObject ? copy : map[original];
		}

		static void AwakeTree(GameObject go)
		{
			Awake(go);
			foreach (Transform child in go.transform) AwakeTree(child.gameObject);
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.Attach(parent);
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					go.Attach(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f)) f.SetValue(to, Remap(f.GetValue(from) ?? Empty(f.FieldType), map));
		}

		/// <summary>What Unity saves for a null string, array or list: an empty one.</summary>
		static object Empty(Type type)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			return type.IsGenericType ? Activator.CreateInstance(type) : null;
		}

		/// <summary>Engine state unless [NonSerialized]; in scripts, public or [SerializeField] fields of a type Unity saves.</summary>
		static bool Serialized(FieldInfo f)
		{
			Type type = f.FieldType;
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)
				|| type.IsGenericType && type.GetGenericTypeDefinition() != typeof(List<>)) return false;
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object inside) ? inside : o;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
