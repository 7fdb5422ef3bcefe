// Stands in for Unity's engine: Time, PlayerPrefs (a file under persistentDataPath), Application, SystemInfo, Screen,
// Input (keys the start presses), Debug (printed), Resources (text assets beside the program, else placeholder prefabs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Internal;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		static float s_fDelta, s_fFixedAcc;
		internal static bool s_bInFixed;
		public static float deltaTime => s_bInFixed ? fixedDeltaTime : s_fDelta;
		/// <summary>
		/// This is the sum of the frame steps given to Advance, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			s_fDelta = dt * timeScale;
			time += s_fDelta;
		}
		// the number of FixedUpdate steps due in this frame (fixedDeltaTime apart, scaled time)
		internal static int FixedSteps()
		{
			s_fFixedAcc += s_fDelta;
			int n = (int)(s_fFixedAcc / fixedDeltaTime);
			s_fFixedAcc -= n * fixedDeltaTime;
			return n;
		}
		internal static void Reset() { time = s_fDelta = s_fFixedAcc = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_values;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_values == null)
					s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return s_values;
			}
		}
		internal static void Reload() => s_values = null;
		/// <summary>
		/// Each Set writes the whole file at once, whereas Unity keeps changes until Save or quit.
		/// </summary>
		static void Set(string key, object v) { Values[key] = JsonSerializer.SerializeToElement(v); Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
	}

	public static class Application
	{
		static string s_strDataPath;
		public static string persistentDataPath
		{
			get
			{
				if (s_strDataPath == null)
					SetDataPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data"));
				return s_strDataPath;
			}
		}
		internal static void SetDataPath(string path)
		{
			Directory.CreateDirectory(path);
			s_strDataPath = path;
			PlayerPrefs.Reload();
			SystemInfo.s_strDeviceId = null;
		}
		/// <summary>
		/// These are fixed values whatever the host is, while Unity reports the device it runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static string identifier => "com.example.game";
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) => Engine.RequestLevel(name);
		public static void Quit() => Engine.Quit();
		/// <summary>
		/// The URL is only logged and never opened.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		// no renderer: the screen is written as a blank PNG of its size, at the file name under persistentDataPath (as on a device)
		public static void CaptureScreenshot(string filename) => File.WriteAllBytes(Path.Combine(persistentDataPath, filename), GameServer.Png.Make(Screen.width, Screen.height, 0, 0, 0));
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Logged(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
	}
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class SystemInfo
	{
		internal static string s_strDeviceId;
		// made once and kept beside PlayerPrefs
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_strDeviceId != null) return s_strDeviceId;
				string path = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return s_strDeviceId = File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		/// <summary>
		/// The fullscreen flag is ignored here.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Input
	{
		internal static readonly List<KeyCode> s_queued = new List<KeyCode>();
		static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
		// a pressed key is down (and held) for one frame and up the next
		internal static void NextFrame()
		{
			s_up = s_down;
			s_down = new HashSet<KeyCode>(s_queued);
			s_queued.Clear();
		}
		internal static void Reset() { s_queued.Clear(); s_down.Clear(); s_up.Clear(); }
		public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
		public static bool GetKey(KeyCode key) => s_down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
		/// <summary>
		/// This is always false, while Unity reports the button's real state.
		/// </summary>
		public static bool GetMouseButton(int button) => false;
	}
	public static class Debug
	{
		static void Write(object message, LogType type, string stack = "")
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Logged(text, stack, type);
		}
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogError(object message) => Write(message, LogType.Error);
		public static void LogException(Exception e) => Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace);
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// a text asset from Resources/ beside the program when the file exists (any extension), else a placeholder asset
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (s_cache.TryGetValue(key, out Object o) && o) return o;
			string name = Path.GetFileName(path);
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == name) : null;
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset { bytes = File.ReadAllBytes(file), name = name };
			else if (type == typeof(TextAsset))
				return null;
			else if (type == typeof(Object) && Placeholder.Components.TryGetValue(name, out Type[] t) && !typeof(Component).IsAssignableFrom(t[0]))
				o = Load(path, t[0]);
			else if (type == typeof(Object) || type == typeof(GameObject))
				o = Engine.MakeAsset(name);
			else if (typeof(Component).IsAssignableFrom(type))
				o = Engine.MakeAsset(name).GetComponent(type);
			else if (!type.IsAbstract)
			{
				o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
			}
			return s_cache[key] = o;
		}
		public static Object GetBuiltinResource(Type type, string path)
		{
			// Each call makes a new bare object named after the path's file name, rather than
			// returning Unity's shared built-in asset.
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileNameWithoutExtension(path);
			return o;
		}
		/// <summary>
		/// Nothing is unloaded; the operation is simply returned as already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, tvOS = 31 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10 }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
