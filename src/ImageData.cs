/*
 * Sprite placement: integer coordinates, flags to flip each axis, and a sprite name.
 */
using System;

[Serializable]
public class ImageData
{
	public int x;
	public int y;
	public bool flipX;
	public bool flipY;
	public string spriteName;
}
