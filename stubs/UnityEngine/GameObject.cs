// Stand-in for UnityEngine's GameObject (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab, keep;
		bool selfActive = true;
		Transform tr;
		public Transform transform => tr;
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false) { foreach (var t in types) AddComponent(t); }
		internal GameObject(string name, bool prefab) {
			this.name = name; isPrefab = prefab;
			tr = new Transform(); tr.go = this; components.Add(tr);
			if (!prefab) Host.Register(this);
		}

		public bool activeSelf => selfActive;
		public bool activeInHierarchy => !destroyed && !isPrefab && selfActive && (tr.parent == null || tr.parent.go.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public void SetActive(bool value) {
			if (selfActive == value) return;
			var before = Host.ActiveStates(this);
			selfActive = value;
			Host.ApplyActiveChanges(before);
		}
		public void SetActiveRecursively(bool value) { foreach (var t in tr.Subtree()) t.go.SetActive(value); }
		public bool CompareTag(string t) => tag == t;

		public Component AddComponent(Type t) {
			if (t == typeof(Transform)) return tr;
			var c = Cloner.Create(t);
			c.go = this; components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) {
			var t = Host.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no class named " + className); return null; }
			return AddComponent(t);
		}

		internal static bool Is(Component c, Type t) => !c.destroyed && t.IsInstanceOfType(c);
		public Component GetComponent(Type t) => components.FirstOrDefault(c => Is(c, t));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string t) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == t);
		public Component[] GetComponents(Type t) => components.Where(c => Is(c, t)).ToArray();
		public T[] GetComponents<T>() => components.Where(c => Is(c, typeof(T))).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type t, bool inactive) =>
			tr.Subtree(inactive ? null : (Func<Transform, bool>)(x => x.go.activeInHierarchy || x.go.isPrefab && x.go.selfActive)).SelectMany(x => x.go.components).Where(c => Is(c, t));
		public Component GetComponentInChildren(Type t) => InChildren(t, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => InChildren(t, includeInactive).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public T GetComponentInParent<T>() {
			for (var x = tr; x != null; x = x.parent) { var c = x.go.GetComponent(typeof(T)); if (c != null) return (T)(object)c; }
			return default;
		}

		public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
		public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, object v, SendMessageOptions o) {
			bool got = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToList()) got |= Messages.Send(c, m, v);
			if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver! (" + name + ")");
		}
		public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) {
			for (var x = tr; x != null; x = x.parent) x.go.SendMessage(m, v, SendMessageOptions.DontRequireReceiver);
		}
		public void BroadcastMessage(string m) => BroadcastMessage(m, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, SendMessageOptions o) => BroadcastMessage(m, null, o);
		public void BroadcastMessage(string m, object v) => BroadcastMessage(m, v, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string m, object v, SendMessageOptions o) {
			foreach (var x in tr.Subtree(x => x.go.activeInHierarchy).ToList())
				foreach (var c in x.go.components.OfType<MonoBehaviour>().ToList()) Messages.Send(c, m, v);
		}

		public static GameObject Find(string name) => Host.Find(name);
		public static GameObject FindWithTag(string tag) => Host.Objects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public GUIText guiText => GetComponent<GUIText>();
	}
}
