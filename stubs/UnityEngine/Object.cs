// Stand-in for the Unity engine's objects: GameObject, its components, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a GameObject is removed, and at once. Unity also destroys components and waits
		/// until the frame ends.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				Engine.Remove(gameObject);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
			gameObject.Keep();
		}

		public static T FindObjectOfType<T>()
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>()
		{
			return Engine.objects.SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public override string ToString()
		{
			return GetType().Name;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.objects.Add(this);
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			foreach (Type type in components.Where(t => t != typeof(RectTransform)))
			{
				AddComponent(type);
			}
		}

		public static GameObject Find(string name)
		{
			// Matches the name only, with no "/" path search as in Unity's Find.
			return Engine.objects.FirstOrDefault(o => o.name == name);
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.Awaken(behaviour);
			}
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		internal void Keep()
		{
			kept = true;
			foreach (Transform child in transform.children)
			{
				child.gameObject.Keep();
			}
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			component.name = name;
			components.Add(component);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;

		public override string ToString()
		{
			return string.Format("{0} enabled={1}", GetType().Name, enabled);
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName))
			{
				coroutine.stopped = true;
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Engine.coroutines.Where(c => c.owner == this))
			{
				coroutine.stopped = true;
			}
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			Coroutine coroutine = new Coroutine { owner = this, routine = routine, methodName = methodName };
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		// The inspector's view of a script: its public fields.
		public override string ToString()
		{
			IEnumerable<string> fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
				.Select(f => f.Name + "=" + Show(f.GetValue(this)));
			return GetType().Name + " " + string.Join(" ", fields);
		}

		static string Show(object value)
		{
			if (value is Object obj)
			{
				return obj.name;
			}
			if (value is IEnumerable list && !(value is string))
			{
				return "[" + string.Join(",", list.Cast<object>()) + "]";
			}
			return value?.ToString() ?? "null";
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parent;
		/// <summary>
		/// A plain field with no link to the parent, unlike Unity's world position.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform FindChild(string name)
		{
			return children.FirstOrDefault(c => c.name == name);
		}

		public void SetParent(Transform parent)
		{
			this.parent?.children.Remove(this);
			this.parent = parent;
			parent?.children.Add(this);
		}

		public override string ToString()
		{
			return string.Format("Transform position={0} localScale={1}", position, localScale);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;

		public override string ToString()
		{
			return string.Format("RectTransform anchoredPosition={0} localScale={1}", anchoredPosition, localScale);
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool stopped;
		int waitFrame;
		float waitUntil;

		internal bool Due
		{
			get { return !stopped && Time.frameCount > waitFrame && Time.time >= waitUntil; }
		}

		// Runs the routine to its next yield: a WaitForSeconds waits that long, anything else a frame.
		internal void Step()
		{
			if (!routine.MoveNext())
			{
				stopped = true;
				return;
			}
			waitFrame = Time.frameCount;
			// Unlike Unity, a yielded Coroutine is not waited for to finish, and WaitForEndOfFrame
			// resumes on the next frame.
			waitUntil = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}
	}
}
