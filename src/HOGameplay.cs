/*
 * Runs the hidden-object mode in one of two setups picked from the level's gameplay type: a bomb
 * variant driven by HOBombe, or the combo and HOBonus systems. Awake links GameplayBase and
 * creates the combo and bonus helpers, and Init and ReInit reset whichever set the level uses.
 * Clicks and misses first feed the active helpers, then the gellule manager supplies the next
 * object to activate in the scene. OnDestroy calls Dispose to drop the base event listeners.
 */
using UnityEngine;

public class HOGameplay : Gameplay {
	private ComboBonus m_comboBonus;
    private HOBonus m_HOBonus;
    private HOBombe m_HOBombe;

	/////////////////////////////////////////////////////////////////////
	// lifecycle
	/////////////////////////////////////////////////////////////////////
	void Awake() {
		m_gameplayBase = GetComponent<GameplayBase>();
		m_comboBonus = new ComboBonus();
        // HOBonus is added in every mode, while HOBombe is only added in Init, so m_HOBombe stays
        // null until a bomb level is initialised.
        m_HOBonus = gameObject.AddComponent<HOBonus>();
	}
	
	void OnDestroy() {
        Dispose();
	}

    public override void Init() {
		base.Init();
        if (GameplayBase.IsBombe(m_levelDesc.gameplay)) {
            // Every Init on a bomb level adds a fresh HOBombe component and returns before the
            // combo and bonus setup.
            m_HOBombe = gameObject.AddComponent<HOBombe>();
            m_HOBombe.InitValues();
            return;
        }

		m_comboBonus.InitValues();
        m_HOBonus.InitValues();
    }	
    
    public override void ReInit() {
        m_debugForceEnd = 0;
        // On a bomb level this relies on Init having created m_HOBombe.
        if (GameplayBase.IsBombe(m_levelDesc.gameplay)) {
            m_HOBombe.InitValues();
        } else {
            m_comboBonus.InitValues();
            m_HOBonus.InitValues();
        }

		m_gc.guiHaut.gelluleManager.ReInit();
    }

    public override void StartGame() {
        base.StartGame();
        if (!GameplayBase.IsBombe(m_levelDesc.gameplay)) {
            m_comboBonus.StartGame();
            m_HOBonus.StartGame();
        }

        if(m_HOBombe != null) {
            m_HOBombe.StartGame();
        }
	}
			
	public override void PropsClicked(object o, bool showFX = true) {
        if (m_gameplayBase.IsEndGame) {
            return;
        }

        // This first result is replaced further down. The win is decided by CheckAllObjectsFound
        // after the helpers, scene and gellules are updated.
        bool hasWon = m_gameplayBase.ObjectFound(o, true);
        PropsData p = o as PropsData;
		// gère l'event du comboBonus
        if (!GameplayBase.IsBombe(m_levelDesc.gameplay)) {
            m_comboBonus.PropsClicked(p);
            m_HOBonus.PropsClicked(p);
        }

        if(m_HOBombe != null) {
            m_HOBombe.PropsClicked(p);
        }
		// scene manager
		Singleton<SceneManager>.Instance.ObjectFound(o, showFX);
		// gellule manager
		m_gc.GelluleManager.RemoveObjectFromGellule(o);
		// next object ?
		hasWon = m_gameplayBase.CheckAllObjectsFound();
        if (!hasWon) {
	        Gellule gellule = m_gc.GelluleManager.ActivateNextObject();
            if(gellule != null) {
                Singleton<SceneManager>.Instance.ActivateObject(gellule.Object, true);

                if(m_HOBombe != null) {
                    m_HOBombe.onAddObject(gellule);
                }
            }
            
            // recalcul le combo bonus possible
            if (!GameplayBase.IsBombe(m_levelDesc.gameplay)) {
                // The possible combo is recomputed only while the level goes on, after the next
                // object is active.
                m_comboBonus.CheckActiveBonusCombo();
			}
        } else {
			EndGame(string.Empty);
		}
    }

    public void MissObject(PropsData p) {
        // ObjectMiss's result decides whether the level ends. The gellule explodes and the next
        // object is activated as for a click, but the combo and bonus helpers are not told.
        bool hasWon = m_gameplayBase.ObjectMiss(p);
		m_gc.GelluleManager.Explode(p);

        if (!hasWon) {
	        Gellule gellule = m_gc.GelluleManager.ActivateNextObject();
    	    
            if(gellule != null) {
                Singleton<SceneManager>.Instance.ActivateObject(gellule.Object, true);

                if(m_HOBombe != null) {
                    m_HOBombe.onAddObject(gellule);
                }
            }
        } else {
			EndGame(string.Empty);
		}
	}

    public override void OnHitBG(int click = 0) {
        base.OnHitBG(click);
        if (GameplayBase.IsBombe(m_levelDesc.gameplay)) {
            // The bomb reacts after the base class has passed the hit to GameplayBase.
            m_HOBombe.OnHitBG();
        }
    }

    /////////////////////////////////////////////////////////////////////
    // override
    /////////////////////////////////////////////////////////////////////
    internal void AddObjTimeBonus(float value) {
        m_gameplayBase.Score.AddTime(value);
    }
    
    internal void AddObjHitsBonus(int value) {
        m_gameplayBase.Score.AddHits(value);
        // The hit count is broadcast after it has been added, so listeners get the updated total.
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_HIT, m_gc.Score.currentHits);
    }

	internal void AddObjComboBonus(int value) {
        m_gameplayBase.Score.AddCombo(value);
        // A combo bonus is recorded both in the score and in the combo tracker.
        m_comboBonus.AddComboBonus(value);
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_COMBO, m_gc.Score.currentCombo);
    }

    public override object GetRandomObject() {
        // Picks from the gellule manager instead of from the base list of objects still to find.
        return m_gc.guiHaut.gelluleManager.GetRandomObject();
    }
}
