// Part of the stand-in for the Unity engine: the application, screen, clock, log and input services (a headless device with no input).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		internal static string data_path_ = "";
		internal static string persistent_data_path_ = "";

		/// <summary>The project root that EngineHost.Init was given.</summary>
		public static string dataPath
		{
			get { return data_path_; }
		}

		public static string streamingAssetsPath
		{
			get { return System.IO.Path.Combine(data_path_, "StreamingAssets"); }
		}

		/// <summary>The folder that EngineHost.Init was given (PlayerPrefs are kept there too).</summary>
		public static string persistentDataPath
		{
			get { return persistent_data_path_; }
		}

		public static string temporaryCachePath
		{
			get { return System.IO.Path.Combine(persistent_data_path_, "Cache"); }
		}

		public static RuntimePlatform platform
		{
			// Always reports a Linux player, whatever the host runs on, while Unity reports the
			// platform the player actually runs on.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			get { return false; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static string version
		{
			// A fixed string here; Unity returns the version set in the player settings.
			get { return "1.0.0"; }
		}

		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every message of Debug.Log* also goes here (the host and tests can watch the log).</summary>
		public static event LogCallback logMessageReceived;

		internal static void OnLog(string text, string stack_trace, LogType type)
		{
			logMessageReceived?.Invoke(text, stack_trace, type);
		}

		public static void OpenURL(string url)
		{
			// Only prints the URL to the console; Unity opens it with the system's browser or
			// handler.
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			// Does not end the process as Unity's player does: it prints and sets
			// EngineHost.QuitRequested, leaving it to the host to stop stepping.
			Console.WriteLine("[Quit]");
			EngineHost.QuitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are settable here with fixed defaults, whereas Unity's width, height and dpi are
		/// read-only and report the real screen.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get; set; } = 326f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>The system clipboard: a plain value.</summary>
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}

	/// <summary>The clock of the player loop: each EngineHost.Step is one frame of 1/targetFrameRate seconds (30 frames a second when unset).</summary>
	public static class Time
	{
		internal static int frame_count_;
		internal static float time_;
		internal static float unscaled_time_;
		internal static float delta_time_;
		internal static float level_load_time_;
		internal static readonly Stopwatch clock_ = Stopwatch.StartNew();

		public static float deltaTime
		{
			get { return delta_time_ * timeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return delta_time_; }
		}

		public static float time
		{
			get { return time_; }
		}

		public static float unscaledTime
		{
			get { return unscaled_time_; }
		}

		public static float timeSinceLevelLoad
		{
			get { return time_ - level_load_time_; }
		}

		public static int frameCount
		{
			get { return frame_count_; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)clock_.Elapsed.TotalSeconds; }
		}

		public static float timeScale { get; set; } = 1f;

		/// <summary>Advances the clock by one frame.</summary>
		internal static void NextFrame()
		{
			int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			frame_count_++;
			delta_time_ = 1f / rate;
			unscaled_time_ += delta_time_;
			time_ += deltaTime;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine("[" + type + "] " + text);
			Application.OnLog(text, message is Exception ? ((Exception)message).StackTrace ?? "" : "", type);
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	/// <summary>A device with no keys, mouse or touches: nothing is pressed.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;

		public static int touchCount
		{
			get { return touches.Length; }
		}

		public static Touch[] touches { get; set; } = new Touch[0];

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
	}
}
