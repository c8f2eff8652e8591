// Stand-in for NGUI's UIScrollView (outside code, not available here): a scrolled view whose ResetPosition brings the
// content back to where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	Vector3 mStart;

	void Awake() {
		mStart = transform.localPosition;
	}

	public void ResetPosition() {
		transform.localPosition = mStart;
	}
}
