// Stand-in for the Unity engine (UnityEngine): the frame loop and level loading, time, input,
// application, screen, player prefs (kept in a file on the stand-in's device), resources, logging,
// camera and physics. EngineHost is the stand-in's own face to the host program (Unity's player);
// the rest are the engine's members that the game's scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<KeyValuePair<Color, Vector3[]>> lines = new List<KeyValuePair<Color, Vector3[]>>();
		public static string deviceRoot = Path.Combine(Path.GetTempPath(), "swaptomatchcolor-device");
		public static bool quit;
		internal static readonly List<GameObject> s_destroy = new List<GameObject>();
		internal static int s_pendingLevel = -1;
		internal static KeyCode? s_key;
		internal static bool s_touch;
		static HashSet<Tuple<Collider, Collider>> s_touching = new HashSet<Tuple<Collider, Collider>>();

		public static void Key(KeyCode key)
		{
			s_key = key;
		}

		public static void Touch(float x, float y)
		{
			s_touch = true;
			Input.mousePosition = new Vector3(x, y, 0);
		}

		// Takes a template out of the level, as a prefab asset: its clones enter the level.
		public static void Prefab(GameObject go)
		{
			foreach (GameObject o in Tree(go))
				objects.Remove(o);
		}

		public static void Load(int level)
		{
			s_pendingLevel = -1;
			foreach (GameObject go in objects)
				go.m_destroyed = true;
			objects.Clear();
			s_destroy.Clear();
			s_touching.Clear();
			Application.loadedLevel = level;
			Time.timeSinceLevelLoad = 0;
			Console.WriteLine("LoadLevel " + level);
			levels[level]();
			AwakeAndStart();
		}

		// One frame: Awake, Start, Update, triggers, OnPostRender, destroys, then a pending level load.
		public static void Step()
		{
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			lines.Clear();
			AwakeAndStart();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_started && b.gameObject.activeInHierarchy)
					b.Message("Update", null);
			}
			Triggers();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.GetComponent<Camera>() != null && b.gameObject.activeInHierarchy)
					b.Message("OnPostRender", null);
			}
			foreach (GameObject go in s_destroy.ToArray())
			{
				foreach (GameObject o in Tree(go))
				{
					o.m_destroyed = true;
					objects.Remove(o);
				}
				go.transform.parent = null;
			}
			s_destroy.Clear();
			s_key = null;
			s_touch = false;
			if (s_pendingLevel >= 0)
				Load(s_pendingLevel);
		}

		static void AwakeAndStart()
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (!c.m_awake && go.activeInHierarchy)
					{
						c.m_awake = true;
						c.OnAwake();
					}
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.m_awake && !b.m_started && b.gameObject.activeInHierarchy)
				{
					b.m_started = true;
					b.Message("Start", null);
				}
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				foreach (GameObject o in Tree(child.gameObject))
					yield return o;
			}
		}

		internal static List<Collider> Colliders()
		{
			return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).ToList();
		}

		// OnTriggerEnter goes to both objects once, when two colliders start to overlap and one is a trigger.
		static void Triggers()
		{
			List<Collider> colliders = Colliders();
			HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
			List<Tuple<Collider, Collider>> entered = new List<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Tuple<Collider, Collider> pair = Tuple.Create(colliders[i], colliders[j]);
					// Unlike Unity, neither object needs a Rigidbody here, and only OnTriggerEnter
					// is sent, never OnTriggerStay or OnTriggerExit.
					if ((pair.Item1.isTrigger || pair.Item2.isTrigger) && pair.Item1.Overlaps(pair.Item2))
					{
						touching.Add(pair);
						if (!s_touching.Contains(pair))
							entered.Add(pair);
					}
				}
			}
			s_touching = touching;
			foreach (Tuple<Collider, Collider> pair in entered)
			{
				pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
				pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Each frame lasts exactly 1/60 s here, unlike Unity, where deltaTime is measured from the
		/// real frame, so timers advance in fixed steps.
		/// </summary>
		public static float deltaTime { get { return 1.0f / 60; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
	}

	public enum RuntimePlatform
	{
		Android,
		IPhonePlayer,
		WindowsEditor
	}

	public static class Application
	{
		/// <summary>
		/// A settable field that starts as Android, unlike Unity, where platform is read-only and
		/// names the platform actually running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index)
		{
			EngineHost.s_pendingLevel = index;
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			EngineHost.quit = true;
		}

		// As on a phone: four levels below the device storage, which holds DCIM/Camera.
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Path.Combine(EngineHost.deviceRoot, "DCIM", "Camera"));
				return Directory.CreateDirectory(Path.Combine(EngineHost.deviceRoot, "Android", "data", "com.swaptomatchcolor", "files")).FullName;
			}
		}

		// As on a phone, the file name is taken inside the persistent data path.
		public static void CaptureScreenshot(string filename)
		{
			if (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
				filename = persistentDataPath + "/" + filename;
			// The file is written at once with a blank image, unlike Unity, which captures the
			// rendered screen at the end of the frame.
			Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			File.WriteAllBytes(filename, texture.EncodeToPNG());
			Console.WriteLine("CaptureScreenshot " + filename);
		}
	}

	public enum KeyCode
	{
		Escape,
		Home,
		Menu
	}

	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return EngineHost.s_key == key;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && EngineHost.s_touch;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 480 by 800 screen, unlike Unity, which reports the device's resolution.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
	}

	// Kept on the stand-in's device (EngineHost.deviceRoot) in one plain file, a line a key:
	// "name<tab>int|string<tab>value". Each call reads it, each change writes it, so that a new
	// start of the program reads what a run saved.
	public static class PlayerPrefs
	{
		static string file { get { return Path.Combine(EngineHost.deviceRoot, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Read()
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (string[] v in File.ReadAllLines(file).Select(line => line.Split('\t', 3)))
					values[v[0]] = v[1] == "int" ? (object)int.Parse(v[2]) : v[2];
			return values;
		}

		static void Write(Dictionary<string, object> values)
		{
			Directory.CreateDirectory(EngineHost.deviceRoot);
			File.WriteAllLines(file, values.Select(v => v.Key + "\t" + (v.Value is int ? "int" : "string") + "\t" + v.Value));
		}

		static void Set(string key, object value)
		{
			Dictionary<string, object> values = Read();
			values[key] = value;
			Write(values);
		}

		public static string GetString(string key)
		{
			object v;
			return Read().TryGetValue(key, out v) && v is string ? (string)v : "";
		}
		public static int GetInt(string key)
		{
			object v;
			return Read().TryGetValue(key, out v) && v is int ? (int)v : 0;
		}
		public static void SetString(string key, string value)
		{
			Set(key, value);
		}
		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}
		public static void DeleteAll()
		{
			Write(new Dictionary<string, object>());
		}
	}

	public static class Resources
	{
		// An AudioClip named path when Resources/<path>.* lies beside the build output.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(file);
			if (Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length > 0)
				return new AudioClip { name = path };
			return null;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	// A plain orthographic camera looking along z.
	public class Camera : Behaviour
	{
		/// <summary>
		/// Always orthographic with a fixed half-height of 8 units and no rotation, unlike a Unity
		/// camera, whose projection, size and orientation are settings; so 800 pixels span 16
		/// units, 50 pixels a unit.
		/// </summary>
		float orthographicSize = 8;

		public static Camera main
		{
			get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go == null ? null : go.GetComponent<Camera>(); }
		}

		float unit
		{
			get { return orthographicSize * 2 / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, p.z), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = position - transform.position;
			return new Vector3(Screen.width / 2f + p.x / unit, Screen.height / 2f + p.y / unit, p.z);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo);
		}

		// The nearest collider within the distance; one that the ray starts inside is skipped, as in Unity.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			foreach (Collider c in EngineHost.Colliders())
			{
				float d;
				if (c.Intersect(ray, out d) && d <= distance && (hitInfo.collider == null || d < hitInfo.distance))
				{
					hitInfo.collider = c;
					hitInfo.distance = d;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;

		internal abstract Bounds WorldBounds();

		/// <summary>
		/// Compares world-axis-aligned boxes around each collider, so rotated colliders overlap by
		/// their enclosing boxes, unlike Unity, which tests the actual shapes.
		/// </summary>
		internal bool Overlaps(Collider other)
		{
			Bounds a = WorldBounds();
			Bounds b = other.WorldBounds();
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(a.center[i] - b.center[i]) >= a.extents[i] + b.extents[i])
					return false;
			}
			return true;
		}

		internal bool Intersect(Ray ray, out float distance)
		{
			Bounds b = WorldBounds();
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float low = b.center[i] - b.extents[i];
				float high = b.center[i] + b.extents[i];
				if (ray.direction[i] == 0)
				{
					if (ray.origin[i] < low || ray.origin[i] > high)
						near = float.PositiveInfinity;
					continue;
				}
				float t1 = (low - ray.origin[i]) / ray.direction[i];
				float t2 = (high - ray.origin[i]) / ray.direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near > 0 && near <= far;
		}
	}

	// A unit box around the object's origin, in its transform.
	public class BoxCollider : Collider
	{
		internal override Bounds WorldBounds()
		{
			return Bounds.Enclosing(Enumerable.Range(0, 8).Select(i => transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f))));
		}
	}

	/// <summary>
	/// Only holds the flag: nothing falls or moves by physics here, unlike Unity's Rigidbody.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}
}
