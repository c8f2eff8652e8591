/*
 * Chapter-unlock popup for the current chapter. Start takes the chapter and its barrier, and
 * Populate compares the barrier's star requirement with the player's stars. A player short of
 * stars is offered to buy the unlock with hard currency, priced per missing friend ticket, or to
 * open the free-emerald popup; a player with enough stars gets a plain OK. Both paths end in
 * GetBarrierRewardAndQuit, which records the barrier, grants its rewards, saves, syncs the profile
 * and shows the unlock cinematic. Later chapters can show a one-hour half-price promotion, whose
 * countdown Update refreshes about once a second.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockChapterPopup : MonoBehaviour
{
	public UILabel title;
	public UILabel chapterDesc;
	public UILabel textFriends;
	public UILabel unlocked;
	public UILabel titleStar;
	public UILabel descStar;

	public UITexture character;
	public UISprite star;
	public UISprite littleStar;
	public UISprite check;
	public UISprite fondstar;
	public UISprite pictoVideo;

	public GameObject btnOk;
	public GameObject btnAsk;
	public GameObject btnClose;
	public GameObject btnBuy;



	public UILabel priceChapter;
	public UILabel priceChapterFull;
	public UILabel textTimeLeft;

	public UISprite redLine;
	public UISprite percentage;

	/// <summary>
	/// Set in Start from the current chapter; Populate and the click handlers read its conditions
	/// and rewards.
	/// </summary>
	private Barrier m_barrier;
	private ChapterData m_currentChapter;

	private PlayerDataController pdc;
	/// <summary>
	/// Non-null means the half-price promotion is live; OnClickBuy halves the price and Update runs
	/// the countdown only while it is set.
	/// </summary>
	private PlayerDesc.PromotionData m_promo;


	/// <summary>
	/// Time of the last countdown refresh; Update compares against it so refreshes happen at most
	/// about once per second.
	/// </summary>
	private System.DateTime timeLastUpdate;



	void Start()
	{
		pdc =  Singleton<PlayerDataController>.Instance;


		MapDataController mdc = Singleton<MapDataController>.Instance;
		m_currentChapter = Singleton<MapChapterSetter>.Instance.CurrentChapter;
		m_barrier = m_currentChapter.barrier;


		// Populate needs pdc, m_currentChapter and m_barrier, so it must run after they are
		// assigned.
		Populate();

		timeLastUpdate = System.DateTime.Now;
	}


	void Populate()
	{
		int chapterBarrierStars = GetBarrierStars();
		int chapterBarrierTickets = GetBarrierTickets();

		int chapterStarCount = pdc.GetChapterStarCount(m_currentChapter.id);
		List<string> requestAccepterd = pdc.GetRequestAccepted(m_currentChapter.id);


		int iCountFriendPresentInGame = pdc.GetCount("friend", m_currentChapter.id);

		//If not enough Stars
		if(chapterBarrierStars > chapterStarCount)
		{
			title.text = TextUtil.GetLocalization("POPUP_UNLOCK_CHAPTER_TITLE" , new string[,]{{"[REQUIRED_TICKETS]" , chapterBarrierTickets.ToString() }}); 
			// Each friend already in game lowers the price: a cost of 10 with 5 tickets and 2
			// friends gives 10 × 3 = 30.
			int iPrice = GetBarrierCost() * (chapterBarrierTickets - iCountFriendPresentInGame);

			priceChapter.text = iPrice.ToString();

			// Promotions only apply when idStory is above 4; keys use idStory + 1, so idStory 5
			// gives PROMO_CHAPTER_6.
			if(m_currentChapter.idStory > 4)
			{

				m_promo = pdc.GetPromotionData("PROMO_CHAPTER_" + (m_currentChapter.idStory+1));

				if( m_promo == null)
				{
					// Random.Range(0, 100) returns 0 to 99, so values 67 to 99 start a promo: a 33
					// in 100 chance each time the popup opens without saved promo data.
					if(UnityEngine.Random.Range(0, 100) > 66)
					{
        				m_promo = pdc.SetLastTimePromoShown("PROMO_CHAPTER_" + (m_currentChapter.idStory+1),"start");
						pdc.SaveData();
					}
				}
				
				if(m_promo != null)
				{
					//AFFICHER LA PROMO;
					
					System.DateTime date = System.DateTime.Now;
					System.DateTime.TryParse (m_promo.date, out date);
					
					// A promo older than one hour is dropped for this popup, leaving the full
					// price shown.
					if(System.DateTime.Now.Subtract(date).TotalHours >= 1)
					{
						m_promo = null;
					}
					else
					{
						priceChapterFull.text = iPrice.ToString();
						// Integer halving shows 31 as 15, matching the price OnClickBuy charges.
						priceChapter.text = (iPrice / 2).ToString();
						
						redLine.enabled = true;
						percentage.enabled = true;
						priceChapterFull.enabled = true;
						textTimeLeft.enabled = true;
						// The text is cleared, then filled at once by UpdatePromoTime rather than
						// waiting for Update.
						textTimeLeft.text = string.Empty;
						UpdatePromoTime();

					}
					
				}
				
				
				
			}





			textFriends.text = TextUtil.GetLocalization("POPUP_UNLOCK_CHAPTER_DESC" , new string[,]{{"[NB_FRIENDS]" , chapterBarrierTickets.ToString() }}); 

			titleStar.text = TextUtil.GetLocalization("POPUP_UNLOCK_CHAPTER_TITLE_STAR" , new string[,]{{"[REQUIRED_STARS]" , chapterBarrierStars.ToString() }}); 

			// Positive here, since this branch runs only when the barrier needs more stars than
			// the player has.
			int iDiff = chapterBarrierStars - chapterStarCount;
			descStar.text = TextUtil.GetLocalization("POPUP_UNLOCK_CHAPTER_DESC_STAR" , new string[,]{{"[VALUE_STARS]" , iDiff.ToString() }});

			

			chapterDesc.text = Localization.Get("POPUP_UNLOCK_CHAPTER_BUY");

			star.enabled = false;
			unlocked.enabled = false;

			btnOk.SetActive(false);
			check.enabled = false;

			UIEventListener.Get(btnBuy).onClick = OnClickBuy;
			UIEventListener.Get(btnAsk).onClick = OnClickVideo;

		}
		else
		{
			// With enough stars, the buy and video paths are hidden and only OK and close remain.
			fondstar.enabled = false;

			star.gameObject.SetActive (true);
			unlocked.enabled = true;
			unlocked.gameObject.SetActive (true);
			unlocked.text = Localization.Get("POPUP_UNLOCK_CHAPTER_STAR_OK");

			chapterDesc.enabled = false;
			btnAsk.SetActive(false);
			pictoVideo.gameObject.SetActive (false);

			TrackerManager.TrackEvent( "CHAPTER" ,  "CHAPTER_" + (m_currentChapter.idStory+1), "UNLOCK_STARS" );

			title.text = Localization.Get("POPUP_UNLOCK_CHAPTER_FRIENDS_BUY_OK");


			btnBuy.SetActive(false);
			btnAsk.SetActive(false);

			textFriends.enabled = false;
			textFriends.text = string.Empty;

			titleStar.enabled = false;
			descStar.enabled = false;
			chapterDesc.enabled = false;

			littleStar.enabled = false;



			UIEventListener.Get(btnOk).onClick = OnClickOk; 

		}

		UIEventListener.Get(btnClose).onClick = OnClickQuit;

	}


	void UpdatePromoTime()
	{
		if(m_promo != null)
		{
			int iMinutesLeft = 0;
			int iSecondsLeft = 0;
			
			System.DateTime date = System.DateTime.Now;
			System.DateTime.TryParse (m_promo.date, out date);
			
			// Remaining time is the promo start plus one hour, minus now.
			System.TimeSpan duration = date.AddHours(1).Subtract(System.DateTime.Now);
			
			
			if(duration.TotalHours >= 0)
			{
				// With 25 min 30.5 s left this gives 25 minutes and 1530 - 1500 = 30 seconds,
				// shown as 25 min 30 s.
				iMinutesLeft = (int)duration.TotalMinutes;
				
				if(iMinutesLeft < 0)
				{
					iMinutesLeft = 0;
				}
				
				iSecondsLeft = (int)duration.TotalSeconds - iMinutesLeft * 60;
				
				if(iSecondsLeft < 0)
				{
					iSecondsLeft = 0;
				}
				
				string sText = Localization.Get ("POPUP_PROMO_TIME");

				sText = sText.Replace("[TIME]", string.Format("{0:00} min {1:00} s", iMinutesLeft, iSecondsLeft));
				
				textTimeLeft.text = sText; 
				
			}
			
			// Stamped even after time runs out, so Update keeps polling once per second while
			// m_promo is set.
			timeLastUpdate = System.DateTime.Now;
		}
		else
		{
			textTimeLeft.text = string.Empty;
		}
	}

	int GetBarrierCost()
	{
		// The pack id joins a fixed prefix with the chapter id; a missing pack falls back to a
		// cost of 10 per ticket.
		string packId = "vtf_pack_friend_"+m_currentChapter.id;
		CatalogPackData packData = Singleton<CatalogDataController>.Instance.GetPackData(packId);

		if(packData == null)
		{
			return 10;

		}

		return packData.cost.qty;
	}

	int GetBarrierTickets()
	{
		// The first friend-type condition wins; with none, 0 tickets are returned.
		foreach (GameCondition condition in m_barrier.conditions)
		{
			if(condition.resource.type == "friend")
			{
				return condition.resource.qty;
			}
		}

		return 0;
	}

	int GetBarrierStars()
	{
		// Same first-match lookup for the star condition, returning 0 when there is none.
		foreach (GameCondition condition in m_barrier.conditions)
		{
			if(condition.resource.type == "star")
			{
				return condition.resource.qty;
			}
		}
		
		return 0;
	}


	///*************************************
	///EVENT PART
	///*************************************
	public void OnClickQuit(GameObject o = null)
	{
		PopupManager.ClosePopup();
	}

	public void OnClickVideo(GameObject o = null)
	{
		PopupManager.ClosePopup();
		PopupManager.ShowPopup ("popup_free_emerald");
	}

	public void OnClickBuy(GameObject o = null)
	{
		int chapterBarrierTickets = GetBarrierTickets();
		int iCountFriendPresentInGame = pdc.GetCount("friend", m_currentChapter.id);
		// Recomputed at click time with Populate's formula, so a change in friend count since
		// opening changes the charge.
		int price = (GetBarrierCost()) * (chapterBarrierTickets - iCountFriendPresentInGame);

		
		if(m_promo != null)
		{
			price/=2;
		}
		
		// On a failed spend nothing is unlocked and the emerald pack popup is shown instead.
		bool bOkay = pdc.Spend(new GameResource("currency","hardcurrency",price));

		
		if(bOkay)
		{
			//Reward Chapter & delete barrier from playerdata
			GetBarrierRewardAndQuit();
			TrackerManager.TrackEvent( "CHAPTER" ,  "CHAPTER_" + (m_currentChapter.idStory+1), "UNLOCK_BUY" );
			TrackerManager.TrackEvent( "CHAPTER" ,  "CHAPTER_" + (m_currentChapter.idStory+1), "BUY_"+(chapterBarrierTickets - iCountFriendPresentInGame)+"_FRIEND" );
			

		}
		else
		{

			PopupManager.ShowPopup ("emeraldPack");
		}
	}


	public void OnClickOk(GameObject o = null)
	{
		GetBarrierRewardAndQuit();

	}

	private void GetBarrierRewardAndQuit()
	{
		// Saving happens before the server sync, so local data already holds the barrier resource
		// and rewards whatever the sync does.
		this.pdc.AddResource (new GameResource ("barrier", m_currentChapter.id, 1));

		this.pdc.AddResource (m_barrier.rewards);

		this.pdc.SaveData ();

		// Both sync callbacks only log, and the cinematic popup opens without waiting for them.
		string passport = WSAuth.createPassport ();
		Singleton<ServerLink>.Instance.SetProfile (this.pdc.AppId, passport, CallbackSetProfile, CallbackErrorSetProfile);

		PopupManager.ShowPopup ("cinematic_unlock_chapter");

		if(m_currentChapter.idStory == 1)
		{
			TrackerManager.TrackEvent( "TUTO" ,  "10_CHAP_1_FINISH", "UNLOCK_BUY" );
		}
	}





	internal void CallbackErrorSetProfile( string txtError )
	{
		DebugExt.Log ("synch failed " + txtError);
	}

	internal void CallbackSetProfile( string txtMessage )
	{
		DebugExt.Log ("synch done " + txtMessage);
	}






	void Update()
	{
		// The countdown runs only during a live promo; UpdatePromoTime restamps timeLastUpdate to
		// pace the next refresh.
		if(m_promo != null)
		{
			//toutes les secondes
			if(System.DateTime.Now.Subtract(timeLastUpdate).TotalSeconds >= 1)
			{
				UpdatePromoTime();
			}
		}
	}
	
}
