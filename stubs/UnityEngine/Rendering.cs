// Stand-in for UnityEngine's rendering, animation, audio, particle, camera and physics components: plain state, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Once, Loop }
	public enum QueueMode { CompleteOthers, PlayNow }
	public enum CameraClearFlags { Nothing }
	public enum ScaleMode { ScaleToFit }

	// ---- assets ----
	public class Texture : Object {
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// Reads the size from a PNG header; the pixels stay blank.
		public bool LoadImage(byte[] data) {
			// Only PNG data is accepted, so JPG bytes return false and leave the size unchanged,
			// while Unity decodes JPG as well.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		internal static Texture2D Blank(string name) => new Texture2D(2, 2) { name = name };
	}
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader in this stub, while Unity returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object {
		public Material(Shader shader) { this.shader = shader; name = shader?.name; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
	}
	public class Font : Object { }
	public sealed class TextAsset : Object {
		byte[] data;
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
		Material mat;
		public Material material { get => mat ??= new Material(new Shader { name = "Diffuse" }); set => mat = value; }
	}

	public class Camera : Behaviour {
		public bool orthographic { get; set; }
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public float depth { get; set; }
		public int cullingMask { get; set; }
		public CameraClearFlags clearFlags { get; set; }
	}
	public class Light : Behaviour { public float intensity { get; set; } = 1; }
	public class GUIText : Behaviour {
		public string text { get; set; } = "";
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public struct RaycastHit { }

	// ---- animation ----
	public sealed class AnimationState {
		internal Animation owner;
		internal float startTime;
		float spd = 1;
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float length => clip.length;
		public float speed { get => spd; set { float t = time; spd = value; time = t; } }
		public float time {
			get => spd == 0 ? startTime : (Time.time - startTime) * spd;
			set => startTime = spd == 0 ? value : Time.time - value / spd;
		}
		public float weight { get; set; } = 1;
		public bool enabled { get; set; }
		public int layer { get; set; }
		internal bool Running => enabled && (owner.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.Loop || spd == 0 || Math.Abs(time) < length);
	}
	public class Animation : Behaviour {
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool playAutomatically { get; set; } = true;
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
		/// <summary>
		/// An unknown name gets a new state with a one-second clip, and true is returned, while
		/// Unity returns false when no clip of that name exists.
		/// </summary>
		public bool Play(string name) {
			var s = State(name);
			foreach (var o in states) if (o != s) o.enabled = false;
			s.enabled = true; s.time = 0;
			if (clip == null || clip.name != name) clip = s.clip;
			return true;
		}
		public void Stop() { foreach (var s in states) s.enabled = false; }
		public bool isPlaying => states.Any(s => s.Running);
	}

	// ---- audio ----
	public class AudioSource : Behaviour {
		float started = float.NegativeInfinity, oneShotEnd = float.NegativeInfinity; bool playing;
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool isPlaying => playing && (loop || clip == null || Time.time - started < clip.length) || Time.time < oneShotEnd;
		public void Play() { playing = true; started = Time.time; }
		/// <summary>
		/// The delay is ignored, so playback starts at once, while Unity waits the given number of
		/// seconds.
		/// </summary>
		public void PlayDelayed(float delay) => Play();
		public void Stop() => playing = false;
		/// <summary>
		/// volumeScale is ignored, and nothing is heard; the call only extends the time during
		/// which isPlaying is true.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShotEnd = Math.Max(oneShotEnd, Time.time + c.length); }
	}

	// ---- particles ----
	public class ParticleSystem : Component {
		bool playing;
		public bool isPlaying => playing;
		public bool playOnAwake { get; set; }
		public float duration { get; set; }
		// a system plays and stops with the systems below it
		public void Play() { foreach (var p in Tree()) p.playing = true; }
		public void Stop() { foreach (var p in Tree()) p.playing = false; }
		/// <summary>
		/// Clear does nothing here, while Unity removes the particles the system has emitted.
		/// </summary>
		public void Clear() { }
		IEnumerable<ParticleSystem> Tree() => gameObject.GetComponentsInChildren<ParticleSystem>(true);
	}
	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;
		public void ClearParticles() { }
	}

	// ---- settings ----
	public enum ColorSpace { }
	public enum ShadowProjection { }
	public enum BlendWeights { FourBones }
	public enum AnisotropicFiltering { }
	public enum LightmapsMode { Single, Dual }
	public static class QualitySettings {
		public static int pixelLightCount { get; set; }
		public static int vSyncCount { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int antiAliasing { get; set; }
		public static bool softVegetation { get; set; }
		public static ShadowProjection shadowProjection { get; set; }
		public static float shadowDistance { get; set; }
		public static int shadowCascades { get; set; }
		public static int particleRaycastBudget { get; set; }
		public static int maximumLODLevel { get; set; }
		public static int maxQueuedFrames { get; set; }
		public static float lodBias { get; set; }
		public static ColorSpace desiredColorSpace { get; set; }
		public static ColorSpace activeColorSpace => desiredColorSpace;
		public static BlendWeights blendWeights { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; }
	}
	public sealed class LightmapData { public Texture2D lightmapFar { get; set; } public Texture2D lightmapNear { get; set; } }
	public static class LightmapSettings {
		public static LightmapsMode lightmapsMode { get; set; }
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}
	public static class GUI {
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>
		/// Nothing is drawn in this stub, while Unity draws the texture into the rectangle.
		/// </summary>
		public static void DrawTexture(Rect r, Texture t, ScaleMode m) { }
	}
}
