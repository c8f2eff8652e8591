using System;
using System.IO;
using UnityEngine;

// Starts the engine stand-in for a test, with a fresh data folder, on a scene that build() fills.
static class Harness {
	public static string Start(Action build) {
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		EngineHost.SceneBuilder = delegate(string scene) { build(); };
		EngineHost.Start("test");
		return data;
	}
}
