// Stand-in for NGUI's TweenPosition (outside code, not available here): tweens the object's localPosition.
using UnityEngine;

public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float factor) {
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}
