/*
 * Runs the shared flow of a level's game mode on top of the GameplayBase that each subclass
 * assigns in Awake. Init caches the controller, level description and props data, CreateScene
 * builds the scene, and StartGame starts the round and subscribes to global events. A click goes
 * through PropsClicked into GameplayBase.ObjectFound, whose result says whether the level is won.
 * A win, an objective failure, blitz time running out or an explicit exit type all lead to
 * EndGame, which settles bonuses and the win flag before NextStep hands control back to the
 * controller.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Gameplay : MonoBehaviour {
    /// <summary>
    /// Puzzle and blitz modes never get the warning, even past this story index.
    /// </summary>
    public const int LEVEL_START_WARNING = 22;				// Valeur à partir de laquelle on démarre le warning 
    // variables
    protected GameObject m_propsPrefab;
    protected Transform m_propsParent;
    /// <summary>
    /// Never assigned in this class; every method here dereferences it without a null check.
    /// </summary>
    protected GameplayBase m_gameplayBase;
    
    protected GameController m_gc;
    protected LevelDesc m_levelDesc;
    protected List<PropsData> m_propsData;
    protected int m_debugForceEnd;

    public static string PrefabWinName = string.Empty;

    /////////////////////////////////////////////////////////////////////
    // public
    /////////////////////////////////////////////////////////////////////
    public virtual void Init() {
        // Must run before CreateScene, StartGame or Dispose, which all read m_gc or m_levelDesc.
        m_gc = Singleton<GameController>.Instance;
        m_levelDesc = m_gc.levelDesc;
        m_propsData = m_gc.LevelLoader.PropsData;
    }

    public virtual void ReInit() {
        m_debugForceEnd = 0;
    }

	public virtual void Dispose() {
		// With no listener instance nothing is removed. The blitz check mirrors StartGame, so the
		// TIME_UP handler is only removed where it was added.
		if(Singleton<GlobalEventListener>.Instance != null) {
	        Singleton<GlobalEventListener>.Instance.RemoveEventListener<Objective>(Constants.OBJECTIVE_FAIL, OnObjectiveFails);
            if(GameplayBase.IsBlitz(m_levelDesc.gameplay)) {
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<Objective>(Constants.TIME_UP, OnTimeBlitzUp);
            }
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.END_GAME_WARNING, OnWarningDone);
		}
	}
    
    public virtual void CreateScene() {
		// The order matters: graphs are set up, GameplayBase picks which props appear and shuffles
		// them, the SceneManager shows objects and animations, and only then are objectToFound
		// objects chosen to be found.
		Singleton<SceneManager>.Instance.InitGraphs();
		m_gameplayBase.ComputeApparitionProps();
        m_gameplayBase.CreateRandomListOfObjects();

		Singleton<SceneManager>.Instance.ReInit();
		Singleton<SceneManager>.Instance.ShowObjectsInScene();
		Singleton<SceneManager>.Instance.ShowAnimationsInScene(m_gc.LevelLoader.AnimsData);
        m_gameplayBase.InitObjectsToFind(m_levelDesc.objectToFound);

        if (m_levelDesc.flipX)  {
            Singleton<SceneManager>.Instance.FlipX();
        }

        if (m_levelDesc.flipY) {
            Singleton<SceneManager>.Instance.FlipY();
        }
    }
    
    public virtual void StartGame() {
        m_gameplayBase.StartGame();

        Singleton<GlobalEventListener>.Instance.AddEventListener<Objective>(Constants.OBJECTIVE_FAIL, OnObjectiveFails);
        if(GameplayBase.IsBlitz(m_levelDesc.gameplay)) {
            Singleton<GlobalEventListener>.Instance.AddEventListener<Objective>(Constants.TIME_UP, OnTimeBlitzUp);
        }
		// The widget is disabled outright when the warning does not apply, so no earlier warning
		// state carries into this round.
		if(m_gc.levelDesc.idStory >= LEVEL_START_WARNING && !GameplayBase.IsPuzzle(m_levelDesc.gameplay) && !GameplayBase.IsBlitz(m_levelDesc.gameplay)) {
            m_gc.guiBas.warning.Enable = true;
			m_gc.guiBas.warning.StartWarning();
            Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.END_GAME_WARNING, OnWarningDone);
		} else {
            m_gc.guiBas.warning.Enable = false;
        }
        
        // Removing before adding leaves one OnHitBG subscription even when StartGame runs more
        // than once.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.BG_HIT, OnHitBG);		
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.BG_HIT, OnHitBG);
	}
    
    public virtual void PropsClicked(object p, bool _showFX = true) {
        if (m_gameplayBase.IsEndGame) {
            return;
        }

        // ObjectFound's result decides the branch: the next gellule's object is activated while
        // objects remain, otherwise EndGame runs the scoring path.
        bool hasWon = m_gameplayBase.ObjectFound(p, true);
        Singleton<SceneManager>.Instance.ObjectFound(p, _showFX);
        m_gc.GelluleManager.RemoveObjectFromGellule(p);
        if (!hasWon) {
            Gellule gellule = m_gc.GelluleManager.ActivateNextObject();

            if(gellule != null) {
                Singleton<SceneManager>.Instance.ActivateObject(gellule.Object, true);
            }
        } else {
            EndGame(string.Empty);
        }
    }
    
    public void EndGame(string exitType = "")
    {
        // If not already called
        if (m_gameplayBase.IsEndGame) {
            // Guards against a second end, such as a found object and an objective failure
            // arriving together.
            return;
        }

		m_gc.guiBas.warning.StopWarning();
		m_gc.guiBas.gaugeSpeed.EndGame();
        m_gameplayBase.EndGame();
        Singleton<GameController>.Instance.guiBas.objectiveManager.EndGame();

        // Any non-empty exit type counts as a loss, skips all bonuses, and returns without calling
        // NextStep.
        if (exitType != string.Empty)
        {
            m_gameplayBase.Score.HasWon = false;
            m_gameplayBase.ExitType = exitType;
            return;
        }

        // The win is checked twice: the false call decides whether bonuses are computed, and the
        // true call after them sets the stored result and exit type.
        bool hasWon = m_gameplayBase.CheckHasWon(false);
        if (hasWon)
        {
            CheckBonusSpeed();
            CheckBonusTime();
            CheckBonusHit();
			// The objective manager is ended a second time once the bonuses have been added.
			Singleton<GameController>.Instance.guiBas.objectiveManager.EndGame();
		}
        hasWon = m_gameplayBase.CheckHasWon(true);
        m_gameplayBase.Score.HasWon = hasWon;
        m_gameplayBase.ExitType = hasWon ? "win" : "lose";
		// stop combo
		m_gc.guiHaut.gaugeCombo.FreezeCombo();
		NextStep();
    }

    public virtual void OnHitBG(int click = 0) {
        m_gameplayBase.OnHitBG(click);
    }
    
    private void CheckBonusHit() {
        // Takes the first "hits" achievement. With none there is no hit bonus, and int.Parse
        // throws if its value is not an integer.
        CData val = m_levelDesc.achievements.Find(delegate (CData e) {
            return e.type == "hits";
        });
        
        if(val == null) {
            return;
        }        
        
        m_gc.Score.ComputeBonusHit(int.Parse(val.value));
    }    
    
    private void CheckBonusTime() {
		// A "time" achievement value such as "30" gives ComputeBonusTime(30). Without one, blitz
		// levels use blitzTime as the target and other levels get no time bonus.
		CData val = m_levelDesc.achievements.Find(delegate (CData e) {
			return e.type == "time";
		});
		if (val == null) {
            if(GameplayBase.IsBlitz(m_levelDesc.gameplay)) {
                m_gc.Score.ComputeBonusTime(m_levelDesc.blitzTime);
            }
			return;
		}
        m_gc.Score.ComputeBonusTime(float.Parse(val.value));
    }
    
    private void CheckBonusSpeed() {
        // A speed bonus applies only to non-blitz levels with no "time" achievement, so each level
        // earns either the speed or the time bonus.
        if(GameplayBase.IsBlitz(m_levelDesc.gameplay)) {
            return;
        }
		CData val = m_levelDesc.achievements.Find(delegate (CData e) {
			return e.type == "time";
		});
        
        if (val != null)
        {
            return;
        }
        m_gc.Score.ComputeBonusSpeed();
    }  
    
    protected virtual void NextStep()
	{
		m_gc.NextStep();
	}

    protected virtual void OnObjectiveFails(Objective o)
    {
        EndGame(string.Empty);
    }
    
    protected void OnTimeBlitzUp(Objective o) {
        EndGame(string.Empty);
    }

    /// <summary>
    /// Once the game has ended, a late warning event is ignored.
    /// </summary>
    protected void OnWarningDone(int id = 0) {
        if (!m_gameplayBase.IsEndGame) {
            m_gc.EndGameWarning();
        }
    }

    /////////////////////////////////////////////////////////////////////
    // internal
    /////////////////////////////////////////////////////////////////////
    internal void DebugEndGame(bool win, int nbStars, Dictionary<string, bool> objValues)
    {
        // Forces an end with a chosen outcome: it skips win checks, sets objective values
        // directly, and applies bonuses only when win is true.
        if (m_gameplayBase.IsEndGame)
        {
            return;
        }
        
		m_gc.guiBas.warning.StopWarning();
        m_gameplayBase.EndGame();
        Singleton<GameController>.Instance.guiBas.objectiveManager.SetObjectiveDebugValues(objValues);
        // The star count indexes scoreSteps: 1 star gives scoreSteps[0] and 3 stars give
        // scoreSteps[2]. Zero or fewer stars give a debug score of 0.
        if(nbStars > 0)
        {
	        m_gc.Score.scoreDebug = m_levelDesc.scoreSteps[nbStars - 1];
        }
        else
        {
            m_gc.Score.scoreDebug = 0;
        }
        m_gameplayBase.Score.HasWon = win;
        if (win)
        {
            CheckBonusSpeed();
            CheckBonusTime();
            CheckBonusHit();
            m_gameplayBase.ExitType = "win";
            m_gc.guiHaut.gaugeCombo.FreezeCombo();
        }
        else
        {
            m_gameplayBase.ExitType = "lose";
        }
        NextStep();
    }
    
    internal void PauseGame()
    {
        m_gc.Score.PauseTime();
        // OnPopupClosed unsubscribes itself, so each pause resumes at most once, and it does not
        // resume time if the game ended while paused.
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>("ALL_POPUPS_CLOSED", OnPopupClosed);
    }
    public void OnPopupClosed(int i = 0)
    {
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("ALL_POPUPS_CLOSED", OnPopupClosed);
        if (!m_gameplayBase.IsEndGame)
        {
            ResumeGame();
        }
    }
    internal void ResumeGame()
    {
        m_gc.Score.ResumeTime();
    }

    public virtual object GetRandomObject() {
        // Candidates are the objects to find that are not yet in ListObjectFound. Random.Range's
        // int upper bound is exclusive, so any index up to Count - 1 can be picked. With none left
        // it returns null.
        List<PropsData> pot = new List<PropsData>();

        foreach (var item in m_gameplayBase.ListObjectToFind) {
            if(m_gameplayBase.ListObjectFound.IndexOf(item) == -1) {
                pot.Add(item);
            }
        }

        if(pot.Count > 0) {
            return pot[Random.Range(0, pot.Count)];
        }

        return null;
    }

    public virtual object GetObject(string _name) {
        foreach (var item in m_gameplayBase.ListObjectToFind) {
            // Matches names case-insensitively and returns the first match, or null when no name
            // matches.
            if (item.name.ToLower() == _name.ToLower()) {
                return item;
            }
        }

        return null;
    }

    public virtual void AbleProps(string name, bool bAble) {
        Singleton<SceneManager>.Instance.AbleProps(name, bAble);
    }
}
