/*
 * Runs one level from loading to the result screen. Start loads the level description through the
 * loader and switches to the download scene if the background is missing. Otherwise it picks score
 * data and music, and ReInit builds the gameplay component and starts a linear state machine.
 * NextStep moves m_state one stage further: begin, dialog, intro, init, game, endMessage, bonus,
 * extro, cinematicEnd. Popups, delayed Invoke calls or the bonus chain call back into NextStep,
 * and ToStep jumps straight to a stage. At the end the score is saved, rewards are granted and
 * analytics are tracked, and QuitScene unloads assets before loading level selection.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GameController : Singleton<GameController> 
{
	/// <summary>
	/// The values are in the order NextStep walks through them. Each Show/Start method sets its own
	/// state before acting, so calling NextStep from a state enters the one listed after it.
	/// </summary>
	public enum eStateGame
	{
		begin,
		dialog,
		intro,
		init,
		game,
		endMessage,
		bonus,
		extro,
		cinematicEnd
	}
	
	/// <summary>
	/// Filled in Start from the loader. Most methods read gameplay, id or idStory from it, so
	/// nothing here should run before Start.
	/// </summary>
	public LevelDesc levelDesc;

	/// <summary>
	/// LoadScoreData sets this first from scoreDataRef, and Start then replaces it with the
	/// loader's score data when that is not null.
	/// </summary>
	public ScoreData scoreData;
	public GUIBas guiBas;
	public GUIHaut guiHaut;

	/// <summary>
	/// m_gameplayBase is a component already on this object and is shared by every gameplay type.
	/// m_gameplay is the concrete gameplay that CreateGameplay adds at runtime and keeps across
	/// replays.
	/// </summary>
	private GameplayBase m_gameplayBase;
	private Gameplay m_gameplay;
	private GameEventListener m_eventListener;
	private LevelDescLoader m_levelLoader;
	private eStateGame m_state;

	private PlayerDataController m_pdc;
	private MapDataController m_mdc;

	/// <summary>
	/// Searched by asset name in LoadScoreData. Find returns null when no entry matches.
	/// </summary>
	public List<ScoreData> scoreDataRef;

	//------------------------------------------------------------------------
	// AWAKE
	//------------------------------------------------------------------------
	void Awake()
	{
		// Created in Awake so that other components can register listeners before Start runs.
		m_eventListener = new GameEventListener();
		m_levelLoader = GetComponent<LevelDescLoader>();
		m_gameplayBase = GetComponent<GameplayBase>();

		m_pdc = Singleton<PlayerDataController>.Instance;
		m_mdc = Singleton<MapDataController>.Instance;
	}

	//------------------------------------------------------------------------
	// START
	//------------------------------------------------------------------------
	void Start()
	{
		// Init level description and assets listing
		m_levelLoader.Init(m_pdc.GetLevel());
		levelDesc = m_levelLoader.LevelDescription;

		// Puzzle and picture levels only load their background here; every other gameplay loads
		// the full level.
		if(GameplayBase.IsPuzzle(levelDesc.gameplay) || GameplayBase.IsPicture(levelDesc.gameplay))
		{
			// Load BG for header
			m_levelLoader.LoadBG();
		}
		else
		{
			m_levelLoader.Load();
		}
		
		// A missing background is treated as a level that was never downloaded. The chapter is
		// queued for download, WasInLevel is set, and the method returns before any gameplay is
		// initialised.
		if(m_levelLoader.BG == null)
		{
			DebugExt.Log("level not present. Try to download the level again");
			ChapterData c = Singleton<MapDataController>.Instance.GetChapter(levelDesc.id);
			Singleton<PlayerDataController>.Instance.SetChapterIDToDL(c.idStory);
			Singleton<PlayerDataController>.Instance.WasInLevel = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene("download_screen");
			return;
		}
		
		// This runs before the loader override below, so the loader's score data wins whenever it
		// exists.
		LoadScoreData();
		
		if(m_levelLoader.mScoreData!=null)
			scoreData = m_levelLoader.mScoreData;
		
		// Load GameplayBase
		m_gameplayBase.Init();
		
		// Init Sound
		bool playDefaultMusic = true;
		if(levelDesc.tags!=null)
		{
			// The first tag containing "music" anywhere in it is passed as the track. For example,
			// tags {"night","music_forest"} play "music_forest". If no tag matches, null is passed
			// for the default music.
			foreach(string tag in levelDesc.tags)
			{
				if(tag.IndexOf("music")!=-1)
				{
					Singleton<SoundHandler>.Instance.PlayLevelMusic(tag);
					playDefaultMusic = false;
					break;
				}
			}
		}

		if(playDefaultMusic)
		{
			Singleton<SoundHandler>.Instance.PlayLevelMusic(null);
		}
		
		// Init GUI
		if(GameplayBase.IsPicture(levelDesc.gameplay))
		{
			guiHaut.SetGpPictureGUI();
		}
		
		// Init level
		ReInit();
	}

	public void LoadScoreData()
	{
		string gameplay = levelDesc.gameplay;		
		string fileToLoad = string.Empty;
		// Any gameplay whose basic name is not one of the four listed falls back to the HO score
		// data.
		switch (GameplayBase.BasicGameplay(gameplay))
		{	case "vrac":
				fileToLoad = "ScoreData_Vrac";
				break;
			case "diff":
				fileToLoad = "ScoreData_Diff";
				break;
			case "picture":
				fileToLoad = "ScoreData_Picture";
				break;
			case "puzzle":
				fileToLoad = "ScoreData_Puzzle";
				break;
			default:
				fileToLoad = "ScoreData_HO";
				break;
		}
		
		if(fileToLoad!=string.Empty)
			scoreData = scoreDataRef.Find(e=>e.name == fileToLoad);
	}

	//------------------------------------------------------------------------
	// REINIT
	//------------------------------------------------------------------------
	private void ReInit()
	{
		///////////////// RESTART /////////////////
		m_gameplayBase.ReInit();
		
		///////////////// LOAD ASSET / CREATE SCENE /////////////////
		
		// Gameplay manager
		CreateGameplay();
		// On a replay CreateGameplay reuses the existing component, but the scene is created again
		// every time.
		m_gameplay.CreateScene();
		
		///////////////// START /////////////////
		m_state = eStateGame.begin;

		// The speed gauge is hidden for blitz levels and for any level that has a "time"
		// achievement.
		if(GameplayBase.IsBlitz(levelDesc.gameplay) || levelDesc.achievements.Find(e=>e.type=="time")!=null)
		{
			guiBas.gaugeSpeed.gameObject.SetActive(false);
		}
		
		// m_state was just set to begin, so this call enters ShowDialog.
		NextStep();		
	}

	//------------------------------------------------------------------------
	// START GAME
	//------------------------------------------------------------------------
	public void StartGame()
	{
		m_state = eStateGame.game;
		// Slides both GUI bars in from the start of their tweens.
		ShowHideGUI (true);
		
		m_gameplay.StartGame();
		
		// The in-game tutorial check only runs on a first attempt, meaning no recorded fails and a
		// high score of 0.
		if(m_pdc.GetLevelNbFails(levelDesc.id)==0 && m_pdc.GetLevelHighScore(levelDesc.id)==0)
			Singleton<TutorialManager>.Instance.CheckTuto("ingame",levelDesc.id);

		TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "START", string.Empty, string.Empty);
	}
	
	private void CreateGameplay()
	{
		// On a replay the component already exists, so it is reinitialised instead of adding a
		// second one.
		if(m_gameplay != null)
		{
			m_gameplay.ReInit();
			return;
		}
		
		string gameplay = levelDesc.gameplay;
		
		// The first matching test decides the type; a gameplay string that matches none of them
		// gets HOGameplay.
		if(GameplayBase.IsDiff(gameplay))
		{
			m_gameplay = gameObject.AddComponent<DiffGameplay>();
		}
		else if(GameplayBase.IsPicture(gameplay))
		{
			m_gameplay = gameObject.AddComponent<PictureGameplay>();
		}
		else if(GameplayBase.IsVrac(gameplay))
		{
			m_gameplay = gameObject.AddComponent<VracGameplay>();		
		}
		else if(GameplayBase.IsPuzzle(gameplay))
		{
			m_gameplay = gameObject.AddComponent<PuzzleGameplay>();
		}
		else if(GameplayBase.IsMulti(gameplay))
		{
			m_gameplay = gameObject.AddComponent<MultiGameplay>();
		}
		else
		{
			//default = ho
			m_gameplay = gameObject.AddComponent<HOGameplay>();
		}
		
		// Init runs only when the component is first created; replays go through ReInit above.
		m_gameplay.Init();
	}
	
	//------------------------------------------------------------------------
	// OBJECT CLICKED
	//------------------------------------------------------------------------
	public void ObjectClicked(object o)
	{
		m_gameplay.PropsClicked(o, true);
	}
	
	#region getter/setter
	public eStateGame State
	{
		get{return m_state;}
	}
	
	
	public LevelDescLoader LevelLoader
	{
		get{return m_levelLoader;}
	}
	
	public GameplayBase GameplayBase
	{
		get{return m_gameplayBase;}
	}
	
	public Score Score
	{
		get{return m_gameplayBase.Score;}
	}
	
	public Gameplay Gameplay
	{
		get{return m_gameplay;}
	}
	
	public GelluleManager GelluleManager
	{
		get{return guiHaut.gelluleManager;}
	}
	
	public BoostManager BoostManager
	{
		get	{return guiBas.boostManager;}
	}

	public ObjectiveManager ObjectiveManager
	{
		get {return guiBas.objectiveManager;}
	}
	#endregion
	
	#region event
	/// <summary>
	/// These events are scoped to this controller, unlike the app-wide GlobalEventListener.
	/// </summary>
	public void AddEventListener<T>( string eventName, Callback<T> handler ) 
	{
		m_eventListener.AddEventListener<T>(eventName, handler);
	}
	
	public void RemoveEventListener<T>( string eventName, Callback<T> handler )
	{
		m_eventListener.RemoveEventListener<T>(eventName, handler);
	}
	
	public void BroadcastEvent<T>( string eventName, T eventOrigin = default(T) ) 
	{
		m_eventListener.BroadcastEvent<T>(eventName, eventOrigin);
	}
	#endregion

	/// <summary>
	/// Sets spriteName to null on every pooled object of the given kind that has a UISprite. A null
	/// list or null entries are skipped.
	/// </summary>
	private static void RemoveSpriteAtlasReference(string objectKind)
	{
		List<GameObject> _pooledObjectList = Singleton<ObjectPool>.Instance.GetPooledObjectList(objectKind);
		if(_pooledObjectList != null)
		{			
			for(var i = 0; i < _pooledObjectList.Count; i++)
			{
				if(_pooledObjectList[i] != null && _pooledObjectList[i].GetComponent<UISprite>() != null)
				{					
					_pooledObjectList[i].GetComponent<UISprite>().spriteName = null;
				}
			}
		}
	}			

	public void QuitScene()
	{
		bool unloadRessources = true;
		// The level is unloaded first, then the pooled sprite names are cleared, then the
		// transition plays and the scene load starts.
		LevelLoader.UnloadLevel(unloadRessources);
		
		RemoveSpriteAtlasReference("hidden_object");
		RemoveSpriteAtlasReference("piece_puzzle");
		RemoveSpriteAtlasReference("piece_picture");

		Singleton<Transition>.Instance.Do();

		StartCoroutine(LoadNextScene());
	}
	
	IEnumerator LoadNextScene()
	{
		// Waits for UnloadUnusedAssets to complete before starting the asynchronous scene load.
		yield return Resources.UnloadUnusedAssets();
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( "returnToLevelSelection");
	}
	
	internal void Replay()
	{
		// The restart is tracked under one reason, checked in this order: won, then a "warning"
		// exit, then lost. ReInit then restarts from begin, so the dialog step runs again.
		if(Score.HasWon)
		{
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "RESTART_AFTER_WIN", string.Empty, string.Empty);
		}
		else if(m_gameplayBase.ExitType == "warning")
		{
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "RESTART_AFTER_WARNING", string.Empty, string.Empty);
		}
		else
		{
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "RESTART_AFTER_LOOSE", string.Empty, string.Empty);
		}
		
		ReInit();
	}
	
	internal void DebugEndGame(bool win, int nbStars, Dictionary<string, bool> objValues)
	{
		m_gameplay.DebugEndGame(win, nbStars, objValues);
	}
	
	internal void NextStep()
	{
		// cinematicEnd has no case, so calling NextStep in that state does nothing.
		switch (m_state)
		{
			case eStateGame.begin:
				ShowDialog();
				break;
			case eStateGame.dialog:
				ShowIntroExtro(true);
				break;
			case eStateGame.intro:
				StartInit();
				break;
			case eStateGame.init:
				StartGame();
				break;
			case eStateGame.game:
				ShowEndMessage();
				break;
			case eStateGame.endMessage:
				ShowBonus();
				break;
			case eStateGame.bonus:
				ShowIntroExtro(false);
				break;
			case eStateGame.extro:
				ShowCinematicEnd();
				break;
		}
	}
	
	internal void ToStep(eStateGame step)
	{
		// begin has no case; every other state maps to the method that enters it.
		switch (step)
		{
			case eStateGame.dialog:
				ShowDialog();
				break;
			case eStateGame.intro:
				ShowIntroExtro(true);
				break;
			case eStateGame.init:
				StartInit();
				break;
			case eStateGame.game:
				StartGame();
				break;
			case eStateGame.endMessage:
				ShowEndMessage();
				break;
			case eStateGame.bonus:
				ShowBonus();
				break;
			case eStateGame.extro:
				ShowIntroExtro(false);
				break;
			case eStateGame.cinematicEnd:
				ShowCinematicEnd();
				break;
		}
	}
	
	private void ShowDialog()
	{
		m_state = eStateGame.dialog;
		
		// In show mode the dialog is skipped.
		if(m_pdc.SHOW_MODE)
		{
			NextStep();
			return;
		}

		// Unless FORCED_DIAL is set, the dialog only appears on a first attempt.
		if(!m_pdc.FORCED_DIAL)
		{
			// No dial display if not first try
			if(m_pdc.GetLevelHighScore(levelDesc.id) != 0 || m_pdc.GetLevelNbFails(levelDesc.id) > 0)
			{
				NextStep();
				return;
			}
		}

		if(levelDesc.dialogId != null && levelDesc.dialogId != string.Empty)
		{
			// Once the popup is shown the state stays at dialog, and the next NextStep call moves
			// on to the intro.
			PopupManager.ShowPopup("popup_dial");

			if(levelDesc.dialogId == "chap1_ho1_intro")
			{
				TrackerManager.TrackEvent("TUTO", "1_DIAL_CHAP1_HO1_INTRO1", "1", string.Empty, string.Empty);
			}
		}		
		else
		{
			NextStep();
		}
	}
	
	private void StartInit()
	{
		m_state = eStateGame.init;
		
		// Invoke calls NextStep by its name, so renaming the method would silently stop the
		// delayed step. Puzzle levels wait 2 seconds; the other gameplays advance immediately.
		if(GameplayBase.IsPuzzle(levelDesc.gameplay))
		{
			Invoke("NextStep", 2);			
		}
		else if(GameplayBase.IsVrac(levelDesc.gameplay))
		{
			NextStep();			
		}
		else
		{
			NextStep();			
		}
	}
	
	private void ShowIntroExtro(bool _isIntro)
	{
		DebugExt.Log("Show popup intro / extro");
		
		// Both cases use the same popup. The state tells them apart, so the next NextStep goes to
		// StartInit after the intro and to ShowCinematicEnd after the extro.
		m_state = _isIntro ? eStateGame.intro : eStateGame.extro;
		PopupManager.ShowPopup("intro_extro");

		// The reminder tutorial is only checked for the intro, and only on a first attempt.
		if(_isIntro && m_pdc.GetLevelNbFails(levelDesc.id)==0 && m_pdc.GetLevelHighScore(levelDesc.id)==0)
			Singleton<TutorialManager>.Instance.CheckTuto("reminder",levelDesc.id);
	}
	
	private void ShowEndMessage()
	{
		m_state = eStateGame.endMessage;
		
		// A won puzzle waits 4 seconds when PuzzleGameplay shows its big message and 2 seconds
		// otherwise. Every other case plays the generic end FX and waits 2 seconds.
		if(GameplayBase.IsPuzzle(levelDesc.gameplay) && GameplayBase.Score.HasWon)
		{
			if((m_gameplay as PuzzleGameplay).ShowEndMessage())
			{
				//wait the big message
				Invoke("NextStep", 4);
			}
			else
			{
				//wait because of completed piece
				Invoke("NextStep", 2);
			}
		}
		else
		{
			Singleton<FXManager>.Instance.ShowEndMessage();
			Invoke("NextStep", 2);
		}
	}

	private void ShowCinematicEnd()
	{
		// Slides both GUI bars out by reversing their tweens.
		ShowHideGUI(false);
		bool hasWin = GameplayBase.Score.HasWon;
		m_state = eStateGame.cinematicEnd;
		
		if(hasWin)
		{
			// A scoreDebug of -1 means there is no debug override, so ScoreFinal is used.
			int score = Score.scoreDebug!=-1 ? Score.scoreDebug : Score.ScoreFinal;
			bool newThirdStar = Singleton<PlayerDataController>.Instance.CheckFirstThirdStars(levelDesc,score);
			
			CinematicWin.newThirdStar = newThirdStar;
			PopupManager.ShowPopup("win");
			
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "WIN", string.Empty, GetListAchievement());
		}
		else
		{
			// The session fail count is added before CheckPopupIncentive reads it.
			m_pdc.AddFailInSession(levelDesc.idStory);

			if(CheckPopupIncentive())
			{
				PopupManager.ShowPopup("popup_incentive");	
			}
			else
			{
				PopupManager.ShowPopup("lose");	
			}
			
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "LOOSE", string.Empty, GetListAchievement());
		}
		
		if(hasWin)
		{	
			// GetRewards compares against the stored high score, which is read here before
			// SaveScore below.
			var rewards = GetRewards();
			Singleton<RewardManager>.Instance.AddRewards(rewards);
			
			// Add starts
			var chap = m_mdc.GetChapter(levelDesc.idStory);
			var chapID = chap.id;
			m_pdc.SetResourceQty("star", chapID, m_pdc.GetChapterStarCount(chapID));
			// The chapter is marked finished only on a first win (stored high score still 0) of
			// the last level in the chapter's list.
			if(m_pdc.GetLevelHighScore(levelDesc.id) == 0 && chap.levels[chap.levels.Count-1].id == levelDesc.id)
				m_mdc.StateChapter = Constants.CHAPTER_FINISH;
		}

		if(GameplayBase.Score.scoreDebug!=-1)
		{
			m_pdc.SaveScore(levelDesc,hasWin, GameplayBase.Score.scoreDebug);
		}
		else
		{
			m_pdc.SaveScore(levelDesc,hasWin, GameplayBase.Score.ScoreFinal);
		}
	}
	
	/// <summary>
	/// ToString builds a JSON object and leaves out "value" when it is empty. For example, (true,
	/// "1200/1000") gives {"success":true,"value":"1200/1000"}.
	/// </summary>
	public class AchievmentData
	{
		public bool success;
		public string value;
		
		public AchievmentData(bool suc, string sc)
		{
			success = suc;
			value = sc;
		}
		
		public override string ToString()
		{
			return "{\"success\":"+(success?"true":"false")+ (value==string.Empty ? string.Empty : ",\"value\":\""+value+"\"") +"}";
		}
	}

	/// <summary>
	/// Builds one JSON fragment per achievement inside outer braces, with success read from the
	/// objective manager. For example, points then time give
	/// {{"OBJ_SCORE":{"success":true,"value":"1200/1000"}},{"OBJ_TIME":{"success":false}}}. Types
	/// not listed add nothing.
	/// </summary>
	public string GetListAchievement()
	{
		string achievement = "{";
		int i=0;
		
		AchievmentData data;
		foreach(var a in levelDesc.achievements)
		{			
			bool success = Singleton<GameController>.Instance.guiBas.objectiveManager.GetCompletion(a.type);

			switch(a.type)
			{
				case "points":
					data = new AchievmentData(success, Score.ScoreFinal +"/"+ a.value);
					achievement += "{\"OBJ_SCORE\":" + data.ToString() + "}";
					break;
				case "time":
					data = new AchievmentData(success, string.Empty);
					achievement += ",{\"OBJ_TIME\":" + data.ToString() + "}";
					break;
				case "combos":
					data = new AchievmentData(success, Score.maxCombo +"/"+a.value);
					achievement += ",{\"OBJ_COMBO\":" + data.ToString() + "}";
					break;
				case "objects":
					data = new AchievmentData(success, Score.nbObjectsFound +"/"+a.value);
					achievement += ",{\"OBJ_OBJECTS\":" + data.ToString() + "}";
					break;
				case "hits":
					data = new AchievmentData(success, string.Empty);
					achievement += ",{\"OBJ_HIT\":" + data.ToString() + "}";
					break;
			}
			
			++i;
			data = null;
		}
		
		achievement += "}";

		return achievement;
	}
	
	private bool CheckPopupIncentive()
	{
		// Story levels up to 8 never show the incentive. After that it is shown only when the
		// session fail count reads exactly 4, so a higher count shows the normal lose popup.
		if(levelDesc.idStory <= 8) return false;
		
		if(m_pdc.GetNumFailInSession(levelDesc.idStory) == 4)		
			return true;
		return false;
	}
	
	private List<GameResource> GetRewards()
	{
		// Starts with the win rewards, then adds each step's rewards when the score reaches that
		// threshold and the previous high score did not. For example, steps [1000,2000,3000], high
		// score 1500 and score 2500 add only step 2. scoreSteps needs at least three entries.
		List<GameResource> g = new List<GameResource>();
		g.AddRange(levelDesc.rewardsWin);
		
		int score = Score.ScoreFinal;
		int lastScore = m_pdc.GetLevelHighScore(levelDesc.id);
		if(score >= levelDesc.scoreSteps[0] && lastScore < levelDesc.scoreSteps[0])
		{
			g.AddRange(levelDesc.rewardsStep1);
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "STAR_1", string.Empty, string.Empty);
		}
		if(score >= levelDesc.scoreSteps[1] && lastScore < levelDesc.scoreSteps[1])
		{
			g.AddRange(levelDesc.rewardsStep2);
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "STAR_2", string.Empty, string.Empty);
		}
		if(score >= levelDesc.scoreSteps[2] && lastScore < levelDesc.scoreSteps[2])
		{
			g.AddRange(levelDesc.rewardsStep3);
			TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "STAR_3", string.Empty, string.Empty);
		}
		return g;
	}
	
	internal void ShowPopupIntroLevel()
	{
		PopupManager.ShowPopup("intro_level");
	}
	
	internal string GetExitType()
	{
		return m_gameplayBase.ExitType;
	}
	
	internal void ExitGame()
	{
		// Ignored once the game has ended; otherwise the game ends with reason "abandon".
		if(m_gameplayBase.IsEndGame) return;
		
		m_gameplay.EndGame("abandon");
		
		PopupManager.ShowPopup("extro_quit");
	}

	internal void EndGameWarning()
	{
		if(m_gameplayBase.IsEndGame) return;
		
		// Same guard as ExitGame, with reason "warning", which Replay later reports as
		// RESTART_AFTER_WARNING.
		m_gameplay.EndGame("warning");
		PopupManager.ShowPopup("extro_warning");
	}
	
	internal void Resume()
	{
		// Puts the state back to game and resumes both gauges. The combo gauge returns its
		// remaining time, which Score takes over so the combo timer continues.
		m_state = eStateGame.game;
		m_gameplayBase.Resume();
		
		guiBas.gaugeSpeed.Resume();
		float comboTimeLeft = guiHaut.gaugeCombo.Resume();
		m_gameplayBase.Score.SetComboTimeLeft(comboTimeLeft);
	}
	
	
	#region bonus
	///CIRCLE bonus

	internal GameObject CircleGameBtn(string target, GameObject prefabCircle, Vector2 offset)
	{

		GameObject b = null;

		// "combo" attaches to the combo gauge and "bonus" to the speed gauge. Any other target
		// returns null without creating anything.
		switch(target)
		{
			case "combo":
				b = guiHaut.gaugeCombo.gameObject;
			break;
			case "bonus":
				b = guiBas.gaugeSpeed.gameObject;
			break;
		}

		if(b != null)
		{
			GameObject cb;
			cb = NGUITools.AddChild(b, prefabCircle);
			cb.transform.localPosition = offset;
			return cb;
		}
		return null;

	} 


	/// <summary>
	/// Holds the current stage of the end-of-level bonus sequence: begin, speed, time, hit.
	/// </summary>
	private string m_currentBonus;
	
	public void ShowBonus()
	{
		m_state = eStateGame.bonus;
		m_currentBonus = "begin";
		
		// When SHOW_FX is off, the whole bonus sequence is skipped.
		if(m_pdc.SHOW_FX)
		{
			NextBonus();
		}
		else
		{
			NextStep(); 
		}
	}
	
	public void NextBonus()
	{
		// Each call moves one stage on before acting. A non-zero score plays its FX and stops
		// there until NextBonus is called again; a zero score recurses at once. For example,
		// scoreSpeed 0 and scoreTime 50 skip speed and stop on the time FX. After hit, NextStep
		// enters the extro.
		switch(m_currentBonus)
		{
			case "begin":
				m_currentBonus = "speed";
				if(Score.scoreSpeed != 0)
				{
					Singleton<FXManager>.Instance.ShowFXGaugeSpeed();
				}
				else
				{
					NextBonus();
				}
				break;
			case "speed":
				m_currentBonus = "time";
				if(Score.scoreTime != 0)
				{			
					// The index of the objective slot is passed so the FX can target that slot.
					int objID = Singleton<ObjectiveManager>.Instance.GetIndexObjective("time");
					Singleton<FXManager>.Instance.ShowFXGaugeTime(objID);
				}
				else
				{
					NextBonus();
				}
				break;
			case "time":
				m_currentBonus = "hit";
				if(Score.scoreHit != 0)
				{
					int objID = Singleton<ObjectiveManager>.Instance.GetIndexObjective("hits");
					Singleton<FXManager>.Instance.ShowFXGaugeHit(objID);
				}
				else
				{
					NextBonus();
				}
				break;
			case "hit":
				NextStep();
				break;
		}
	}
	
	
	internal void ShowPopupBuyBoost()
	{
		if(this.GameplayBase.IsEndGame) return;
		// Pauses the gameplay before showing the popup; ignored once the game has ended.
		m_gameplay.PauseGame();
		PopupManager.ShowPopup("add_booster");
	}
	#endregion

	internal void AbleGUI(bool b)
	{
		// Toggles only the quit button's collider.
		guiHaut.btnQuit.GetComponent<Collider>().enabled = b;
	}
	
	private void ShowHideGUI(bool bShow)
	{
		ActivateTween(guiBas.tween, bShow);
		ActivateTween(guiHaut.tween, bShow);
	}
	
	/// <summary>
	/// Showing restarts the tween from its beginning and plays it forward. Hiding plays it in
	/// reverse from wherever it currently is.
	/// </summary>
	private void ActivateTween(TweenPosition tween, bool bShow)
	{
		if(bShow)
		{
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		else
		{
			tween.enabled = true;
			tween.PlayReverse();
		}	
	}
}
