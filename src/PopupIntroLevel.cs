/*
 * Level intro popup for the current level. Start loads the level description into m_ld. Populate
 * then fills the title, target score, objectives, preview, booster slots and earned stars, and
 * subscribes to booster quantity updates so a bought booster refreshes its count with a short
 * effect. Play spends the launch cost (skipped in debug mode) and, after the play effect, closes
 * every popup and either replays or launches the level. Without enough lives, the lives pack popup
 * opens instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupIntroLevel : MonoBehaviour 
{
	public UILabel m_title;
	public UILabel m_objectivePoints;

	public List<BoostView> m_boosters;
	public List<UILabel> m_objectives;
	public List<UISprite> m_stars;
	
	public GameObject btn_quit;
	public GameObject btn_play;

	public UITexture preview;

	public UILabel m_txtNoBooster;

	public List<UISprite> m_objectiveArrows;

	public Leaderboard learderboard;

	[SerializeField]
	private GameObject playLevelFx;

	private LevelDesc m_ld;
	private GameObject m_fx;
	private float playLevelFxDuration;

	void Start() 
	{
		string curLevel = Singleton<PlayerDataController>.Instance.GetLevel();
		m_ld = Singleton<MapDataController>.Instance.GetLevelDesc(curLevel);

		Populate();
		// The effect length sets both the launch delay and how long a booster effect stays.
		// Without an Animation clip it remains 0, so neither waits.
		if (playLevelFx!=null && playLevelFx.GetComponent<Animation>()!=null && playLevelFx.GetComponent<Animation>().clip!=null)
			playLevelFxDuration = playLevelFx.GetComponent<Animation>().clip.length;

		learderboard.Init(m_ld);
	}

	/// <summary>
	/// Stops the pending removal and destroys any booster effect still shown when the popup goes
	/// away, and drops the booster quantity listener however the popup was closed.
	/// </summary>
	void OnDestroy()
	{
		CancelInvoke("RemoveFxOnBooster");
		RemoveFxOnBooster();
		if (Singleton<GlobalEventListener>.Instance != null)
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
	}
	
	public void Populate() 
	{
		SetLocalization();
		SetObjectives();
		SetPreview();
		SetBoosters();
		SetStars();

		UIEventListener.Get(btn_play).onClick = OnClickPlay;
		UIEventListener.Get(btn_quit).onClick = OnClickQuit;

		// Quit and Play remove this listener; closing the popup any other way leaves it to
		// OnDestroy.
		Singleton<GlobalEventListener>.Instance.AddEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
	}

	private void OnClickQuit(GameObject o = null )
	{
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
		PopupManager.ClosePopup();
	}

	private void OnClickPlay(GameObject o = null)
	{
		if( CheckCostLevel() )
		{
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
			StartCoroutine(LaunchLevel());
		}
		else
		{
			PopupManager.ShowPopup("livesPack");
		}
	}

	IEnumerator LaunchLevel()
	{
		// Quit and Play are disabled during the effect so the popup cannot close, nor the launch
		// be paid and started again, while the launch is pending.
		GameObject go = NGUITools.AddChild(btn_play, playLevelFx);
		btn_quit.GetComponent<Collider>().enabled = false;
		btn_play.GetComponent<Collider>().enabled = false;
		// Waits the effect length before closing popups, so the effect added under the play button
		// can play out.
		yield return new WaitForSeconds(playLevelFxDuration);

		PopupManager.CloseAllPopups();

		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// In the "game" scene the level is replayed. From any other scene the replay flag is
		// cleared before launching.
		if(sceneName == "game")
		{
			Singleton<GameController>.Instance.Replay();
		}   
		else
		{
			Singleton<PlayerDataController>.Instance.Player.replay = false;
			Singleton<PlayerDataController>.Instance.LaunchLevel();
		}
	}

	/// <summary>
	/// Uses the result of Spend on the level's launch costs as the answer. In debug mode nothing is
	/// spent and the answer is true.
	/// </summary>
	private bool CheckCostLevel()
	{
		bool enoughLives = true;
		if(Singleton<PlayerDataController>.Instance.DEBUG_MODE)
		{
			return enoughLives;
		}

		List<GameResource> costs = m_ld.costsLaunch;
		enoughLives = Singleton<PlayerDataController>.Instance.Spend(costs);

		return enoughLives;

	}

	private void SetLocalization()
	{
		m_title.text = TextUtil.GetLocalization("LEVEL_TITLE", new string[,]{{"[LEVEL_NUMBER]", m_ld.idStory.ToString()}});
		int nbStars = Singleton<PlayerDataController>.Instance.GetLevelStarCount(m_ld.id);
		// Capped at 2 so the index stays within the first three score steps: 0 stars shows
		// scoreSteps[0], 1 shows [1], and 2 or more show [2]. Only the arrow at that index is
		// enabled.
		if (nbStars > 2)
			nbStars = 2;

		int objectivePoints = m_ld.scoreSteps[nbStars];

		// {0,0:N0} adds group separators, so 12500 shows as 12,500 in an English culture.
		m_objectivePoints.text = Localization.Get("GUI_TOP_OBJECTIVE") + " " + string.Format("{0,0:N0}", objectivePoints);

		ShowObjectiveArrow(nbStars);
	}

	void ShowObjectiveArrow(int nbStars)
	{
		for (int i=0; i<3; i++)
		{
			m_objectiveArrows[i].enabled = (i==nbStars);
		}
	}

	/// <summary>
	/// Rebuilds only the objective texts; the title and target score are not refreshed here.
	/// </summary>
	private void OnLocalize()
	{
		SetObjectives();
	}

	private void SetObjectives()
	{
		int nb_achievements = m_ld.achievements.Count; 
		string txtObjective;
		string value;

		CData d;

		// Always fills three labels. Slots past the achievement count get empty text, and so does
		// an achievement type not handled below.
		for (int i=0; i<3; i++)
		{
			if (i>=nb_achievements)
			{
				m_objectives[i].text = string.Empty;
			}
			else
			{
				d = m_ld.achievements[i];
				txtObjective = string.Empty;
				switch(d.type)
				{
				case "points":
					// Score objectives are reformatted with separators, while other types pass
					// their raw value into the template. Blitz levels also insert blitzTime as
					// [VALUE2].
					value = string.Format("{0:N0}", int.Parse(d.value));
					if (GameplayBase.IsBlitz(m_ld.gameplay))
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_SCORE_BLITZ",  new string[,]{{"[VALUE]", value}, {"[VALUE2]", m_ld.blitzTime.ToString()}});
					}
					else
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_SCORE",  new string[,]{{"[VALUE]", value}});
					}
					break;
				case "time":
					if (GameplayBase.IsDiff(m_ld.gameplay))
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_TIME_DIFF",  new string[,]{{"[VALUE]", d.value}});
					}
					else
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_TIME",  new string[,]{{"[VALUE]", d.value}});
					}
					break;
				case "combos":
					txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_COMBO",  new string[,]{{"[VALUE]", d.value}});
					break;
				case "objects":
					if (GameplayBase.IsDiff(m_ld.gameplay))
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_OBJECT_DIFF",  new string[,]{{"[VALUE]", d.value}});
					}
					else
					{
						txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_OBJECT",  new string[,]{{"[VALUE]", d.value}});
					}
					break;
				case "hits":
					txtObjective = TextUtil.GetLocalization("POPUP_INTRO_ACH_HITS",  new string[,]{{"[VALUE]", d.value}});
					break;
				}
				m_objectives[i].text = txtObjective;
			}
		}
	}
	
	private void SetBoosters()
	{
		List<string> toBuy = new List<string>();

		// In show mode the list stays empty, so only the no-booster text appears.
		if ( !Singleton<PlayerDataController>.Instance.SHOW_MODE )
		{
			// list all available boosters
			BoosterData d = null;
			foreach(string b in m_ld.boostsInGame)
			{
				d = Singleton<EntitiesDataController>.Instance.GetBoostData( b );
				//if booster has required conditions
				if( Singleton<PlayerDataController>.Instance.CheckCost( d.unlockConditions ) )
				{
					if (b!="boost_shield")
						toBuy.Add(b);
				}
			}
		}

		int nbBooster = toBuy.Count;
		int firstBooster = 0;
		// Offset into m_boosters so each count uses its own run of slots: 1 booster uses slot 5, 2
		// use slots 1 and 2, and 3 use slots 4 to 6. Any other count starts at slot 0.
		switch (nbBooster)
		{
		case 3:
			firstBooster = 4;
			break;
		case 2:
			firstBooster = 1;
			break;
		case 1:
			firstBooster = 5;
			break;
		}

		for(int i=0; i<m_boosters.Count; i++)
		{
			m_boosters[i].gameObject.SetActive( false );
		}

		if ( nbBooster == 0)
		{
			m_txtNoBooster.gameObject.SetActive(true);
			return;
		}

		// The first three positions pick ids by fixed preference rather than list order. For
		// example, position 0 shows "boost_hint_ho" if it is in the list and "boost_hint_puzzle"
		// otherwise. From position 3 on, the list id is used as is.
		for( int i=0; i<nbBooster; i++)
		{
			string idBooster = toBuy[i];
			switch (i)
			{
			case 0:
				if (toBuy.IndexOf("boost_hint_ho")!=-1)
					idBooster = "boost_hint_ho";
				else
					idBooster = "boost_hint_puzzle";
				break;
			case 1:
				if (toBuy.IndexOf("boost_bombe")!=-1)
					idBooster = "boost_bombe";
				else if (toBuy.IndexOf("boost_bombe_puzzle")!=-1)
					idBooster = "boost_bombe_puzzle";
				else
					idBooster = "boost_easy_combo";
				break;
			case 2:
				if (toBuy.IndexOf("boost_easy_combo")!=-1)
					idBooster = "boost_easy_combo";
				else
					idBooster = "boost_add_time_ingame";
				break;
			}

			string imgName = BoostManager.GetSpriteNameBooster(idBooster);
			int qty = Singleton<PlayerDataController>.Instance.GetCount("booster", idBooster);
			DebugExt.Log("show boost qty qty for type " + idBooster + " : " + qty);
			
			BoostView booster = m_boosters[firstBooster + i];
			booster.gameObject.SetActive( true );
			booster.SetSprite( imgName );
			booster.SetQty(qty);
			booster.SetBuyBtn(true);
			booster.boosterId = idBooster;
		}
	}

	void OnUpdateBoosterQty(GameResource gameResource)
	{
		BoostView boostView;
		for( int i = 0; i<m_boosters.Count; i++ )
		{
			boostView = m_boosters[i];
			if(boostView == null)
			{
				continue;
			}

			// Matched on the resource's value; every view holding that booster id gets the fresh
			// count.
			if (boostView.boosterId == gameResource.value)
			{
				int qty = Singleton<PlayerDataController>.Instance.GetCount("booster", boostView.boosterId);
				boostView.SetQty(qty);

				// Only one effect exists at a time. A pending removal is cancelled and the old
				// effect destroyed before the new one is attached. Removal is then scheduled after
				// the effect length.
				if (m_fx!=null)
				{
					CancelInvoke("RemoveFxOnBooster");
					NGUITools.Destroy(m_fx);
					m_fx = null;
				}
				m_fx = NGUITools.AddChild(boostView.gameObject, playLevelFx);
				Invoke("RemoveFxOnBooster", playLevelFxDuration);
			}
		}
	}

	// destroy the fx play level before animation ended if player clicked on play button
	public void RemoveFxOnBooster()
	{
		// The null check means that when both the scheduled Invoke and OnDestroy call this, the
		// second call does nothing.
		if (m_fx!=null)
		{
			NGUITools.Destroy(m_fx);
			m_fx = null;
		}
	}

	private void SetPreview()
	{
		string idPreview = m_ld.preview;
		string suffix = ".preview";
		// For example, preview id "forest" on a puzzle level loads
		// "master.resource.level_new.graph.forest.preview_puzz"; other levels use just ".preview".
		if (GameplayBase.IsPuzzle(m_ld.gameplay))
			suffix += "_puzz";

		Texture txPreview = Singleton<ResourceDataController>.Instance.Load<Texture>( "master.resource.level_new.graph." + idPreview + suffix );
		// Assigned even if Load returns null.
		preview.mainTexture = txPreview;
	}

	private void SetStars()
	{
		int nbStar = Singleton<PlayerDataController>.Instance.GetLevelStarCount(m_ld.id);
		// Capped at 3 to match the three star sprites. Stars beyond the count keep their current
		// sprite.
		if (nbStar>3)
			nbStar = 3;

		for(int i=1; i<=nbStar; i++)
		{
			m_stars[i-1].spriteName = "star";
		}
	}

}
