// Stand-in for UnityEngine's static services (Time, Application, Screen, Input, PlayerPrefs, Debug, settings), attributes and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup => Host.RealTime;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	// the platforms src asks about, and the desktop the player runs on
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, WindowsWebPlayer, IPhonePlayer, Android, LinuxPlayer }
	public enum ThreadPriority { Low, Normal }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel => Host.loading || Host.pendingScene != null;
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static string dataPath => Host.DataPath;
		public static string persistentDataPath {
			get {
				var p = Host.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static int targetFrameRate { get; set; }
		public static ThreadPriority backgroundLoadingPriority { get; set; }
		public static void LoadLevel(string name) => Host.pendingScene = name;
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return Host.pendingOp = new AsyncOperation(); }
		public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
		/// <summary>
		/// Only logs the address here, while Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
	}


	public static class Screen {
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public enum TouchPhase { Began, Ended, Canceled }
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode k) => Host.keysThisFrame.Contains(k);
		/// <summary>
		/// Reads the same set as GetKeyDown here, while Unity's GetKey stays true on every frame
		/// the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) => Host.keysThisFrame.Contains(k);
		/// <summary>
		/// Always false here, while Unity reports the frame in which a key is released.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) => false;
		public static bool GetMouseButton(int b) => b == 0 && Host.mouseHeld;
		public static Vector3 mousePosition => Host.mousePosition;
		public static int touchCount => 0;
		public static Touch GetTouch(int i) => throw new ArgumentOutOfRangeException(nameof(i), "no touch screen here");
	}

	public enum KeyCode { Return, Escape }

	public static class PlayerPrefs {
		static Dictionary<string, string> data;
		static string dataFrom;
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
		static Dictionary<string, string> Data {
			get {
				if (data != null && dataFrom == FilePath) return data;
				dataFrom = FilePath;
				data = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath)) {
						int i = line.IndexOf('\t');
						if (i > 0) data[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				return data;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		public static int GetInt(string key, int def = 0) => Data.TryGetValue(key, out var v) && int.TryParse(v, out var r) ? r : def;
		public static string GetString(string key, string def = "") => Data.TryGetValue(key, out var v) ? v : def;
		/// <summary>
		/// Each setter, and DeleteKey, rewrites the whole file at once here, while Unity keeps
		/// changes in memory until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int v) { Data[key] = v.ToString(System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string v) { Data[key] = v ?? ""; Save(); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void Save() => File.WriteAllLines(FilePath, Data.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
	}

	public static class Debug {
		static void Write(string kind, object m) => Console.Error.WriteLine(kind + (m?.ToString() ?? "null").Replace("\n", "\\n"));
		public static void Log(object m) => Write("[Log] ", m);
		public static void LogWarning(object m) => Write("[Warning] ", m);
		public static void LogError(object m) => Write("[Error] ", m);
		public static void LogException(Exception e) => Write("[Exception] ", e);
	}

	public struct LayerMask {
		public int value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		// layers are the project's own names, numbered in the order they are first asked for
		static readonly List<string> names = new List<string>();
		/// <summary>
		/// An unknown name gets the next free index here, while Unity returns -1 for a layer that
		/// is not defined.
		/// </summary>
		public static int NameToLayer(string n) { if (!names.Contains(n)) names.Add(n); return names.IndexOf(n); }
	}

	// Attributes: markers only.
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
