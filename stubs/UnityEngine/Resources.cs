// Stand-in for UnityEngine's Resources and AssetBundle: text assets, prefab descriptors and blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExts = { ".txt", ".bytes", ".csv", ".ini", ".tbl" };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type) {
			string key = Host.DataPath + "|" + path + "|" + type.FullName;
			if (cache.TryGetValue(key, out var hit) && hit) return hit;
			var o = Read(path, type);
			if (o != null) cache[key] = o;
			return o;
		}
		/// <summary>
		/// The operation comes back already done and nothing is freed, while Unity unloads assets
		/// that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };

		static Object Read(string path, Type type) {
			string dir = Path.Combine(Host.DataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			string found = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file) : null;
			Object o = null;
			if (found != null) {
				string ext = Path.GetExtension(found).ToLowerInvariant();
				if (textExts.Contains(ext)) o = new TextAsset(file, File.ReadAllBytes(found));
				else if (ext == ".prefab") o = Prefabs.Build(file, File.ReadAllLines(found));
				else o = Assets.ArtFor(ext, file);
			}
			if (o != null && type.IsInstanceOfType(o)) return o;
			// An art type gets a blank placeholder named after the file even when no file is
			// found, while Unity returns null for a missing asset.
			return Assets.IsArt(type) ? Assets.Make(type, file) : null;
		}
	}

	// Blank placeholders for art, which is not available here.
	internal static class Assets {
		static readonly Type[] art = { typeof(Texture2D), typeof(Texture), typeof(Material), typeof(Shader), typeof(Font), typeof(AudioClip), typeof(AnimationClip) };
		internal static bool IsArt(Type t) => art.Contains(t);
		internal static Type ArtType(string word) => art.FirstOrDefault(t => t.Name == word);
		internal static Object Make(Type t, string name) {
			if (t == typeof(Texture) || t == typeof(Texture2D)) return Texture2D.Blank(name);
			if (t == typeof(Material)) return new Material(new Shader { name = "Diffuse" }) { name = name };
			var o = (Object)Activator.CreateInstance(t, true); o.name = name; return o;
		}
		internal static Object ArtFor(string ext, string name) {
			switch (ext) {
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return Make(typeof(Texture2D), name);
				case ".mat": return Make(typeof(Material), name);
				case ".shader": return Make(typeof(Shader), name);
				case ".ttf": case ".otf": case ".fontsettings": return Make(typeof(Font), name);
				case ".wav": case ".mp3": case ".ogg": return Make(typeof(AudioClip), name);
				case ".anim": return Make(typeof(AnimationClip), name);
				default: return null;
			}
		}
	}

	// Prefab descriptor: one line per GameObject, "path: Component, Component(field=value ...)"; path "." is the root, else "child/grandchild".
	internal static class Prefabs {
		internal static GameObject Build(string name, IEnumerable<string> lines) {
			var root = new GameObject(name, true);
			foreach (var raw in lines) {
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//")) continue;
				int colon = line.IndexOf(':');
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				var t = root.transform;
				foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries)) {
					if (part == ".") continue;
					var next = t.Find(part);
					if (next == null) { var g = new GameObject(part, true); g.transform.Reparent(t); next = g.transform; }
					t = next;
				}
				if (colon < 0) continue;
				foreach (var entry in line.Substring(colon + 1).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
					int open = entry.IndexOf('(');
					string cn = open < 0 ? entry : entry.Substring(0, open).Trim();
					var ct = Host.FindType(cn);
					if (ct == null) { Debug.LogError("Prefab " + name + ": no component class " + cn); continue; }
					var c = t.go.GetComponent(ct) != null && ct == typeof(Transform) ? t.go.GetComponent(ct) : t.go.AddComponent(ct);
					if (open > 0) foreach (var kv in entry.Substring(open + 1).TrimEnd(')').Split(' ', StringSplitOptions.RemoveEmptyEntries)) SetValue(c, kv.Split('='));
				}
			}
			return root;
		}

		// an inspector value written in the descriptor: Component(field=value ...); an art array is named a;b;c (blank placeholders),
		// a GameObject by its path from the component's object (written above it)
		static void SetValue(Component c, string[] kv) {
			const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
			var f = c.GetType().GetField(kv[0], all);
			var p = f == null ? c.GetType().GetProperty(kv[0], all) : null;
			var type = f?.FieldType ?? p?.PropertyType;
			if (type == null) { Debug.LogError("Prefab: " + c.GetType().Name + " has no " + kv[0]); return; }
			object v;
			if (type.IsArray && Assets.IsArt(type.GetElementType())) {
				var names = kv[1].Split(';');
				var arr = Array.CreateInstance(type.GetElementType(), names.Length);
				for (int i = 0; i < names.Length; i++) arr.SetValue(Assets.Make(type.GetElementType(), names[i]), i);
				v = arr;
			} else if (type == typeof(GameObject)) v = c.transform.Find(kv[1]).gameObject;
			else v = Convert.ChangeType(kv[1], type, System.Globalization.CultureInfo.InvariantCulture);
			if (f != null) f.SetValue(c, v); else p.SetValue(c, v);
		}
	}

	public class AssetBundleRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}

	// A placeholder bundle: a text file of [AssetName] sections, each prefab descriptor lines or one art type word.
	public class AssetBundle : Object {
		readonly List<(string name, List<string> lines)> sections = new List<(string, List<string>)>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static AssetBundle CreateFromFile(string path) {
			if (!File.Exists(path)) { Debug.LogError("AssetBundle.CreateFromFile: no file " + path); return null; }
			var b = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
			foreach (var raw in File.ReadAllLines(path)) {
				var line = raw.Trim();
				if (line.StartsWith("[") && line.EndsWith("]")) b.sections.Add((line.Substring(1, line.Length - 2).Trim(), new List<string>()));
				else if (line.Length > 0 && b.sections.Count > 0) b.sections[b.sections.Count - 1].lines.Add(line);
			}
			return b;
		}

		Object Get(string name) {
			if (loaded.TryGetValue(name, out var o) && o) return o;
			var s = sections.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase));
			if (s.name == null) return null;
			var art = s.lines.Count == 1 && !s.lines[0].Contains(':') ? Assets.ArtType(s.lines[0]) : null;
			o = art != null ? Assets.Make(art, s.name) : Prefabs.Build(s.name, s.lines);
			return loaded[name] = o;
		}
		public Object Load(string name) => Get(name);
		public Object Load(string name, Type type) { var o = Get(name); return o != null && type.IsInstanceOfType(o) ? o : null; }
		/// <summary>
		/// The asset is loaded at once and the request is already done when it is returned, while
		/// Unity loads in the background and finishes in a later frame.
		/// </summary>
		public AssetBundleRequest LoadAsync(string name, Type type) => new AssetBundleRequest { asset = Load(name, type), done = true };
		public Object[] LoadAll() => sections.Select(s => Get(s.name)).Where(o => o != null).ToArray();
		public Object[] LoadAll(Type type) => LoadAll().Where(type.IsInstanceOfType).ToArray();
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) foreach (var o in loaded.Values) Host.DestroyNow(o);
			loaded.Clear(); destroyed = true;
		}
	}
}
