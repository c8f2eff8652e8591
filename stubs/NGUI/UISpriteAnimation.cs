// Stand-in for NGUI's UISpriteAnimation (outside code, not available here): plays the sprites of the UISprite's atlas
// whose names start with namePrefix (in name order) at framesPerSecond, by setting the sprite's spriteName. Without
// loop it stops on the last frame; with no frames to show, a non-looping animation ends at once.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour {
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	List<string> mFrames;
	int mIndex;
	float mDelta;
	bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	void Start() {
		RebuildFrames();
	}

	void Update() {
		if (!mActive) return;
		if (mFrames == null) RebuildFrames();
		if (mFrames.Count == 0) {
			mActive = loop;
			return;
		}
		if (framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate) {
			mDelta -= rate;
			if (mIndex + 1 < mFrames.Count) mIndex++;
			else if (loop) mIndex = 0;
			else mActive = false;
			mSprite.spriteName = mFrames[mIndex];
		}
	}

	// Plays again from the first frame.
	public void Reset() {
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		RebuildFrames();
		if (mFrames.Count > 0) mSprite.spriteName = mFrames[0];
	}

	void RebuildFrames() {
		mSprite = GetComponent<UISprite>();
		mFrames = new List<string>();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (sd.name.StartsWith(namePrefix)) mFrames.Add(sd.name);
		mFrames.Sort(string.CompareOrdinal);
	}
}
