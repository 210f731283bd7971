// Stand-in for the Unity engine: the player loop (levels, messages, coroutines, physics, input and
// GUI), plus the host surface through which the start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
	/// <summary>What OnGUI drew in the last frame: a texture or a button label, in screen pixels.</summary>
	public struct Drawn {
		public Texture texture;
		public string label;
		public Rect rect;
		public float alpha;
		public override string ToString() { return (texture ? "texture " + texture.name + " " + texture.width + "x" + texture.height : "button \"" + label + "\"") + " at " + rect + (alpha < 1 ? " alpha " + alpha : ""); }
	}

	public static class Host {
		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
			public bool endOfFrame;
			public int frame;
		}

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static Stopwatch clock = Stopwatch.StartNew();
		internal static int frameCount;
		internal static float levelLoadTime;
		internal static MonoBehaviour gui;
		internal static Vector2? click;
		internal static Touch? touch;
		internal static KeyCode key;
		static List<Routine> routines = new List<Routine>();
		static List<Component> pendingAwake = new List<Component>();
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static int building;
		static bool clickUsed;
		static float fixedTime;
		const float fixedStep = 0.02f;

		/// <summary>The build order: a level name for each index.</summary>
		public static string[] levels = { "0" };
		/// <summary>Builds the objects of the level with the given index.</summary>
		public static Action<int> builder = index => {};
		/// <summary>Seconds of game time a frame takes; paced frames also take that long in real time.</summary>
		public static float frameTime = 1 / 60f;
		public static bool paced = true;
		public static List<Drawn> drawn = new List<Drawn>();
		/// <summary>The URLs Application.OpenURL was given.</summary>
		public static List<string> opened = new List<string>();
		/// <summary>How often Application.Quit was called; the host ends its loop at the first.</summary>
		public static int quitRequests;

		/// <summary>Empties the scene, kept objects included, and sets time and its pacing, input, records, screen and platform back.</summary>
		public static void Reset() {
			foreach (GameObject g in scene) g.isDestroyed = true;
			scene.Clear();
			destroyQueue.Clear();
			loads.Clear();
			routines.Clear();
			pendingAwake.Clear();
			touching.Clear();
			drawn.Clear();
			opened.Clear();
			quitRequests = 0;
			frameTime = 1 / 60f;
			paced = true;
			frameCount = 0;
			Time.time = fixedTime = levelLoadTime = 0;
			Time.timeScale = 1;
			Time.deltaTime = Time.smoothDeltaTime = frameTime;
			click = null;
			touch = null;
			key = KeyCode.None;
			GUI.color = Color.white;
			GUI.matrix = Matrix4x4.identity;
			Screen.SetResolution(960, 540, true);
			Screen.dpi = 160;
			Screen.sleepTimeout = -2; // the system setting
			Screen.orientation = ScreenOrientation.LandscapeLeft;
			Application.platform = RuntimePlatform.WindowsEditor;
		}

		/// <summary>Sets the build order and the level builder, then loads the given level.</summary>
		public static void Load(string[] buildOrder, Action<int> build, int level) {
			levels = buildOrder;
			builder = build;
			LoadNow(level);
		}

		/// <summary>Creates objects as a level load does: Awake runs once all of them are set up.</summary>
		public static void Build(Action create) {
			building++;
			try {
				create();
			} finally {
				building--;
			}
			if (building == 0) {
				Component[] waiting = pendingAwake.ToArray();
				pendingAwake.Clear();
				Awake(waiting);
			}
		}

		/// <summary>Takes an object and its children out of the scene: found by no one, sent no messages.</summary>
		public static GameObject Prefab(GameObject prefab) {
			foreach (Transform t in prefab.transform.Tree()) {
				t.gameObject.prefab = true;
				scene.Remove(t.gameObject);
			}
			return prefab;
		}

		public static void Click(float x, float y) { click = new Vector2(x, y); }
		public static void Touch(float x, float y) { touch = new Touch { position = new Vector2(x, Screen.height - y), phase = TouchPhase.Began }; }
		public static void Key(KeyCode pressed) { key = pressed; }
		public static void Pause(bool paused) { SendAll("OnApplicationPause", paused, false); }
		public static void Quit() { SendAll("OnApplicationQuit", null, false); }

		public static void Frames(int count) {
			for (int i = 0; i < count; i++) Frame();
		}

		/// <summary>What is on screen: the last frame's GUI drawing, the shown GUI texts and textures, then the objects in view.</summary>
		public static IEnumerable<string> OnScreen() {
			Camera view = Camera.main;
			IEnumerable<Renderer> seen = view ? Active<Renderer>().Where(r => r.enabled && GeometryUtility.TestPlanesAABB(view.FrustumPlanes(), r.bounds)) : new Renderer[0];
			return drawn.Select(d => d.ToString())
				.Concat(Active<GUIText>().Where(t => t.enabled).Select(t => "text " + t.name + ": " + t.text))
				.Concat(Active<GUITexture>().Where(t => t.enabled && t.texture).Select(t => "picture " + t.name + ": " + t.texture.name))
				.Concat(seen.Select(r => new { r.name, at = view.GuiPoint(r.transform.position) }).Select(r => "object " + r.name + " at " + r.at.x.ToString("0") + "," + r.at.y.ToString("0")));
		}

		public static void Frame() {
			long start = clock.ElapsedTicks;
			if (loads.Count > 0 && loads[0].allowSceneActivation && loads[0].readyFrame <= frameCount) LoadNow(loads[0].level);
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.smoothDeltaTime += (Time.deltaTime - Time.smoothDeltaTime) * 0.2f;
			foreach (MonoBehaviour mb in Scripts(false).Where(mb => mb.enabled && !mb.started)) {
				mb.started = true;
				Send(mb, "Start", null);
			}
			while (fixedTime + fixedStep <= Time.time) {
				fixedTime += fixedStep;
				SendAll("FixedUpdate", null, true);
				Step(fixedStep);
			}
			if (click != null) {
				Input.mousePosition = new Vector3(click.Value.x, Screen.height - click.Value.y, 0);
				RaycastHit hit;
				// Only OnMouseDown is sent, to the first hit; Unity's OnMouseUp,
				// OnMouseUpAsButton, OnMouseDrag and hover messages are never sent here.
				if (Camera.main && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) hit.collider.gameObject.SendMessage("OnMouseDown");
			}
			SendAll("Update", null, true);
			Resume(false);
			foreach (Animation a in Active<Animation>().Where(a => a.enabled)) a.Advance(Time.deltaTime);
			foreach (AudioSource s in Active<AudioSource>().Where(s => s.enabled && s.isPlaying && !s.loop)) s.isPlaying = (s.playedFor += Time.deltaTime) < 1;
			drawn.Clear();
			clickUsed = false;
			// Each script's OnGUI runs once per frame, where Unity calls it several times per
			// frame, for layout and for each event.
			foreach (MonoBehaviour mb in Scripts(true).OrderBy(mb => mb.guiDepth).ToArray()) {
				GUI.matrix = Matrix4x4.identity;
				GUI.color = Color.white;
				gui = mb;
				Send(mb, "OnGUI", null);
			}
			Resume(true);
			foreach (Object o in destroyQueue.ToArray()) Remove(o);
			destroyQueue.Clear();
			click = null;
			touch = null;
			key = KeyCode.None;
			frameCount++;
			if (paced)
				while ((clock.ElapsedTicks - start) / (double)Stopwatch.Frequency < frameTime) Thread.Sleep(1);
		}

		internal static void LoadNow(int index) {
			foreach (AsyncOperation op in loads) op.isDone = true;
			loads.Clear();
			foreach (GameObject g in Live().Where(g => !g.transform.root.gameObject.kept).ToArray()) Remove(g);
			Application.loadedLevel = index;
			levelLoadTime = Time.time;
			Debug.Log("Level " + index + " \"" + levels[index] + "\" loaded");
			Build(() => builder(index));
		}

		internal static IEnumerable<GameObject> Live() { return scene.Where(g => g); }
		static IEnumerable<T> Active<T>() where T : Component {
			return Live().Where(g => g.activeInHierarchy && !destroyQueue.Contains(g)).SelectMany(g => g.components.OfType<T>()).Where(c => c).ToArray();
		}
		static IEnumerable<MonoBehaviour> Scripts(bool running) { return Active<MonoBehaviour>().Where(mb => mb.awoken && (!running || mb.enabled && mb.started)); }
		internal static IEnumerable<Collider> Colliders() { return Active<Collider>().Where(c => c.enabled); }

		static void Remove(Object o) {
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null) {
				foreach (Transform t in g.transform.Tree().ToArray()) {
					t.gameObject.isDestroyed = true;
					foreach (Component part in t.gameObject.components) part.isDestroyed = true;
					scene.Remove(t.gameObject);
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			} else if (c != null) {
				c.isDestroyed = true;
				c.gameObject.components.Remove(c);
			} else o.isDestroyed = true;
		}

		/// <summary>Gives null fields that Unity would serialize the values its inspector gives them.</summary>
		internal static void InspectorDefaults(Component c) {
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null) continue;
					if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
					else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (f.FieldType == typeof(GUIStyle)) f.SetValue(c, new GUIStyle());
				}
		}

		internal static void Awake(IEnumerable<Component> components) {
			foreach (Component c in components.ToArray()) {
				if (building > 0) {
					pendingAwake.Add(c);
					continue;
				}
				if (c.awoken || !c || c.gameObject.prefab || !c.gameObject.activeInHierarchy) continue;
				c.awoken = true;
				if (c is MonoBehaviour) Send((MonoBehaviour)c, "Awake", null);
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			Component asComponent = original as Component;
			GameObject source = asComponent != null ? asComponent.gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			Func<Transform, Transform, GameObject> copy = null;
			copy = (from, parent) => {
				GameObject g = new GameObject(from.name, false) { tag = from.tag, active = from.gameObject.active };
				map[from.gameObject] = g;
				foreach (Component c in from.gameObject.components) {
					Component made = c.Copy();
					made.gameObject = g;
					g.components.Add(made);
					map[c] = made;
					copies.Add(made);
				}
				g.transform.parentTransform = parent;
				if (parent != null) parent.children.Add(g.transform);
				foreach (Transform child in from.children) copy(child, g.transform);
				return g;
			};
			GameObject root = copy(source.transform, null);
			foreach (Component c in copies)
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c);
						Array array = v as Array;
						if (v is Object && map.ContainsKey((Object)v)) f.SetValue(c, map[(Object)v]);
						else if (array != null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
							Array mapped = (Array)array.Clone();
							for (int i = 0; i < mapped.Length; i++) {
								Object item = mapped.GetValue(i) as Object;
								if (item != null && map.ContainsKey(item)) mapped.SetValue(map[item], i);
							}
							f.SetValue(c, mapped);
						}
					}
			root.name = source.name + "(Clone)";
			if (position != null) root.transform.position = position.Value;
			if (rotation != null) root.transform.rotation = rotation.Value;
			Awake(copies);
			return map[original];
		}

		static MethodInfo Method(Type type, string name) {
			Tuple<Type, string> k = Tuple.Create(type, name);
			if (!methods.ContainsKey(k))
				methods[k] = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[k];
		}

		/// <summary>Calls the script's method of that name, with or without the argument; an IEnumerator it returns runs as a coroutine.</summary>
		internal static void Send(MonoBehaviour mb, string name, object argument) {
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null || !mb) return;
			try {
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { argument });
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.Log("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		static void SendAll(string name, object argument, bool running) {
			foreach (MonoBehaviour mb in Scripts(running)) Send(mb, name, argument);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new Routine { owner = owner, body = body };
			if (Advance(r)) routines.Add(r);
		}

		static bool Advance(Routine r) {
			try {
				if (!r.body.MoveNext()) return false;
			} catch (Exception e) {
				Debug.Log("Exception in coroutine of " + r.owner.GetType().Name + ": " + e);
				return false;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Any yielded value other than WaitForSeconds or WaitForEndOfFrame, such as an
			// AsyncOperation or a nested coroutine, waits only until the next frame; Unity waits
			// for it to finish.
			r.until = wait != null ? Time.time + wait.seconds : 0;
			r.endOfFrame = r.body.Current is WaitForEndOfFrame;
			r.frame = frameCount;
			return true;
		}

		/// <summary>Resumes the coroutines waiting for the next frame (or their seconds), or for the end of this one.</summary>
		static void Resume(bool endOfFrame) {
			routines.RemoveAll(r => !r.owner || !r.owner.gameObject.activeInHierarchy);
			foreach (Routine r in routines.Where(r => r.endOfFrame == endOfFrame && (endOfFrame || r.frame < frameCount && r.until <= Time.time)).ToArray())
				if (routines.Contains(r) && r.owner && !Advance(r)) routines.Remove(r);
		}

		/// <summary>Records a drawn texture or button; a button is true when this frame's click, not yet taken, lies in it.</summary>
		internal static bool Draw(Texture texture, string label, Rect r, bool button) {
			Vector3 a = GUI.matrix.MultiplyPoint(new Vector3(r.x, r.y)), b = GUI.matrix.MultiplyPoint(new Vector3(r.x + r.width, r.y + r.height));
			drawn.Add(new Drawn { texture = texture, label = label, alpha = GUI.color.a, rect = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y)) });
			if (!button || click == null || clickUsed || !r.Contains(GUI.matrix.InversePoint(click.Value))) return false;
			return clickUsed = true;
		}

		/// <summary>Gravity for rigidbodies, a stop where a move would enter another solid box, and the enter messages.</summary>
		static void Step(float dt) {
			Collider[] all = Colliders().ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			foreach (Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic)) {
				// Gravity is fixed at −9.81 on y, Unity's default, and is not read from a setting.
				if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * dt;
				Vector3 from = body.position;
				Collider own = body.GetComponent<Collider>();
				Collider[] solid = own && !own.isTrigger ? all.Where(o => o.attachedRigidbody != body && !o.isTrigger).ToArray() : new Collider[0];
				Collider[] before = solid.Where(o => Overlap(own, o)).ToArray();
				body.position = from + body.velocity * dt;
				Collider blocker = solid.FirstOrDefault(o => !before.Contains(o) && Overlap(own, o));
				if (blocker == null) continue;
				// A move that would enter a new solid box is undone whole and the velocity zeroed,
				// where Unity resolves the contact; a body falling at 5 units/s moves 0.1 per 0.02
				// s step, so it may come to rest up to 0.1 above the floor. Mass, friction and
				// bounce play no part.
				body.position = from;
				body.velocity = Vector3.zero;
				now.Add(Tuple.Create(own, blocker));
			}
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && (all[i].attachedRigidbody || all[j].attachedRigidbody) && Overlap(all[i], all[j])) now.Add(Tuple.Create(all[i], all[j]));
			// Only enter messages are sent: Unity's Stay and Exit messages for collisions and
			// triggers never come.
			foreach (Tuple<Collider, Collider> pair in now.Where(p => !touching.Contains(p) && !touching.Contains(Tuple.Create(p.Item2, p.Item1)))) {
				string message = pair.Item1.isTrigger || pair.Item2.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
				// Unity passes a Collision to OnCollisionEnter; here both sides get the other
				// Collider, as triggers do.
				pair.Item1.gameObject.SendMessage(message, pair.Item2);
				pair.Item2.gameObject.SendMessage(message, pair.Item1);
			}
			touching = now;
		}

		static bool Overlap(Collider a, Collider b) {
			Bounds p = a.bounds, q = b.bounds;
			// The comparisons are strict, so boxes that only touch at a face do not overlap; the
			// boxes are axis-aligned and ignore rotation, unlike Unity's colliders.
			return p.min.x < q.max.x && q.min.x < p.max.x && p.min.y < q.max.y && q.min.y < p.max.y && p.min.z < q.max.z && q.min.z < p.max.z;
		}
	}
}
