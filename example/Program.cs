// The host's part: starts the game on the stand-in engine as the Unity player would, on Android,
// and feeds it the commands typed on stdin, one a line (see README.md).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Start();
		string line;
		// The loop stops when a script sets EngineHost.quit or when stdin ends.
		while (!EngineHost.quit && (line = Console.ReadLine()) != null)
			Run(line);
	}

	public static void Start()
	{
		Levels.Register();
		// The platform is set before level 0 loads, so its script sees Android from the start.
		Application.platform = RuntimePlatform.Android;
		// Clearing quit lets Start be run again after a run that quit.
		EngineHost.quit = false;
		EngineHost.Load(0);
	}

	public static void Run(string line)
	{
		// Empty entries are dropped, so extra spaces don't matter. A blank line gives no words and
		// falls into the empty case.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0])
		{
		case "press":
			Press(words[1]);
			break;
		case "tap":
			// The touch is given one frame, so scripts see it during that Step.
			EngineHost.Touch(float.Parse(words[1]), float.Parse(words[2]));
			EngineHost.Step();
			break;
		case "key":
			EngineHost.Key(Enum.Parse<KeyCode>(words[1]));
			EngineHost.Step();
			break;
		case "pause":
			// The list is copied first, so a handler that creates or destroys objects doesn't
			// disturb the loop.
			foreach (GameObject go in EngineHost.objects.ToArray())
				go.SendMessage("OnApplicationPause", true);
			break;
		case "wait":
			// Runs N frames, or fewer if a frame sets quit.
			for (int i = int.Parse(words[1]); i > 0 && !EngineHost.quit; i--)
				EngineHost.Step();
			break;
		case "show":
			Show();
			break;
		case "":
			break;
		default:
			Console.WriteLine("commands: press NAME, tap X Y, key NAME, pause, wait N, show");
			break;
		}
	}

	// As a UI button's click: the public parameterless method NAME of the level's script that has it.
	static void Press(string name)
	{
		// The components are copied into an array, because the pressed method may load a level and
		// replace the objects. The first active script that has the method wins, in object order.
		foreach (MonoBehaviour b in EngineHost.objects.SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray())
		{
			// GetMethod with Type.EmptyTypes finds only public methods that take no parameters,
			// static ones included.
			MethodInfo method = b.GetType().GetMethod(name, Type.EmptyTypes);
			if (method != null && b.gameObject.activeInHierarchy)
			{
				// DoNotWrapExceptions lets the method's own exception reach the caller, rather
				// than a TargetInvocationException.
				method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
				return;
			}
		}
		Console.WriteLine("no script here has " + name);
	}

	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevel);
		// Digit children of a Numbers object are skipped here and printed as part of their
		// parent's line.
		foreach (GameObject go in EngineHost.objects.Where(o => o.activeInHierarchy && (o.transform.parent == null || o.transform.parent.GetComponent<Numbers>() == null)))
		{
			Vector3 p = go.transform.position;
			Vector3 s = Camera.main.WorldToScreenPoint(p);
			string text = go.name + " " + p + " screen " + Math.Round(s.x) + " " + Math.Round(s.y);
			Renderer renderer = go.GetComponent<Renderer>();
			SpriteRenderer[] digits = go.transform.Cast<Transform>().Select(t => t.GetComponent<SpriteRenderer>()).Where(r => r != null).ToArray();
			if (digits.Length > 0)
				text += " digits " + string.Concat(digits.Select(r => r.sprite == null ? "-" : r.sprite.name));
			// An Image's sprite comes first, then a SpriteRenderer's. Other renderers report their
			// material colour instead.
			Sprite sprite = go.GetComponent<Image>() != null ? go.GetComponent<Image>().sprite : renderer is SpriteRenderer ? ((SpriteRenderer)renderer).sprite : null;
			if (sprite != null)
				text += " sprite " + sprite.name;
			else if (renderer != null && !(renderer is SpriteRenderer))
				text += " colour " + renderer.material.color;
			// Only turned objects print a rotation. For example, a 90° turn about y gives w of
			// about 0.71.
			if (Math.Abs(go.transform.localRotation.w) < 0.9999f)
				text += " rotation " + go.transform.localRotation;
			LineRenderer line = go.GetComponent<LineRenderer>();
			// A line whose start colour is fully transparent counts as hidden.
			if (line != null && line.startColor.a > 0)
				text += " line " + line.positions.Length + " points " + line.startColor;
			if (go.particleSystem != null && go.particleSystem.IsAlive())
				text += " particles";
			// The GL lines recorded for the frame are shown on the camera's line, with the colour
			// of the first one.
			if (go.GetComponent<Camera>() != null && EngineHost.lines.Count > 0)
				text += " GL lines " + EngineHost.lines.Count + " " + EngineHost.lines[0].Key;
			Console.WriteLine(text);
		}
	}
}
