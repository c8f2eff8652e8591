/*
 * Fills the hard-currency shop popup each time it is enabled. It chooses one catalog item list
 * according to the player's buying profile. It then fills the first five pack slots from that
 * list's item ids: count, price, icon and the data that slot's purchase button will buy.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuyEmeraldPackPopup : MonoBehaviour
{
	#region classes
	[Serializable]
	public class EmeraldPack
	{
		public UISprite sprite;
		public UILabel countLabel;
		public UILabel priceLabel;
		public UILabel currencyLabel;
		public IAP_HardCurrency iapButton;
	}
	#endregion


	#region const
	/// <summary>
	/// Each name in itemPerProfileNameList is appended to this to form the resource path loaded in
	/// OnEnable.
	/// </summary>
	const string CATALOG_ITEM_DATA_PREFIX = "resource.master.resource.catalog.";
	#endregion


	#region inspector vars
	[SerializeField] private List<string> itemPerProfileNameList;
	public EmeraldPack[] emeraldPackList;
	#endregion


	#region private vars
	private CatalogDataController cdc;
	private ResourceDataController rdc;
	private PlayerDataController pdc;
	#endregion



	void OnEnable()
	{
		cdc = Singleton<CatalogDataController>.Instance;
		rdc = Singleton<ResourceDataController>.Instance;
		pdc = Singleton<PlayerDataController>.Instance;

		CatalogItemListData itemListData = null;
		CatalogItemListData itemListDataTemp = null;

		// The first list is the default. Any later list whose buyingProfile equals the player's
		// replaces it, so the last match wins.
		for(int i=0;i<itemPerProfileNameList.Count;i++)
		{
			itemListDataTemp = rdc.Load<CatalogItemListData>(CATALOG_ITEM_DATA_PREFIX + itemPerProfileNameList[i]);
			if(i==0)
			{
				itemListData = itemListDataTemp; // default value
			}
			else if(itemListDataTemp.buyingProfile.Equals(pdc.GetPlayerBuyingProfile()))
			{
				itemListData = itemListDataTemp;
			}
		}
		
		// Slots and ids are read by index, so emeraldPackList and the chosen itemIdList each need
		// five entries.
		for(int i=0;i<5;i++)
		{
			SetEmeraldPack(i, itemListData.itemIdList[i]);
		}

		TrackerManager.TrackEvent("SHOP", "HARDCURRENCY", "OPEN", string.Empty, string.Empty);
	}

	private void SetEmeraldPack(int index, string itemId) 
	{
		EmeraldPack pack = emeraldPackList[index];
		CatalogPackData packData = cdc.GetPackData(itemId);

		pack.countLabel.text = string.Empty + packData.resourceList[0].qty;
		pack.priceLabel.text = Singleton<InAppPurchaseController>.Instance.GetPrice(itemId).ToString();
		DebugExt.Log("Item " + itemId + " gives " + pack.priceLabel.text);
		DebugExt.Log(" is " + NPBinding.Billing.GetStoreProduct(itemId));

		// If the store price is empty, the catalog price whose currency equals the
		// GetLocalizedPrice string is shown. Otherwise that string is appended after a space.
		if (pack.priceLabel.text == string.Empty)
		{
			string currency = Singleton<InAppPurchaseController>.Instance.GetLocalizedPrice(itemId).ToString();
			pack.priceLabel.text = packData.priceList.Find(element=>element.currency.Equals(currency)).value;
		}
		else
		{
			pack.priceLabel.text += " " + Singleton<InAppPurchaseController>.Instance.GetLocalizedPrice(itemId);
		}

		pack.sprite.spriteName = packData.iconName;
		pack.iapButton.itemData = packData;
		pack.iapButton.purchasedItemId = itemId;
		// Matches countLabel: the quantity of the pack's first resource.
		pack.iapButton.amount = packData.resourceList[0].qty;
	}
}
