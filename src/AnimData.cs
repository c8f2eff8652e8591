/*
 * Serializable description of a frame animation: its placement, size, depth, frame naming and
 * count, frame rate and a random range.
 */
using System;
[Serializable]
public class AnimData
{
	public string name;
	public int fps;
	public string animType;
	public int posX;
	public int posY;
	public int width;
	public int height;
	public int depth;
	public string framePrefix;
	public string frameOneId;
	public int minRandom;
	public int maxRandom;
	public int numFrames;
}
