// Stand-in for UnityEngine's static services (Time, Application, Screen, Input, PlayerPrefs, Debug, settings), attributes and enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup => Host.RealTime;
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeSinceLevelLoad => time - levelStart;
		internal static float levelStart;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel => Host.loading || Host.pendingScene != null;
		public static int levelCount => Enumerable.Range(0, 1000).TakeWhile(i => Host.SceneName(i) != null).Count();
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isPlaying => true;
		public static bool isWebPlayer => false;
		public static string dataPath => Host.DataPath;
		public static string persistentDataPath {
			get {
				var p = Host.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		public static string temporaryCachePath => persistentDataPath;
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version => "1.0";
		public static string unityVersion => "4.6.0f3";
		public static string bundleIdentifier => "com.game.client";
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static void LoadLevel(string name) => Host.pendingScene = name;
		public static void LoadLevel(int index) { var n = Host.SceneName(index); if (n == null) Debug.LogError("Level " + index + " couldn't be loaded."); else Host.pendingScene = n; }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return Host.pendingOp = new AsyncOperation(); }
		public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return Host.pendingOp = new AsyncOperation(); }
		public static void Quit() { Debug.Log("Application.Quit"); Host.QuitRequested = true; }
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
	}


	public static class Screen {
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
		public static float dpi => 96;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static void SetResolution(int w, int h, bool full) { Host.ScreenWidth = w; Host.ScreenHeight = h; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode k) => Host.keysThisFrame.Contains(k);
		public static bool GetKey(KeyCode k) => Host.keysThisFrame.Contains(k);
		public static bool GetKeyUp(KeyCode k) => false;
		public static bool GetKeyDown(string k) => Enum.TryParse<KeyCode>(k, true, out var c) && GetKeyDown(c);
		public static bool GetKey(string k) => Enum.TryParse<KeyCode>(k, true, out var c) && GetKey(c);
		public static bool GetMouseButton(int b) => b == 0 && Host.mouseHeld;
		public static bool GetMouseButtonDown(int b) => false;
		public static bool GetMouseButtonUp(int b) => false;
		public static bool GetButtonDown(string b) => false;
		public static float GetAxis(string a) => 0;
		public static bool anyKey => Host.keysThisFrame.Count > 0;
		public static bool anyKeyDown => Host.keysThisFrame.Count > 0;
		public static Vector3 mousePosition => Host.mousePosition;
		public static Vector2 mouseScrollDelta => Vector2.zero;
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static Touch GetTouch(int i) => throw new ArgumentOutOfRangeException(nameof(i), "Index out of bounds.");
		public static bool multiTouchEnabled { get; set; }
		public static string inputString => "";
		public static Vector3 acceleration => Vector3.zero;
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand = 310, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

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
		public static float GetFloat(string key, float def = 0) => Data.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var r) ? r : def;
		public static string GetString(string key, string def = "") => Data.TryGetValue(key, out var v) ? v : def;
		public static void SetInt(string key, int v) { Data[key] = v.ToString(System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetFloat(string key, float v) { Data[key] = v.ToString("R", System.Globalization.CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string v) { Data[key] = v ?? ""; Save(); }
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
		public static void DeleteAll() { Data.Clear(); Save(); }
		public static void Save() => File.WriteAllLines(FilePath, Data.Select(kv => Escape(kv.Key) + "\t" + Escape(kv.Value)));
	}

	public static class Debug {
		static void Write(string kind, object m) => Console.Error.WriteLine(kind + (m?.ToString() ?? "Null").Replace("\n", "\\n"));
		public static void Log(object m) => Write("[Log] ", m);
		public static void Log(object m, Object context) => Log(m);
		public static void LogWarning(object m) => Write("[Warning] ", m);
		public static void LogWarning(object m, Object context) => LogWarning(m);
		public static void LogError(object m) => Write("[Error] ", m);
		public static void LogError(object m, Object context) => LogError(m);
		public static void LogException(Exception e) => Write("[Exception] ", e);
		public static void LogException(Exception e, Object context) => LogException(e);
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static void Break() { }
		public static bool isDebugBuild => true;
	}

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string n) => Array.IndexOf(names, n) is int i && i >= 0 && n != "" ? i : -1;
		public static string LayerToName(int l) => l >= 0 && l < names.Length ? names[l] : "";
	}

	// Attributes: markers only.
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
		public RequireComponent(Type t) { } public RequireComponent(Type t, Type t2) { } public RequireComponent(Type t, Type t2, Type t3) { }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
