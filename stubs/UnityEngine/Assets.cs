// Stand-in for the Unity engine's assets, rendering and audio (UnityEngine): Resources, textures,
// text assets, clips, audio sources, cameras, renderers, meshes, particles and animations. Values
// are stored; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>A prefab the host registered, else Resources/PATH.png or .txt next to the build, else null.</summary>
		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			lock (loaded)
			{
				if (loaded.TryGetValue(path, out Object known)) return known;
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
				Object asset = null;
				if (File.Exists(file + ".png"))
				{
					// A PNG's IHDR chunk holds its width and height, big-endian, at bytes 16 and 20.
					byte[] head = File.ReadAllBytes(file + ".png");
					// Only the PNG header's width and height are read, so the texture keeps no
					// pixels, unlike a Texture2D that Unity's Resources.Load returns.
					asset = new Texture2D(BigEndian(head, 16), BigEndian(head, 20));
				}
				else if (File.Exists(file + ".txt")) asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
				if (asset != null) asset.name = Path.GetFileName(path);
				loaded[path] = asset;
				return asset;
			}
		}

		static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null) return;
			isPlaying = true;
			Engine.Say("plays " + clip.name);
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) Engine.Say("plays " + oneShot.name); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// A colour under any name but _Color and a texture under any name but _MainTex are dropped
		/// here, unlike Unity, where each property name sets its own value.
		/// </summary>
		public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; }
		public void SetTexture(string propertyName, Texture value) { if (propertyName == "_MainTex") mainTexture = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		internal override Component CloneFor(GameObject owner)
		{
			Renderer r = (Renderer)base.CloneFor(owner);
			r.material = new Material { name = material.name, color = material.color, mainTexture = material.mainTexture };
			return r;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class ParticleEmitter : Component
	{
		public float minSize, maxSize, minEnergy, maxEnergy;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float time;
		public float length = 1;
	}

	/// <summary>Each state's time runs on with the game's time and the state's speed.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		/// <summary>
		/// Every state's time runs on each frame whether or not it is playing and never stops or
		/// wraps, unlike Unity, where only playing states advance.
		/// </summary>
		internal void Advance(float dt) { foreach (AnimationState s in states) s.time += dt * s.speed; }

		internal override Component CloneFor(GameObject owner)
		{
			Animation a = (Animation)base.CloneFor(owner);
			a.states = states.Select(s => new AnimationState { name = s.name, speed = s.speed, time = s.time, length = s.length }).ToList();
			return a;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>The camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		/// <summary>A plain pinhole projection: pixels from the bottom-left, z the depth in front.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float focal = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float z = local.z == 0 ? 0.0001f : local.z;
			return new Vector3(Screen.width * 0.5f + local.x / z * focal, Screen.height * 0.5f + local.y / z * focal, local.z);
		}
	}
}
