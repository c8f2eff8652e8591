/*
 * Shows the rewards stored in the player's wallet under one type. Start derives the type from the
 * popup's name, loads that wallet list and closes at once if the list is empty. Otherwise Populate
 * sets the description, the friend pictures for invites, the reward views and the buttons.
 * Quitting removes that wallet type, closes the popup and asks MapChapterSetter to check the
 * wallet again.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardFeedPopup : MonoBehaviour {

	public PopupDesc popupDesc;
	public UILabel labelDesc;
	public GameObject btnOk;
	public GameObject btnClose;
	public List<RewardView> contRewards;
	public List<LoadingFBPic> contFBPics;

	private List<string> m_listIdInvites;
	private List<GameResource> m_listRewards;
	private string m_type;
	private bool m_fromWallet = true;

	UIAtlas atlasReward;

	private void Start() {
		// A name outside these three leaves m_type null, and that null is then passed to
		// GetWalletData.
		switch(popupDesc.name){
			case "popup_rewards_help":
				m_type = "help";
				break;
			case "popup_rewards_invite":
				m_type = "invite";
				break;
			case "popup_rewards_offer":
				m_type = "offer";
				break;
		}
		m_listRewards = Singleton<PlayerDataController>.Instance.GetWalletData(m_type);
		if (m_listRewards == null || m_listRewards.Count == 0){
			PopupManager.ClosePopup();
			return;
		}
		m_listIdInvites = Singleton<PlayerDataController>.Instance.GetWalletInvites();	
		Populate();
	}

	/// <summary>
	/// Fills the type and both lists with fixed sample rewards in place of wallet data.
	/// </summary>
	private void Fake(){
		m_type = "offer";
		m_listIdInvites = new List<string>();
		m_listRewards = new List<GameResource>();
		m_listRewards.Add(new GameResource("currency", "hardcurrency", 2));
		m_listRewards.Add(new GameResource("booster", "boost_hint_ho", 2));
		m_listRewards.Add(new GameResource("booster", "boost_bombe", 3));
		m_listRewards.Add(new GameResource("booster", "boost_easy_combo", 2));
	}

	private void Populate(){
		// labelDesc
		string desc = string.Empty;
		switch(m_type)
		{
			case "offer":
				desc = "POPUP_WIN_OFFER_COMMUNITY";
				break;
			case "help":
				desc = "POPUP_WIN_HELP_CHAPTER";
				break;
		}
		// "invite" has no description key, so the label is hidden for it.
		if (labelDesc != null && !string.IsNullOrEmpty(desc)){
			labelDesc.text = Localization.Get(desc);
		}
		else if (labelDesc != null){
			labelDesc.enabled = false;
		}

		// friends
		if (m_type == "invite"){
			InitFriends();
		}
		else{
			contFBPics.ForEach(delegate(LoadingFBPic e){
				e.gameObject.SetActive(false);
			});
		}

		// rewards
		ShowRewards();

		UIEventListener.Get(btnClose).onClick = OnClickQuit;
		UIEventListener.Get(btnOk).onClick = OnClickQuit;
	}

	private void ShowRewards(){
		if (m_listRewards.Count == 0)
			return;
		
		// A single reward goes to slot 4. Otherwise rewards fill slots 0, 1, 2 and onward in
		// order, so contRewards needs one entry per reward, and at least five entries for the
		// single case.
		if (m_listRewards.Count == 1){
			ShowReward(m_listRewards[0], 4);
			return;
		}
		
		int index = 0;
		foreach(GameResource reward in m_listRewards){
			ShowReward(reward, index);
			index ++;
		}
	}

	private void ShowReward(GameResource _reward, int index) {
		DebugExt.Log("show reward in popup "+_reward.type+" x "+_reward.qty);
		// Types other than the four below leave the view active but not initialised.
		RewardView rv = contRewards[index];
		
		rv.gameObject.SetActive(true);
		string pictoTextureStr = string.Empty;
		switch (_reward.type) {
			case "energy":
				pictoTextureStr = "energy_big";
				rv.Init(_reward.qty, pictoTextureStr, null);
				break;
			case "currency":
				pictoTextureStr = "hardcurrency_big";
				rv.Init(_reward.qty, pictoTextureStr, null);
				break;
			case "booster":
				pictoTextureStr = "reward_"+_reward.value+"_on";
				string folder = "hd";
				if (SetAtlases.currentResolution == SetAtlases.Resolution.SD)
					folder = "sd";
				atlasReward = Singleton<ResourceDataController>.Instance.Load<UIAtlas>("resource.master.resource.atlas.reward_"+folder);
				rv.Init(_reward.qty, pictoTextureStr, atlasReward);
				break;
			case "friend":
				pictoTextureStr = "friend_chap";
				rv.Init(_reward.qty, pictoTextureStr, null);
				break;
		}
	}

	private void InitFriends(){
		if (m_listIdInvites == null || m_listIdInvites.Count == 0)
			return;

		List<FriendData> firendDatas = new List<FriendData>();
		foreach(string id in m_listIdInvites){
			FriendData friend = Singleton<PlayerDataController>.Instance.GetFriendData(id);
			// Ids with no friend data are skipped, so the count below may be less than the number
			// of invites.
			if (friend != null)
				firendDatas.Add(friend);
		}
		// One friend uses picture slot 2. Otherwise slots 0 to 2 are filled, and at the fourth
		// friend the loop stops and passes on the rest: with five friends, three pictures show and
		// the count passed is 2.
		if (firendDatas.Count == 1){
			contFBPics[2].Init(firendDatas[0].pictureUrlSmall);
		}
		else{
			int index = 0;
			foreach( FriendData friendData in firendDatas){
				if (index > 2){
					ShowTextMoreFriends(firendDatas.Count - index);
					break;
				}
				contFBPics[index].Init(firendDatas[index].pictureUrlSmall);
				index ++;
			}
		}
	}

	private void ShowTextMoreFriends(int count) {

	}

	public void OnClickQuit(GameObject go = null) {
		// Removing first means the wallet no longer holds this type when CheckWallet runs.
		Singleton<PlayerDataController>.Instance.RemoveFromWallet(m_type);
		PopupManager.ClosePopup();

		Singleton<MapChapterSetter>.Instance.CheckWallet();
	}

}
