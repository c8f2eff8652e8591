// Stand-in for the gesture library's PinchGesture (outside code, not available here): the pinch a zoom handler is given.
// Pinch(delta, position) is the stand-in's entry for the host and tests: the library's pinch recognizer sends the
// gesture as the OnPinch message; here it goes to every active object.
using UnityEngine;

public class PinchGesture {
	public Vector2 Position { get; set; }
	public float Delta { get; set; }

	public static void Pinch(float delta, Vector2 position) {
		PinchGesture gesture = new PinchGesture { Delta = delta, Position = position };
		foreach (GameObject go in EngineHost.AllObjects)
			if (go.activeInHierarchy) go.SendMessage("OnPinch", gesture, SendMessageOptions.DontRequireReceiver);
	}
}
