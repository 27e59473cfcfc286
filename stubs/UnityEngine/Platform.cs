// Stand-in for Unity's Application and Screen and for the phone's Android calls. Paths are set by
// the host; Quit ends the host's loop; OpenURL and startActivity print what they were given; there
// is no Java, no window and no real screenshot (a blank PNG of the screen's size is written).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static string dataPath = ".";
		/// <summary>
		/// This is fixed to Android, whatever host runs it, while Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string bundleIdentifier = "com.example.succulents";
		public static void OpenURL(string url) { Engine.output("OpenURL: " + url); }
		public static void Quit() { Engine.quitRequested = true; }
		/// <summary>
		/// The file is written at once, whereas Unity writes it only after the current frame has
		/// rendered.
		/// </summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int n = superSize < 1 ? 1 : superSize;
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			File.WriteAllBytes(path, Texture2D.Png(Screen.width * n, Screen.height * n, new byte[Screen.width * n * Screen.height * n * 4]));
		}
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static bool fullScreen = true;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public class AndroidJavaObject
	{
		readonly string className;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly List<string> extras = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (args.Length > 0) values["value"] = args[0];
		}

		public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			if (methodName == "startActivity" && args.Length == 1 && args[0] is AndroidJavaObject intent)
			{
				Engine.output("startActivity: " + intent.Describe());
				return default(T);
			}
			if (methodName.StartsWith("put") && args.Length == 2) extras.Add(args[0] + "=" + args[1]);
			else if (methodName.StartsWith("set") && args.Length == 1) values[methodName.Substring(3).ToLowerInvariant()] = args[0];
			object self = this;
			return self is T t ? t : default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object o = new AndroidJavaObject(className + "." + methodName, args);
			return o is T t ? t : default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			// A string request gives the text "class.field" rather than the Java field's value.
			object o = typeof(T) == typeof(string) ? (object)(className + "." + fieldName) : new AndroidJavaObject(className + "." + fieldName);
			return (T)o;
		}

		string Describe()
		{
			StringBuilder b = new StringBuilder();
			object v;
			b.Append("action=").Append(values.TryGetValue("action", out v) ? v : null);
			b.Append(" extras={").Append(string.Join(", ", extras)).Append("}");
			b.Append(" type=").Append(values.TryGetValue("type", out v) ? v : null);
			return b.ToString();
		}

		public override string ToString()
		{
			object v;
			return values.TryGetValue("value", out v) ? v.ToString() : className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
