// Stand-in for NGUI's UIEventListener (outside code, not available here): receives the OnClick message a tap sends to
// its object and hands it to the onClick delegate.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick() {
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
