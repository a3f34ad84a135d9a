// Stand-in for the Unity player's engine loop: object registry, lifecycle, frame stepping, scene loading (used by the player and tests).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		public static string DataPath = FindDataPath();
		public static string PersistentDataPath;
		/// <summary>
		/// The screen is a fixed 800 by 480 pixels unless these fields are set. The Unity player
		/// reports the size of the real display or window.
		/// </summary>
		public static int ScreenWidth = 800, ScreenHeight = 480;
		public static bool QuitRequested { get; internal set; }

		internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float due, repeat; }
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
		static readonly List<string> sceneNames = new List<string>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();
		static readonly Queue<Vector3?> pointer = new Queue<Vector3?>();
		internal static bool mouseHeld;
		internal static Vector3 mousePosition;
		static List<MonoBehaviour> deferredAwake; // set while a scene builder runs
		internal static string pendingScene;
		internal static AsyncOperation pendingOp;
		internal static bool loading;
		static bool paused;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;
		internal static float RealTime => (float)clock.Elapsed.TotalSeconds;

		static string FindDataPath() {
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) return Path.Combine(d.FullName, "src", "Assets");
			return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		}

		public static void RegisterScene(string name, Action build) { if (!scenes.ContainsKey(name)) sceneNames.Add(name); scenes[name] = build; }
		public static List<GameObject> Roots() => objects.Where(g => !g.destroyed && g.transform.parent == null).ToList();
		public static void PressKey(KeyCode key) => pendingKeys.Add(key);
		// a finger (mouse button 0) held at `from` and drawn to `to` over `frames` frames, then lifted; pixels from the bottom left
		public static void Drag(Vector3 from, Vector3 to, int frames) {
			for (int i = 0; i <= frames; i++) pointer.Enqueue(Vector3.Lerp(from, to, (float)i / frames));
			pointer.Enqueue(null);
		}

		public static void LoadScene(string name) {
			pendingScene = null;
			if (!scenes.TryGetValue(name, out var build)) { if (pendingOp != null) { pendingOp.done = true; pendingOp = null; } Debug.LogError("LoadLevel: the player builds no scene named " + name); return; }
			loading = true;
			foreach (var g in Roots()) if (!g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			Application.loadedLevel = sceneNames.IndexOf(name);
			deferredAwake = new List<MonoBehaviour>();
			try { build(); } catch (Exception e) { Debug.LogException(e); }
			var late = deferredAwake; deferredAwake = null;
			foreach (var mb in late) Wake(mb);
			loading = false;
			SendAll("OnLevelWasLoaded", Application.loadedLevel);
			if (pendingOp != null) { pendingOp.done = true; pendingOp = null; }
		}
		static void SendAll(string message, object arg) {
			foreach (var mb in behaviours.ToList()) if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) Messages.Send(mb, message, arg);
		}
		// the application sent to the background (the home key, a call) and brought back: every live script hears it, no frame runs between
		public static void Pause(bool pause) {
			paused = pause;
			SendAll("OnApplicationPause", pause);
		}

		public static void Step() {
			if (paused) return;
			double now = clock.Elapsed.TotalSeconds;
			float dt = (float)Math.Min(now - lastFrame, 0.333);
			lastFrame = now;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			keysThisFrame.Clear(); keysThisFrame.UnionWith(pendingKeys); pendingKeys.Clear();
			if (pointer.Count > 0) { var p = pointer.Dequeue(); mouseHeld = p.HasValue; if (p.HasValue) mousePosition = p.Value; }
			if (pendingScene != null) LoadScene(pendingScene);

			// Each frame sends only Start, Update, LateUpdate and OnGUI. FixedUpdate is never sent
			// here, unlike Unity, which calls it on a fixed time step.
			foreach (var mb in behaviours.ToList())
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Messages.Send(mb, "Start"); }
			foreach (var mb in behaviours.ToList())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, "Update");
			PumpCoroutines(false);
			RunInvokes();
			foreach (var mb in behaviours.ToList())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, "LateUpdate");
			// OnGUI is sent once a frame here. Unity calls it once per GUI event, at least once
			// for layout and once for repaint.
			foreach (var mb in behaviours.ToList())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Messages.Send(mb, "OnGUI");
			PumpCoroutines(true);
			var due = doomed.Where(d => d.due <= Time.time).ToList();
			doomed.RemoveAll(d => d.due <= Time.time);
			foreach (var d in due) DestroyNow(d.obj);
			keysThisFrame.Clear();
		}

		static void RunInvokes() {
			foreach (var inv in invokes.ToList()) {
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.due > Time.time || !invokes.Contains(inv)) continue;
				if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
				if (!Messages.Send(inv.owner, inv.method)) Debug.LogError("Invoke: " + inv.owner.GetType().Name + " has no method " + inv.method);
			}
		}

		static void PumpCoroutines(bool endOfFrame) {
			foreach (var c in coroutines.ToList()) {
				if (c.done) continue;
				if (c.owner.destroyed || c.owner.go == null || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.atEndOfFrame != endOfFrame) continue;
				bool go;
				try { go = c.ready == null || c.ready(); } catch (Exception e) { Debug.LogException(e); c.done = true; continue; }
				if (go) c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		public static bool RunUntil(Func<bool> cond, float seconds) {
			var sw = Stopwatch.StartNew();
			while (true) {
				if (cond != null && cond()) return true;
				if (sw.Elapsed.TotalSeconds >= seconds || QuitRequested) return false;
				double start = sw.Elapsed.TotalSeconds;
				Step();
				int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
				double rest = 1.0 / fps - (sw.Elapsed.TotalSeconds - start);
				if (rest > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(rest));
			}
		}
		public static void RunFor(float seconds) => RunUntil(null, seconds);

		public static void Reset() {
			foreach (var g in Roots()) DestroyNow(g);
			coroutines.Clear(); invokes.Clear(); doomed.Clear(); pendingKeys.Clear(); keysThisFrame.Clear(); pointer.Clear(); mouseHeld = false;
			pendingScene = null; pendingOp = null; loading = false; QuitRequested = false; deferredAwake = null; paused = false;
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			Time.timeScale = 1;
		}

		// ---- registry and lifecycle ----
		internal static void Register(GameObject g) => objects.Add(g);
		internal static IEnumerable<GameObject> Objects() => objects.Where(g => !g.destroyed).ToList();
		internal static IEnumerable<Object> FindAll(Type t) =>
			objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && t.IsInstanceOfType(c)).ToList();
		internal static GameObject Find(string name) {
			if (name == null) return null;
			if (name.Contains('/')) {
				var parts = name.TrimStart('/').Split('/', 2);
				foreach (var r in (name.StartsWith("/") ? Roots() : Objects()).Where(r => r.name == parts[0])) {
					var t = parts.Length > 1 ? r.transform.Find(parts[1]) : r.transform;
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
				return null;
			}
			return objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
		}
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		// A component class by name, from every loaded assembly (and the assemblies they reference).
		internal static Type FindType(string name) {
			if (typeCache.TryGetValue(name, out var hit)) return hit;
			Type found = null;
			for (int pass = 0; pass < 2 && found == null; pass++) {
				if (pass == 1) LoadReferences();
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
					foreach (var t in SafeTypes(a)) if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
			}
			return typeCache[name] = found;
		}
		static void LoadReferences() {
			var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
			var queue = new Queue<System.Reflection.Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0)
				foreach (var r in queue.Dequeue().GetReferencedAssemblies())
					if (seen.Add(r.Name)) try { queue.Enqueue(System.Reflection.Assembly.Load(r)); } catch { }
		}
		static Type[] SafeTypes(System.Reflection.Assembly a) {
			try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		internal static void ComponentAdded(Component c) {
			if (!(c is MonoBehaviour mb) || c.go.isPrefab) return;
			behaviours.Add(mb);
			if (deferredAwake != null) deferredAwake.Add(mb);
			else if (c.go.activeInHierarchy) Wake(mb);
		}
		// Brings a freshly copied prefab-like tree into the scene, then wakes it (Awake/OnEnable).
		internal static void Adopt(GameObject root) {
			var all = root.transform.Subtree().Select(t => t.go).ToList();
			foreach (var g in all) { g.isPrefab = false; Register(g); }
			foreach (var g in all) foreach (var c in g.components) if (c is MonoBehaviour mb) { behaviours.Add(mb); if (deferredAwake != null) deferredAwake.Add(mb); }
			if (deferredAwake == null) foreach (var g in all) foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
		}
		internal static void Wake(MonoBehaviour mb) {
			if (mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			mb.awoken = true;
			Messages.Send(mb, "Awake");
			if (!mb.destroyed) mb.RefreshEnabled();
		}
		// Objects whose active-in-hierarchy state may change when g changes (g's subtree).
		internal static List<(GameObject, bool)> ActiveStates(GameObject g) => g.transform.Subtree().Select(t => (t.go, t.go.activeInHierarchy)).ToList();
		internal static void ApplyActiveChanges(List<(GameObject g, bool was)> before) {
			if (deferredAwake != null) return;
			foreach (var (g, was) in before) {
				if (g.destroyed || g.activeInHierarchy == was) continue;
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) {
					if (mb.destroyed) continue;
					if (!was) { if (!mb.awoken) Wake(mb); else mb.RefreshEnabled(); }
					else { mb.RefreshEnabled(); mb.StopAllCoroutines(); }
				}
			}
		}

		internal static void QueueDestroy(Object o, float t) { if (!doomed.Any(d => ReferenceEquals(d.obj, o))) doomed.Add((o, Time.time + t)); }
		internal static void DestroyNow(Object o) {
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject g) {
				var all = g.transform.Subtree().Select(t => t.go).ToList();
				foreach (var x in all) foreach (var mb in x.components.OfType<MonoBehaviour>()) if (mb.onEnabled) { mb.onEnabled = false; Messages.Send(mb, "OnDisable"); }
				foreach (var x in all) foreach (var c in x.components.ToList()) Kill(c);
				foreach (var x in all) { x.destroyed = true; objects.Remove(x); }
				g.transform.Unlink();
			} else if (o is Component c) {
				if (c is Transform) { Debug.LogError("Destroy: a Transform goes only with its GameObject (" + c.name + ")"); return; }
				if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Messages.Send(mb, "OnDisable"); }
				Kill(c);
				c.go.components.Remove(c);
			} else o.destroyed = true;
		}
		static void Kill(Component c) {
			if (c.destroyed) return;
			if (c is MonoBehaviour mb) {
				if (mb.awoken) Messages.Send(mb, "OnDestroy");
				behaviours.Remove(mb);
				foreach (var co in coroutines) if (co.owner == (object)mb) co.done = true;
				invokes.RemoveAll(i => i.owner == (object)mb);
			}
			c.destroyed = true;
		}
	}
}
