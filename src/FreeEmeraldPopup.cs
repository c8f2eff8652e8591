/*
 * Offers free currency for watching a video ad. The video button shows an optional waiter and asks
 * the ads manager to play a video offering two units of hard currency. The callback closes this
 * popup and picks the follow-up popup from the outcome.
 */
using UnityEngine;

public class FreeEmeraldPopup : MonoBehaviour
{
	public GameObject 	btnShowOW;
	public GameObject 	btnShowVideo;	
	public GameObject 	Waiter = null;
	
	void Start()
	{
		UIEventListener.Get(btnShowVideo).onClick = OnClickVideo;		
	}
	
	void OnClickOW(GameObject go = null)
	{
		DebugExt.Log("Show Offerwall");
		if (Waiter != null)Waiter.SetActive(true);
	}
	
	void OnClickVideo(GameObject go = null)
	{
		DebugExt.Log("Show Video");
		if (Waiter != null) Waiter.SetActive(true);

        Singleton<AdsManager>.Instance.ShowVideo(CallbackVideo, Localization.Get("MOBILE_ADSORB_FREEGEM_CAPTION"), Localization.Get("MOBILE_ADSORB_FREEGEM_BODY"), new GameResource("currency", "hardcurrency", 2));            
	}
	
	void CallbackVideo( string state, string error, GameResource reward )
	{
        PopupManager.ClosePopup(false);

        DebugExt.Log("report callback state:" + state + ", error:" + error + ", reward qty : "+ ((reward == null) ? " null " : reward.qty.ToString()));

		// Only a success with a positive reward credits the player; the rewards popup is given its
		// own copy of the reward.
		if(state == AdsManager.STATE_SUCCESS && reward != null && reward.qty > 0)
		{
			Singleton<PlayerDataController>.Instance.AddResource (reward);
			
			RewardAdsPopup.reward = new GameResource(reward.type, reward.value, reward.qty);
			PopupManager.ShowPopup("popup_rewards_ads");			
		} else if (state != AdsManager.STATE_SUCCESS) {
			// When no video is left, a positive reward still shows the rewards popup; any other
			// failure shows the no-more-video popup.
			if (error == AdsManager.NO_MORE_VIDEO) {

				if (reward != null && reward.qty > 0) {
					RewardAdsPopup.reward = new GameResource (reward.type, reward.value, reward.qty);
					PopupManager.ShowPopup ("popup_rewards_ads");
				} else {
					DebugExt.Log ("popup_no_more_video");
					PopupManager.ShowPopup ("popup_no_more_video");
				}

			} else {

				DebugExt.Log ("popup_no_more_video");
				PopupManager.ShowPopup ("popup_no_more_video");
			}

		}
	}
}
