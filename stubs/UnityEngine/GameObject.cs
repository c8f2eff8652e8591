// Stand-in for UnityEngine.GameObject (the engine is not available here): names, tags, active state, components,
// the finders and SendMessage by method name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool isAsset;
		internal bool keepOnLoad;
		bool m_active = true;
		Transform m_transform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			isAsset = EngineHost.buildingAsset;
			m_transform = (Transform)AttachComponent(typeof(Transform));
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy {
			get {
				if (destroyed || !m_active) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (m_active == value) return;
			m_active = value;
			EngineHost.Refresh(this);
		}

		internal Component AttachComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = AttachComponent(type);
			Cloner.InitSerialized(c, 0);
			EngineHost.Added(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) {
			foreach (T c in GetComponentsInChildren<T>(includeInactive)) return c;
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in m_transform.children) child.gameObject.Collect(found, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = m_transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in EngineHost.AllObjects) {
				if (!go.activeInHierarchy) continue;
				// Paths are matched as string suffixes, unlike Unity: "/Hand" here finds only a
				// Hand that has a parent, where Unity wants a root, and "m/Hand" also matches
				// Arm/Hand.
				if (name.Contains("/") ? PathOf(go).EndsWith(name) : go.name == name) return go;
			}
			return null;
		}

		static string PathOf(GameObject go) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>
		/// A tag that is not defined simply finds nothing here, unlike Unity, which throws for a
		/// tag missing from the tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in EngineHost.AllObjects)
				if (go.activeInHierarchy && go.tag == tag) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && Messages.Send(mb, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

	}
}
