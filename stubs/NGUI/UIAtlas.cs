// Stand-in for NGUI's UIAtlas and UISpriteData (outside code, not available here): an atlas is a texture and the list
// of named rectangles (sprites) cut from it.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData {
	public string name = "";
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour {
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	// Stands for the texture of the atlas material.
	public Texture texture;
	[SerializeField] float mPixelSize = 1f;

	// Size of one texture pixel on screen: a sprite's pixel-perfect size is its size in the atlas times this.
	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }

	public UISpriteData GetSprite(string name) {
		foreach (UISpriteData sd in spriteList)
			if (sd.name == name) return sd;
		return null;
	}

	// After the sprite list or texture changed: the live sprites drawn from this atlas refresh their size.
	public void MarkAsChanged() {
		foreach (UISprite s in FindObjectsOfType<UISprite>())
			if (s.atlas == this) s.AtlasChanged();
	}
}
