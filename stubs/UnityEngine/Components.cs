// Stand-in for the Unity engine (UnityEngine.dll): the built-in components and assets the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum TextureFormat { RGB24, ARGB32 }
	public enum ScaleMode { StretchToFill, ScaleToFit }
	public enum WrapMode { Default, Loop }
	public enum QueueMode { CompleteOthers, PlayNow }

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Unity's constructor honours the format and mipmap flag; this one ignores both.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {}
		/// <summary>Takes the size from the PNG header; the pixels are not kept.</summary>
		public bool LoadImage(byte[] data) {
			// Unity's LoadImage also takes JPG and decodes the pixels; this one accepts only data
			// whose bytes 1 to 3 read PNG and reads width and height as big-endian integers from
			// the IHDR chunk.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Font : Object {}
	public class AudioClip : Object {}
	public class GUIStyle {}
	public class GUISkin : Object {
		public GUIStyle button = new GUIStyle();
	}

	public class Material : Object {
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;
		public Material() {}
		public Material(Material source) {
			name = source.name;
			mainTexture = source.mainTexture;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string property) { Color c; return colors.TryGetValue(property, out c) ? c : Color.white; }
		public void SetColor(string property, Color c) { colors[property] = c; }
	}

	/// <summary>A unit cube scaled by the transform.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		Material shared;
		bool own;
		/// <summary>As in Unity, the first read gives this renderer its own copy of the material.</summary>
		public Material material {
			get {
				if (!own) shared = shared == null ? new Material() : new Material(shared);
				own = true;
				return shared;
			}
			set { shared = value; own = false; }
		}
		/// <summary>
		/// Unlike Unity, rotation is ignored: the box is centred on the position with the lossy
		/// scale as its size.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		internal override void Cloned() { own = false; }
	}

	public class Collider : Component {
		public bool isTrigger;
		public bool enabled = true;
		internal virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
				return null;
			}
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override Bounds bounds { get { return new Bounds(transform.position + center, Vector3.Scale(transform.lossyScale, size)); } }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool useGravity = true, isKinematic;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public static Camera main { get { return Host.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.camera).FirstOrDefault(c => c && c.enabled); } }
		public static Camera mainCamera { get { return main; } }
		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		float halfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
		/// <summary>Screen pixels from the bottom left, as Input.mousePosition gives them.</summary>
		public Ray ScreenPointToRay(Vector3 p) {
			float sx = (2 * p.x / Screen.width - 1) * halfHeight * aspect, sy = (2 * p.y / Screen.height - 1) * halfHeight;
			Quaternion r = transform.rotation;
			if (orthographic) return new Ray(transform.position + r * new Vector3(sx, sy, 0), r * Vector3.forward);
			return new Ray(transform.position, r * new Vector3(sx, sy, 1));
		}
		/// <summary>Where a world point shows, in GUI pixels (from the top left).</summary>
		internal Vector2 GuiPoint(Vector3 world) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float depth = orthographic ? 1 : local.z;
			return new Vector2((local.x / depth / (halfHeight * aspect) + 1) * Screen.width / 2, (1 - local.y / depth / halfHeight) * Screen.height / 2);
		}
		/// <summary>Left, right, bottom, top, near and far, each facing into the view.</summary>
		internal Plane[] FrustumPlanes() {
			Quaternion r = transform.rotation;
			Vector3 p = transform.position, f = r * Vector3.forward;
			float h = halfHeight, w = halfHeight * aspect;
			Plane near = new Plane(f, p + f * nearClipPlane), far = new Plane(-f, p + f * farClipPlane);
			if (orthographic)
				return new[] { new Plane(r * Vector3.right, p - r * Vector3.right * w), new Plane(r * -Vector3.right, p + r * Vector3.right * w),
					new Plane(r * Vector3.up, p - r * Vector3.up * h), new Plane(r * -Vector3.up, p + r * Vector3.up * h), near, far };
			return new[] { new Plane(r * new Vector3(1, 0, w), p), new Plane(r * new Vector3(-1, 0, w), p),
				new Plane(r * new Vector3(0, 1, h), p), new Plane(r * new Vector3(0, -1, h), p), near, far };
		}
	}

	/// <summary>Records what it played; isPlaying holds from Play until Stop, or for one second of a clip that doesn't loop.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop, isPlaying;
		internal float playedFor;
		public List<AudioClip> played = new List<AudioClip>();
		public void Play() { isPlaying = true; playedFor = 0; played.Add(clip); }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
		/// <summary>
		/// volumeScale is ignored here; Unity scales the clip's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
		internal override void Cloned() { played = new List<AudioClip>(); }
	}

	/// <summary>Keeps the playing clip and its queue; every clip lasts one second.</summary>
	public class Animation : Behaviour {
		public WrapMode wrapMode;
		public string playing { get; private set; }
		internal float playedFor;
		List<string> queue = new List<string>();
		public bool Play(string clip) {
			queue.Clear();
			playing = clip;
			playedFor = 0;
			// Always true, even for a clip that does not exist, where Unity returns false.
			return true;
		}
		/// <summary>
		/// fadeLength is ignored: the clip switches at once, with no blend.
		/// </summary>
		public void CrossFade(string clip, float fadeLength) { Play(clip); }
		public void PlayQueued(string clip) { PlayQueued(clip, QueueMode.CompleteOthers); }
		/// <summary>
		/// The mode is ignored, so PlayNow queues like CompleteOthers instead of starting at once
		/// as in Unity.
		/// </summary>
		public void PlayQueued(string clip, QueueMode mode) { if (playing == null) Play(clip); else queue.Add(clip); }
		public bool IsPlaying(string clip) { return playing == clip; }
		internal void Advance(float seconds) {
			playedFor += seconds;
			if (playing == null || wrapMode == WrapMode.Loop || playedFor < 1) return;
			playing = queue.FirstOrDefault();
			if (queue.Count > 0) queue.RemoveAt(0);
			playedFor = 0;
		}
		internal override void Cloned() { queue = new List<string>(); }
	}

	public class ParticleSystem : Component {
		public float duration = 1;
	}

	public class ParticleAnimator : Component {
		Color[] colors = new Color[5];
		public Color[] colorAnimation { get { return (Color[])colors.Clone(); } set { colors = (Color[])value.Clone(); } }
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public Font font;
		public Material material = new Material();
		public Vector2 pixelOffset;
		internal override void Cloned() { material = new Material(material); }
	}

	public class GUITexture : Behaviour {
		public Texture texture;
		public Rect pixelInset;
	}
}
