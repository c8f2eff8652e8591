// Stand-in for NGUI's UITweener (outside code, not available here): the base of the tweens. An enabled tween on an
// active object plays: each Update moves its factor by Time.deltaTime / duration (after the delay) and samples the
// value linearly between from and to. A Once tween that reaches its end keeps the final value, fires onFinished and
// disables itself; Loop starts over; PingPong turns back.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;
	bool mStarted;
	float mWait;

	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	protected abstract void Sample(float factor);

	public void Play(bool forward) {
		mDirection = forward ? 1f : -1f;
		if (!enabled) {
			mStarted = false;
			enabled = true;
		}
		Sample(mFactor);
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	// Back to the start of the current direction (from when playing forward, to when playing in reverse).
	public void ResetToBeginning() {
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	bool AtEnd() {
		return mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
	}

	void OnDisable() {
		mStarted = false;
	}

	void Update() {
		float dt = Time.deltaTime;
		if (!mStarted) {
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f) {
			mWait -= dt;
			if (mWait > 0f) return;
			dt = -mWait;
			mWait = 0f;
		}
		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		if (style == Style.Loop) {
			if (mFactor > 1f || mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = 2f - mFactor;
				mDirection = -mDirection;
			} else if (mFactor < 0f) {
				mFactor = -mFactor;
				mDirection = -mDirection;
			}
		} else if (AtEnd()) {
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor);
			EventDelegate.Execute(onFinished);
			// A callback that restarted the tween keeps it playing.
			if (AtEnd()) enabled = false;
			return;
		}
		Sample(mFactor);
	}
}
