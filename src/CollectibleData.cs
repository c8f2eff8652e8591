/*
 * Serializable pairing of one CollectionObjectData with an integer quantity.
 */
using System;
using UnityEngine;

[Serializable]
public class CollectibleData {
	public CollectionObjectData collectionObject;
	public int quantity;
}
