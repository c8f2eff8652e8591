// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (the engine is not available here): components on
// a GameObject, the enabled flag with its lifecycle calls, coroutines and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }

		public Transform transform { get { return m_go.transform; } }

		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		public override string name { get { return m_go.name; } set { m_go.name = value; } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }

		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return m_go.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return m_go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			m_go.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component {
		[SerializeField] bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) EngineHost.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awakened, started, enabledState;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		public static void print(object message) { Debug.Log(message); }

		/// <summary>
		/// Here the routine starts and runs to its first yield even when the object is inactive,
		/// where Unity logs an error and starts nothing.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in coroutines.ToArray()) if (c.Runs(routine)) c.Stop();
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}

		public void Invoke(string methodName, float time) {
			invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time));
		}

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }

	}
}
