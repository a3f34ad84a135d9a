// Stand-in for UnityEngine's Transform: a real hierarchy with local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 lpos, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		public Vector3 localPosition { get => lpos; set => lpos = value; }
		public Quaternion localRotation { get => lrot; set => lrot = value; }
		public Vector3 localScale { get => lscale; set => lscale = value; }

		public Vector3 position {
			get => parentT == null ? lpos : parentT.TransformPoint(lpos);
			set => lpos = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parentT == null ? lrot : parentT.rotation * lrot;
			set => lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		/// <summary>
		/// This stub multiplies scales component-wise and ignores the parents' rotation, while
		/// Unity's lossyScale also reflects a rotated parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale => parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale);

		public Vector3 TransformPoint(Vector3 p) {
			var x = lpos + lrot * Vector3.Scale(lscale, p);
			return parentT == null ? x : parentT.TransformPoint(x);
		}
		public Vector3 InverseTransformPoint(Vector3 w) {
			var y = parentT == null ? w : parentT.InverseTransformPoint(w);
			return Vector3.Scale(Inv(lscale), Quaternion.Inverse(lrot) * (y - lpos));
		}
		static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

		public void Rotate(float x, float y, float z) => lrot = lrot * Quaternion.Euler(x, y, z);

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == parentT) return;
			for (var x = p; x != null; x = x.parentT) if (x == this) return;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			var before = Host.ActiveStates(go);
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				lscale = p == null ? ws : Vector3.Scale(ws, Inv(p.lossyScale));
			}
			Host.ApplyActiveChanges(before);
		}
		internal void Unlink() => Reparent(null);
		internal void Reparent(Transform p) { parentT?.children.Remove(this); parentT = p; p?.children.Add(this); }
		public Transform root { get { var x = this; while (x.parentT != null) x = x.parentT; return x; } }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];

		// Finds a descendant by name or by path "a/b" (each part a direct child); inactive ones included.
		public Transform Find(string path) {
			var x = this;
			foreach (var part in path.Split('/')) {
				if (part.Length == 0) continue;
				x = x.children.FirstOrDefault(c => !c.destroyed && c.go.name == part);
				if (x == null) return null;
			}
			return x;
		}
		public Transform FindChild(string path) => Find(path);

		// This transform and all below it, depth first; pred (if given) prunes a branch where false.
		internal IEnumerable<Transform> Subtree(Func<Transform, bool> pred = null) {
			if (destroyed || pred != null && !pred(this)) yield break;
			yield return this;
			foreach (var c in children.ToList()) foreach (var x in c.Subtree(pred)) yield return x;
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
