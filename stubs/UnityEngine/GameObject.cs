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
		/// <summary>
		/// Any int is taken here; Unity only accepts a layer from 0 to 31 and reports an error for
		/// any other.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab) {
			this.name = name; isPrefab = prefab;
			tr = new Transform(); tr.go = this; components.Add(tr);
			if (!prefab) Host.Register(this);
		}

		public bool activeSelf => selfActive;
		/// <summary>
		/// A destroyed object simply reads as inactive here; in Unity, reading a property of a
		/// destroyed GameObject throws MissingReferenceException.
		/// </summary>
		public bool activeInHierarchy => !destroyed && !isPrefab && selfActive && (tr.parent == null || tr.parent.go.activeInHierarchy);
		public void SetActive(bool value) {
			if (selfActive == value) return;
			var before = Host.ActiveStates(this);
			selfActive = value;
			Host.ApplyActiveChanges(before);
		}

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
		public T[] GetComponents<T>() => components.Where(c => Is(c, typeof(T))).Cast<T>().ToArray();
		IEnumerable<Component> InChildren(Type t, bool inactive) =>
			tr.Subtree(inactive ? null : (Func<Transform, bool>)(x => x.go.activeInHierarchy || x.go.isPrefab && x.go.selfActive)).SelectMany(x => x.go.components).Where(c => Is(c, t));
		public Component GetComponentInChildren(Type t) => InChildren(t, false).FirstOrDefault();
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

		public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
		public void SendMessage(string m, object v, SendMessageOptions o) {
			bool got = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToList()) got |= Messages.Send(c, m, v);
			if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage: nothing on " + name + " takes " + m);
		}

		public static GameObject Find(string name) => Host.Find(name);

		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Collider collider => GetComponent<Collider>();
		public Camera camera => GetComponent<Camera>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}
}
