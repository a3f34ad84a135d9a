// Stand-in for Unity's Instantiate: deep copy of a GameObject tree with its components' fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static class Cloner {
		// like Unity: a component without a parameterless constructor gets its fields zeroed, its base classes still constructed
		internal static Component Create(Type t) {
			const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			if (t.GetConstructor(all, null, Type.EmptyTypes, null) != null) return (Component)Activator.CreateInstance(t, true);
			var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (var b = t.BaseType; b != null; b = b.BaseType) {
				var ctor = b.GetConstructor(all, null, Type.EmptyTypes, null);
				if (ctor != null) { ctor.Invoke(o, null); break; }
			}
			return (Component)o;
		}
		/// <summary>
		/// Every instance field is copied, private ones included, unless it is readonly, constant
		/// or marked [NonSerialized]; Unity's Instantiate carries over only public fields and those
		/// marked [SerializeField], so other private fields there keep the new instance's initial
		/// values.
		/// </summary>
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot) {
			if (original == null) throw new ArgumentException("Instantiate: nothing to copy");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CopyTree(go.transform, null, map);
			copy.name = go.name + "(Clone)";
			if (pos.HasValue) copy.transform.localPosition = pos.Value;
			if (rot.HasValue) copy.transform.localRotation = rot.Value;
			foreach (var kv in map) if (kv.Key is Component src && kv.Value is Component dst) CopyFields(src, dst, map);
			Host.Adopt(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(Transform src, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(src.go.name, true) { layer = src.go.layer };
			if (!src.go.activeSelf) g.SetActive(false);
			map[src.go] = g;
			var t = g.transform;
			map[src] = t;
			if (parent != null) { t.Reparent(parent); }
			t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
			foreach (var c in src.go.components) {
				if (c is Transform || c.destroyed) continue;
				var nc = Cloner.Create(c.GetType());
				nc.go = g; nc.name = c.name; g.components.Add(nc); map[c] = nc;
			}
			foreach (var ch in src.children) if (!ch.destroyed) CopyTree(ch, t, map);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
			for (var t = src.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(Fields)) {
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					var v = f.GetValue(src);
					if (TryConvert(v, f.FieldType, map, 0, out var nv)) f.SetValue(dst, nv);
				}
		}

		// Unity-like serialized copy: engine objects are remapped into the copy, lists/arrays and [Serializable]
		// classes are copied, other references (delegates, dictionaries, ...) keep the new instance's initial value.
		static bool TryConvert(object v, Type ft, Dictionary<object, object> map, int depth, out object result) {
			result = v;
			if (v == null) return !(typeof(Delegate).IsAssignableFrom(ft));
			var t = v.GetType();
			if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
			if (t.IsValueType || v is string) return true;
			if (depth > 7 || v is Delegate) return false;
			if (v is Array a) {
				var et = t.GetElementType(); var na = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) if (TryConvert(a.GetValue(i), et, map, depth + 1, out var e)) na.SetValue(e, i);
				result = na; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var et = t.GetGenericArguments()[0]; var nl = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) nl.Add(TryConvert(x, et, map, depth + 1, out var e) ? e : null);
				result = nl; return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t)) {
				// This copy is made without running its constructor, so a field that is not
				// converted (a delegate, a dictionary) stays null or zero; Unity's serializer
				// constructs such an object, keeping its field initializers.
				var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (var f in bt.GetFields(Fields))
						if (!f.IsLiteral && TryConvert(f.GetValue(v), f.FieldType, map, depth + 1, out var e)) f.SetValue(n, e);
				result = n; return true;
			}
			return false;
		}
	}
}
