// Stand-in for NGUI's UICenterOnChild (outside code, not available here): centres the view on one child of its object.
// When enabled and after its grid repositions, it centres the active child nearest the current centre (the first cell,
// at first). Centring calls onCenter at once; onFinished follows on the next Update, when NGUI's spring would stop.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour {
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	GameObject mCentered;
	Vector3 mCenter;
	bool mFinishPending;

	public GameObject centeredObject { get { return mCentered; } }

	void OnEnable() {
		Recenter();
	}

	public void Recenter() {
		Transform best = null;
		float bestDistance = 0f;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 d = child.localPosition - mCenter;
			float distance = d.x * d.x + d.y * d.y;
			if (best == null || distance < bestDistance) {
				best = child;
				bestDistance = distance;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target) {
		mCenter = target.localPosition;
		mCentered = target.gameObject;
		if (onCenter != null) onCenter(mCentered);
		mFinishPending = true;
	}

	void Update() {
		if (!mFinishPending) return;
		mFinishPending = false;
		if (onFinished != null) onFinished();
	}
}
