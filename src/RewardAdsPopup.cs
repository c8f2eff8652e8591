/*
 * Shows one reward in a popup. The static reward must be set before the popup's Start runs,
 * because Start passes it to ShowReward to fill a single RewardView.
 */
using UnityEngine;

public class RewardAdsPopup : MonoBehaviour {

	public static GameResource reward;
	public RewardView contReward;

	UIAtlas atlasReward;

	private void Start() {
		ShowReward(reward);
	}

	private void ShowReward(GameResource _reward) {
		DebugExt.Log("show reward in popup "+_reward.type+" x "+_reward.qty);
		RewardView rv = contReward;
		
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
		// Boosters take their sprite from a reward atlas chosen by resolution: SD loads the "sd"
		// atlas and any other loads "hd". For example, value "boost_bombe" gives sprite
		// "reward_boost_bombe_on". Other types pass a null atlas.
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

	public void OnClickQuit(GameObject go = null) {
		PopupManager.ClosePopup();
	}

}
