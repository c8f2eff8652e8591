/*
 * Runs rewarded and interstitial ads through the AdsorbAds SDK and reports each outcome to one
 * stored callbackVideo as a state, an error string and a GameResource reward. Four flows share
 * m_callback and m_reward: ShowVideo loads a neutral ad and shows it when it is ready, ShowReward
 * loads a Success ad with its own text, and ShowHelper and ShowSuccess show helper or success ads
 * that CheckHelper and CheckSuccess preload, which sets the availability flags. Neutral ad
 * handlers stay subscribed between OnEnable and OnDisable, while the other handlers are added for
 * one load or show and removed by the event that ends it. Once past their checks, ShowVideo,
 * ShowReward, ShowHelper and ShowSuccess skip the SDK in the editor and report success at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdsManager : Singleton<AdsManager>
{

	public static string APPLICATION_KEY = "YOUR_APPLICATION_KEY";
	/// <summary>
	/// STATE_ values are sent as a callback's state and the other strings as its error.
	/// </summary>
	public static string STATE_SUCCESS = "STATE_SUCCESS";
	public static string STATE_FAIL = "STATE_FAIL";
	public static string STATE_DISMISS = "STATE_DISMISS";
	public static string NO_ERROR = "NO_ERROR";
	public static string FAIL_ON_INIT = "FAIL_ON_INIT";
	public static string NO_MORE_VIDEO = "NO_MORE_VIDEO";
	public static string SHOW_FAIL = "SHOW_FAIL";
	public static string CREDIT_FAIL = "CREDIT_FAIL";

	/// <summary>
	/// ShowVideo and showIncentive share this cap, and Init restores it to 5.
	/// </summary>
	private int m_numVideo = 5;
	/// <summary>
	/// ShowHelper uses this cap and spends it in the editor as well as in a build; Init restores it
	/// to 5.
	/// </summary>
	private int m_numVideoIncentive = 5;

	private string m_error = string.Empty;

	// reward data
	private GameResource m_reward;
	private GameResource m_rewardLife;

	// callback
	public delegate void callbackVideo (string state, string error, GameResource reward);
	/// <summary>
	/// Holds one pending callback for all flows. A new Show call replaces it, and only QuitVideo
	/// clears it, so after a helper or success ad ends it still holds the last callback.
	/// </summary>
	private callbackVideo m_callback;

	// ads API
	public enum AdAPI
	{
		SuperSonic = 0,
		Adsorb = 1
	}

	/// <summary>
	/// Only Adsorb has a branch in the switches below. With SuperSonic selected, no SDK calls are
	/// made, yet ShowVideo and showIncentive still spend m_numVideo.
	/// </summary>
	public AdAPI API = AdAPI.Adsorb;

	// helper data
	private bool m_helperAvailable = false;
	private bool m_successAvailable = false;
	
	public bool IsHelperAvailable
	{
		get { return m_helperAvailable; }
	}

	public bool IsSuccessAvailable
	{
		get { return m_successAvailable; }
	}

	/// <summary>
	/// Resets the counts and rewards, starts Adsorb and a helper preload, and then sets the default
	/// rewards. m_reward and m_rewardLife are null while the SDK and CheckHelper run.
	/// </summary>
	public void Init()
	{
		m_numVideo = 5;
		m_numVideoIncentive = 5;
		m_reward = null;
		m_rewardLife = null;
		m_error = string.Empty;

		switch (API)
		{
			case AdAPI.Adsorb:
				Adsorb_init();
				CheckHelper();
				break;
		}


		m_reward = new GameResource("currency", "hardcurrency", 0);
		m_rewardLife = new GameResource("energy", "energy", 1);
	}

	/// <summary>
	/// Holds story ids already passed to HasAlreadyHelp; Init does not clear it.
	/// </summary>
	List<int> levelHelped = new List<int>();
	/// <summary>
	/// show video and give reward if finished
	/// </summary>
	/// <param name="callback">on successfully finished</param>
	public void ShowVideo(callbackVideo callback, string caption = "", string body = "", GameResource _reward = null)
	{
		// When the cap is spent, the callback gets STATE_FAIL and NO_MORE_VIDEO with the previous
		// m_reward, and nothing is stored. For example, after five ShowVideo calls in a build the
		// sixth fails here.
		if (m_numVideo <= 0)
		{
			if (callback != null)
				callback.Invoke(STATE_FAIL, NO_MORE_VIDEO, m_reward);
			return;
		}
		DebugExt.Log("Try to Show Video");
		m_callback = callback;

		if (_reward == null)
		{
			// A fresh default is made on each call, because QuitVideo zeroes qty on whatever
			// object m_reward holds, so a zeroed object from an earlier ad is not reused.
			_reward = new GameResource("currency", "hardcurrency", 2);
		}

		m_reward = _reward;

		m_error = string.Empty;
		// skip video in case of editor
		if (Application.isEditor)
		{
			// The editor returns before the decrement, so editor runs never exhaust m_numVideo.
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, m_reward);
			return;
		}

		switch (API)
		{
			case AdAPI.Adsorb:
				Adsorb_ShowVideo(callback, caption, body);
				break;
		}

		// In a build the count drops as soon as the load is requested, whether or not the ad later
		// plays.
		m_numVideo--;
	}

	public void ShowReward(callbackVideo callback, string achievement, string reward)
	{
		DebugExt.Log("Try to Show Reward");
		m_callback = callback;

		// Zeroes the quantity on the last reward object, which adsorbOnSuccessRewardGranted later
		// passes back; m_reward itself is not replaced here.
		if (m_reward != null)
			m_reward.qty = 0;

		m_error = string.Empty;
		// skip video in case of editor
		if (Application.isEditor)
		{
			// Editor success here carries a null reward, unlike the other editor paths.
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, null);
		}
		else
		{
			switch (API)
			{
				case AdAPI.Adsorb:
					Adsorb_ShowReward(callback, achievement, reward);
					break;
			}
		}
	}

	/// <summary>
	/// Clears state after a neutral or reward ad event so late SDK events find no callback to
	/// call, and drops the reward ad's handlers that ShowReward added.
	/// </summary>
	void QuitVideo()
	{
		m_callback = null;
		AdsorbEvents.adsorbOnSuccessRewardedAdReady -= adsorbOnSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable -= adsorbOnSuccessRewardedAdUnavailable;
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed -= adsorbOnSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed -= adsorbOnSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted -= adsorbOnSuccessRewardGranted;

		// This runs after the callback, so a callback that keeps m_reward must read qty during the
		// call. The object may be the one the caller passed to ShowVideo.
		m_reward.qty = 0;
		m_error = string.Empty;
	}

	/// <summary>
	/// Neutral handlers live for the component's enabled span, so a neutral event that arrives with
	/// no pending ShowVideo only reaches the null check and QuitVideo.
	/// </summary>
	void OnEnable()
	{
		switch (API)
		{
			case AdAPI.Adsorb:
				Adsorb_enableEvents();
				break;
		}
	}

	void OnDisable()
	{
		switch (API)
		{
			case AdAPI.Adsorb:
				Adsorb_disableEvents();
				break;
		}
	}

	#region ADSORB
	void Adsorb_init()
	{
		DebugExt.Log("Init Ads");
		AdsorbAds.EnterGameScreen("main_menu", false);
		DebugExt.Log("Init reward video");
	}

	void Adsorb_enableEvents()
	{
		AdsorbEvents.adsorbOnNeutralRewardedAdReady += adsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable += adsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed += adsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed += adsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted += adsorbOnNeutralRewardGranted;
	}

	void Adsorb_disableEvents()
	{
		AdsorbEvents.adsorbOnNeutralRewardedAdReady -= adsorbOnNeutralRewardedAdReady;
		AdsorbEvents.adsorbOnNeutralRewardedAdUnavailable -= adsorbOnNeutralRewardedAdUnavailable;
		AdsorbEvents.adsorbOnNeutralRewardedAdDismissed -= adsorbOnNeutralRewardedAdDismissed;
		AdsorbEvents.adsorbOnNeutralRewardedAdFailed -= adsorbOnNeutralRewardedAdFailed;
		AdsorbEvents.adsorbOnNeutralRewardGranted -= adsorbOnNeutralRewardGranted;
	}

	void Adsorb_ShowVideo(callbackVideo callback, string caption, string body)
	{
		// Only starts the load. adsorbOnNeutralRewardedAdReady shows the ad and the other neutral
		// handlers deliver the result, through m_callback rather than the callback parameter.
		AdsorbAds.LoadNeutralAd(caption, body, false);
	}
	#endregion

	#region ADSORB EVENTS

	/// <summary>
	/// Shows the loaded ad at once under the same filter name, so ShowVideo's load and show form
	/// one step.
	/// </summary>
	private void adsorbOnNeutralRewardedAdReady( string filterName )
	{
		DebugExt.Log ("Adsorb Example - adsorbOnNeutralRewardedAdReady for filter '" + filterName + "', network: " + AdsorbAds.GetNeutralAdNetworkName( filterName ) + ", type: " + AdsorbAds.GetNeutralAdNetworkType( filterName ) + ", tags: " + AdsorbAds.GetNeutralAdNetworkTags( filterName ) + ", has GUI: " + AdsorbAds.DoesNeutralAdProvideGUI( filterName ) );
		AdsorbAds.ShowNeutralAd(null, filterName);
	}


	/// <summary>
	/// A load with no ad is reported as NO_MORE_VIDEO, after m_numVideo was already spent.
	/// </summary>
	private void adsorbOnNeutralRewardedAdUnavailable( string filterName )
	{
		DebugExt.Log ("adsorbOnNeutralRewardedAdUnavailable");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, NO_MORE_VIDEO, null);
		}
		QuitVideo();
	}


	/// <summary>
	/// A dismissed neutral ad is reported as success but with a null reward, so only
	/// adsorbOnNeutralRewardGranted delivers m_reward.
	/// </summary>
	private void adsorbOnNeutralRewardedAdDismissed( string filterName )
	{
		DebugExt.Log ("adsorbOnNeutralRewardedAdDismissed");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, null);
		}
		QuitVideo();
	}


	private void adsorbOnNeutralRewardedAdFailed( string filterName )
	{
		DebugExt.Log ("adsorbOnNeutralRewardedAdFailed");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, SHOW_FAIL, null);
		}
		QuitVideo();
	}


	private void adsorbOnNeutralRewardGranted( string filterName )
	{
		DebugExt.Log ("adsorbOnNeutralRewardGranted");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, m_reward);
		}
		QuitVideo();
	}
	#endregion


	#region Video, Back Reward

	/// <summary>
	/// Preloads a helper ad at most once per 120 s of Time.time, and only while none is ready. For
	/// example, after a load at 130 s, a call at 200 s returns early and a call at 250 s loads
	/// again. Both load handlers are added just before the load and each one removes both, so
	/// whichever result comes first ends the wait.
	/// </summary>
	public void CheckHelper()
	{
		if (m_helperAvailable)
			return;

		if (Application.isEditor)
		{
			m_helperAvailable = true;
			return;
		}

		float currTime = Time.time;
		if ((currTime - lastTimeChecked) < 120)
			return;
		lastTimeChecked = currTime;

		AdsorbEvents.adsorbOnHelperRewardedAdReady += onHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable += onHelperRewardedAdUnavailable;

		AdsorbAds.LoadHelperAd(Localization.Get("MOBILE_ADSORB_FREEGEM_CAPTION"), Localization.Get("MOBILE_ADSORB_ENTICEMENT_TEXT"), Localization.Get("MOBILE_ADSORB_REWARD"), Localization.Get("MOBILE_ADSORB_BUTTON_LABEL"), false);
	}

	/// <summary>
	/// m_helperAvailable stays true until ShowHelper starts a show in a build or a show fails.
	/// </summary>
	void onHelperRewardedAdReady(string filterName)
	{
		AdsorbEvents.adsorbOnHelperRewardedAdReady -= onHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable -= onHelperRewardedAdUnavailable;
		
		m_helperAvailable = true;
	}

	void onHelperRewardedAdUnavailable(string filterName)
	{
		AdsorbEvents.adsorbOnHelperRewardedAdReady -= onHelperRewardedAdReady;
		AdsorbEvents.adsorbOnHelperRewardedAdUnavailable -= onHelperRewardedAdUnavailable;
		
		m_helperAvailable = false;
	}

	#endregion

	#region Show Helper

	/// <summary>
	/// These show-result handlers are added for one helper show only, and each of the three removes
	/// all three.
	/// </summary>
	void AddHelperEvents()
	{
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed += onHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed += onHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted += onHelperRewardGranted;
	}

	void RemoveHelperEvents()
	{
		AdsorbEvents.adsorbOnHelperRewardedAdDismissed -= onHelperRewardedAdDismissed;
		AdsorbEvents.adsorbOnHelperRewardedAdFailed -= onHelperRewardedAdFailed;
		AdsorbEvents.adsorbOnHelperRewardGranted -= onHelperRewardGranted;
	}

	/// <summary>
	/// Unlike the neutral handlers, the helper and success handlers leave m_callback set and send
	/// null as the error.
	/// </summary>
	void onHelperRewardGranted(string filterName)
	{
		RemoveHelperEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_SUCCESS, null, m_reward);
		}
	}

	/// <summary>
	/// A failed show also marks the helper unavailable, so CheckHelper may load again once 120 s
	/// have passed since its last load.
	/// </summary>
	void onHelperRewardedAdFailed(string filterName)
	{
		m_helperAvailable = false;	
		RemoveHelperEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, null, m_reward);
		}
	}

	/// <summary>
	/// A dismissal gets its own STATE_DISMISS state, with the reward object still attached.
	/// </summary>
	void onHelperRewardedAdDismissed(string filterName)
	{
		RemoveHelperEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_DISMISS, null, m_reward);
		}
	}

	/// <summary>
	/// Returns with no callback when the cap is spent or no helper is ready. In a build the flag is
	/// cleared right after the show is requested, so further calls return until CheckHelper sees a
	/// new ad ready.
	/// </summary>
	public void ShowHelper(callbackVideo callback, GameResource _reward)
	{
		if(m_numVideoIncentive <= 0)
		{
			return;
		}

		if(!m_helperAvailable)
		{
			return;
		}

		DebugExt.Log("Try to Show Helper");

		m_callback = callback;

		m_reward = _reward;

		m_error = string.Empty;
		// skip video in case of editor
		if (Application.isEditor)
		{
			// The editor spends the cap and leaves m_helperAvailable true, so five editor shows
			// work and the sixth returns.
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, m_reward);
			m_numVideoIncentive--;
			return;
		}

		switch (API)
		{
			case AdAPI.Adsorb:
				AddHelperEvents();
				AdsorbAds.ShowHelperAd(null, null);
				m_helperAvailable = false;
				break;
		}

		m_numVideoIncentive--;
	}
	#endregion



	#region Success
	/// <summary>
	/// The helper's starts 120 s back, so that Init loads the helper ad at once; the success's starts
	/// at 0, so a success check in the first 120 seconds of play is skipped.
	/// </summary>
	private float lastTimeChecked = -120f;
	private float lastTimeSucessChecked;

	/// <summary>
	/// Uses the same preload gate as CheckHelper, with its own timer and flag, for the Success ad.
	/// These load handlers listen on the same SDK Success events as the ShowReward handlers.
	/// </summary>
	public void CheckSuccess()
	{
		if (m_successAvailable)
			return;

		if (Application.isEditor)
		{
			m_successAvailable = true;
			return;
		}

		float currTime = Time.time;
		if ((currTime - lastTimeSucessChecked) < 120)
			return;
		lastTimeSucessChecked = currTime;

		AdsorbEvents.adsorbOnSuccessRewardedAdReady += onSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable += onSuccessRewardedAdUnavailable;

		AdsorbAds.LoadSuccessAd(Localization.Get("MOBILE_ADSORB_SUCCESS_LEVEL"),Localization.Get("MOBILE_ADSORB_REWARD"), false);
	}

	void onSuccessRewardedAdReady(string filterName)
	{
		Debug.Log("success load sucess reward");
		AdsorbEvents.adsorbOnSuccessRewardedAdReady -= onSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable -= onSuccessRewardedAdUnavailable;

		m_successAvailable = true;
	}

	void onSuccessRewardedAdUnavailable(string filterName)
	{
		Debug.Log("fail load sucess reward");
		AdsorbEvents.adsorbOnSuccessRewardedAdReady -= onSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable -= onSuccessRewardedAdUnavailable;

		m_successAvailable = false;
	}

	#region Show Success
	/// <summary>
	/// Mirrors AddHelperEvents. The grant, fail and dismiss events here are the ones ShowReward
	/// also subscribes to, so while both are pending one event reaches both sets of handlers.
	/// </summary>
	void AddSuccessEvents()
	{
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed += onSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed += onSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted += onSuccessRewardGranted;
	}

	void RemoveSuccessEvents()
	{
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed -= onSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed -= onSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted -= onSuccessRewardGranted;
	}

	void onSuccessRewardGranted(string filterName)
	{
		RemoveSuccessEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_SUCCESS, null, m_reward);
		}
	}

	/// <summary>
	/// A failed show clears m_successAvailable, so CheckSuccess may load again after its 120 s
	/// gate.
	/// </summary>
	void onSuccessRewardedAdFailed(string filterName)
	{
		m_successAvailable = false;
		RemoveSuccessEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, null, m_reward);
		}
	}

	void onSuccessRewardedAdDismissed(string filterName)
	{
		RemoveSuccessEvents();
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_DISMISS, null, m_reward);
		}
	}

	/// <summary>
	/// Unlike ShowHelper, this has no count cap; in a build the ad shown is spent, so CheckSuccess
	/// loads another.
	/// </summary>
	public void ShowSuccess(callbackVideo callback, GameResource _reward)
	{
		if (!m_successAvailable)
		{
			return;
		}
		
		DebugExt.Log("Try to Show Success");
		
		m_callback = callback;
		m_reward = _reward;

		m_error = string.Empty;
		// skip video in case of editor
		if (Application.isEditor)
		{
			// The editor passes _reward and leaves m_successAvailable set, so editor shows repeat
			// without a new load.
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, _reward);
		}
		else
		{
			switch (API)
			{
				case AdAPI.Adsorb:
					AddSuccessEvents();
					AdsorbAds.ShowSuccessAd(null, null);
					m_successAvailable = false;
					break;
			}
		}
	}

	/// <summary>
	/// Adds all five reward-ad handlers before loading with the caller's achievement and reward
	/// text. QuitVideo removes them when any of the four end events arrives.
	/// </summary>
	void Adsorb_ShowReward(callbackVideo callback, string achievement, string reward)
	{
		AdsorbEvents.adsorbOnSuccessRewardedAdReady += adsorbOnSuccessRewardedAdReady;
		AdsorbEvents.adsorbOnSuccessRewardedAdUnavailable += adsorbOnSuccessRewardedAdUnavailable;
		AdsorbEvents.adsorbOnSuccessRewardedAdDismissed += adsorbOnSuccessRewardedAdDismissed;
		AdsorbEvents.adsorbOnSuccessRewardedAdFailed += adsorbOnSuccessRewardedAdFailed;
		AdsorbEvents.adsorbOnSuccessRewardGranted += adsorbOnSuccessRewardGranted;
		AdsorbAds.LoadSuccessAd(achievement, reward, false);
	}
	#endregion

	/// <summary>
	/// As the neutral ad, the reward ad is shown as soon as it is ready.
	/// </summary>
	private void adsorbOnSuccessRewardedAdReady(string filterName)
	{
		AdsorbAds.ShowSuccessAd(null, filterName);
	}

	/// <summary>
	/// Reports NO_MORE_VIDEO, although the ShowReward path spends no count.
	/// </summary>
	private void adsorbOnSuccessRewardedAdUnavailable(string filterName)
	{
		DebugExt.Log("adsorbOnSuccessRewardedAdUnavailable");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, NO_MORE_VIDEO, null);
		}
		QuitVideo();
	}

	/// <summary>
	/// Checks and marks in one call: the first call for an id records it and returns false, and
	/// later calls return true. No code here removes recorded ids.
	/// </summary>
	internal bool HasAlreadyHelp(int idStory)
	{
		if (levelHelped.Contains(idStory))
			return true;
		levelHelped.Add(idStory);
		return false;
	}

	/// <summary>
	/// A dismissed reward ad counts as STATE_FAIL with NO_ERROR and no reward, while a dismissed
	/// neutral ad counts as success. NO_ERROR tells it apart from SHOW_FAIL.
	/// </summary>
	private void adsorbOnSuccessRewardedAdDismissed(string filterName)
	{
		DebugExt.Log("adsorbOnSuccessRewardedAdDismissed");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, NO_ERROR, null);
		}
		QuitVideo();
	}

	private void adsorbOnSuccessRewardedAdFailed(string filterName)
	{
		DebugExt.Log("adsorbOnSuccessRewardedAdFailed");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_FAIL, SHOW_FAIL, null);
		}
		QuitVideo();
	}


	private void adsorbOnSuccessRewardGranted(string filterName)
	{
		DebugExt.Log("adsorbOnSuccessRewardGranted");
		if (m_callback != null)
		{
			m_callback.Invoke(STATE_SUCCESS, NO_ERROR, m_reward);
		}
		QuitVideo();
	}

	/// <summary>
	/// Shows an interstitial with no callback and spends one of the m_numVideo count that ShowVideo
	/// also uses. The count drops before the switch, in the editor too.
	/// </summary>
	public void showIncentive()
	{
		if (m_numVideo <= 0)
		{
			return;
		}
		m_numVideo--;

		switch (API)
		{
			case AdAPI.Adsorb:
				AdsorbAds.ShowInterstitialAd();
				break;
		}
	}

	#endregion
}
