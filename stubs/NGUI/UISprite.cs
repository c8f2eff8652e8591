// Stand-in for NGUI's UISprite (outside code, not available here): a sprite named in an atlas; its pixel-perfect
// size is the sprite's size in the atlas.
using UnityEngine;

public class UISprite : UIBasicSprite {
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public override Texture mainTexture { get { return mAtlas != null ? mAtlas.texture : null; } }

	public override void MakePixelPerfect() {
		UISpriteData sd = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sd == null) return;
		mWidth = Mathf.RoundToInt(sd.width * mAtlas.pixelSize);
		mHeight = Mathf.RoundToInt(sd.height * mAtlas.pixelSize);
		mPixelPerfect = true;
	}

	// Called when the atlas changed: a pixel-perfect sprite takes its new size.
	internal void AtlasChanged() {
		if (mPixelPerfect) MakePixelPerfect();
	}
}
