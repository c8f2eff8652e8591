/*
 * ScriptableObject that ties a popup name to its prefab and its opening sound.
 */
using UnityEngine;

public class PopupDesc : ScriptableObject
{
	public string name;
	public GameObject prefab;
	public SoundDescription openSound;
}
