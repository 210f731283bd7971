// Stand-in for the Unity engine (UnityEngine.dll): objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName = string.Empty;
		internal bool isDestroyed;

		public string name {
			get { Component c = this as Component; return c != null ? c.gameObject.name : objectName; }
			set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objectName = value; }
		}

		/// <summary>A isDestroyed object counts as null, as in Unity.</summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.isDestroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Host.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.Clone(original, position, rotation); }
		public static void Destroy(Object o) { if (o) Host.destroyQueue.Add(o); }
		public static void DontDestroyOnLoad(Object o) {
			Component c = o as Component;
			GameObject g = c != null ? c.gameObject : o as GameObject;
			if (g) g.transform.root.gameObject.kept = true;
		}
		public static Object[] FindSceneObjectsOfType(Type type) {
			return Host.Live().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true, kept, prefab;
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag is set that is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true) {}
		internal GameObject(string name, bool withTransform) {
			this.name = name;
			if (withTransform) AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour) Host.InspectorDefaults(c);
			Host.Awake(new[] { c });
			return c;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type) {
			List<Component> found = new List<Component>();
			if (activeInHierarchy) {
				found.AddRange(components.Where(c => type.IsInstanceOfType(c) && c));
				foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren(type));
			}
			return found.ToArray();
		}

		public void SetActive(bool value) {
			active = value;
			if (value) Host.Awake(transform.Tree().SelectMany(t => t.gameObject.components));
		}
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray()) Host.Send(mb, methodName, value);
		}
		public static GameObject Find(string name) {
			// The name is matched whole, so a path with slashes finds nothing here, whereas
			// Unity's GameObject.Find treats '/' as a path through the hierarchy.
			return Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		internal bool awoken;

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return gameObject.GetComponentsInChildren(type); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Camera camera { get { return gameObject.camera; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }

		internal Component Copy() {
			Component c = (Component)MemberwiseClone();
			c.awoken = false;
			c.Cloned();
			return c;
		}
		/// <summary>Gives a copy made by Instantiate its own engine state.</summary>
		internal virtual void Cloned() {}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field, so changing it calls neither OnEnable nor OnDisable, unlike Unity's
		/// enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal int guiDepth;

		/// <summary>
		/// Returns nothing, while Unity's StartCoroutine returns a Coroutine that can be yielded or
		/// stopped.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
		public void StartCoroutine_Auto(IEnumerator routine) { Host.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
		internal override void Cloned() { started = false; }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition) + parentTransform.position; }
			set {
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position), s = parentTransform.lossyScale;
				localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
			}
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		/// <summary>
		/// Only direct children are searched by exact name, whereas Unity's Transform.Find also
		/// follows slash-separated paths to deeper descendants.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(t => t.name == name && t); }
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		/// <summary>
		/// worldUp is ignored and the roll about the view direction is whatever FromToRotation
		/// yields, while Unity's LookAt turns the up axis toward worldUp.
		/// </summary>
		public void LookAt(Vector3 target, Vector3 worldUp) { rotation = Quaternion.FromToRotation(Vector3.forward, target - position); }
		public IEnumerator GetEnumerator() { return children.Where(t => t).ToList().GetEnumerator(); }
		internal IEnumerable<Transform> Tree() { return new[] { this }.Concat(children.SelectMany(c => c.Tree())); }
		internal override void Cloned() { children = new List<Transform>(); }
	}
}
