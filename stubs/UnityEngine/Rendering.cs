// Stand-in for UnityEngine's rendering, animation, audio, particle, camera and physics components: plain state, nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 5 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	// ---- assets ----
	public class Texture : Object {
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}
	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Color[] Pixels => pixels ??= new Color[Math.Max(1, width * height)];
		public Color GetPixel(int x, int y) => Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public Color[] GetPixels() => (Color[])Pixels.Clone();
		public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = null; return true; }
		// Reads the size from a PNG header; the pixels stay blank.
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			pixels = null; return true;
		}
		internal static Texture2D Blank(string name) => new Texture2D(2, 2) { name = name };
	}
	public class Shader : Object {
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		public Material(string contents) { shader = new Shader { name = contents }; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public bool HasProperty(string n) => true;
		public void SetColor(string n, Color c) => props[n] = c;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
		public void SetFloat(string n, float f) => props[n] = f;
		public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0;
		public void SetVector(string n, Vector4 f) => props[n] = f;
		public void SetTextureOffset(string n, Vector2 o) { if (n == "_MainTex") mainTextureOffset = o; }
		public void SetTextureScale(string n, Vector2 s) { if (n == "_MainTex") mainTextureScale = s; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }
	}
	public class Font : Object {
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public bool dynamic => true;
	}
	public class Sprite : Object {
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
	public sealed class TextAsset : Object {
		byte[] data;
		public TextAsset() { data = new byte[0]; }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text => System.Text.Encoding.UTF8.GetString(data);
		public byte[] bytes => data;
		public override string ToString() => text;
	}
	public sealed class AnimationClip : Object {
		public float length { get; set; } = 1;
		public WrapMode wrapMode { get; set; }
	}
	public sealed class AudioClip : Object {
		public float length { get; set; } = 1;
	}

	// ---- components ----
	public class Renderer : Component {
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material material { get => mats.Length > 0 ? mats[0] : (material = new Material(new Shader { name = "Diffuse" })); set => mats = value == null ? new Material[0] : new[] { value }.Concat(mats.Skip(1)).ToArray(); }
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
		public Material[] sharedMaterials { get => materials; set => materials = value; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class Camera : Behaviour {
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 1;
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = Color.black;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set { } }
		public float pixelWidth => pixelRect.width;
		public float pixelHeight => pixelRect.height;
		public float aspect { get => pixelHeight > 0 ? pixelWidth / pixelHeight : 1; set { } }
		public static Camera main => Host.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
		public static Camera[] allCameras => Host.FindAll(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray();
		float HalfHeight => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2) * 10;
		// World units per pixel at the camera plane (a flat projection is enough here).
		float UnitsPerPixel => pixelHeight > 0 ? 2 * HalfHeight / pixelHeight : 1;
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var r = pixelRect;
			var local = new Vector3((p.x - r.x - r.width / 2) * UnitsPerPixel, (p.y - r.y - r.height / 2) * UnitsPerPixel, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w) {
			var r = pixelRect; var local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3(local.x / UnitsPerPixel + r.x + r.width / 2, local.y / UnitsPerPixel + r.y + r.height / 2, local.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3(r.width > 0 ? (p.x - r.x) / r.width : 0, r.height > 0 ? (p.y - r.y) / r.height : 0, p.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
		public Vector3 WorldToViewportPoint(Vector3 w) => ScreenToViewportPoint(WorldToScreenPoint(w));
		public void Render() { }
	}
	public class Light : Behaviour { public float intensity { get; set; } = 1; }
	public class GUIText : Behaviour {
		public string text { get; set; } = "";
		public Font font { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
	}

	public struct RaycastHit { public Vector3 point; public float distance; public Collider collider; }

	// ---- animation ----
	public sealed class AnimationState {
		internal Animation owner;
		internal float startTime;
		float spd = 1;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length => clip?.length ?? 1;
		public float speed { get => spd; set { float t = time; spd = value; time = t; } }
		public float time {
			get => spd == 0 ? startTime : (Time.time - startTime) * spd;
			set => startTime = spd == 0 ? value : Time.time - value / spd;
		}
		public float normalizedTime { get => time / length; set => time = value * length; }
		public float weight { get; set; } = 1;
		public bool enabled { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		internal bool Running {
			get {
				if (!enabled) return false;
				var wm = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : clip?.wrapMode ?? WrapMode.Default;
				if (wm == WrapMode.Loop || wm == WrapMode.PingPong || wm == WrapMode.ClampForever || spd == 0) return true;
				return Math.Abs(time) < length;
			}
		}
	}
	public class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool animatePhysics { get; set; }
		public AnimationState this[string name] => State(name);
		AnimationState State(string name) {
			if (name == null) return null;
			var s = states.FirstOrDefault(x => x.name == name);
			if (s == null) {
				var c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				states.Add(s = new AnimationState { owner = this, name = name, clip = c });
			}
			return s;
		}
		public bool Play() => clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name);
		public bool Play(string name) {
			var s = State(name);
			foreach (var o in states) if (o != s) o.enabled = false;
			s.enabled = true; s.time = 0;
			if (clip == null || clip.name != name) clip = s.clip;
			return true;
		}
		public void CrossFade(string name) => Play(name);
		public void CrossFade(string name, float fade) => Play(name);
		public void Blend(string name, float weight = 1, float fade = 0.3f) => Play(name);
		public void Stop() { foreach (var s in states) s.enabled = false; }
		public void Stop(string name) { var s = states.FirstOrDefault(x => x.name == name); if (s != null) s.enabled = false; }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) => State(name).time = 0;
		public void Sample() { }
		public bool isPlaying => states.Any(s => s.Running);
		public bool IsPlaying(string name) => states.Any(s => s.name == name && s.Running);
		public AnimationClip GetClip(string name) => states.FirstOrDefault(s => s.name == name)?.clip;
		public void AddClip(AnimationClip c, string name) { var s = State(name); s.clip = c; }
		public void RemoveClip(string name) => states.RemoveAll(s => s.name == name);
		public int GetClipCount() => states.Count;
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
	}

	// ---- audio ----
	public class AudioSource : Behaviour {
		float started = float.NegativeInfinity, oneShotEnd = float.NegativeInfinity; bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public float time { get => playing ? Time.time - started : 0; set => started = Time.time - value; }
		public bool isPlaying => playing && (loop || clip == null || Time.time - started < clip.length) || Time.time < oneShotEnd;
		public void Play() { playing = true; started = Time.time; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void Stop() => playing = false;
		public void Pause() => playing = false;
		public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1);
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + c.length); }
	}

	// ---- particles ----
	public class ParticleSystem : Component {
		bool playing;
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public bool isPaused { get; private set; }
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5;
		public float startDelay { get; set; }
		public float startSize { get; set; } = 1;
		public float startSpeed { get; set; } = 5;
		public float startLifetime { get; set; } = 5;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1;
		public float time { get; set; }
		public int particleCount => 0;
		public void Play() => Play(true);
		public void Play(bool withChildren) { playing = true; isPaused = false; if (withChildren) foreach (var p in Kids()) p.Play(false); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { playing = false; if (withChildren) foreach (var p in Kids()) p.Stop(false); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { isPaused = true; playing = false; if (withChildren) foreach (var p in Kids()) p.Pause(false); }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public bool IsAlive() => playing;
		public bool IsAlive(bool withChildren) => playing;
		IEnumerable<ParticleSystem> Kids() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);
	}
	public class ParticleEmitter : Component {
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3;
		public float maxEnergy { get; set; } = 3;
		public float minEmission { get; set; } = 50;
		public float maxEmission { get; set; } = 50;
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
		public int particleCount => 0;
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}

	// ---- settings ----
	public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
	public enum ShadowProjection { CloseFit, StableFit }
	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public enum LightmapsMode { Single, Dual, Directional }
	public static class QualitySettings {
		public static int pixelLightCount { get; set; } = 1;
		public static int vSyncCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
		public static int antiAliasing { get; set; }
		public static bool softVegetation { get; set; }
		public static ShadowProjection shadowProjection { get; set; }
		public static float shadowDistance { get; set; } = 50;
		public static int shadowCascades { get; set; }
		public static int particleRaycastBudget { get; set; } = 256;
		public static int maximumLODLevel { get; set; }
		public static int maxQueuedFrames { get; set; } = -1;
		public static float lodBias { get; set; } = 1;
		public static ColorSpace desiredColorSpace { get; set; } = ColorSpace.Gamma;
		public static ColorSpace activeColorSpace => desiredColorSpace;
		public static BlendWeights blendWeights { get; set; } = BlendWeights.TwoBones;
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int GetQualityLevel() => 0;
		public static void SetQualityLevel(int level) { }
	}
	public sealed class LightmapData { public Texture2D lightmapFar { get; set; } public Texture2D lightmapNear { get; set; } }
	public static class LightmapSettings {
		public static LightmapsMode lightmapsMode { get; set; }
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}
	public static class GUI {
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static void DrawTexture(Rect r, Texture t) { }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m) { }
		public static void DrawTexture(Rect r, Texture t, ScaleMode m, bool alphaBlend) { }
		public static void Label(Rect r, string text) { }
		public static bool Button(Rect r, string text) => false;
	}
}
