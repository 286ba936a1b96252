// Stand-in for the Unity player around the game's scripts: the host side (UnityEngine.Host: frames, touches,
// scenes, assets, quit) and the engine services it drives: Time, Screen, Input, Application (levels),
// Resources, PlayerPrefs (a file under persistentDataPath) and Debug (to the console).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		// Scene name -> the builder that makes it; Application.LoadLevel runs it.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static int ScreenWidth = 1024, ScreenHeight = 768;
		public static float ScreenDpi = 132f;
		// Another folder is another install: PlayerPrefs are read again from there.
		static string persistentDataPath = Path.Combine(Path.GetTempPath(), "TelvelixTown");
		public static string PersistentDataPath { get { return persistentDataPath; } set { persistentDataPath = value; PlayerPrefs.Forget(); } }
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		// The project's Script Execution Order: scripts of a type with a lower number get Awake, Start and Update
		// before the others of a frame; types not set run at 0, in the order they were added.
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		internal static event Action Tick;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
		static readonly List<Touch> queuedTouches = new List<Touch>();
		static readonly Dictionary<int, Vector2> lastTouch = new Dictionary<int, Vector2>();
		static List<MonoBehaviour> pendingAwake;
		static string pendingLevel;
		static AsyncOperation pendingOperation;
		static bool inFrame;

		public static void Touch(int fingerId, TouchPhase phase, Vector2 screenPosition)
		{
			queuedTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = screenPosition });
		}

		// Prefabs, sprites, clips at a Resources path; several per path (the sprites of one atlas).
		// A GameObject given here is an asset: it is not part of any scene and its scripts don't run.
		public static void AddAsset(string path, Object asset)
		{
			if (asset is GameObject) ((GameObject)asset).isAsset = true;
			if (!assets.ContainsKey(path)) assets[path] = new List<Object>();
			assets[path].Add(asset);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1f / 60f) Frame();
		}

		public static void Frame()
		{
			inFrame = true;
			Time.frameCount++;
			Time.deltaTime = 1f / 60f;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			TakeTouches();

			foreach (MonoBehaviour b in Running()) if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					object routine = b.Send("Start");
					if (routine is IEnumerator) b.StartCoroutine((IEnumerator)routine);
				}
			foreach (MonoBehaviour b in Running()) if (b.started && b.enabled && b.gameObject.activeInHierarchy) b.Send("Update");
			StepCoroutines(false);
			if (Tick != null) Tick();
			foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				if (cam.enabled) foreach (MonoBehaviour b in cam.GetComponents<MonoBehaviour>()) if (b.enabled) b.Send("OnPreRender");
			foreach (MonoBehaviour b in Running()) if (b.enabled && b.gameObject.activeInHierarchy) b.Send("OnGUI");
			StepCoroutines(true);
			DestroyDue();
			inFrame = false;
			if (pendingLevel == null && pendingOperation != null && pendingOperation.allowSceneActivation) pendingLevel = pendingOperation.level;
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; Load(level); }
			Input.touches = new Touch[0];
		}

		static void TakeTouches()
		{
			List<Touch> now = new List<Touch>();
			foreach (Touch t in queuedTouches.ToArray())
				if (!now.Any(n => n.fingerId == t.fingerId))
				{
					queuedTouches.Remove(t);
					Touch touch = t;
					Vector2 last;
					touch.deltaPosition = t.phase != TouchPhase.Began && lastTouch.TryGetValue(t.fingerId, out last) ? t.position - last : Vector2.zero;
					touch.deltaTime = Time.deltaTime;
					touch.tapCount = 1;
					lastTouch[t.fingerId] = t.position;
					now.Add(touch);
				}
			Input.touches = now.ToArray();
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy) all.AddRange(go.components.OfType<MonoBehaviour>());
			return InOrder(all);
		}

		static List<MonoBehaviour> InOrder(List<MonoBehaviour> behaviours)
		{
			int order;
			return behaviours.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out order) ? order : 0).ToList();
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				if (!c.Ready(endOfFrame)) continue;
				try { c.Step(); }
				catch (Exception e) { c.done = true; Report(e); }
				if (c.done) coroutines.Remove(c);
			}
		}

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time + 1e-5f)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				objects.Remove(go);
			}
			MonoBehaviour b = obj as MonoBehaviour;
			if (b != null)
			{
				b.Deactivate();
				if (b.awoken) b.Send("OnDestroy");
				b.StopAllCoroutines();
			}
			Component comp = obj as Component;
			if (comp != null && !(comp is Transform)) comp.gameObject.components.Remove(comp);
			obj.destroyed = true;
		}

		// A component just added: Awake now on an active object, or once the scene being built is complete.
		internal static void Started(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (pendingAwake != null) pendingAwake.Add(b);
			else if (b.gameObject.activeInHierarchy) b.Activate();
		}

		internal static void LoadLevel(string name)
		{
			if (!Scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (inFrame) pendingLevel = name; else Load(name);
		}

		static void Load(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.isAsset && !go.keepOnLoad) DestroyNow(go);
			Application.loadedLevelName = name;
			Application.loadedLevel = Scenes.Keys.ToList().IndexOf(name);
			Time.timeSinceLevelLoad = 0f;
			pendingAwake = new List<MonoBehaviour>();
			try { Scenes[name](); }
			finally
			{
				List<MonoBehaviour> built = pendingAwake;
				pendingAwake = null;
				foreach (MonoBehaviour b in InOrder(built)) if (!b.destroyed && b.gameObject.activeInHierarchy) b.Activate();
			}
			if (pendingOperation != null) { pendingOperation.isDone = true; pendingOperation.progress = 1f; pendingOperation = null; }
		}

		// The level loads at the end of a frame once the operation may activate it; a LoadLevel before that supersedes it.
		internal static AsyncOperation LoadLevelAsync(string name)
		{
			pendingOperation = new AsyncOperation { level = name };
			return pendingOperation;
		}

		public static void Quit()
		{
			foreach (MonoBehaviour b in Running()) b.Send("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		internal static void Report(Exception e)
		{
			Debug.LogError(e.ToString());
		}

		// Instantiate: a deep copy of a GameObject hierarchy; references into the copied hierarchy point at the copies.
		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (source == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject root = CopyTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			foreach (Object copy in map.Values.ToArray()) if (copy is Component) Started((Component)copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source] = go;
			map[source.transform] = go.transform;
			go.tag = source.tag;
			go.isStatic = source.isStatic;
			go.SetActive(source.activeSelf);
			go.transform.parentT = parent;
			if (parent != null) parent.children.Add(go.transform);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.gameObject = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// Engine components copy all their state; scripts copy what Unity serializes: their public fields.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((engine || f.IsPublic) && !f.IsNotSerialized && !f.IsInitOnly)
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
			if (to is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object copy; return map.TryGetValue(o, out copy) ? copy : o; }
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(CopyValue(item, map));
				return list;
			}
			return value;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get { return Host.ScreenWidth; } }
		public static int height { get { return Host.ScreenHeight; } }
		public static float dpi { get { return Host.ScreenDpi; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; } = 0.9f;
		public bool allowSceneActivation { get; set; } = true;
	}

	public class UnityException : Exception { }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static void LoadLevel(string name) { Host.LoadLevel(name); }
		public static void LoadLevel(int index) { Host.LoadLevel(Host.Scenes.Keys.ElementAt(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Host.LoadLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Host.LoadLevelAsync(Host.Scenes.Keys.ElementAt(index)); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			List<Object> found;
			if (Host.assets.TryGetValue(path, out found))
				foreach (Object o in found) if (type.IsInstanceOfType(o)) return o;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			foreach (string ext in new[] { ".xml", ".txt", ".bytes" })
			{
				string file = Path.Combine(Host.ResourcesFolder, path + ext);
				if (File.Exists(file))
					return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
			}
			return null;
		}

		// A file's assets (the sprites of an atlas), or everything in a folder and the folders below it. Paths ignore case.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = path.TrimEnd('/');
			return Host.assets.Where(a => string.Equals(a.Key, folder, StringComparison.OrdinalIgnoreCase) || a.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase)).SelectMany(a => a.Value).OfType<T>().ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			// The player frees the asset's memory; here it stays loadable, as a Load after unloading gives it again.
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
			}
			return values;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v;
			return Values().TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
		}
		public static void SetInt(string key, int value) { Values()[key] = value.ToString(); }
		public static void Save() { File.WriteAllLines(file, Values().Select(p => p.Key + "\t" + p.Value)); }
		// The host's reset between runs in one process: prefs are read again from persistentDataPath.
		internal static void Forget() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}
}
