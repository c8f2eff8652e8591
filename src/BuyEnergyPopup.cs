/*
 * Fills the energy shop popup on enable and offers a rewarded video on cancel. The catalog item
 * list is chosen by buying profile, and each item id fills one slot with its hard-currency cost
 * and icon. The pack is also handed to that slot's UseEmerald button. OnCancel asks the ads
 * manager for a one-energy video, and its callback closes the popup and, on success, credits the
 * reward and shows the rewards popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BuyEnergyPopup : MonoBehaviour
{
	
	#region classes
	[Serializable]
	public class EnergyPack
	{
		public UISprite sprite;
		public UILabel priceLabel;
		public UseEmerald useButton;
	}
	#endregion
	
	#region inspector vars
	[SerializeField] private List<string> itemPerProfileNameList;
	public EnergyPack[] energyPackList;
	#endregion


	private CatalogDataController cdc;
	private ResourceDataController rdc;
	private PlayerDataController pdc;

	
	void OnEnable()
	{
		cdc = Singleton<CatalogDataController>.Instance;
		rdc = Singleton<ResourceDataController>.Instance;
		pdc = Singleton<PlayerDataController>.Instance;

		CatalogItemListData itemListData = null;
		CatalogItemListData itemListDataTemp = null;

		// The first list is the default. Later lists whose buyingProfile matches the player's
		// overwrite it, so the last match wins.
		for(int i=0;i<itemPerProfileNameList.Count;i++)
		{
			itemListDataTemp = rdc.Load<CatalogItemListData>("resource.master.resource.catalog." + itemPerProfileNameList[i]);
			if(i==0)
			{
				itemListData = itemListDataTemp; // default value
			}
			else if(itemListDataTemp.buyingProfile.Equals(pdc.GetPlayerBuyingProfile()))
			{
				itemListData = itemListDataTemp;
			}
		}
		
		// One slot per item id, so energyPackList needs at least as many entries as the chosen
		// list.
		for(int i=0;i<itemListData.itemIdList.Count;i++)
		{
			SetEnergyPack(i, itemListData.itemIdList[i]);
		}

		TrackerManager.TrackEvent("SHOP", "ENERGY", "OPEN", string.Empty, string.Empty);
	}

	private void SetEnergyPack(int index, string itemId) 
	{
		EnergyPack pack = energyPackList[index];
		CatalogPackData packData = cdc.GetPackData(itemId);
		pack.useButton.pack = packData;
		pack.priceLabel.text = string.Empty + packData.cost.qty;
		pack.sprite.spriteName = packData.iconName;
	}

	public void OnCancel()
	{
		// video
		Singleton<AdsManager>.Instance.ShowHelper(CallbackVideo,new GameResource("energy", "energy", 1));
	}

	/// <summary>
	/// The popup closes in every state. The reward is only credited when the state is success, the
	/// reward is non-null and its qty is above zero.
	/// </summary>
	private void CallbackVideo(string state, string error, GameResource reward) {
		
		PopupManager.ClosePopup(false);
		DebugExt.Log("report callback state:" + state + ", error:" + error + ", reward qty : " + (reward==null?" null ":reward.qty.ToString()));
		// success -> set reward
		if(state == AdsManager.STATE_SUCCESS && reward != null && reward.qty > 0) {
			// Send reward to player
			Singleton<PlayerDataController>.Instance.AddResource(reward);
			// and set プレファブ value!
			RewardAdsPopup.reward = new GameResource(reward.type,reward.value,reward.qty);
			PopupManager.ShowPopup("popup_rewards_ads");
		}
	}
}
