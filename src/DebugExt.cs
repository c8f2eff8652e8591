using UnityEngine;

// Logging wrapper: every message goes into the session log, and reaches the console when DebugMode
// lets its level through (none < error < warning < info).
public static class DebugExt {

	public enum debugMode {
		none,
		error,
		warning,
		info
	}

	public static debugMode DebugMode = debugMode.warning;

	public static string seesionLog = string.Empty;

	public static void Log(string message) {
		AddToSessionLog("I", message);
		if (DebugMode >= debugMode.info) {
			Debug.Log(message);
		}
	}

	public static void LogWarning(string message) {
		AddToSessionLog("W", message);
		if (DebugMode >= debugMode.warning) {
			Debug.LogWarning(message);
		}
	}

	public static void LogError(string message) {
		AddToSessionLog("E", message);
		if (DebugMode >= debugMode.error) {
			Debug.LogError(message);
		}
	}

	static void AddToSessionLog(string level, string message) {
		seesionLog += level + " " + message + "\n";
	}
}
