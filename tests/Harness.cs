using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The engine and the game are one per process: the tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Harness {
	static int s_port;

	public static string NewFolder() {
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// Copies the shipped content server's files (content/) into the folder given.
	public static void CopyContent(string folder) {
		string content = Path.Combine(AppContext.BaseDirectory, "content");
		foreach (string file in Directory.GetFiles(content, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(folder, Path.GetRelativePath(content, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
	}

	// Starts the game as the host does, on the data folder given (a new one when null), with the shipped content
	// server (content/) unless another folder is given, until the menu is up.
	public static string StartGame(string data = null, string content = null, string language = "English", bool offline = false) {
		if (s_port == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			s_port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		if (data == null) data = NewFolder();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
		Environment.SetEnvironmentVariable("GAME_OFFLINE", offline ? "1" : null);
		Environment.SetEnvironmentVariable("GAME_CONTENT_URL", new Uri(content ?? Path.Combine(AppContext.BaseDirectory, "content")).AbsoluteUri);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + s_port + "/");
		Scenes.Start();
		EngineHost.Wait(0.5f);
		return data;
	}

	// The active object whose path ends with the given one.
	public static GameObject Find(string path) {
		foreach (GameObject go in EngineHost.AllObjects)
			if (go.activeInHierarchy && ("/" + NGUITools.GetHierarchy(go)).EndsWith("/" + path)) return go;
		return null;
	}

	public static string Text(string path) {
		return Find(path).GetComponent<UILabel>().text;
	}
}
