// A plain stand-in for the Unity engine, not the engine itself: only the members that src/ calls, a
// fixed-step frame, boxes that fall and touch, and a GUI that records what it draws. Program.cs is the host.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		// A copy of the prefab in the scene: its tag, box, a Rigidbody with its drag and copies of its behaviours.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject o = (GameObject)original;
			GameObject copy = new GameObject { name = o.name + "(Clone)", tag = o.tag, size = o.size };
			if (o.rigidbody != null)
				copy.rigidbody = new Rigidbody { drag = o.rigidbody.drag };
			foreach (MonoBehaviour b in o.behaviours) {
				MonoBehaviour c = (MonoBehaviour)b.MemberwiseClone ();
				c.gameObject = copy;
				copy.behaviours.Add (c);
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.objects.Add (copy);
			return copy;
		}

		// The object leaves the scene at the end of the frame.
		public static void Destroy (Object o) {
			Engine.dead.Add (o);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component {}

	public class GameObject : Object {
		public Transform transform = new Transform ();
		public Rigidbody rigidbody;
		public string tag = "Untagged";
		public Vector3 size;	// its box, centred on its position
		public List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		internal bool started;

		public T AddComponent<T> () where T : MonoBehaviour, new () {
			T b = new T { gameObject = this };
			behaviours.Add (b);
			return b;
		}

		internal void Send (string message, params object[] args) {
			foreach (MonoBehaviour b in behaviours)
				b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (b, args);
		}
	}

	public class Rigidbody {
		public float drag;
		public Vector3 velocity;
	}

	public class Transform {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		// Moves along the object's own axes.
		public void Translate (Vector3 translation) {
			position = position + rotation * translation;
		}
	}

	public class Collision {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static readonly Vector3 up = new Vector3 (0, 1, 0), down = new Vector3 (0, -1, 0), right = new Vector3 (1, 0, 0), left = new Vector3 (-1, 0, 0);

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3 (a.x * d, a.y * d, a.z * d);
		}

		public override string ToString () {
			return System.FormattableString.Invariant ($"({x:F2}, {y:F2}, {z:F2})");
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static readonly Quaternion identity = new Quaternion (0, 0, 0, 1);

		// Turns v: v + 2w(u×v) + 2u×(u×v), u being the vector part.
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = Cross (u, v) * 2;
			return v + t * q.w + Cross (u, t);
		}

		static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	public struct Rect {
		// Where a control is drawn does not matter here.
		public Rect (float x, float y, float width, float height) {}
	}

	public class Texture2D : Object {}

	public class GUISkin : Object {}

	// Records what is drawn in the frame; a button answers true when the pending click names its picture.
	public static class GUI {
		public static GUISkin skin;
		public static string click;
		public static List<string> drawn = new List<string> ();

		public static void DrawTexture (Rect position, Texture2D image) {
			drawn.Add ("picture " + image.name);
		}

		public static bool Button (Rect position, Texture2D image) {
			drawn.Add ("[" + image.name + "]");
			return click == image.name;
		}

		public static string TextArea (Rect position, string text) {
			drawn.Add (text);
			return text;
		}
	}

	// The one GUI event of a frame here: it repaints, and its buttons take the frame's click.
	public class Event {
		public static Event current = new Event ();
		public EventType type = EventType.Repaint;
	}

	public enum EventType { Repaint }

	public static class Screen {
		public static int width = 800, height = 600;
	}

	// Game time: every frame is one fixed step.
	public static class Time {
		public static float time, deltaTime = 1f / 128;
	}

	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input {
		public static KeyCode? down, up;

		public static bool GetKeyDown (KeyCode key) {
			return down == key;
		}

		public static bool GetKeyUp (KeyCode key) {
			return up == key;
		}
	}

	// One fixed seed, so that a run can be replayed.
	public static class Random {
		public static System.Random draw = new System.Random (1);

		public static float value { get { return (float)draw.NextDouble (); } }

		public static float Range (float min, float max) {
			return min + (max - min) * value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			System.Console.WriteLine (message);
		}
	}

	// The host's side: the scene and its frames.
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject> ();
		public static HashSet<Object> dead = new HashSet<Object> ();
		static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)> ();

		// Starts afresh: time 0, no objects, no input.
		public static void Load () {
			objects.Clear ();
			dead.Clear ();
			touching.Clear ();
			Time.time = 0;
			Input.down = Input.up = null;
			GUI.click = null;
			Random.draw = new System.Random (1);
		}

		// Start once for a new object, then Update, the physics step and OnGUI; a press, a release
		// and a click last one frame.
		public static void Frame () {
			GUI.drawn.Clear ();
			foreach (GameObject o in objects.ToArray ())
				if (!o.started) {
					o.started = true;
					o.Send ("Start");
				}
			foreach (GameObject o in objects.ToArray ())
				o.Send ("Update");
			Physics ();
			foreach (GameObject o in objects.ToArray ())
				o.Send ("OnGUI");
			objects.RemoveAll (dead.Contains);
			dead.Clear ();
			Time.time += Time.deltaTime;
			Input.down = Input.up = null;
			GUI.click = null;
		}

		// Bodies fall, slowed by their drag; boxes that begin to overlap, one of them a body, are
		// told so on both sides.
		static void Physics () {
			GameObject[] all = objects.ToArray ();
			foreach (GameObject o in all)
				if (o.rigidbody != null) {
					Rigidbody r = o.rigidbody;
					r.velocity = (r.velocity + Vector3.down * (9.81f * Time.deltaTime)) * System.Math.Max (0, 1 - r.drag * Time.deltaTime);
					o.transform.position = o.transform.position + r.velocity * Time.deltaTime;
				}
			HashSet<(GameObject, GameObject)> now = new HashSet<(GameObject, GameObject)> ();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					GameObject a = all[i], b = all[j];
					if ((a.rigidbody != null || b.rigidbody != null) && Overlap (a, b)) {
						now.Add ((a, b));
						if (!touching.Contains ((a, b))) {
							a.Send ("OnCollisionEnter", new Collision { gameObject = b });
							b.Send ("OnCollisionEnter", new Collision { gameObject = a });
						}
					}
				}
			touching = now;
		}

		static bool Overlap (GameObject a, GameObject b) {
			Vector3 p = a.transform.position, q = b.transform.position, s = a.size + b.size;
			return System.Math.Abs (p.x - q.x) * 2 < s.x && System.Math.Abs (p.y - q.y) * 2 < s.y && System.Math.Abs (p.z - q.z) * 2 < s.z;
		}
	}
}
