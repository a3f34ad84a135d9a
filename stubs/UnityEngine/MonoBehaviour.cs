// Stand-in for UnityEngine's MonoBehaviour: reflected messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public class AsyncOperation : YieldInstruction {
		internal bool done;
		public bool isDone => done;
		/// <summary>
		/// Progress here is only 0 before the operation is done and 1 after it, while Unity also
		/// reports values in between.
		/// </summary>
		public float progress => done ? 1 : 0;
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Func<bool> ready;
		internal bool atEndOfFrame, done;

		// Runs the routine to its next yield and works out what it waits for.
		internal void Advance() {
			if (done) return;
			try {
				if (!routine.MoveNext()) { done = true; return; }
			} catch (Exception e) { done = true; Debug.LogException(Messages.Unwrap(e)); return; }
			ready = null; atEndOfFrame = false;
			object y = routine.Current;
			switch (y) {
				case null: break;
				case WaitForSeconds w: float until = Time.time + w.seconds; ready = () => Time.time >= until; break;
				case WaitForEndOfFrame _: atEndOfFrame = true; break;
				case Coroutine c: ready = () => c.done; break;
				case IEnumerator e: var sub = owner.StartCoroutine(e); ready = () => sub == null || sub.done; break;
				case AsyncOperation a: ready = () => a.isDone; break;
				case WWW w: ready = () => w.isDone; break;
				default: ready = Messages.WaitCondition(y); break;
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, onEnabled;

		internal void RefreshEnabled() {
			bool want = enabled && go != null && go.activeInHierarchy && !destroyed;
			if (want == onEnabled || !awoken) return;
			onEnabled = want;
			Messages.Send(this, want ? "OnEnable" : "OnDisable");
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
		public Coroutine StartCoroutine(string methodName) {
			var m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("StartCoroutine: " + GetType().Name + " has no method " + methodName); return null; }
			var r = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { null } : null) as IEnumerator;
			return r == null ? null : Start(r, methodName);
		}
		Coroutine Start(IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy) {
				Debug.LogError("StartCoroutine: " + name + " is inactive");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			c.Advance();
			if (!c.done) Host.coroutines.Add(c);
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (var c in Host.coroutines) if (c.owner == (object)this && c.methodName == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.coroutines) if (c.owner == (object)this) c.done = true; }

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = Math.Max(repeatRate, 0.001f) });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == (object)this);
		public bool IsInvoking() => Host.invokes.Any(i => i.owner == (object)this);
	}

	// Finds and calls methods by name on any access level, as Unity does for its messages.
	internal static class Messages {
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type t, string name, bool withArg = false) {
			if (cache.TryGetValue((t, name, withArg), out var m)) return m;
			for (var x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(All).Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition)
					.OrderBy(mi => mi.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return cache[(t, name, withArg)] = m;
		}
		internal static Exception Unwrap(Exception e) { while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException; return e; }

		// Calls the method if present; an IEnumerator result is started as a coroutine. Exceptions are logged.
		internal static bool Send(MonoBehaviour target, string name, object arg = null) {
			var m = Find(target.GetType(), name, arg != null);
			if (m == null) return false;
			object r;
			try {
				var ps = m.GetParameters();
				r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			} catch (Exception e) { Debug.LogException(Unwrap(e)); return true; }
			if (r is IEnumerator it && !target.destroyed) target.StartCoroutine(it);
			return true;
		}

		// A custom YieldInstruction waits until isDone/IsDone is true.
		internal static Func<bool> WaitCondition(object y) {
			var t = y.GetType();
			var p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?? t.GetProperty("IsDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (p != null && p.PropertyType == typeof(bool)) return () => (bool)p.GetValue(y);
			return null;
		}
	}
}
