/*
 * On click, passes its data and sprite to the collection popup's description setter.
 */
using UnityEngine;

public class DisplayCollectionObjectDescription : MonoBehaviour {

	public UISprite sprite;
	public CollectionPopup collectionPopup;
	public CollectionObjectData collectionObjectData;
	
	private void OnClick()
	{
		collectionPopup.SetCollectionObjectDescription(collectionObjectData, sprite);
	}
}
