// Stand-in for Unity's scene objects (UnityEngine): Object, GameObject, Component, Transform, MonoBehaviour.
// Only what the scripts in src/ call, written from those calls. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int count;
		internal int id = ++count;
		internal bool destroyed;
		public virtual string name { get; set; }

		public int GetInstanceID() => id;

		// a destroyed object equals null, as in Unity
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj, float t = 0)
		{
			if (obj is null)
				return;
			// A zero delay destroys the object at once, unlike Unity, which waits until the end of
			// the current frame; here the object equals null from the next line on.
			if (t > 0)
				Host.doomed.Add((obj, Host.time + t));
			else
				obj.Kill();
		}

		internal virtual void Kill() => destroyed = true;

		// copies the object with its children and components; references to parts of the original point at the copy's parts
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<GameObject>();
			Copy(source, map, made);
			foreach (Object o in map.Values)
				Remap(o, map);
			var root = (GameObject)map[source];
			root.name = source.name + "(Clone)";
			root.transform.parentTransform = null;
			root.transform.localPosition = position;
			root.transform.localRotation = rotation;
			Host.objects.AddRange(made);
			Host.Wake(root);
			return map[original];
		}

		static void Copy(GameObject g, Dictionary<Object, Object> map, List<GameObject> made)
		{
			made.Add((GameObject)(map[g] = g.Clone()));
			foreach (Component c in g.components)
				map[c] = c.Clone();
			foreach (Transform t in g.transform.children)
				Copy(t.gameObject, map, made);
		}

		Object Clone()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++count;
			if (o is Component c)
				c.awoken = c.started = false;
			return o;
		}

		static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

		static void Remap(Object o, Dictionary<Object, Object> map)
		{
			Func<object, object> to = v => v is Object u && map.TryGetValue(u, out Object n) ? n : v;
			Type type = o.GetType();
			if (!fields.TryGetValue(type, out FieldInfo[] all))
			{
				var list = new List<FieldInfo>();
				for (Type t = type; t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				fields[type] = all = list.ToArray();
			}
			foreach (FieldInfo f in all)
			{
				object v = f.GetValue(o);
				Type vt = v?.GetType();
				if (v is Object)
					f.SetValue(o, to(v));
				else if (v is Array a && typeof(Object).IsAssignableFrom(vt.GetElementType()))
				{
					var b = (Array)a.Clone();
					for (int i = 0; i < b.Length; i++)
						b.SetValue(to(b.GetValue(i)), i);
					f.SetValue(o, b);
				}
				else if (v is IList l && vt.IsGenericType && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
				{
					var b = (IList)Activator.CreateInstance(vt);
					foreach (object x in l)
						b.Add(to(x));
					f.SetValue(o, b);
				}
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			Host.Wake(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			T c = Attach(new T());
			Host.Wake(this);
			return c;
		}

		T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name) => Host.Active().FirstOrDefault(g => g.name == name);
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.Active().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Active().Where(g => g.tag == tag).ToArray();

		internal override void Kill()
		{
			if (destroyed)
				return;
			destroyed = true;
			Host.objects.Remove(this);
			transform.parent?.children.Remove(transform);
			foreach (Transform t in transform.children.ToArray())
				t.gameObject.Kill();
			foreach (Component c in components)
				c.destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();

		internal override void Kill()
		{
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.time + time));
		public void StartCoroutine(string methodName) => Host.Coroutine(this, (IEnumerator)Host.Call(this, methodName));
		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;

		// keeps the world position and rotation
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			// Parents' localScale is ignored here, unlike Unity, where a parent's scale also
			// stretches a child's world position.
			get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		/// <summary>
		/// Matches only direct children by exact name; unlike Unity, a path with slashes is not
		/// followed.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}
}
