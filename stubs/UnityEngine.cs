// Stand-in for the Unity 4 engine (UnityEngine), not Unity itself: only the members that the game's
// scripts call, each doing its plain work, plus Engine, the loop that the example and the tests drive
// in Unity's place. Nothing is rendered: GUI calls are recorded as the frame's drawn list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		/// <summary>A new object belongs to the scene that is being built or is loaded.</summary>
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		/// <summary>Gives each public GUIStyle field an instance, as Unity's serializer does.</summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			foreach (FieldInfo field in typeof(T).GetFields())
				if (field.FieldType == typeof(GUIStyle))
					field.SetValue(component, new GUIStyle());
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(o => o.name == name);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	/// <summary>Objects have no parents here, so the world and the local rotation are one.</summary>
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
	}

	public class AudioSource : Component {
		public float volume = 1f;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
	}

	public class WheelCollider : Component {
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
	}

	/// <summary>Keeps the Euler angles it was made from, each brought into 0 to 360.</summary>
	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(Turn(x), Turn(y), Turn(z)) };
		}

		static float Turn(float angle) {
			angle %= 360f;
			return angle < 0 ? angle + 360f : angle;
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
	}

	public enum TextAnchor { MiddleCenter }

	public enum KeyCode { Escape }

	public class Texture2D : Object {
	}

	public class Font : Object {
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
	}

	/// <summary>One button or texture that a frame drew.</summary>
	public class Drawn {
		public string label;
		public Texture2D texture;
		public Rect rect;
		public bool grey;

		public override string ToString() {
			return (label == null ? "texture" : "button") + (string.IsNullOrEmpty(label) ? "" : " \"" + label + "\"")
				+ (texture == null ? "" : " [" + texture.name + "]")
				+ " at " + rect.x.ToString("0.#") + "," + rect.y.ToString("0.#") + " " + rect.width.ToString("0.#") + "x" + rect.height.ToString("0.#")
				+ (grey ? " grey" : "");
		}
	}

	public static class GUI {
		public static Color backgroundColor = Color.white;

		/// <summary>True for the first button of the frame whose rect holds the frame's tap.</summary>
		public static bool Button(Rect position, string text, GUIStyle style) {
			Draw(text, style.normal.background, position);
			if (!Engine.tapping || Engine.tapX < position.x || Engine.tapX >= position.x + position.width
				|| Engine.tapY < position.y || Engine.tapY >= position.y + position.height)
				return false;
			Engine.tapping = false;
			return true;
		}

		public static void DrawTexture(Rect position, Texture2D image) {
			Draw(null, image, position);
		}

		static void Draw(string label, Texture2D texture, Rect rect) {
			Engine.drawn.Add(new Drawn { label = label, texture = texture, rect = rect, grey = backgroundColor.Equals(Color.gray) });
		}
	}

	/// <summary>Keeps its values in a file (one "key=value" a line) at place, written on each change.</summary>
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static string place {
			get { return file; }
			set {
				file = value;
				values = new Dictionary<string, int>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						string[] pair = line.Split('=');
						values[pair[0]] = int.Parse(pair[1]);
					}
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) {
			int value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Application {
		public static string loadedLevelName;

		/// <summary>The scene switches at the end of the frame; an index not in the list is refused.</summary>
		public static void LoadLevel(int index) {
			if (index < 0 || index >= Engine.scenes.Count)
				Console.WriteLine("scene " + index + " is not in the scene list; the scene stays");
			else
				Engine.pending = index;
		}

		public static void LoadLevel(string name) {
			int index = Engine.scenes.FindIndex(scene => scene.Key == name);
			if (index < 0)
				Console.WriteLine("scene " + name + " is not in the scene list; the scene stays");
			else
				Engine.pending = index;
		}

		public static void OpenURL(string url) {
			Console.WriteLine("opened " + url);
		}

		public static void Quit() {
			Console.WriteLine("the game quit");
			Engine.quit = true;
		}
	}

	public static class Screen {
		public static int width = 800, height = 480;
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Input {
		/// <summary>True on the frame that the key goes down, not on the frames that it stays held.</summary>
		public static bool GetKeyDown(KeyCode key) {
			return key == KeyCode.Escape && Engine.escape && !Engine.escapeBefore;
		}
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }

		/// <summary>The shortest turn from current to target, from -180 to 180 degrees.</summary>
		public static float DeltaAngle(float current, float target) {
			float delta = (target - current) % 360f;
			return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
		}
	}

	/// <summary>
	/// The engine's loop in Unity's place: the scene list (index, name, what builds the scene's
	/// objects), loading, frames, a tap or Escape for the next frame, and the last frame's drawn list.
	/// </summary>
	public static class Engine {
		public static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		public static readonly List<Drawn> drawn = new List<Drawn>();
		public static bool quit;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static int pending = -1;
		internal static bool tapping, escape, escapeBefore;
		internal static float tapX, tapY;

		/// <summary>The old scene's objects go and the new scene's are built.</summary>
		public static void Load(int index) {
			objects = new List<GameObject>();
			Application.loadedLevelName = scenes[index].Key;
			scenes[index].Value();
			Console.WriteLine("scene " + index + " " + scenes[index].Key + " loaded");
		}

		public static void Tap(float x, float y) {
			tapping = true;
			tapX = x;
			tapY = y;
		}

		/// <summary>Escape is held for the next frame; held again for the frame after, it stays down.</summary>
		public static void HoldEscape() {
			escape = true;
		}

		/// <summary>Time advances; then Start for new behaviours, Update and OnGUI, each by name.</summary>
		public static void Frame(float step) {
			Time.deltaTime = step;
			Time.time += step;
			drawn.Clear();
			GUI.backgroundColor = Color.white;
			List<MonoBehaviour> behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started)) {
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours)
				Call(behaviour, "Update");
			foreach (MonoBehaviour behaviour in behaviours)
				Call(behaviour, "OnGUI");
			escapeBefore = escape;
			tapping = escape = false;
			if (pending >= 0) {
				int index = pending;
				pending = -1;
				Load(index);
			}
		}

		static void Call(MonoBehaviour behaviour, string method) {
			MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (found != null)
				found.Invoke(behaviour, null);
		}
	}
}
