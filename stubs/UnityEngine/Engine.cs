// Stand-in for the Unity engine's player loop (UnityEngine), with the small surface the example
// host and the tests drive it through: scenes, prefabs, one frame at a time, input, GUI calls and
// the lines the engine prints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>One GUI call of the last frame, with its rect in screen coordinates.</summary>
	public class GuiCall
	{
		public string kind;
		public string text;
		public Rect rect;
		public Color color;
		public bool on;

		public override string ToString()
		{
			string line = kind + " " + (kind == "DrawTexture" ? text : "\"" + text + "\"") + " " + (int)rect.x + "," + (int)rect.y + " " + (int)rect.width + "x" + (int)rect.height;
			return kind == "Toggle" ? line + (on ? " on" : " off") : line;
		}
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static string pendingScene;

		/// <summary>Where the engine's lines go (loads, quits, URLs, sounds, logs).</summary>
		public static Action<string> Print = Console.WriteLine;
		public static readonly List<string> Lines = new List<string>();
		public static List<GuiCall> GuiCalls = new List<GuiCall>();
		public static string SceneName { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static int FrameCount { get; private set; }

		/// <summary>Tells every live script that the application quits and keeps the player prefs.</summary>
		public static void Shutdown()
		{
			foreach (MonoBehaviour b in LiveComponents<MonoBehaviour>().ToList()) Invoke(b, "OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// Input for the next frame.
		public static Vector2? Click;
		public static string Typed;
		public static readonly List<KeyCode> Keys = new List<KeyCode>();
		public static Vector2? Touch;

		internal static void Say(string line)
		{
			lock (Lines) Lines.Add(line);
			Print?.Invoke(line);
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>A prefab is an inactive template that Resources.Load gives for its path.</summary>
		public static void RegisterPrefab(string path, GameObject prefab) { prefab.SetActive(false); prefabs[path] = prefab; }

		/// <summary>Destroys every object not kept on load and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.keptOnLoad && !prefabs.ContainsValue(go.transform.root.gameObject)) DestroyNow(go);
			objects.RemoveAll(g => g.destroyed);
			SceneName = name;
			Say("LoadLevel " + name);
			if (scenes.TryGetValue(name, out Action build)) build();
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		/// <summary>Forgets every object, prefab and scene request (tests start each case clean).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			prefabs.Clear();
			pendingDestroy.Clear();
			touching.Clear();
			pendingScene = null;
			QuitRequested = false;
			Time.timeScale = 1;
			Keys.Clear();
			Click = null; Typed = null; Touch = null;
			lock (Lines) Lines.Clear();
			GuiCalls = new List<GuiCall>();
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy).ToArray(); }

		static IEnumerable<T> LiveComponents<T>() where T : Component
		{
			return Live().SelectMany(g => g.components.ToArray()).OfType<T>().Where(c => !c.destroyed);
		}

		/// <summary>Held through each frame; callbacks that arrive on other threads take it to run between frames.</summary>
		public static readonly object Sync = new object();

		/// <summary>Runs one frame: Start, Update, physics, LateUpdate, OnGUI, then destruction and loading.</summary>
		public static void Frame()
		{
			lock (Sync) RunFrame();
		}

		static void RunFrame()
		{
			FrameCount++;
			Input.BeginFrame(Click, Keys, Touch);
			List<MonoBehaviour> behaviours = LiveComponents<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.started = true; Invoke(b, "Start", null); }
			foreach (MonoBehaviour b in behaviours)
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "Update", null);
			// Physics runs once per frame here, between Update and LateUpdate, with the frame's
			// deltaTime, and no FixedUpdate message is sent; Unity steps physics on its fixed
			// timestep before Update.
			Physics();
			foreach (MonoBehaviour b in behaviours)
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "LateUpdate", null);
			GUI.BeginFrame(Click, Typed);
			// OnGUI is called once per frame here, while Unity calls it at least twice a frame,
			// once for layout and once for repaint, plus once per input event.
			foreach (MonoBehaviour b in LiveComponents<MonoBehaviour>().ToList())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "OnGUI", null);
			GuiCalls = GUI.EndFrame();
			Click = null; Typed = null; Keys.Clear();
			EndOfFrame();
			// The real-time clock moves a fixed 0.02 seconds per frame instead of following the
			// wall clock as in Unity.
			Time.realtimeSinceStartup += 0.02f;
		}

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		internal static void Destroy(Object o)
		{
			if ((object)o != null && !o.destroyed && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				bool wasActive = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					if (wasActive && c is MonoBehaviour && c.awoken) Invoke(c, "OnDestroy", null);
					c.destroyed = true;
				}
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour && c.awoken && c.gameObject.activeInHierarchy) Invoke(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		/// <summary>Calls a message by name as Unity does: private methods too, with or without its one argument.</summary>
		internal static bool Invoke(Component target, string name, object argument)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return false;
			// An exception thrown inside the message comes out wrapped by reflection and ends the
			// whole frame, unlike Unity, which logs it and goes on with the next script.
			method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
			return true;
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				methods[(type, name)] = found;
				return found;
			}
		}

		internal static void AwakeComponent(Component c)
		{
			if (c.awoken) return;
			c.awoken = true;
			if (c is MonoBehaviour) Invoke(c, "Awake", null);
		}

		internal static void AwakeAll(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) AwakeComponent(c);
			foreach (Transform child in go.transform) AwakeAll(child.gameObject);
		}

		/// <summary>
		/// Instantiate: clones the whole hierarchy. Scripts are made through their constructors and take
		/// the original's public field values; references inside the cloned hierarchy point at the clones.
		/// A clone of an inactive template is active.
		/// </summary>
		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, map);
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is MonoBehaviour behaviour) CopyFields((MonoBehaviour)pair.Key, behaviour, map);
			clone.SetActive(true);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""));
			copy.tag = source.tag;
			copy.SetActive(false);
			map[source] = copy;
			Transform t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source.transform] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : c.CloneFor(copy);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.name = child.gameObject.name;
				childCopy.transform.parent = t;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			copy.activeSelfFlag = source.activeSelf;
			return copy;
		}

		static void CopyFields(MonoBehaviour from, MonoBehaviour to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			to.enabled = from.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		/// <summary>Velocities and agents move their objects; overlapping colliders get trigger messages.</summary>
		static void Physics()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody body in LiveComponents<Rigidbody>()) body.transform.position += body.velocity * dt;
			foreach (NavMeshAgent agent in LiveComponents<NavMeshAgent>()) agent.Move(dt);
			foreach (Animation animation in LiveComponents<Animation>()) animation.Advance(dt);

			Collider[] colliders = LiveComponents<Collider>().Where(c => c.enabled).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Any two enabled overlapping colliders on different bodies get trigger
					// messages, while Unity sends them only when one of the pair is a trigger and
					// a Rigidbody is involved.
					if (Body(a.transform) == Body(b.transform) || !a.Overlaps(b)) continue;
					now.Add((a, b));
				}
			foreach ((Collider a, Collider b) in now)
			{
				string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
				Trigger(a, b, message);
			}
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b))) Trigger(a, b, "OnTriggerExit");
			touching = now;
		}

		static void Trigger(Collider a, Collider b, string message)
		{
			if (!a.destroyed && !b.destroyed) Send(a.gameObject, message, b);
			if (!a.destroyed && !b.destroyed) Send(b.gameObject, message, a);
		}

		static void Send(GameObject go, string message, Collider other)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour m && m.enabled && !m.destroyed) Invoke(m, message, other);
		}

		/// <summary>Colliders of one body (a collider's children that have colliders too) do not touch each other.</summary>
		static Transform Body(Transform t)
		{
			while (t.parent != null && t.parent.GetComponent<Collider>() != null) t = t.parent;
			return t;
		}
	}
}
