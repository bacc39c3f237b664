// Stand-in for Unity's built-in components the game uses: renderers and materials (no drawing),
// audio sources (playback is timed, no sound), particle systems (timed), 2D physics bodies and colliders
// (their values only), CanvasGroup and Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		/// <summary>
		/// Only the colour and name are taken from the source here, while Unity's copy constructor
		/// also copies the source's shader and all its other properties.
		/// </summary>
		public Material(Material source) { color = source.color; name = source.name; }
		/// <summary>
		/// The shader argument is dropped in this stub, so the material holds no shader, unlike
		/// Unity, where it uses the given one.
		/// </summary>
		public Material(Shader shader) { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, so this never returns null, unlike Unity, which
		/// returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Material[] sharedMaterials = { new Material((Shader)null) };
		bool instanced;

		/// <summary>The renderer's own copies of its materials (made on first use, as the engine does).</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
					instanced = true;
				}
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
		}
		public Material material
		{
			get { return materials.Length > 0 ? sharedMaterials[0] : null; }
			set { materials = new[] { value }; }
		}
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public Vector2 size = Vector2.one;
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	/// <summary>Plays nothing aloud: a clip counts as playing for its length (by the unscaled clock).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		/// <summary>
		/// Only stored in this stub: enabling the source starts no clip, unlike Unity, which plays
		/// the clip on awake when this is true.
		/// </summary>
		public bool playOnAwake = true;
		[NonSerialized] float delay = -1f;
		[NonSerialized] float remaining;
		[NonSerialized] bool playing;
		/// <summary>Every clip this source has been asked to play, oldest first.</summary>
		[NonSerialized] public readonly List<AudioClip> playedClips = new List<AudioClip>();

		static readonly List<AudioSource> active = new List<AudioSource>();

		public bool isPlaying { get { return playing && delay < 0f; } }
		public float time { get { return clip == null ? 0f : clip.length - remaining; } }

		public void Play() { Play(0f); }
		public void PlayDelayed(float delay) { Play(delay); }
		void Play(float wait)
		{
			if (clip == null) return;
			playedClips.Add(clip);
			delay = wait > 0f ? wait : -1f;
			remaining = clip.length / Math.Max(Math.Abs(pitch), 0.01f);
			playing = true;
			if (!active.Contains(this)) active.Add(this);
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			playedClips.Add(clip);
			remaining = Math.Max(remaining, clip.length);
			playing = true;
			if (!active.Contains(this)) active.Add(this);
		}
		public void Stop() { playing = false; }

		internal static void advance(float dt)
		{
			foreach (var s in active.ToArray())
			{
				if (!s || !s.playing) { active.Remove(s); continue; }
				if (s.delay >= 0f) { s.delay -= dt; if (s.delay <= 0f) s.delay = -1f; continue; }
				s.remaining -= dt;
				if (s.remaining <= 0f)
				{
					if (s.loop && s.clip != null) s.remaining += s.clip.length;
					else { s.playing = false; active.Remove(s); }
				}
			}
		}
	}

	/// <summary>Emits nothing: a system is alive while it plays and for its duration after, or while a child is.</summary>
	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem s) { system = s; }
			public float duration { get { return system.duration; } set { system.duration = value; } }
			public bool loop { get { return system.loop; } set { system.loop = value; } }
			public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
		}

		float duration = 5f;
		bool loop;
		bool playOnAwake = true;
		[NonSerialized] float elapsed;
		[NonSerialized] bool stopped;
		[NonSerialized] bool playedOnce;

		static readonly List<ParticleSystem> systems = new List<ParticleSystem>();

		public MainModule main { get { return new MainModule(this); } }
		public bool isPlaying { get { ensure(); return !stopped && (loop || elapsed < duration); } }
		void ensure()
		{
			if (!playedOnce)
			{
				playedOnce = true;
				stopped = !playOnAwake;
				if (!systems.Contains(this)) systems.Add(this);
			}
		}
		public void Play() { ensure(); stopped = false; elapsed = 0f; }
		public void Stop() { ensure(); stopped = true; }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren)
		{
			if (isPlaying) return true;
			return withChildren && GetComponentsInChildren<ParticleSystem>().Any(p => p != this && p.isPlaying);
		}

		internal static void advance(float dt)
		{
			foreach (var p in systems.ToArray())
			{
				if (!p) { systems.Remove(p); continue; }
				if (!p.stopped) p.elapsed += dt;
			}
		}
	}


	/// <summary>Holds its values; no physics step runs here.</summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// A camera's enabled flag is not checked here, but Unity's Camera.main returns only an
		/// enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
	}
}
