// Stand-in for NGUI's UITexture (outside code, not available here): a widget showing a texture, or the uvRect part
// of it; its pixel-perfect size is the texture's size.
using UnityEngine;

public class UITexture : UIBasicSprite {
	[SerializeField] Texture mTexture;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public Rect uvRect { get { return mRect; } set { mRect = value; } }

	public override void MakePixelPerfect() {
		if (mTexture == null) return;
		mWidth = mTexture.width;
		mHeight = mTexture.height;
		mPixelPerfect = true;
	}
}
