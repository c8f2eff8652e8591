// Part of the engine stand-in (not a Unity API): what the Unity player does around the scripts. The host example and
// the tests drive it: they give it the builder of each scene's objects and the prefab assets, load the first scene,
// and run frames; it runs the scripts' lifecycle in Unity's order, coroutines, Invoke, deferred Destroy and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class EngineHost {
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<GameObject> pending = new List<GameObject>();
		static int deferDepth;
		static string pendingScene;
		static AsyncOperation pendingLoad;
		internal static bool buildingAsset;
		internal static bool quitRequested;
		internal static string activeScene = "";

		public static Action<string> SceneBuilder;

		public static bool HasQuit { get; private set; }

		public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }

		// Prefabs and other assets: objects built inside build() are assets (no lifecycle, not in any scene) that
		// Resources.Load(path) returns and Instantiate copies.
		public static GameObject BuildAsset(string path, Func<GameObject> build) {
			buildingAsset = true;
			try {
				GameObject go = build();
				RegisterAsset(path, go);
				return go;
			} finally {
				buildingAsset = false;
			}
		}

		public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

		internal static Object FindAsset(string path) {
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}

		public static void Start(string firstScene) {
			Reset();
			ResetScriptStatics();
			Application.isPlaying = true;
			LoadNow(firstScene);
		}

		public static void Frame(float dt) {
			if (pendingScene != null) {
				string scene = pendingScene;
				AsyncOperation op = pendingLoad;
				pendingScene = null;
				pendingLoad = null;
				LoadNow(scene);
				if (op != null) op.isDone = true;
			}
			Time.Advance(dt);
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.enabledState && !mb.started && !mb.destroyed) {
					mb.started = true;
					Messages.Send(mb, "Start");
				}
			}
			Each("Update");
			foreach (MonoBehaviour mb in Behaviours()) {
				foreach (KeyValuePair<string, float> call in mb.invokes.ToArray()) {
					if (call.Value > Time.time || mb.destroyed) continue;
					mb.invokes.Remove(call);
					Messages.Send(mb, call.Key);
				}
			}
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray()) {
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			if (quitRequested) Quit();
		}

		public static void Wait(float seconds) {
			float end = Time.time + seconds;
			do Frame(1f / 30f); while (Time.time < end - 0.0001f && !HasQuit);
		}

		public static void Quit() {
			quitRequested = false;
			foreach (MonoBehaviour mb in Behaviours()) if (mb.awakened) Messages.Send(mb, "OnApplicationQuit");
			Application.isPlaying = false;
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			HasQuit = true;
		}

		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			destroyQueue.Clear();
			pending.Clear();
			deferDepth = 0;
			pendingScene = null;
			pendingLoad = null;
			quitRequested = false;
			HasQuit = false;
			activeScene = "";
			Application.isPlaying = false;
			Time.Reset();
			Resources.ClearCache();
		}

		static Dictionary<FieldInfo, object> s_firstValues;

		// A start of the player is a new process: the scripts' static fields (this assembly's, but the engine's own) go
		// back to the values their initializers gave, taken at the first start.
		static void ResetScriptStatics() {
			if (s_firstValues == null) {
				s_firstValues = new Dictionary<FieldInfo, object>();
				foreach (Type t in typeof(EngineHost).Assembly.GetTypes()) {
					if (t.IsGenericTypeDefinition || t.Name.Contains("<") || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					// Readonly statics are left out, so a static readonly collection that scripts
					// fill keeps its contents from one Start to the next, unlike a new player
					// process, where its initializer would run again.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) s_firstValues[f] = f.GetValue(null);
				}
			}
			foreach (KeyValuePair<FieldInfo, object> first in s_firstValues) first.Key.SetValue(null, Fresh(first.Value));
		}

		// A value as its initializer makes it: arrays copied, other objects (empty collections...) made anew.
		static object Fresh(object value) {
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Array) return ((Array)value).Clone();
			// An object with a parameterless constructor comes back new and empty, so a static
			// list whose initializer added items is empty after a restart here, while a new
			// process would hold those items again; an object without such a constructor keeps the
			// same instance.
			return value.GetType().GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(value.GetType()) : value;
		}

		internal static AsyncOperation RequestScene(string name) {
			pendingScene = name;
			pendingLoad = new AsyncOperation();
			return pendingLoad;
		}

		static void LoadNow(string name) {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.keepOnLoad && go.transform.parent == null) DestroyNow(go);
			activeScene = name;
			if (SceneBuilder == null) throw new InvalidOperationException("no scene builder for scene " + name);
			BeginDefer();
			try {
				SceneBuilder(name);
			} finally {
				EndDefer();
			}
			// OnLevelWasLoaded(build index) to the scripts kept across the load; scenes are numbered in the order they
			// are first loaded.
			if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.transform.root.gameObject.keepOnLoad && mb.enabledState && !mb.destroyed) Messages.Send(mb, "OnLevelWasLoaded", sceneOrder.IndexOf(name));
		}

		/// <summary>
		/// Neither Reset nor Start clears this, so a scene keeps its number across restarts; Unity
		/// instead takes the index from the build settings.
		/// </summary>
		static readonly List<string> sceneOrder = new List<string>();

		static IEnumerable<MonoBehaviour> Behaviours() {
			return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
		}

		static void Each(string message) {
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.enabledState && !mb.destroyed) Messages.Send(mb, message);
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (MonoBehaviour mb in Behaviours())
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (c.Ready(endOfFrame)) c.Step();
		}

		internal static void Register(GameObject go) {
			if (!go.isAsset) objects.Add(go);
		}

		internal static void BeginDefer() { deferDepth++; }

		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			GameObject[] toWake = pending.Select(go => go.transform.root.gameObject).Distinct().ToArray();
			pending.Clear();
			foreach (GameObject go in toWake) Refresh(go);
		}

		internal static void Added(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Refresh(mb);
		}

		// Brings every script of go's hierarchy to the state its active and enabled flags ask for.
		internal static void Refresh(GameObject go) {
			if (go.isAsset || go.destroyed) return;
			if (deferDepth > 0) {
				pending.Add(go);
				return;
			}
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb) {
			GameObject go = mb.gameObject;
			if (go.isAsset || mb.destroyed) return;
			if (deferDepth > 0) {
				pending.Add(go);
				return;
			}
			bool active = go.activeInHierarchy;
			if (active && !mb.awakened) {
				mb.awakened = true;
				Messages.Send(mb, "Awake");
				if (mb.destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && mb.enabled;
			if (want != mb.enabledState) {
				mb.enabledState = want;
				Messages.Send(mb, want ? "OnEnable" : "OnDisable");
			}
			if (!go.activeInHierarchy) mb.StopAllCoroutines();
		}

		internal static void QueueDestroy(Object obj, float at) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, at));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				MonoBehaviour[] scripts = go.GetComponentsInChildren<MonoBehaviour>(true);
				foreach (MonoBehaviour mb in scripts) Disable(mb);
				foreach (MonoBehaviour mb in scripts) if (mb.awakened) Messages.Send(mb, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				MarkDestroyed(go);
				return;
			}
			Component c = obj as Component;
			if (c != null) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					Disable(mb);
					if (mb.awakened) Messages.Send(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		static void Disable(MonoBehaviour mb) {
			mb.StopAllCoroutines();
			if (!mb.enabledState) return;
			mb.enabledState = false;
			Messages.Send(mb, "OnDisable");
		}

		static void MarkDestroyed(GameObject go) {
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}
	}
}
