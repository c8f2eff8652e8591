// Stand-in for NGUI's TweenScale (outside code, not available here): tweens the object's localScale.
using UnityEngine;

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float factor) {
		transform.localScale = from * (1f - factor) + to * factor;
	}
}
