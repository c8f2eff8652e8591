/*
 * Drives the popup shown before and after a level. Start reads the game state once to pick intro
 * or extro mode, and Populate sets the title, the objective recap and the buttons for that mode.
 * In extro mode a win quits by itself after two seconds. A loss may offer an end-game booster
 * through the UseEmerald button, whose AfterBuy callback applies it, and may offer a video helper.
 * In intro mode Continue can also share the level on Facebook. The button handlers end in
 * OnClickQuit, which triggers the "transition" animation, and OnEndQuit then calls NextStep.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class CinematicIntroExtro : MonoBehaviour 
{
	private enum eStateIntroExtro
	{
		intro,
		extro   
	}
	private eStateIntroExtro state;

	public List<ReminderObjective> m_recapAchievement;

	public UILabel title;

	public GameObject btnQuit;
	public GameObject btnContinue;
	public UILabel btnContinueLabel;
	public UILabel btnContinueLabelOG;
	public UILabel btnContinueLabelShare;
	public GameObject btnContinueOGClose;
	public GameObject btnBuy;
	public UILabel btnBuyTitle;
	public UILabel btnBuyPrice;
	public UISprite btnBuyIcon;
	public GameObject currencyGO;
	public UILabel currencyValue;

	public AudioClip soundQuit;

	private LevelDesc m_ld;
	private Score m_score;
	private Animator m_anim;

	//Extro various
	private BoosterData m_boosterData;
	private CatalogPackData m_pack;
	public UseEmerald m_btnBuyScript;

	void Start()
	{
		m_anim = GetComponent<Animator>();
		// Mode is fixed here; any game state other than intro counts as extro.
		state = (GameController.Instance.State == GameController.eStateGame.intro) ? 
			eStateIntroExtro.intro : eStateIntroExtro.extro;
		m_ld = GameController.Instance.levelDesc;
		if(GameController.Instance.GameplayBase != null)
		{
			m_score = GameController.Instance.Score;
		}

		Populate();
	}

	/// <summary>
	/// Does nothing in intro mode. In extro mode each initialised recap slot re-checks its
	/// objective.
	/// </summary>
	public void CheckCompletion()
	{
		if (state == eStateIntroExtro.intro)
		{
			return;
		}

		for (int i=0; i < m_recapAchievement.Count; i++)
		{
			if (m_recapAchievement[i].IsInitialised)
			{
				m_recapAchievement[i].CheckCompletion();
			}
		}
	}

	/// <summary>
	/// Removes the currency listener that Populate adds when a booster is offered. This is skipped
	/// when the GlobalEventListener instance is null.
	/// </summary>
	private void OnDestroy()
    {
        if (Singleton<GlobalEventListener>.Instance != null)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);
		}
	}

	private void OnUpdateHardCurrency(string currType)
    {
		// Refreshes the shown emerald count whatever currency type the event carries.
		int count = Singleton<PlayerDataController>.Instance.GetCount("currency", "hardcurrency");
		currencyValue.text = count.ToString();
	}

	private void Populate()
	{
		SetTitle();
		SetAchievements();

		if (state == eStateIntroExtro.extro)
		{
			btnContinueLabel.text = Localization.Get("COMMON_CONTINUE");
			btnContinueLabelOG.enabled = false;
			btnContinueLabelShare.enabled = false;
			btnContinueOGClose.SetActive(false);
			// On a win every button and the currency display are hidden, and onTimerContinueDone
			// quits after two seconds.
			if(m_score.HasWon)
			{
				btnContinue.SetActive(false);
				btnBuy.SetActive(false);
				btnQuit.SetActive(false);

				if(currencyGO != null)
				{
					currencyGO.SetActive(false);
				}

				Invoke("onTimerContinueDone", 2f);
			}
			else
			{
				// With no booster only Continue stays visible. With a booster, Continue is hidden
				// and Buy shows the current emerald count.
				m_boosterData = checkBoostCanBeUsed();
				if(m_boosterData == null)
				{
					// show continue button
					btnBuy.SetActive(false);
					btnQuit.SetActive(false);

					if(currencyGO != null)
					{
						currencyGO.SetActive(false);
					}
				}
				else
				{
					// show buy boost button
					btnContinue.SetActive(false);
					currencyValue.text = Singleton<PlayerDataController>.Instance.GetCount("currency", "hardcurrency").ToString();
					// Removing before adding keeps the handler registered once even if Populate
					// runs again.
					Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);
					Singleton<GlobalEventListener>.Instance.AddEventListener<string>(Constants.UPDATE_CURRENCY, OnUpdateHardCurrency);

					// set icon & name
					string boosterIcon = m_boosterData.icon;
					btnBuyIcon.spriteName = boosterIcon;
					// For example, booster "boost_add_time_endgame" looks up pack
					// "vtf_pack_boost_add_time_endgame". With no pack, the price label is left
					// unchanged.
					string packId = "vtf_pack_" + m_boosterData.id;
					m_pack = Singleton<CatalogDataController>.Instance.GetPackData(packId);
					if (m_pack != null)
					{
						btnBuyPrice.text = m_pack.cost.qty.ToString();
					}
					// AfterBuy ends the level after the combo booster instead of resuming, so it
					// gets the validate title; other boosters get the continue title.
					if (m_boosterData.id == "boost_add_combo_endgame")
                    {
						btnBuyTitle.text = Localization.Get("COMMON_BUY_VALIDATE");
					}
					else
					{
						btnBuyTitle.text = Localization.Get("COMMON_BUY_CONTINUE");
					}

					m_btnBuyScript.pack = m_pack;// contain prices
					m_btnBuyScript.Callback = AfterBuy;

				}
				// The video helper is only considered on a loss from story level 9 onward.
				if (m_ld.idStory > 8)
				{
					ShowVideoHelper();
				}
			}

			// Wired on both a win and a loss, though on a win the button is hidden.
			UIEventListener.Get(btnContinue).onClick = OnClickContinue;
		}
		else
		{
			btnQuit.SetActive(false);
			btnBuy.SetActive(false);
			if( currencyGO != null){
				currencyGO.SetActive(false);
			}
			// Sharing is offered only when logged in to Facebook, outside the tutorial, for a
			// level not yet shared. The main button then shares, while the small close button
			// continues without sharing.
			bool share = false;
			if (FB.IsLoggedIn && !TutorialManager.Instance.IsInTuto)
			{
				if (!PlayerDataController.Instance.CheckLevelShared(m_ld.id))
				{
					btnContinueLabel.enabled = false;
					btnContinueLabelOG.enabled = true;
					btnContinueLabelOG.text = Localization.Get("COMMON_READY");
					btnContinueLabelShare.enabled = true;
					btnContinueLabelShare.text = "& " + Localization.Get("COMMON_SHARE");
					btnContinueOGClose.SetActive(true);
					UIEventListener.Get(btnContinueOGClose).onClick = OnClickContinue;
					UIEventListener.Get(btnContinue).onClick = OnClickShare;
					share = true;
				} else {
					share = false;
				}
			}

			// Without sharing, the button shows a plain "ready" label and just continues.
			if (!share)
			{
				btnContinueLabel.enabled = true;
				btnContinueLabel.text = Localization.Get("COMMON_READY");
				btnContinueLabelOG.enabled = false;
				btnContinueLabelShare.enabled = false;
				btnContinueOGClose.SetActive(false);
				UIEventListener.Get(btnContinue).onClick = OnClickContinue;
			}
			AdsManager.Instance.CheckHelper();

			// Unless the player's level starts with "chap1", counterIncentive paces the incentive.
			// Starting at 0, four visits raise it to 4, and on the fifth (value above 3) the
			// incentive is shown and the counter reset.
			if(!PlayerDataController.Instance.GetLevel().StartsWith("chap1")) {

                if(PlayerDataController.Instance.counterIncentive > 3) {
                    AdsManager.Instance.showIncentive();
                    PlayerDataController.Instance.counterIncentive = 0;
                } else {
                    PlayerDataController.Instance.counterIncentive ++;
                }

                AdsManager.Instance.CheckSuccess();
			}

		}

		UIEventListener.Get(btnQuit).onClick = OnClickQuit;
	}

	private bool ShowBoosterAvailable()
	{
		return false;
	}

	private void onTimerContinueDone()
	{
		OnClickQuit();
	}

	/// <summary>
	/// Boss levels challenge the chapter's character and other levels call PlayLevel. Either way
	/// the level is marked shared and the flow continues.
	/// </summary>
	public void OnClickShare(GameObject g = null)
	{
		if (GameplayBase.IsBoss(m_ld.gameplay))
		{
			string chapterId = MapDataController.Instance.GetBossChapterFromLevel(m_ld.id);
			OpenGraphManager.Instance.ChallengeACharacter(chapterId);
		}
		else
		{
			OpenGraphManager.Instance.PlayLevel(m_ld.id);
		}

		PlayerDataController.Instance.SharedLevel(m_ld.id);
		OnClickContinue(g);
	}

	/// <summary>
	/// Broadcasts "tuto_click_reminder" with an empty payload, then runs the same quit animation as
	/// Quit.
	/// </summary>
	public void OnClickContinue(GameObject g = null)
	{
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("tuto_click_reminder", string.Empty);
		OnClickQuit(g);
	}

	public void OnClickQuit(GameObject g = null)
	{
		m_anim.SetTrigger("transition");

		if(soundQuit != null)
		{
			SoundHandler.Instance.PlaySound(soundQuit);
		}
	}

	/// <summary>
	/// The popup is closed here only in intro mode, before NextStep.
	/// </summary>
	public void OnEndQuit()
	{
		// close loading for challenge
		if (state == eStateIntroExtro.intro)
		{
			PopupManager.ClosePopup();
		}

		GameController.Instance.NextStep();
	}

	/// <summary>
	/// Tracks the booster use by story level. For example, idStory 12 with "boost_add_time_endgame"
	/// gives "LEVEL_12" and "USE_BOOSTER_BOOST_ADD_TIME_ENDGAME". The combo booster is applied and
	/// then quits through the animation. Other boosters close the popup and resume play before
	/// being applied.
	/// </summary>
	public void AfterBuy()
	{
		int idStory = GameController.Instance.levelDesc.idStory;
		TrackerManager.TrackEvent("LEVEL", 
			"LEVEL_" + idStory, 
			"USE_BOOSTER_" + m_boosterData.id.ToUpper(), 
			string.Empty, 
			string.Empty);
		if (m_boosterData.id == "boost_add_combo_endgame")
		{
			BoostManager.Instance.ApplyEndGameBooster(m_boosterData);
			OnClickQuit();
		}
		else
		{
			PopupManager.ClosePopup();
			// continue for other boosts
			GameController.Instance.Resume();
			BoostManager.Instance.ApplyEndGameBooster(m_boosterData);
		}
	}

	/// <summary>
	/// Only an extro loss gets a title key, from GetLoseTitle. The intro title is cleared.
	/// </summary>
	private void SetTitle()
	{
		string titleText = string.Empty;
		if (state == eStateIntroExtro.extro)
		{
			if (m_score.HasWon)
			{
				titleText = string.Empty;
			} else {
				titleText = GetLoseTitle();
			}
			titleText = Localization.Get(titleText);
			title.text = titleText;
		}
		else
		{
			title.text = string.Empty;
		}
	}

	/// <summary>
	/// With more than one objective, the last key in enumeration order that is neither "blitz" nor
	/// "points" decides, and if it failed its lose title is returned. For example, {points: false,
	/// time: false} gives FINISH_LOSE_TITLE_ACH_TIME. Success, an unknown key or a single objective
	/// gives the score title.
	/// </summary>
	private string GetLoseTitle()
	{
		Dictionary<string, bool> successObjectives = GameController.Instance.guiBas.objectiveManager.GetObjectiveSuccess();
		if (successObjectives.Count > 1)
		{
			bool success = false;
			string objective = string.Empty;
			foreach (string key in successObjectives.Keys)
			{
				if (key == "blitz")
				{
					continue;
				}
				if (key == "points")
				{
					continue;
				}

				success = successObjectives[key];
				objective = key;
			}
			if (!success)
			{
				switch(objective)
				{
				case "time":
					return "FINISH_LOSE_TITLE_ACH_TIME";
				case "objects":
					return "FINISH_LOSE_TITLE_ACH_OBJECTS";
				case "hits":
					return "FINISH_LOSE_TITLE_ACH_HITS";
				case "combos":
					return "FINISH_LOSE_TITLE_ACH_COMBO";
				}
			}
		}
		return "FINISH_LOSE_TITLE_ACH_SCORE";
	}

	/// <summary>
	/// Needs three recap slots. Two or more achievements fill slots 1 and 2 and hide slot 0, so
	/// only the first two are shown. A single achievement fills slot 0 and hides the other slots.
	/// </summary>
	private void SetAchievements()
	{
		List<CData> achievements = m_ld.achievements;
		bool isIntro = (state == eStateIntroExtro.intro);
		if (achievements.Count > 1)
		{
			m_recapAchievement[0].gameObject.SetActive(false);
			m_recapAchievement[1].SetObjective(achievements[0], false, isIntro);
			m_recapAchievement[2].SetObjective(achievements[1], false, isIntro);
		}
		else
		{
			m_recapAchievement[0].SetObjective(achievements[0], false, isIntro);
			m_recapAchievement[1].gameObject.SetActive(false);
			m_recapAchievement[2].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks candidates in order and returns the first that fits. First is extra time when objects
	/// remain and the time objective failed outside blitz, then extra hits when the hits objective
	/// failed. Next is extra time in blitz when objects remain, and last the combo booster when
	/// every other achievement is complete. Each candidate must be listed in boostsEndGame. Show
	/// mode or an empty list offers none.
	/// </summary>
	private BoosterData checkBoostCanBeUsed()
	{
		if (Singleton<PlayerDataController>.Instance.SHOW_MODE)
		{
			return null;
		}

		GameController gc = GameController.Instance;

		if (m_ld.boostsEndGame == null || m_ld.boostsEndGame.Count == 0)
		{
			return null;
		}

		List<string> boosters = m_ld.boostsEndGame;
		// Counts both finds and misses. For example, 8 found plus 2 missed against 12 to find
		// still counts as unfinished.
		int objectsProcessed = gc.GameplayBase.Score.nbObjectsFound + gc.GameplayBase.Score.currentMiss;
		int objectToFound = m_ld.objectToFound;
		CData achiev;

		if (objectsProcessed < objectToFound && !GameplayBase.IsBlitz(m_ld.gameplay))
		{
			achiev = m_ld.GetAchievement("time");
			if (achiev != null && !GameController.Instance.guiBas.objectiveManager.GetCompletion("time") && boosters.IndexOf("boost_add_time_endgame") != -1)
			{
				return EntitiesDataController.Instance.GetBoostData("boost_add_time_endgame");
			}

			achiev = m_ld.GetAchievement("hits");
			if (achiev != null && !GameController.Instance.guiBas.objectiveManager.GetCompletion("hits"))
			{
				if (boosters.IndexOf("boost_add_hits_endgame") != -1)
				{
					return EntitiesDataController.Instance.GetBoostData("boost_add_hits_endgame");
				}
				// The first hits booster is preferred when both are listed.
				if (boosters.IndexOf("boost_add_hits_endgame2") != -1)
				{
					return EntitiesDataController.Instance.GetBoostData("boost_add_hits_endgame2");
				}
			}
		}
		
		if (GameplayBase.IsBlitz(m_ld.gameplay) && objectsProcessed < objectToFound && boosters.IndexOf("boost_add_time_endgame") != -1)
		{
			return EntitiesDataController.Instance.GetBoostData("boost_add_time_endgame");
		}

		achiev = m_ld.GetAchievement("combos");
		if (achiev != null)
		{
			// Stays true only if every achievement other than the combo one reports completion;
			// the combo objective itself isn't checked.
			bool otherAch = true;
			for (int i=0;i<m_ld.achievements.Count;i++)
			{
				if (otherAch && m_ld.achievements[i] != achiev && !GameController.Instance.guiBas.objectiveManager.GetCompletion(m_ld.achievements[i].type))
				{
					otherAch = false;
				}
			}
			if (otherAch && boosters.IndexOf("boost_add_combo_endgame") != -1)
			{
				return EntitiesDataController.Instance.GetBoostData("boost_add_combo_endgame");
			}
		}

		return null;
    }

    /// <summary>
    /// Skipped once HasAlreadyHelp reports the story level. Otherwise it offers the time booster
    /// when that is the pending booster, or else a bomb booster matching puzzle or other gameplay.
    /// </summary>
    public void ShowVideoHelper() 
    {
        if(m_boosterData!=null && m_boosterData.id == "boost_add_time_endgame" && !AdsManager.Instance.HasAlreadyHelp(m_ld.idStory))
        {
        	AdsManager.Instance.ShowHelper(CallbackVideoHelper, new GameResource("booster","boost_add_time_endgame",1));
        }
        else if(!AdsManager.Instance.HasAlreadyHelp(m_ld.idStory))
		{
			if(GameplayBase.IsPuzzle(m_ld.gameplay))
			{
				AdsManager.Instance.ShowHelper(CallbackVideoHelper, new GameResource("booster","boost_bombe_puzzle",1));
			}
			else
			{
				AdsManager.Instance.ShowHelper(CallbackVideoHelper, new GameResource("booster","boost_bombe",1));
			}
		}
    }
	
    /// <summary>
    /// On success a pending time booster is applied as if bought. Otherwise a non-null reward is
    /// credited and the rewards popup is shown. Other states only log.
    /// </summary>
    private void CallbackVideoHelper(string state, string error, GameResource reward) 
    {
    	DebugExt.Log("report callback state:" + state + ", error:" + error + ", reward qty : " + (reward==null?" null ":reward.qty.ToString()));
    	// success -> set reward
    	if(state == AdsManager.STATE_SUCCESS)
    	{
    		if(m_boosterData!=null && m_boosterData.id == "boost_add_time_endgame")
	        {
	        	AfterBuy();
	        }
        	else
        	{
        		// Send reward to player
	        	if(reward != null)
	        	{
	        		Singleton<PlayerDataController>.Instance.AddResource(reward);
	        		// and set プレファブ value!
	        		RewardAdsPopup.reward = new GameResource(reward.type,reward.value,reward.qty);
	        	}
	        	PopupManager.ShowPopup("popup_rewards_ads");
        	}
    	}
    }
}
