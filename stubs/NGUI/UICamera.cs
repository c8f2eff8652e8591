// Stand-in for NGUI's UICamera (outside code, not available here): delivers taps. Click(go) is the stand-in's entry
// for the host and tests: as NGUI, a tap reaches only an active object with an enabled collider; the touch position
// is the object's screen position (the screen centre is world 0,0).
using UnityEngine;

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 pos;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static bool Click(GameObject go) {
		if (go == null || !go.activeInHierarchy) return false;
		Collider collider = go.GetComponent<Collider>();
		if (collider == null || !collider.enabled) return false;
		Vector3 p = go.transform.position;
		currentTouch = new MouseOrTouch();
		currentTouch.pos = new Vector2(Screen.width / 2f + p.x, Screen.height / 2f + p.y);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
