// Stand-in for UnityEngine's Object, Component and Behaviour (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string objName;
		public virtual string name { get => objName ?? ""; set => objName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
		public override int GetHashCode() => id;
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { if (!IsNull(obj)) Host.QueueDestroy(obj, 0); }
		public static void DestroyImmediate(Object obj) => Host.DestroyNow(obj);
		/// <summary>
		/// allowAssets is ignored here; Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowAssets) => Host.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object obj) {
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); c.objName = name + "(Clone)"; c.id = ++nextId; c.destroyed = false; return c; }

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => Host.FindAll(type).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object => Host.FindAll(typeof(T)).Cast<T>().ToArray();
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set { if (go != null) go.name = value; } }

		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);

		public Animation animation => go.GetComponent<Animation>();
		public AudioSource audio => go.GetComponent<AudioSource>();
		public Renderer renderer => go.GetComponent<Renderer>();
		public Collider collider => go.GetComponent<Collider>();
		public ParticleSystem particleSystem => go.GetComponent<ParticleSystem>();
		public ParticleEmitter particleEmitter => go.GetComponent<ParticleEmitter>();
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb) mb.RefreshEnabled();
			}
		}
		public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
	}
}
