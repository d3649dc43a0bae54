// Stand-in for UnityEngine's yield instructions (YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame,
// AsyncOperation), Time, Application, PlayerPrefs (a file in persistentDataPath), Debug (console), Screen,
// Random (seedable) and the attributes the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Name;
		internal object m_Current;
		internal bool m_Done;
		internal float m_ResumeAt;
		internal int m_LastFrame;
		internal List<Coroutine> m_Waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public bool isDone { get { return m_Done; } }
	}

	public static class Time
	{
		static float s_Time, s_DeltaTime = 1f / 30f, s_Real;
		static int s_Frame;
		public static float timeScale = 1f;
		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float fixedTime { get { return s_Time; } }
		public static float realtimeSinceStartup { get { return s_Real; } }
		public static int frameCount { get { return s_Frame; } }
		internal static void Advance(float step)
		{
			s_DeltaTime = step * timeScale;
			s_Time += s_DeltaTime;
			s_Real += step;
			s_Frame++;
		}
		internal static void Reset()
		{
			s_Time = s_Real = 0f; s_Frame = 0; timeScale = 1f;
			s_DeltaTime = Engine.frameStep;
		}
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum SystemLanguage { English = 10, French = 14, Unknown = 42 }
	public enum ThreadPriority { High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_LogCallback;
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";
		internal static string s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
		internal static string s_TemporaryCachePath = Path.Combine(Path.GetTempPath(), "unity-standin", "cache");

		public static void LoadLevel(int index) { Engine.RequestLoad(index, false); }
		public static void LoadLevel(string name) { Engine.RequestLoad(Index(name), false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(Index(name), true); }
		static int Index(string name)
		{
			int i = Engine.SceneIndex(name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }
		public static string persistentDataPath { get { Directory.CreateDirectory(s_PersistentDataPath); return s_PersistentDataPath; } }
		public static string temporaryCachePath { get { Directory.CreateDirectory(s_TemporaryCachePath); return s_TemporaryCachePath; } }
		/// <summary>
		/// Unity points dataPath at the game's data folder, but this stub gives the directory the
		/// program runs from, with any trailing slash trimmed.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		/// <summary>
		/// Only writes the URL to the console here, whereas Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[Application.OpenURL] " + url); }
		/// <summary>
		/// Only sets a flag for the host loop to read, whereas Unity's Quit stops the player
		/// itself.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				// Only French and English are told apart here, with the invariant culture ("iv")
				// counted as English and every other language giving Unknown, whereas Unity
				// reports many more languages.
				return lang == "fr" ? SystemLanguage.French : lang == "en" || lang == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}
		/// <summary>
		/// Fixed at local-network reach in this stub, unlike Unity, which reports the device's
		/// actual connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log, ""); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, "Warning: "); }
		public static void LogError(object message) { Write(message, LogType.Error, "Error: "); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception, "Exception: "); }
		/// <summary>
		/// Only prints a marker here, whereas in Unity this pauses the editor.
		/// </summary>
		public static void Break() { Console.WriteLine("[Debug.Break]"); }
		static void Write(object message, LogType type, string prefix)
		{
			string text = message == null ? "Null" : message is Exception ? ((Exception)message).GetType().Name + ": " + ((Exception)message).Message : message.ToString();
			string stack = message is Exception ? ((Exception)message).StackTrace ?? "" : "";
			Console.WriteLine(prefix + text + (stack.Length > 0 ? "\n" + stack : ""));
			Application.LogCallback cb = Application.s_LogCallback;
			if (cb != null) cb(text, stack, type);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static bool s_Loaded;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v = Get(key); return v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { object v = Get(key); return v is float ? (float)v : 0f; }
		public static string GetString(string key) { object v = Get(key); return v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Get(key) != null; }
		public static void DeleteKey(string key) { Ensure(); s_Values.Remove(key); Save(); }
		static object Get(string key) { Ensure(); object v; return s_Values.TryGetValue(key, out v) ? v : null; }
		/// <summary>
		/// Each change is written to the file at once here, whereas Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, object value) { Ensure(); s_Values[key] = value; Save(); }
		static void Ensure() { if (!s_Loaded) Load(); }

		internal static void Load()
		{
			s_Values.Clear();
			s_Loaded = true;
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), val = Unescape(p[2]);
				if (p[0] == "i") s_Values[key] = int.Parse(val, CultureInfo.InvariantCulture);
				else if (p[0] == "f") s_Values[key] = float.Parse(val, CultureInfo.InvariantCulture);
				else s_Values[key] = val;
			}
		}
		public static void Save()
		{
			Ensure();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in s_Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public static class Screen
	{
		/// <summary>
		/// Fixed size and density in this stub, unlike Unity, which reports the actual display.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static float dpi { get { return 326f; } }
		public static ScreenOrientation orientation { get; } = ScreenOrientation.LandscapeLeft;
	}

	public static class Random
	{
		static System.Random s_Rng = new System.Random(Environment.TickCount);
		public static int seed { set { s_Rng = new System.Random(value); } }
		/// <summary>
		/// NextDouble stays below 1, so value and the float Range reach their upper end only
		/// through float rounding here, whereas Unity's include it.
		/// </summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }
		public static float Range(float min, float max) { return min + (max - min) * (float)s_Rng.NextDouble(); }
		public static int Range(int min, int max)
		{
			if (max > min) return min + s_Rng.Next(max - min);
			if (max < min) return max + 1 + s_Rng.Next(min - max);
			return min;
		}
	}

	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are dropped here, whereas Unity keeps them in the attribute's min and max
		/// fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
