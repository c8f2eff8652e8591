/*
 * Serializable container holding a list of collections and a list of collection objects.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CollectionListData
{
	public List<CollectionData> collections;
	public List<CollectionObjectData> collectionObjects;
}
