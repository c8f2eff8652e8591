using UnityEngine;

// Covers the screen while the game leaves a scene: the cover (a full-screen widget whose collider takes the
// taps) shows and plays its fade-in tweens.
public class Transition : Singleton<Transition> {
	public GameObject cover;

	protected Transition() { }

	public void Do() {
		if (cover == null) {
			DebugExt.LogWarning("Transition without a cover");
			return;
		}
		cover.SetActive(true);
		foreach (UITweener tween in cover.GetComponents<UITweener>()) {
			tween.PlayForward();
			tween.ResetToBeginning();
		}
	}
}
