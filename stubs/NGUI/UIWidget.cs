// Stand-in for NGUI's UIWidget (outside code, not available here): keeps a widget's colour (alpha is its a), depth
// and size in pixels.
using System;
using UnityEngine;

public class UIWidget : UIRect {
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mDepth;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	// True while the size is the one MakePixelPerfect gave (a size set by hand clears it).
	[SerializeField] protected bool mPixelPerfect;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public int width { get { return mWidth; } set { mWidth = value; mPixelPerfect = false; } }

	public int height { get { return mHeight; } set { mHeight = value; mPixelPerfect = false; } }

	// A plain widget or a label draws no texture of its own.
	public virtual Texture mainTexture {
		get { return null; }
		set { throw new NotSupportedException(GetType().Name + " has no texture to set"); }
	}

	// A plain widget has no natural size; sprites and textures take theirs.
	public virtual void MakePixelPerfect() { }
}
