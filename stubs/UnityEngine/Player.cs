// Stand-ins for the engine's static services (the engine is not available here): Time advanced by the host's frames,
// Application and Screen with values from settings (environment variables), Debug to the console, Input.
using System;
using System.IO;

namespace UnityEngine {
	public static class Time {
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale {
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance(float dt) {
			deltaTime = dt * scale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset() {
			time = deltaTime = 0f;
			frameCount = 0;
			scale = 1f;
		}
	}

	// Settings: GAME_DATA_PATH (persistentDataPath, default ./persistent), GAME_LANGUAGE (systemLanguage, a
	// SystemLanguage name, default English).
	public static class Application {
		public static bool isPlaying { get; internal set; }

		public static bool isEditor { get { return false; } }

		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage {
			get {
				string setting = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				if (string.IsNullOrEmpty(setting)) return SystemLanguage.English;
				SystemLanguage language;
				return Enum.TryParse(setting, true, out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void Quit() { EngineHost.quitRequested = true; }

		// There is no browser on this machine: the address is written to the log.
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Screen {
		public static int width { get { return 2048; } }
		public static int height { get { return 1536; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant(); } }
	}

	public enum KeyCode { Escape = 27 }

	// A console host has no keys: no key is ever down.
	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	// A release build: isDebugBuild is false.
	public static class Debug {
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}
}
