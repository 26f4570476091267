// Stand-in for the Unity engine's player loop: the scene, the frames, messages by name and box physics.
// The start (example/) and the tests drive it: register scenes and resources, make prefabs, step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Host
	{
		public static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string level;
		static bool building;
		internal static float time;
		internal static List<(MonoBehaviour c, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
		static List<(MonoBehaviour c, IEnumerator e)> routines = new List<(MonoBehaviour, IEnumerator)>();
		internal static List<(Object o, float t)> doomed = new List<(Object, float)>();
		static List<(string m, object[] a)> messages = new List<(string, object[])>();
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// a new launch: nothing loaded, the services signed out, data kept in dataPath
		public static void Reset(string dataPath, int seed)
		{
			objects.Clear();
			invokes.Clear();
			routines.Clear();
			doomed.Clear();
			messages.Clear();
			Resources.items.Clear();
			level = null;
			time = 0;
			Random.r = new System.Random(seed);
			Application.persistentDataPath = dataPath;
			Input.touches = new Touch[0];
			Network.Disconnect();
			Social.localUser = new SocialPlatforms.LocalUser();
			Social.boards.Clear();
			Advertisements.Advertisement.ready = false;
			Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
		}

		public static void Scene(string name, Action build) => scenes[name] = build;

		public static void Resource(string path, Object o) => Resources.items[path] = o;

		// takes the object and its children out of the scene: not updated, not found, kept across loads
		public static void Prefab(GameObject g)
		{
			objects.Remove(g);
			foreach (Transform t in g.transform.children)
				Prefab(t.gameObject);
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
				Step();
		}

		public static void Step()
		{
			Load();
			var sent = messages.ToArray();
			messages.Clear();
			foreach (var m in sent)
				foreach (GameObject g in Active().ToArray())
					Send(g, m.m, m.a);
			GameObject[] live = Active().ToArray();
			foreach (MonoBehaviour b in live.SelectMany(Scripts))
				if (!b.started && b.enabled && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			Each(live, "FixedUpdate");
			Physics();
			// Unlike Unity, no LateUpdate is sent, so a script's LateUpdate never runs.
			Each(live, "Update");
			Network.Drive();
			foreach (var i in invokes.Where(i => i.t <= time).ToArray())
			{
				invokes.Remove(i);
				if (!i.c.destroyed)
					Call(i.c, i.m);
			}
			// Each routine moves on one step every frame, whatever it yields. In Unity, yielding
			// WaitForSeconds or similar holds a routine until that time has passed.
			foreach (var r in routines.ToArray())
				if (r.c.destroyed || !r.e.MoveNext())
					routines.Remove(r);
			Each(live, "OnGUI");
			foreach (var d in doomed.Where(d => d.t <= time).ToArray())
			{
				doomed.Remove(d);
				Object.Destroy(d.o);
			}
			Input.touches = Input.touches.Where(t => t.phase != TouchPhase.Ended)
				.Select(t => new Touch { phase = TouchPhase.Stationary, position = t.position }).ToArray();
			time += Time.deltaTime;
			Load();
		}

		// Application.LoadLevel ends the frame: the scene's objects go and the named scene is built
		static void Load()
		{
			if (level == null)
				return;
			string name = level;
			level = null;
			foreach (GameObject g in objects.ToArray())
				Object.Destroy(g);
			invokes.Clear();
			routines.Clear();
			doomed.Clear();
			building = true;
			scenes[name]();
			building = false;
			foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToArray())
				Wake(g);
		}

		internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

		static MonoBehaviour[] Scripts(GameObject g) => g.GetComponents<MonoBehaviour>();

		static void Each(GameObject[] live, string message)
		{
			foreach (GameObject g in live)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (MonoBehaviour b in Scripts(g))
						if (b.started && b.enabled)
							Call(b, message);
		}

		// Awake, once, when an object is first active in the scene
		internal static void Wake(GameObject g)
		{
			if (building || !g.activeInHierarchy || !objects.Contains(g))
				return;
			foreach (MonoBehaviour b in Scripts(g).Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (Transform t in g.transform.children.ToArray())
				Wake(t.gameObject);
		}

		internal static void Coroutine(MonoBehaviour c, IEnumerator e)
		{
			if (e.MoveNext())
				routines.Add((c, e));
		}

		// the next frame brings the message to every active object
		internal static void Later(string message, params object[] args) => messages.Add((message, args));

		internal static void Send(GameObject g, string message, params object[] args)
		{
			if (!g.destroyed)
				foreach (MonoBehaviour b in Scripts(g))
					Call(b, message, args);
		}

		internal static object Call(Component c, string name, params object[] args)
		{
			if (!methods.TryGetValue((c.GetType(), name), out MethodInfo m))
				methods[(c.GetType(), name)] = m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				return m?.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// bodies move each step; two boxes that start to overlap, one with a Rigidbody, get OnTriggerEnter or OnCollisionEnter
		static void Physics()
		{
			// Unlike Unity, a Rigidbody here has no gravity and is never pushed out of another
			// box, so solid bodies pass through each other. Only the Enter messages are sent,
			// never Stay or Exit.
			foreach (Rigidbody b in Active().SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
			{
				b.transform.position = b.transform.position + b.velocity * Time.deltaTime;
				b.velocity = b.velocity * Math.Max(0, 1 - b.drag * Time.deltaTime);
			}
			BoxCollider[] cs = Active().SelectMany(g => g.GetComponents<BoxCollider>()).ToArray();
			var boxes = cs.Select(c => Box(c)).ToArray();
			var bodies = cs.Select(c => c.GetComponent<Rigidbody>() != null).ToArray();
			var now = new HashSet<(int, int)>();
			var hits = new List<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					if (!bodies[i] && !bodies[j] || cs[i].gameObject == cs[j].gameObject)
						continue;
					Vector3 d = boxes[i].c - boxes[j].c, h = boxes[i].h + boxes[j].h;
					if (Math.Abs(d.x) >= h.x || Math.Abs(d.y) >= h.y || Math.Abs(d.z) >= h.z)
						continue;
					now.Add((cs[i].id, cs[j].id));
					if (!touching.Contains((cs[i].id, cs[j].id)))
						hits.Add((cs[i], cs[j]));
				}
			touching = now;
			foreach (var (a, b) in hits)
			{
				if (a.destroyed || b.destroyed)
					continue;
				if (a.isTrigger || b.isTrigger)
				{
					Send(a.gameObject, "OnTriggerEnter", b);
					Send(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
					Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
				}
			}
		}

		static (Vector3 c, Vector3 h) Box(BoxCollider b)
		{
			Quaternion q = b.transform.rotation;
			Func<Vector3, Vector3> abs = v => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
			Vector3 h = abs(q * new Vector3(b.size.x / 2, 0, 0)) + abs(q * new Vector3(0, b.size.y / 2, 0)) + abs(q * new Vector3(0, 0, b.size.z / 2));
			return (b.transform.position + q * b.center, h);
		}
	}
}
