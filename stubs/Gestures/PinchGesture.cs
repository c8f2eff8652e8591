// Stand-in for the gesture library's PinchGesture (outside code, not available here): the pinch a zoom handler is given.
using UnityEngine;

public class PinchGesture {
	public Vector2 Position { get; set; }
	public float Delta { get; set; }
}
