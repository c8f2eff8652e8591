// Stand-in for UnityEngine.Transform (the engine is not available here): the parent/child hierarchy with local
// position and scale; world positions add the parents' offsets scaled by their scale (no rotation).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;

		/// <summary>
		/// Plain fields, so setting them leaves hasChanged alone, whereas Unity sets hasChanged on
		/// any change of position or scale.
		/// </summary>
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public bool hasChanged;

		public Transform parent {
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (m_parent == newParent) return;
			Vector3 world = position;
			if (m_parent != null) m_parent.children.Remove(this);
			m_parent = newParent;
			if (m_parent != null) m_parent.children.Add(this);
			// Only the position is kept; Unity also changes the local scale and rotation so that
			// the world scale and rotation stay.
			if (worldPositionStays) position = world;
			hasChanged = true;
			EngineHost.Refresh(gameObject);
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform p = m_parent; p != null; p = p.m_parent)
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				return s;
			}
		}

		public Vector3 position {
			get {
				if (m_parent == null) return localPosition;
				Vector3 s = m_parent.lossyScale;
				Vector3 p = m_parent.position;
				return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
			}
			set {
				if (m_parent == null) { localPosition = value; return; }
				Vector3 s = m_parent.lossyScale;
				Vector3 p = m_parent.position;
				localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
			}
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string n) {
			string[] parts = n.Split('/');
			Transform t = this;
			foreach (string part in parts) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}
}
