// Stand-in for the Unity engine's bridge to Android's Java classes: the calls are kept on the objects, and
// starting an activity prints what the phone would open.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;
		// setAction and setType keep "action" and "type"; putExtra keeps its key.
		protected readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "startActivity")
			{
				Debug.Log("startActivity " + args[0]);
			}
			else if (methodName == "putExtra")
			{
				values[(string)args[0]] = args[1];
			}
			else
			{
				values[methodName.Substring(3).ToLowerInvariant()] = args[0];
			}
		}

		public override string ToString()
		{
			return className + " {" + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)) + "}";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// Android's values of the Intent constants that are asked for.
		static readonly Dictionary<string, string> constants = new Dictionary<string, string>
		{
			{ "ACTION_SEND", "android.intent.action.SEND" },
			{ "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
			{ "EXTRA_TEXT", "android.intent.extra.TEXT" },
		};

		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			if (fieldName == "currentActivity")
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			return (T)(object)constants[fieldName];
		}

		// Intent.createChooser(target, title)
		public T CallStatic<T>(string methodName, params object[] args)
		{
			AndroidJavaObject chooser = new AndroidJavaObject(className);
			chooser.Call("setAction", "android.intent.action.CHOOSER");
			chooser.Call("putExtra", "android.intent.extra.TITLE", args[1]);
			chooser.Call("putExtra", "android.intent.extra.INTENT", args[0]);
			return (T)(object)chooser;
		}
	}
}
