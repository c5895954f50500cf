// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms, UnityEngine.Analytics): Application, PlayerPrefs, Resources, Debug, Screen, Social, Analytics and AndroidJavaClass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Arabic, Chinese, Dutch, English, French, German, Greek, Hebrew, Indonesian, Italian, Japanese,
		Korean, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Turkish, Vietnamese, Unknown
	}

	public static class Application
	{
		static string dataPath;
		public static List<string> openedURLs = new List<string>();

		/// <summary>
		/// The host can set this and version, while in Unity both are read-only and come from the
		/// device and the player settings.
		/// </summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string version { get; set; } = "1.0";

		// The host may set it; PlayerPrefs then reloads from the new folder.
		public static string persistentDataPath { get => dataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData"); set => dataPath = value; }

		public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
		public static string loadedLevelName => SceneManager.GetActiveScene().name;

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}
	}

	// Kept in PlayerPrefs.txt under Application.persistentDataPath: one "type<TAB>key<TAB>value" line each, escaped.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string loadedFrom;

		static Dictionary<string, object> Data
		{
			get
			{
				string dir = Application.persistentDataPath;
				if (data == null || loadedFrom != dir)
				{
					data = new Dictionary<string, object>();
					loadedFrom = dir;
					string file = Path.Combine(dir, "PlayerPrefs.txt");
					foreach (string line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
					{
						string[] p = line.Split('\t');
						if (p.Length == 3)
						{
							string value = Unescape(p[2]);
							data[Unescape(p[1])] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
								: p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
						}
					}
				}
				return data;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static bool HasKey(string key) => Data.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			Data.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			Data.Clear();
			Save();
		}

		static void Set(string key, object value)
		{
			// Every change, including DeleteKey and DeleteAll, rewrites the file at once. Unity
			// keeps changes in memory until Save is called or the application quits.
			Data[key] = value;
			Save();
		}

		public static void Save()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Data)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(loadedFrom);
			File.WriteAllText(Path.Combine(loadedFrom, "PlayerPrefs.txt"), text.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");

		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char e = s[++i];
					c = e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Reads the shipped Resources folder beside the program: <path>.txt as a TextAsset.
	public static class Resources
	{
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
		}

		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}

	public static class Debug
	{
		// Exceptions thrown by scripts the engine called (messages, coroutines, Invoke); logged, not thrown.
		public static List<Exception> exceptions = new List<Exception>();

		public static void Log(object message) => Console.WriteLine(message);

		public static void LogException(Exception exception)
		{
			exceptions.Add(exception);
			Console.WriteLine("[Exception] " + exception);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable by the host here, while Unity's Screen.width and height are read-only and
		/// report the current resolution.
		/// </summary>
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	// The platform's game service: the local user signs in at once; the UIs are printed.
	public static class Social
	{
		public static ILocalUser localUser = new LocalUser();
		public static List<string> calls = new List<string>();

		static bool signedIn;

		class LocalUser : ILocalUser
		{
			public bool authenticated => signedIn;

			public void Authenticate(Action<bool> callback)
			{
				signedIn = true;
				calls.Add("authenticate");
				callback(true);
			}
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			calls.Add("score " + score + " " + board);
			callback?.Invoke(true);
		}

		public static void ShowLeaderboardUI() => Show("leaderboard UI");
		public static void ShowAchievementsUI() => Show("achievements UI");

		static void Show(string ui)
		{
			calls.Add(ui);
			Console.WriteLine("[Social] " + ui);
		}
	}

	public class AndroidJavaClass : IDisposable
	{
		// Each static call as "class.method" and its arguments.
		public static List<(string method, object[] args)> calls = new List<(string method, object[] args)>();
		string className;

		public AndroidJavaClass(string className)
		{
			this.className = className;
		}

		/// <summary>
		/// No Java method runs here: the call is only recorded and printed. Unity invokes the
		/// static Java method on the named class.
		/// </summary>
		public void CallStatic(string methodName, params object[] args)
		{
			calls.Add((className + "." + methodName, args));
			IEnumerable<object> shown = args.Select(a => a is string s && s.Length > 100 ? "<" + s.Length + " chars>" : a);
			Console.WriteLine("[Android] " + className + "." + methodName + "(" + string.Join(", ", shown) + ")");
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static List<string> events = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			// Only the name is kept and eventData is ignored, while Unity sends the data with the
			// event.
			events.Add(customEventName);
			System.Console.WriteLine("[Analytics] " + customEventName);
		}
	}
}
