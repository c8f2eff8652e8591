// Stand-in for NGUI's UIBasicSprite (outside code, not available here): the sprite and texture base, keeping the
// flip and the fill amount.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;

	public Flip flip { get { return mFlip; } set { mFlip = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}
