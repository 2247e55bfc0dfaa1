// Stand-in for the Unity engine's sound, particles, text, renderers and camera. Nothing is drawn or
// heard: each keeps the state the scripts read back (what plays and for how long, colours, text).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		// A blank clip of lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		float endsAt, left;

		// A clip plays for its length of real time.
		public bool isPlaying { get { return clip != null && Engine.RealTime < endsAt; } }

		public void Play() {
			if (clip == null) return;
			endsAt = Engine.RealTime + (left > 0f ? left : clip.length);
			left = 0f;
		}

		public void Pause() {
			if (isPlaying) left = endsAt - Engine.RealTime;
			endsAt = 0f;
		}

		public void Stop() { endsAt = left = 0f; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override void OnCopied() { material = new Material { color = material.color }; }
	}

	public class MeshRenderer : Renderer
	{
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main {
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.camera; }
		}
		public static Camera mainCamera { get { return main; } }

		// An orthographic camera looking along +z.
		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 c = transform.position;
			float x = c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
			float y = c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize;
			return new Ray(new Vector3(x, y, c.z), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 w) {
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
		}
	}
}
