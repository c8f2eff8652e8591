/*
 * ScriptableObject asset that wraps one ResourceList of resource entries.
 */
using UnityEngine;

public class ResourcesData : ScriptableObject
{
	public ResourceList resources;
}
