// Stand-in for the Unity engine's player loop: it holds the scene's objects, calls the scripts'
// messages by name, runs coroutines, steps contacts, destroys objects and loads scenes at the
// end of a frame. The player host drives it one frame at a time and reads what it writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Engine
	{
		internal sealed class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public float wakeAt = -1f;
			public int lastFrame;
			public bool done;
		}

		public const float FrameTime = 1f / 30f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static string pendingLoad;
		internal static bool quitPending;
		static bool building;
		static int frame;

		// Where the lines a person would see or hear go: scene, url, log, rate, quit, error.
		public static Action<string> Output = line => { };
		// Builds the named scene's objects; set by the host.
		public static Action<string> BuildScene = name => { };
		// The scene list of the build, in order.
		public static string[] Scenes = new string[0];
		public static string CurrentScene { get; private set; }
		public static bool HasQuit { get; private set; }
		public static float RealTime { get; private set; }

		internal static void Write(string line) { Output(line); }

		// The first scene object of that name, or the first active one.
		public static GameObject Find(string name, bool active) {
			return objects.FirstOrDefault(o => o.name == name && (o.activeInHierarchy || !active));
		}

		public static void Reset() {
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			toDestroy.Clear();
			pendingLoad = null;
			quitPending = false;
			HasQuit = false;
			CurrentScene = null;
			frame = 0;
			RealTime = 0f;
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Input.Release();
			Random.rng = new System.Random(0);
			PlayerPrefs.DeleteAll();
			PoolManager.Pools.Clear();
			RateMe.Reset();
			Physics.contacts.Clear();
			ThinksquirrelSoftware.Thinkscroller.Parallax.instance = null;
		}

		// Destroys every object not kept across loads, builds the scene, then wakes its scripts.
		public static void LoadScene(string name) {
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			CurrentScene = name;
			Write("scene " + name);
			building = true;
			try {
				BuildScene(name);
			} finally {
				building = false;
			}
			AwakeNew();
		}

		// Turns a built hierarchy into a prefab: outside the scene, asleep and not found by tag.
		public static GameObject MakePrefab(GameObject root) {
			root.prefab = true;
			objects.Remove(root);
			foreach (Transform c in root.transform.children) MakePrefab(c.gameObject);
			return root;
		}

		public static void Frame() {
			frame++;
			RealTime += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Live())
				if (!b.started) {
					b.started = true;
					Call(b, "Start", null, false, false);
				}
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			foreach (Routine r in routines.ToArray())
				if (!r.done && r.lastFrame != frame && (r.wakeAt < 0f || Time.time >= r.wakeAt)) Step(r);
			routines.RemoveAll(r => r.done);
			Each("LateUpdate");
			Each("OnGUI");
			EndOfFrame();
		}

		static IEnumerable<MonoBehaviour> Live() {
			return behaviours.ToArray().Where(b => !b.destroyed && b.awoken && b.gameObject.activeInHierarchy);
		}

		static void Each(string message) {
			foreach (MonoBehaviour b in Live())
				if (b.started && b.enabled && b.gameObject.activeInHierarchy && Find(b.GetType(), message, false) != null)
					Call(b, message, null, false, false);
		}

		static void EndOfFrame() {
			foreach (Object o in toDestroy.ToArray()) {
				if (o is GameObject) DestroyNow((GameObject)o);
				else if (o is Component && !o.destroyed) Remove((Component)o);
			}
			toDestroy.Clear();
			if (pendingLoad != null) {
				string name = pendingLoad;
				pendingLoad = null;
				LoadScene(name);
			}
			if (quitPending) {
				quitPending = false;
				HasQuit = true;
				Write("quit");
			}
		}

		static void DestroyNow(GameObject go) {
			foreach (Transform c in go.transform) DestroyNow(c.gameObject);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) Forget(c);
		}

		internal static void Remove(Component c) {
			c.gameObject.components.Remove(c);
			Forget(c);
		}

		static void Forget(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			foreach (Routine r in routines)
				if (r.owner == c) r.done = true;
		}

		// Awake for each script on an active object that has not had it; nothing while a scene is built.
		internal static void AwakeNew() {
			if (building) return;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy) {
					b.awoken = true;
					Call(b, "Awake", null, false, false);
				}
		}

		// Deactivating an object stops its coroutines.
		internal static void StopInactive() {
			foreach (Routine r in routines)
				if (!r.owner.gameObject.activeInHierarchy) r.done = true;
		}

		// Message methods are found by name whatever their visibility.
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();

		static MethodInfo Find(Type type, string name, bool withValue) {
			string key = type.FullName + "." + name;
			MethodInfo[] found;
			if (!methods.TryGetValue(key, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				methods[key] = found = list.ToArray();
			}
			// A method with no parameter may take a message that carries a value.
			return found.FirstOrDefault(m => m.GetParameters().Length == (withValue ? 1 : 0)) ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
		}

		// Calls a method by name; one that returns IEnumerator runs as a coroutine.
		internal static Coroutine Call(MonoBehaviour b, string name, object value, bool withValue, bool require) {
			MethodInfo m = Find(b.GetType(), name, withValue);
			if (m == null) {
				if (require) Write("error " + b.GetType().Name + " has no method " + name);
				return null;
			}
			object[] args = new object[0];
			if (m.GetParameters().Length == 1) {
				Type p = m.GetParameters()[0].ParameterType;
				args = new object[] { value == null || p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p) };
			}
			try {
				object result = m.Invoke(b, args);
				if (result is IEnumerator) return StartRoutine(b, (IEnumerator)result, name);
			} catch (TargetInvocationException e) {
				Report(e.InnerException, b, name);
			}
			return null;
		}

		internal static void Send(GameObject go, string name, object value, bool withValue, bool require) {
			bool any = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
				if (Find(b.GetType(), name, withValue) != null) {
					any = true;
					Call(b, name, value, withValue, false);
				}
			if (require && !any) Write("error SendMessage " + name + " has no receiver on " + go.name);
		}

		static void Report(Exception e, MonoBehaviour b, string where) {
			Write("error " + e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + where + ")");
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name) {
			if (!owner.gameObject.activeInHierarchy) return null;
			Routine r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Step(r);
			return new Coroutine();
		}

		static void Step(Routine r) {
			r.lastFrame = frame;
			try {
				if (!r.body.MoveNext()) {
					r.done = true;
					return;
				}
			} catch (Exception e) {
				r.done = true;
				Report(e, r.owner, r.name ?? "coroutine");
				return;
			}
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			r.wakeAt = w == null ? -1f : Time.time + w.seconds;
		}

		// A copy of a prefab's hierarchy, inactive, with references inside it pointed at the copy.
		internal static GameObject Clone(GameObject prefab) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(prefab, null, map);
			foreach (Component c in map.Values.OfType<Component>())
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c);
						Object o = v as Object;
						if ((object)o != null && map.ContainsKey(o)) f.SetValue(c, map[o]);
						else if (v is Object[]) f.SetValue(c, ((Object[])v).Select(e => (object)e != null && map.ContainsKey(e) ? map[e] : e).ToArray().CastTo(f.FieldType));
					}
			return copy;
		}

		static Array CastTo(this Object[] items, Type arrayType) {
			Array a = Array.CreateInstance(arrayType.GetElementType(), items.Length);
			for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
			return a;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(parent == null ? src.name + "(Clone)" : src.name);
			go.tag = src.tag;
			go.active = parent != null && src.active;
			go.transform.CopyPose(src.transform);
			go.transform.Attach(parent);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
				if (!(c is Transform)) {
					Component k = (Component)c.Copy();
					k.gameObject = go;
					k.OnCopied();
					go.components.Add(k);
					if (k is MonoBehaviour) {
						((MonoBehaviour)k).awoken = ((MonoBehaviour)k).started = false;
						behaviours.Add((MonoBehaviour)k);
					}
					map[c] = k;
				}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}
	}
}
