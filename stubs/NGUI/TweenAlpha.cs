// Stand-in for NGUI's TweenAlpha (outside code, not available here): tweens the alpha of the UIRect (widget or panel)
// on the same object.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor) {
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = from + (to - from) * factor;
	}
}
