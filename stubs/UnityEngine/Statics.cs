// Stand-in for the Unity engine (UnityEngine.dll): application, screen, time, input, GUI, physics and
// the other static services the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum ScreenOrientation { Unknown, Portrait, LandscapeLeft = 3, LandscapeRight }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began }

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame {}

	public class AsyncOperation {
		internal int level, readyFrame;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}

	public static class Application {
		public static RuntimePlatform platform { get; set; }
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get { return Host.levels[loadedLevel]; } }
		public static bool isLoadingLevel { get { return Host.loads.Count > 0; } }
		public static void LoadLevel(int index) { Host.LoadNow(index); }
		/// <summary>Switches at the start of the second frame after this one, once activation is allowed.</summary>
		public static AsyncOperation LoadLevelAsync(int index) {
			AsyncOperation op = new AsyncOperation { level = index, readyFrame = Host.frameCount + 2 };
			Host.loads.Add(op);
			return op;
		}
		public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Array.IndexOf(Host.levels, name)); }
		public static void OpenURL(string url) {
			Host.opened.Add(url);
			Debug.Log("OpenURL " + url);
		}
		public static void Quit() {
			// Only counts the request, while Unity's Application.Quit closes the player (it is
			// ignored in the editor).
			Host.quitRequests++;
			Debug.Log("Application.Quit requested");
		}
	}

	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static float dpi { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float timeScale { get; set; }
		public static float realtimeSinceStartup { get { return (float)Host.clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return time - Host.levelLoadTime; } }
	}

	public static class Input {
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// At most one touch is reported, and GetTouch ignores its index, unlike Unity, which
		/// reports every finger on the screen.
		/// </summary>
		public static int touchCount { get { return Host.touch == null ? 0 : 1; } }
		public static Touch GetTouch(int index) { return Host.touch.Value; }
		public static bool GetKeyUp(KeyCode key) { return Host.key == key; }
		public static bool GetButtonDown(string button) { return button == "Fire1" && Host.click != null; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	/// <summary>Kept in memory for the life of the process.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : string.Empty; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class GUI {
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth { get { return Host.gui.guiDepth; } set { Host.gui.guiDepth = value; } }
		public static void DrawTexture(Rect position, Texture image) { Host.Draw(image, null, position, false); }
		/// <summary>
		/// scaleMode, alphaBlend and, in Button, the style are ignored here, while Unity draws the
		/// texture according to the scale mode and style.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { Host.Draw(image, null, position, false); }
		public static bool Button(Rect position, string text) { return Host.Draw(null, text, position, true); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Host.Draw(image, null, position, true); }
	}

	public static class GUIUtility {
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			GUI.matrix = Matrix4x4.TRS(pivotPoint, Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(-pivotPoint, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class Physics {
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		/// <summary>The nearest box of an active collider that the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach (Collider c in Host.Colliders()) {
				Bounds b = c.bounds;
				// near starts at 0, so a ray whose origin is inside a box hits it at distance 0,
				// unlike Unity, whose raycasts do not detect colliders the ray starts inside.
				float near = 0, far = maxDistance;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
					if (Math.Abs(d) < 1e-9) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
					miss = near > far;
				}
				if (!miss && near <= hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
			}
			return hitInfo.collider != null;
		}
	}

	public static class GeometryUtility {
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return camera.FrustumPlanes(); }
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
			foreach (Plane p in planes) {
				Vector3 far = new Vector3(p.normal.x >= 0 ? bounds.max.x : bounds.min.x, p.normal.y >= 0 ? bounds.max.y : bounds.min.y, p.normal.z >= 0 ? bounds.max.z : bounds.min.z);
				if (Vector3.Dot(p.normal, far) + p.distance < 0) return false;
			}
			return true;
		}
	}

	/// <summary>An url-encoded POST body.</summary>
	public class WWWForm {
		List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? string.Empty)); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	/// <summary>Answers the DisplayMetrics calls from the Screen settings.</summary>
	public class AndroidJavaObject : IDisposable {
		Dictionary<string, object> fields = new Dictionary<string, object>();
		public AndroidJavaObject(string className, params object[] args) {}
		public T Get<T>(string fieldName) { return (T)fields[fieldName]; }
		public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(fieldName); }
		public T Call<T>(string methodName, params object[] args) { return (T)(object)new AndroidJavaObject(methodName); }
		/// <summary>
		/// Only getMetrics has an effect here; any other void call does nothing, while Unity
		/// invokes the named Java method through JNI.
		/// </summary>
		public void Call(string methodName, params object[] args) {
			if (methodName != "getMetrics") return;
			AndroidJavaObject metrics = (AndroidJavaObject)args[0];
			metrics.fields["widthPixels"] = Screen.width;
			metrics.fields["heightPixels"] = Screen.height;
			metrics.fields["densityDpi"] = (int)Screen.dpi;
			metrics.fields["xdpi"] = metrics.fields["ydpi"] = Screen.dpi;
			metrics.fields["density"] = metrics.fields["scaledDensity"] = Screen.dpi / 160;
		}
		public void Dispose() {}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {}
	}
}
