/*
 * ScriptableObject asset that ties one PlayerBuyingProfile to a list of item ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CatalogItemListData : ScriptableObject {
	public PlayerDesc.PlayerBuyingProfile buyingProfile;
	public List<string> itemIdList;
}
