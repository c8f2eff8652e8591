/*
 * Runs a mode where many objects are found against one main gellule that shows a running count.
 * CreateScene builds the list of objects to find before showing the scene, then activates every
 * one of them at once instead of one per gellule. The label comes from the localised text of the
 * first object to find, and UpdateLabel rewrites it after each click. The level ends when
 * ObjectFound reports a win.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiGameplay : Gameplay  {
	/////////////////////////////////////////////////////////////////////
	// variables
	/////////////////////////////////////////////////////////////////////
	private string m_labelId = string.Empty;
	
	/////////////////////////////////////////////////////////////////////
	// lifecycle
	/////////////////////////////////////////////////////////////////////	
	void Awake() {
		m_gameplayBase = GetComponent<GameplayBase>();
	}
	
	/////////////////////////////////////////////////////////////////////
	// override
	/////////////////////////////////////////////////////////////////////
	public override void CreateScene() {
		// compute apparition
		m_gameplayBase.ComputeApparitionProps();
		// create random list (from max. obj.)
		m_gameplayBase.CreateRandomListOfObjects();
        // create List Of Objects to find
        m_gameplayBase.CreateListObjectsToFind(m_levelDesc.objectToFound);
		// init partie graphique
		Singleton<SceneManager>.Instance.InitGraphs();
		Singleton<SceneManager>.Instance.ReInit();
		Singleton<SceneManager>.Instance.ChangePropsList(m_gameplayBase.ListObjectToFind);
		Singleton<SceneManager>.Instance.ShowObjectsInScene();
		ActivateObjectsToFind();

        // Throws on an empty list, since index 0 must exist.
        PropsData o = m_gameplayBase.ListObjectToFind[0];
        string name = Localization.Get(o.textId);

        DebugExt.Log("multiple name : " + name + ", " + o.textId);
        m_gc.GelluleManager.SetMainGelluleTxt(name);

        // The text is only set once localization is ready. Otherwise it is blanked, and the
        // UpdateLabel call in StartGame fills it in.
        if(Localization.localizationHasBeenSet) {
            UpdateLabel();
        } else {
			m_gc.GelluleManager.SetMainGelluleTxt(string.Empty);
		}
		if(!GameplayBase.IsBlitz(m_gc.levelDesc.gameplay)) {
			m_gc.guiHaut.textObjectsFound.Hide();
		}

		if(m_levelDesc.flipX) {
            Singleton<SceneManager>.Instance.FlipX();
		}
	}

	public override void StartGame() {
		base.StartGame();
        UpdateLabel();
    }

	public void UpdateLabel() {
		// The localised name is fetched once and cached, since nothing in this class clears
		// m_labelId.
		if(m_labelId == string.Empty) {
			PropsData o = m_gameplayBase.ListObjectToFind[0];
			m_labelId = Localization.Get(o.textId);
		}

		// With label "Cat", 3 found and 10 to find, other modes show "3 / 10 Cat", or "Cat 3 / 10"
		// with switchProp. Blitz drops the total and shows "3 Cat" or "Cat 3".
		if(GameplayBase.IsBlitz(m_gc.levelDesc.gameplay)) {
            if(m_levelDesc.switchProp) {
				m_gc.GelluleManager.SetMainGelluleTxt(m_labelId + " " + m_gameplayBase.Score.nbObjectsFound);
			} else {
				m_gc.GelluleManager.SetMainGelluleTxt(m_gameplayBase.Score.nbObjectsFound + " " + m_labelId);
			}
		} else {
	        if(m_levelDesc.switchProp) {
	            m_gc.GelluleManager.SetMainGelluleTxt(m_labelId + " " + m_gameplayBase.Score.nbObjectsFound + " / " + m_levelDesc.objectToFound);
	        } else {
	            m_gc.GelluleManager.SetMainGelluleTxt(m_gameplayBase.Score.nbObjectsFound + " / " + m_levelDesc.objectToFound + " " + m_labelId);
	        }
		}
    }
    
    public void ActivateObjectsToFind() {
		foreach (PropsData propsData in m_gameplayBase.ListObjectToFind)
		{
			Singleton<SceneManager>.Instance.ActivateObject(propsData, true);
		}
    }
    
    public override void PropsClicked(object o, bool showFX = true) {
        if (m_gameplayBase.IsEndGame) {
            return;
        }

        // Unlike the base class, no gellule is advanced here, because every target is already
        // active.
        bool hasWon = m_gameplayBase.ObjectFound(o, true);
        Singleton<SceneManager>.Instance.ObjectFound(o, showFX);
        UpdateLabel();
        if (hasWon) {
            EndGame();
        }
    }
}
