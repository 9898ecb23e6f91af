// Stand-in for the Unity engine's player loop, with Time, Input, Application, Debug, Resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// What the engine does for the host: the live objects, the scenes, the life cycle and the frames.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> unawakened = new List<MonoBehaviour>();
		static (string name, Action build)[] scenes;
		static bool building;
		internal static int activeScene;
		internal static int pendingScene = -1;

		// A new start of the engine: nothing is left of an earlier one, then scene 0 is built.
		public static void Start(params (string name, Action build)[] sceneList)
		{
			objects.Clear();
			coroutines.Clear();
			unawakened.Clear();
			scenes = sceneList;
			pendingScene = -1;
			Time.frameCount = 0;
			Input.down = KeyCode.None;
			Application.hasQuit = false;
			Application.platform = RuntimePlatform.LinuxEditor;
			Social.Active = new Local();
			Advertisement.testResult = ShowResult.Finished;
			UnityPurchasing.testPurchasesPay = false;
			Build(0);
		}

		// One frame: Start for new scripts, Update, the coroutines that are due, then a pending scene load.
		public static void Frame(KeyCode pressed = KeyCode.None)
		{
			Time.frameCount++;
			Input.down = pressed;
			// Unlike Unity, Start also runs for scripts whose enabled is false.
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started && objects.Contains(b.gameObject)))
			{
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled && b.started && objects.Contains(b.gameObject)))
			{
				Call(behaviour, "Update");
			}
			// A key counts only during Update, so coroutines and later frames see none, whereas in
			// Unity GetKeyDown holds for the whole frame.
			Input.down = KeyCode.None;
			foreach (Coroutine coroutine in coroutines.ToArray().Where(c => c.Due))
			{
				coroutine.Step();
			}
			coroutines.RemoveAll(c => c.stopped);
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				// Objects leave without OnDisable or OnDestroy, which Unity would call.
				foreach (GameObject gameObject in objects.Where(o => !o.kept).ToArray())
				{
					Remove(gameObject);
				}
				Build(index);
			}
		}

		internal static void Awaken(MonoBehaviour behaviour)
		{
			unawakened.Add(behaviour);
			if (!building)
			{
				AwakeAll();
			}
		}

		internal static void Remove(GameObject gameObject)
		{
			foreach (Transform child in gameObject.transform.children.ToArray())
			{
				Remove(child.gameObject);
			}
			objects.Remove(gameObject);
			foreach (Coroutine coroutine in coroutines.Where(c => c.owner.gameObject == gameObject))
			{
				coroutine.stopped = true;
			}
		}

		internal static Scene ActiveScene
		{
			get { return new Scene { name = scenes[activeScene].name, buildIndex = activeScene }; }
		}

		static void Build(int index)
		{
			activeScene = index;
			building = true;
			scenes[index].build();
			building = false;
			AwakeAll();
		}

		static void AwakeAll()
		{
			foreach (MonoBehaviour behaviour in unawakened.ToArray())
			{
				unawakened.Remove(behaviour);
				Call(behaviour, "Awake");
				// OnEnable is called even when enabled is false, unlike Unity.
				Call(behaviour, "OnEnable");
			}
		}

		static MonoBehaviour[] Behaviours()
		{
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
		}

		static void Call(MonoBehaviour behaviour, string method)
		{
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
		}
	}

	public static class Time
	{
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return 1f / 60; } }
		public static float unscaledDeltaTime { get { return 1f / 60; } }
		public static float time { get { return frameCount / 60f; } }
		public static float realtimeSinceStartup { get { return time; } }
	}

	public enum KeyCode { None, Escape }

	public static class Input
	{
		internal static KeyCode down;

		public static bool GetKeyDown(KeyCode key)
		{
			return down == key;
		}
	}

	public enum RuntimePlatform { LinuxEditor, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform;
		public static int targetFrameRate;
		public static bool hasQuit;

		public static string dataPath
		{
			get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); }
		}

		/// <summary>
		/// This is the same folder as dataPath, not a per-user folder as in Unity.
		/// </summary>
		public static string persistentDataPath
		{
			get { return dataPath; }
		}

		public static int loadedLevel
		{
			get { return Engine.activeScene; }
		}

		public static void Quit()
		{
			hasQuit = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public static class Resources
	{
		// The assets lie in Resources beside the program; a .controller file is an animator controller.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".controller");
			return File.Exists(file) ? new RuntimeAnimatorController { name = path } : null;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return Engine.ActiveScene;
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.pendingScene = sceneBuildIndex;
		}
	}
}
