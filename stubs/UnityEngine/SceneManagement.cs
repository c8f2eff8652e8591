// Stand-in for UnityEngine.SceneManagement (the engine is not available here): scene loads are carried out by the
// engine stand-in at the start of the next frame, with the objects the host's scene builder makes.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		readonly string sceneName;

		internal Scene(string name) { sceneName = name; }

		public string name { get { return sceneName; } }
	}

	public static class SceneManager {
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return EngineHost.RequestScene(sceneName); }

		public static Scene GetActiveScene() { return new Scene(EngineHost.activeScene); }
	}
}
