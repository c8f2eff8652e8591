/*
 * Layout preset for a character dialog element: Vector2 positions and sizes for the character,
 * bubble, button and text, flip flags for character and bubble, sprite and font names, and a
 * button text id.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterPresetData {
	public string name;
	public string buttonTextId;

	public Vector2 characterPosition;
	public Vector2 bubblePosition;
	public Vector2 buttonPosition;
	public Vector2 textPosition;
	public Vector2 buttonTextOffset;

	public bool flipCharacter;
	public bool flipBubble;

	public string characterName;
	public string bubbleSpritename;
	public string fontName;

	public Vector2 bubbleSize;
	public Vector2 textSize;
	public Vector2 buttonSize;
	public int fontSize;

}
