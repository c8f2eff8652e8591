/*
 * Runs the level-win screen. Start fills the localized labels, turns the final score into a step,
 * shows the collectibles that step earned, plays the win sound and prepares a hidden leaderboard.
 * LaunchAnimStars then runs the score counters and the timed star reveals side by side. When the
 * counters finish, EndCounters wires the buttons according to the Facebook login and may schedule
 * a rewarded video. The collection atlas text and texture loaded at start are kept until OnDestroy
 * unloads them under the same name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CinematicWin : MonoBehaviour
{
	/// <summary>
	/// Read by CheckVideoSuccess: while false, no reward video is offered.
	/// </summary>
	public static bool newThirdStar { get; internal set; }

	public UILabel m_labelWellDone;
	public UILabel m_labelVictory;
	public Leaderboard m_leaderboard;
	public List<GameObject> m_stars;
	public List<UISprite> m_collectCont;
	public List<GameObject> m_collectFx;

	public GameObject	btnContinue;
	public GameObject	btnReplay;
	public GameObject	btnShare;
	public ScoreDetail	scoreDetail;

	/// <summary>
	/// Seconds between star reveals; star n appears n × TIME_STAR after ShowStars, so at 0.25, 0.5
	/// and 0.75 s.
	/// </summary>
	public static float TIME_STAR = 0.25f;

	/// <summary>
	/// Entries 0 to 2 are played by ShowStar for stars one to three, and the clip named "JGL_Win"
	/// is looked up by name in Populate.
	/// </summary>
	public List<AudioClip> soundFX;
	//----------------------------------------------------------------------

	private Animation m_anim;

	private GameController m_gc;
	private LevelDesc m_ld;

	private int m_currentStar;
	private int m_detailVersion;
	/// <summary>
	/// Step for the final score; it sets how many stars and collectible slots appear.
	/// </summary>
	private int m_step;

	public UIAtlas m_atlasCollection;
	/// <summary>
	/// The same name is used to load and to unload the collection atlas; it stays empty when the
	/// level has no collectibles.
	/// </summary>
	private string m_atlasName = string.Empty;
	private Texture m_textureCollection;
	private TextFile m_descCollection;
	//----------------------------------------------------------------------

	void Awake()
	{
		m_anim = GetComponent<Animation>();
	}

	void Start()
	{
		m_gc = Singleton<GameController>.Instance;
		m_ld = m_gc.levelDesc;

		Populate();
	}

	void OnDestroy()
	{
		if (m_textureCollection != null) {
			Singleton<ResourceDataController>.Instance.Unload(m_textureCollection, m_atlasName, true);
			m_textureCollection = null;
		}
		if (m_descCollection != null) {
			Singleton<ResourceDataController>.Instance.Unload(m_descCollection, m_atlasName, true);
			m_descCollection = null;
		}

		if( Singleton<GlobalEventListener>.Instance != null ) {
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>( "leaderboard_updated", CheckHighscore );
		}
	}

	private void Populate()
	{
		SetLocalization();
		m_step = FacebookUtil.GetStepFromScore(m_ld, m_gc.GameplayBase.Score.ScoreFinal);
		ManageCollectionObjects();
		scoreDetail.Populate();
		AudioClip clip = soundFX.Find(e => e.name == "JGL_Win");
		if( clip != null )
			Singleton<SoundHandler>.Instance.PlaySound( clip );
		m_leaderboard.Init(m_ld);
		// Initialised now but hidden; ShowStars reveals it unless SHOW_MODE is on.
		m_leaderboard.gameObject.SetActive( false );
	}

	private void ManageCollectionObjects()
	{
		m_ld = m_gc.levelDesc;
		if (m_ld.collectionObjects == null || m_ld.collectionObjects.Count == 0)
		{
			for( int i = 0; i < 3; i++ ) {
				m_collectFx[i].SetActive(false);
				m_collectCont[i].gameObject.SetActive(false);
			}
		}
		else
		{
			CollectionObjectData cod = m_ld.collectionObjects[0];

			// Atlas group from the first collectible id, e.g. "collec12_x": split[0] is
			// "collec12", giving 12; 12 / 9 is integer division, giving 1, which CeilToInt keeps,
			// then +1 gives group 2. Ids 0 to 8 map to group 1 and 9 to 17 to group 2; a
			// non-numeric part makes int.Parse throw.
			int current = 0;
			string[] split = cod.id.Split(new char[] { '_' });
			string collectionName = split[0].Substring("collec".Length);
			current = int.Parse( collectionName );
			int index = Mathf.CeilToInt( (float)(current / 9) ) + 1;
			
			m_atlasName = "resource.master.resource.atlas.collec" + index + "_atlas";
			if ( SetAtlases.currentResolution == SetAtlases.Resolution.SD)
				m_atlasName += "_sd";
			else
				m_atlasName += "_hd";
			m_descCollection = Singleton<ResourceDataController>.Instance.Load<TextFile>(m_atlasName);
			m_textureCollection = Singleton<ResourceDataController>.Instance.Load<Texture>(m_atlasName);
			// The atlas is swapped only when both halves loaded; otherwise m_atlasCollection keeps
			// its earlier content.
			if (m_descCollection != null && m_textureCollection != null) {
				AtlasManager.ChangeAtlas(m_atlasCollection, m_descCollection, m_textureCollection);
			}
			for( int i = 0; i < 3; i++ ) {
				// Slot i shows its collectible only when m_step > i: step 2 fills slots 0 and 1
				// with "_on" sprites and hides slot 2, so the list needs at least m_step entries.
				if( m_step > i ) {
					cod = m_ld.collectionObjects[i];
					string spriteName = cod.icon + "_on";
					m_collectCont[i].atlas = m_atlasCollection;
					m_collectCont[i].spriteName = spriteName;
				} else {
					m_collectFx[i].SetActive(false);
					m_collectCont[i].gameObject.SetActive(false);
				}
			}
		}
	}

    void OnLocalize()
    {
		SetLocalization();
    }

	private void SetLocalization( string lang = "" )
	{
		// The title gets the player's first name for [NAME_PLAYER]; the subtitle gets the level's
		// idStory for [VALUE].
		m_labelWellDone.text = TextUtil.GetLocalization( "FINISH_VICTORY_TITLE", 
		                                                 new [,] { { "[NAME_PLAYER]", Singleton<PlayerDataController>.Instance.Player.first_name } } );
		m_labelVictory.text = TextUtil.GetLocalization( "FINISH_VICTORY_LEVEL_COMPLETE", 
		                                                new [,] { { "[VALUE]", m_gc.levelDesc.idStory.ToString() } } );
	}
	
	// show all informations
	public void LaunchAnimStars()
	{
		// EndCounters runs as the counters' completion callback, while the stars appear on their
		// own timers in parallel.
		scoreDetail.StartCounters( EndCounters );
		ShowStars();
	}

	private void EndCounters()
	{
		btnContinue.SetActive(true);
		btnReplay.SetActive(true);
		btnShare.SetActive(true);

		UILabel labelShare = btnShare.GetComponentInChildren<UILabel>();
		// Without a Facebook login the share button becomes a plain continue and the continue
		// button is hidden; when logged in, share posts first and then continues.
		if( !Facebook.Unity.FB.IsLoggedIn ) {
			btnContinue.SetActive(false);
			labelShare.text = Localization.Get( "COMMON_CONTINUE" );
			UIEventListener.Get(btnShare).onClick = onClickContinue;
		} else {
			labelShare.text = Localization.Get( "COMMON_CONTINUE" ) + "\n& " + Localization.Get( "COMMON_SHARE" );
			UIEventListener.Get(btnShare).onClick = onClickShare;
			UIEventListener.Get(btnContinue).onClick = onClickContinue;
		}

		CheckVideoSuccess();
		
		UIEventListener.Get(btnReplay).onClick = onClickReplay;
	}

	/// <summary>
	/// Detaches itself first so each subscription runs once, then compares the stored previous high
	/// score with this level's and, only on improvement, asks the leaderboard for a beaten friend
	/// given both scores.
	/// </summary>
	private void CheckHighscore( int i = 0 )
	{
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>( "leaderboard_updated", CheckHighscore );
		
		int previousHighScore = Singleton<PlayerDataController>.Instance.GetPreviousHighScore();
		int currentHighScore = Singleton<PlayerDataController>.Instance.GetLevelHighScore(m_ld.id);

		if( previousHighScore < currentHighScore ) {
			LeaderboardData beatenFriend = m_leaderboard.GetBeatenFriend( previousHighScore, currentHighScore );
			if( beatenFriend != null ) {
				DebugExt.Log("show popup beat friend");
			}
		}
	}

	// animate stars display
	public void ShowStars()
	{
		// ShowStar is scheduled by name: the first star always, the second when m_step >= 2, the
		// third when m_step == 3. With m_step 2, stars 0 and 1 appear at 0.25 and 0.5 s.
		m_currentStar = 0;

		Invoke("ShowStar", TIME_STAR);
		if( m_step >= 2 )
			Invoke("ShowStar", TIME_STAR * 2);
		if( m_step == 3 )
			Invoke("ShowStar", TIME_STAR * 3);

		if( !Singleton<PlayerDataController>.Instance.SHOW_MODE )
			m_leaderboard.gameObject.SetActive( true );
	}

	private void ShowStar()
	{
		m_stars[m_currentStar].SetActive(true);
		Singleton<SoundHandler>.Instance.PlaySound(soundFX[m_currentStar]);
		m_currentStar++;
	}
	
	// if fb connected : share the progress then continue
	public void onClickShare( GameObject go = null )
	{
		// Boss levels post a defeat story with the chapter id looked up from the level, and other
		// levels post completion with the level id; both then continue.
		if ( GameplayBase.IsBoss(m_ld.gameplay) ) {
			string id_chap = Singleton<MapDataController>.Instance.GetBossChapterFromLevel(m_ld.id);
			Singleton<OpenGraphManager>.Instance.DefeatACharacter(id_chap);
		}
		else {
			Singleton<OpenGraphManager>.Instance.CompleteLevel(m_ld.id);
		}
		onClickContinue();
	}
	
	// close popup
	public void onClickContinue( GameObject go = null )
	{
		PopupManager.ClosePopup();
		m_gc.QuitScene();
	}
	
	// replay level
	public void onClickReplay( GameObject go = null )
	{
		m_gc.ShowPopupIntroLevel();
	}

	private bool CheckVideoSuccess()
	{
		// Three gates in order: a story id of at least 9, a new third star and an available
		// success video; only then is ShowVideoSucess invoked by name after 2 s. Returns whether
		// the video was scheduled.
		if( m_ld.idStory < 9 ) {
			Debug.Log("id story not good");
			return false;
		}

		if( !newThirdStar ) {
			Debug.Log("no 3rd star "+ newThirdStar);
			return false;
		}

		if( !Singleton<AdsManager>.Instance.IsSuccessAvailable ) {
			Debug.Log("video not available");
			return false;
		}

		Invoke("ShowVideoSucess", 2f );
		
		return true;
	}

	public void ShowVideoSucess()
	{
		// Requests the video with 5 hard currency as the reward; CallbackVideoSucess receives a
		// reward back to grant.
		Singleton<AdsManager>.Instance.ShowSuccess( CallbackVideoSucess,
		                             new GameResource("currency", "hardcurrency", 5) );
	}

	void CallbackVideoSucess( string state, string error, GameResource reward )
    {
		DebugExt.Log("report callback state:"+ state +", error:"+ error +", reward qty : "+ 
		             (reward != null ? reward.qty + "" : " null "));
		// Only a success grants anything: the reward is added to the player, then copied into
		// RewardAdsPopup.reward before that popup opens.
		if( state == AdsManager.STATE_SUCCESS ) {
			Singleton<PlayerDataController>.Instance.AddResource( reward );
			RewardAdsPopup.reward = new GameResource( reward.type, reward.value, reward.qty );
			PopupManager.ShowPopup( "popup_rewards_ads" );
		}
    }
}
