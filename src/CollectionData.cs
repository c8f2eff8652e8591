/*
 * Collection with a Descriptible id and text, its collectibles and its GameResource rewards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CollectionData : Descriptible
{
	public List<CollectibleData> collectibles;
	public List<GameResource> rewards;
}
