/*
 * Prop item definition: id, name, stack and appearance values, plus one ItemLayer (position and
 * sprite) for the hidden state and one for the found state; textId starts empty rather than null.
 */
using System;
using UnityEngine;

[Serializable]
public class PropsData {
	public string id;
	public string name;
	public int stack;
	public ItemLayer hiddenLayer;
	public ItemLayer foundLayer;
	public int apparition;
	public int levelApparition;

	public string textId = string.Empty;

	[Serializable]
	public class ItemLayer {
		public Vector2 position;
		public string spriteName;
	}
}
