// Stand-in for the Unity engine: its player loop. The one class Unity itself lacks; only a host and tests use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	/// <summary>
	/// Runs frames (Start, Update, coroutines, LateUpdate, motion and contacts, visibility, delayed
	/// destroys, then a pending level load), loads levels from the host's builders, marks prefabs
	/// and takes the pointer input a host plays.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Stopwatch frameClock = Stopwatch.StartNew();
		internal static int pendingLevel = -1;
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		private static HashSet<Tuple<Collider2D, Collider2D>> _contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
		private static Vector2 _pointer, _lastPointer;
		private static bool _pointerDown;

		/// <summary>Builders of the levels Application.LoadLevel can load, by index.</summary>
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Where persistentDataPath points; a test may redirect it.</summary>
		public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameHost");

		/// <summary>Empties the world and puts time, input, screen and settings back to their start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
				DestroyNow(go);
			coroutines.Clear();
			pendingDestroys.Clear();
			_contacts.Clear();
			Levels.Clear();
			Physics2D.ignored.Clear();
			pendingLevel = -1;
			Application.loadedLevel = 0;
			QuitRequested = false;
			Time.Reset();
			Screen.SetResolution(1280, 720, true);
			PlayerPrefs.values = null;
			Advertisement.Reset();
			AndroidJavaObject.connectivity = null;
			_pointerDown = false;
			Input.Set(Vector3.zero, false, false, new Touch[0]);
			frameClock.Restart();
		}

		/// <summary>Makes a prefab of the object: it gets no messages, no look-up finds it, and level loads keep it.</summary>
		public static GameObject MarkAsset(GameObject go)
		{
			go.isAsset = true;
			return go;
		}

		/// <summary>Where the pointer is in screen pixels and whether it is pressed: both the mouse and touch 0.</summary>
		public static void SetPointer(Vector2 position, bool pressed)
		{
			_pointer = position;
			_pointerDown = pressed;
		}

		public static void RunFrames(int count, float frameLength)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				RunFrame(frameLength);
		}

		public static void RunFrame(float frameLength)
		{
			Time.Advance(frameLength);
			frameClock.Restart();
			ApplyInput(frameLength);

			List<MonoBehaviour> live = Behaviours().ToList();
			foreach (MonoBehaviour b in live)
				EnsureStarted(b);
			Call(live, "Update");
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
					coroutines.Remove(c);
				else if (c.startFrame != Time.frameCount && c.resumeAt <= Time.time)
					Step(c);
			Call(live, "LateUpdate");
			Physics2D.Simulate(Time.deltaTime);
			_contacts = Physics2D.Contacts(_contacts);
			Renderer.UpdateVisibility();
			DestroyDue();
			if (pendingLevel >= 0)
				LoadLevel(pendingLevel);
		}

		private static void ApplyInput(float frameLength)
		{
			bool was = Input.GetMouseButton(0);
			var touches = new List<Touch>();
			if (_pointerDown || was)
			{
				TouchPhase phase = !was ? TouchPhase.Began : !_pointerDown ? TouchPhase.Ended
					: (_pointer - _lastPointer).sqrMagnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
				touches.Add(new Touch { fingerId = 0, phase = phase, position = _pointer, deltaPosition = _pointer - _lastPointer, deltaTime = frameLength, tapCount = 1 });
			}
			Input.Set(_pointer, _pointerDown, was, touches.ToArray());
			_lastPointer = _pointer;
		}

		private static void Call(List<MonoBehaviour> live, string message)
		{
			foreach (MonoBehaviour b in live)
				if (b != null && b.enabled && b.gameObject.activeInHierarchy)
				{
					EnsureStarted(b);
					Send(b, message);
				}
		}

		private static void EnsureStarted(MonoBehaviour b)
		{
			if (b != null && !b.started && b.enabled && b.gameObject.activeInHierarchy)
			{
				b.started = true;
				Send(b, "Start");
			}
		}

		/// <summary>Runs a coroutine to its next yield and files when it resumes.</summary>
		internal static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				coroutines.Remove(c);
				return;
			}
			var wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = wait != null ? Time.time + wait.seconds : 0f;
		}

		/// <summary>Every live behaviour on an active object outside the prefabs, Awake done.</summary>
		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.awoken);
		}

		/// <summary>Live, active objects that are not prefabs, in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			return objects.ToList().Where(go => !go.destroyed && go.activeInHierarchy && !IsAsset(go));
		}

		internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.isAsset; }

		internal static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Tree(child.gameObject))
					yield return g;
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeInHierarchy || IsAsset(go))
				return;
			foreach (GameObject g in Tree(go).Where(g => g.activeInHierarchy))
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
					if (!b.awoken)
					{
						b.awoken = true;
						Send(b, "Awake");
					}
		}

		/// <summary>Finds a message on the class or its base classes, private ones included; the most derived wins.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!_methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name);
				_methods[key] = m;
			}
			return m;
		}

		/// <summary>Sends a message to one behaviour; an exception is logged, as Unity does, and the frame goes on.</summary>
		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), message);
			if (m == null)
				return;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
				if (result is IEnumerator)
					b.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Sends a message to every behaviour of an active object.</summary>
		internal static void SendToObject(GameObject go, string message, params object[] args)
		{
			if (go.destroyed || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (b.awoken && b.enabled)
					Send(b, message, args);
		}

		private static void DestroyDue()
		{
			foreach (var due in pendingDestroys.Where(p => p.Value <= Time.time).ToList())
			{
				pendingDestroys.Remove(due);
				if (due.Key is GameObject)
					DestroyNow((GameObject)due.Key);
				else if (due.Key is Component && !due.Key.destroyed)
				{
					due.Key.destroyed = true;
					((Component)due.Key).gameObject.components.Remove((Component)due.Key);
				}
			}
		}

		internal static void DestroyNow(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (GameObject g in Tree(go).ToList())
			{
				g.destroyed = true;
				foreach (Component c in g.components)
					c.destroyed = true;
				objects.Remove(g);
			}
			go.transform.parent = null;
		}

		/// <summary>Every root not kept by DontDestroyOnLoad goes, the level's builder runs, then OnLevelWasLoaded(level).</summary>
		private static void LoadLevel(int level)
		{
			pendingLevel = -1;
			Action build;
			if (!Levels.TryGetValue(level, out build))
			{
				Debug.LogError("Level " + level + " is not in the build");
				return;
			}
			Application.isLoadingLevel = true;
			foreach (GameObject go in objects.ToList())
				if (go.transform.parent == null && !go.keepOnLoad && !go.isAsset)
					DestroyNow(go);
			build();
			Application.loadedLevel = level;
			foreach (MonoBehaviour b in Behaviours().ToList())
				if (b.enabled)
					Send(b, "OnLevelWasLoaded", level);
			Application.isLoadingLevel = false;
		}

		/// <summary>
		/// Instantiate: copies the hierarchy; each component is a new instance with the original's
		/// serialized fields, references into the copied hierarchy pointing at the copies. Then Awake.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
				CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			AwakeTree(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				var component = (Component)Activator.CreateInstance(c.GetType());
				copy.Attach(component);
				map[c] = component;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Public fields and [SerializeField] ones, as Unity serializes them; delegates are left out.</summary>
		private static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			if (value is Array)
			{
				var from = (Array)value;
				Array array = Array.CreateInstance(from.GetType().GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++)
					array.SetValue(CopyValue(from.GetValue(i), map), i);
				return array;
			}
			if (value is IList)
			{
				var list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return null;
		}
	}
}
