// The start: does the engine's part. Builds the scenes, plays the Splash scene, then reads commands, one a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main()
	{
		Start(Path.Combine(Directory.GetCurrentDirectory(), "save"), Environment.TickCount);
		int failed = 0;
		string line;
		while ((line = Console.ReadLine()) != null)
			try
			{
				// Any failure is printed and turns the exit code to 1, yet the loop goes on to the
				// next line, so one bad command does not stop the rest.
				Do(line);
			}
			catch (Exception e)
			{
				// Commands reached through MethodInfo.Invoke (press) throw
				// TargetInvocationException; unwrapping prints the script's own exception type and
				// message instead.
				e = e.InnerException ?? e;
				Console.WriteLine("  " + e.GetType().Name + ": " + e.Message);
				failed = 1;
			}
		return failed;
	}

	/// <summary>
	/// Scenes.Make has to come after Host.Reset, which clears the resource table and object list
	/// that Make fills. The single Host.Step runs the pending LoadLevel at its start, builds and
	/// wakes Splash, then gives it one frame.
	/// </summary>
	public static void Start(string dataPath, int seed)
	{
		Directory.CreateDirectory(dataPath);
		Host.Reset(dataPath, seed);
		Scenes.Make();
		Application.LoadLevel("Splash");
		Host.Step();
	}

	public static void Do(string line)
	{
		Console.WriteLine("> " + line);
		// For "press Store.Buy Car 3", w is ["press", "Store.Buy Car 3"], args is ["Store.Buy",
		// "Car 3"] and arg is "Car 3"; with a one-word command args is [null] and arg is null.
		string[] w = line.Split(' ', 2);
		string[] args = w.Length > 1 ? w[1].Split(' ', 2) : new string[1];
		string arg = args.Length > 1 ? args[1] : null;
		switch (w[0])
		{
			case "press":
				string[] name = args[0].Split('.');
				// Searches every object in Host.objects, active or not, and takes the first
				// component whose type name matches.
				Component c = Host.objects.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(k => k.GetType().Name == name[0])
					?? throw new ArgumentException("no " + name[0] + " in the scene");
				MethodInfo m = c.GetType().GetMethod(name[1]) ?? throw new ArgumentException("no button " + args[0]);
				// Each parameter typed GameObject gets the object named by arg, and every other
				// parameter gets the arg string itself; a method with no parameters gets an empty
				// array.
				m.Invoke(c, m.GetParameters().Select(p => p.ParameterType == typeof(GameObject) ? Named(arg) : (object)arg).ToArray());
				break;
			case "type":
				InputField field = Named(args[0]).GetComponent<InputField>();
				field.text = arg;
				// The text is set first, so a handler that reads field.text sees the same value it
				// is passed.
				field.onEndEdit(arg);
				break;
			case "touch":
				// The y position is always 640. After one step Host turns the touch into
				// Stationary, or drops it if it was Ended.
				Input.touches = new[] { new Touch { phase = Enum.Parse<TouchPhase>(args[0]), position = new Vector2(float.Parse(arg), 640) } };
				break;
			case "wait":
				Host.Run(float.Parse(w[1]));
				break;
			case "opponent":
				// The opponent drives a copy of the first player car prefab. This needs the Game
				// scene: in Splash, Find returns null and this line throws.
				Network.Opponent(w[1], Find<Controller>().cars[0]);
				break;
			case "leave":
				Network.OpponentLeaves();
				break;
			case "screen":
				Show();
				break;
			default:
				throw new ArgumentException("unknown command; try press, type, touch, wait, opponent, leave or screen");
		}
	}

	/// <summary>
	/// Looks through active and inactive objects alike; default(T) when none has a T.
	/// </summary>
	public static T Find<T>() => Host.objects.SelectMany(g => g.GetComponents<T>()).FirstOrDefault();

	static GameObject Named(string name) => Host.objects.FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no " + name + " in the scene");

	// what a person would see
	static void Show()
	{
		// Only active objects under a root named Canvas are listed, so UI parented elsewhere stays
		// silent.
		foreach (GameObject g in Host.objects.Where(g => g.activeInHierarchy && Root(g.transform).name == "Canvas"))
		{
			Text t = g.GetComponent<Text>();
			Image i = g.GetComponent<Image>();
			RawImage r = g.GetComponent<RawImage>();
			if (t != null && t.text != "")
				Console.WriteLine("  " + g.name + ": " + t.text);
			if (i != null && i.sprite != null)
				Console.WriteLine("  " + g.name + " [" + i.sprite.name + "]");
			if (r != null && r.texture != null)
				Console.WriteLine("  " + g.name + " [picture " + r.texture.width + "x" + r.texture.height + "]");
		}
		if (GUI.label != null)
			Console.WriteLine("  corner: " + GUI.label);
		if (Data.s != null)
			Console.WriteLine("  coins: " + Data.s.coins + ", best: " + Data.s.best);
		GameObject p = GameObject.FindGameObjectWithTag("Player");
		if (p != null)
			Console.WriteLine("  car at " + p.transform.position + ", speed " + p.GetComponent<Rigidbody>().velocity.z.ToString("0.0"));
	}

	/// <summary>
	/// Climbs parents recursively until it reaches one whose parent is null.
	/// </summary>
	static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);
}
