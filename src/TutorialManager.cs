/*
 * Runs a tutorial as an ordered list of phases, each an ordered list of steps. ShowTuto points the
 * cursor fields at phase 0 step 0, and PlayStep picks a handler by the step's type string. The
 * tutorial moves on only when a handler calls NextStep: at once, after a delay through Invoke, or
 * from a click event received by OnClickOnWaiter. NextStep advances within the phase, then to the
 * next phase, destroying the objects spawned during the finished phase, and ends the tutorial
 * after the last one. Init must run before any step, since it creates the list those spawned
 * objects go into.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialManager : Singleton<TutorialManager> {
    /// <summary>
    /// Parent for spawned tutorial prefabs, plus the darkening tween and its collider; all three
    /// are set by FindTutorialParent.
    /// </summary>
    private Transform tutoParent;
    private BoxCollider popupBackgroundCollider;
    private TweenAlpha darkScene;
    /// <summary>
    /// Prefabs looked up by name: popups by preset, plus tuto_pulse for circles, fx_gelulle for
    /// highlights, and eden_left or eden_right as popup fallbacks.
    /// </summary>
    public List<GameObject> prefabTuto;


    #region params du step en cours
    /// <summary>
    /// Cursor into the running tutorial; m_currentStep can also hold a wait step made by ShowPopup
    /// rather than one taken from the data.
    /// </summary>
    private TutorialData m_currentTuto;
    private TutorialData.PhaseData m_currentPhase;
    private TutorialData.StepData m_currentStep;
    private int m_currentPhaseId;
    private int m_currentStepId;
    private bool m_isInTuto;
    #endregion

    /// <summary>
    /// Objects spawned by steps of the current phase; EndOfPhase destroys and clears them. Init
    /// creates this list, so it is null before Init.
    /// </summary>
    private List<GameObject> m_tutoObjects;

    protected TutorialManager() {
    }


	/// <summary>
	/// Looks up the tutorial panel again in the newly loaded scene.
	/// </summary>
	private void OnLevelWasLoaded(int level) {
		
		FindTutorialParent();

	}	

    // Use this for initialization
    void Start()
    {
		FindTutorialParent();
    }
	

	public void Init(){
		m_tutoObjects = new List<GameObject>();
		m_isInTuto = false;
		Singleton<TutorialLoader>.Instance.Init ();
	}

    public bool IsInTuto {
        get { return m_isInTuto; }
    }

    /// <summary>
    /// Prefers the object tagged Tutorial Panel, taking its child TweenAlpha as the dark overlay
    /// and that object's BoxCollider. A UIPanel is searched only when tutoParent is still null, so
    /// a found panel is kept over the fallback.
    /// </summary>
    public void FindTutorialParent() {
        GameObject tutoPanel = GameObject.FindGameObjectWithTag("Tutorial Panel");

        if (tutoPanel != null) {
            tutoParent = tutoPanel.transform;

            darkScene = tutoPanel.GetComponentInChildren<TweenAlpha>();

            popupBackgroundCollider = darkScene.GetComponent<BoxCollider>();
        }

        if (tutoParent == null) {
            UIPanel panel = FindObjectOfType<UIPanel>();

            if (panel != null) {
                tutoParent = panel.transform;
            }
        }
    }

    // Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Returns true only when a tutorial exists for this type and level, its condition is absent or
    /// met, and it has been started; when HIDE_TUTO is set it returns false without a lookup.
    /// </summary>
    internal bool CheckTuto(string _type, string _levelId) {
        if (Singleton<PlayerDataController>.Instance.HIDE_TUTO) {
            return false;
        }

        TutorialData tutoData = Singleton<TutorialDataController>.Instance.GetTutorialData(_type, _levelId);
        if (tutoData != null) {
            if (tutoData.condition == null || Singleton<PlayerDataController>.Instance.CheckCondition(tutoData.condition)) {
                ShowTuto(tutoData);

                return true;
            }
        }

        return false;
    }

    public void ShowTuto(string _id) {
        m_currentTuto = Singleton<TutorialDataController>.Instance.GetTutorialData(_id);

        ShowTuto(m_currentTuto);
    }

    /// <summary>
    /// IsInTuto is set before the null and empty checks, so an empty tutorial or first phase ends
    /// the tutorial at once.
    /// </summary>
    public void ShowTuto(TutorialData _tutoData) {
        DebugExt.Log("show tuto");
        m_isInTuto = true;
        m_currentPhaseId = 0;
        m_currentStepId = 0;
        m_currentTuto = _tutoData;

        if (m_currentTuto == null || m_currentTuto.phases.Count == 0) {
            EndOfTuto();
            return;
        }

        m_currentPhase = m_currentTuto.phases[0];

        if (m_currentPhase == null || m_currentPhase.steps.Count == 0) {
            EndOfTuto();
            return;
        }

        m_currentStep = m_currentPhase.steps[0];

        // Only the first step is played here; each later one is reached through NextStep.
        PlayStep(m_currentStep);
    }

    /// <summary>
    /// Step types are matched exactly, case included, and an unknown type is skipped by moving to
    /// the next step. The waiter and waitClick handlers, and popup with a button, return without
    /// calling NextStep.
    /// </summary>
    private void PlayStep(TutorialData.StepData _step) {
        switch (_step.stepType) {
            case "waiter":
                 Wait(_step);
                break;
            case "track":
                Track(_step);
                break;
            case "popup":
                ShowPopup(_step);
                break;
                
            case "waitClick":
                WaitForClick(_step);
                break;
                
            case "time":
                PauseGame(_step);
                break;
                
            case "disable":
                Able(_step, false);
                break;

            case "showBlackScreen":
                ShowBlackScreen(_step);
                break;
            case "enable":
                Able(_step, true);
                break;
                
            case "highlight":
                Highlight(_step);
                break;

            case "circle":
                Circle(_step);
                break;
                
            case "endStep":
                EndStep();
                break;
                
            case "booster":
                Booster(_step);
                break;

            case "hide":
                ShowHide(_step, false);
                break;
            case "show":
                ShowHide(_step, true);
                break;

            case "factoryPopup":
                InstantiatePopup(_step);
                break;
                
            default:
                NextStep();
                break;
        }
    }

    /// <summary>
    /// Parameterless overload, needed because Wait uses Invoke, which calls a method by name and
    /// only with no parameters.
    /// </summary>
    public void NextStep() {
        NextStep(0);
    }

    /// <summary>
    /// Moves to the next step in the phase, or else closes the phase and moves to step 0 of the
    /// next one. Example: with 3 steps and m_currentStepId at 2, 3 &gt; 3 fails, so EndOfPhase
    /// runs; if phase m_currentPhaseId + 1 exists and has steps, its step 0 plays. A later phase
    /// with no steps, or no later phase, ends the tutorial.
    /// </summary>
    public void NextStep(int i) {

        if (m_currentPhase.steps.Count > m_currentStepId + 1) {
            m_currentStepId++;
            m_currentStep = m_currentPhase.steps[m_currentStepId];
        }
        else {
            EndOfPhase();

            DebugExt.Log("Next phase");

            // The step index is reset before the phase check, so the new phase starts at its first
            // step.
            m_currentStepId = 0;
            if (m_currentTuto.phases.Count > m_currentPhaseId + 1) {
                m_currentPhaseId++;
                m_currentPhase = m_currentTuto.phases[m_currentPhaseId];

                if (m_currentPhase.steps.Count > 0) {
                    m_currentStep = m_currentPhase.steps[m_currentStepId];
                }
                else {
                    DebugExt.LogError("phase empty");
                    EndOfTuto();
                    return;
                }
            }
            else {
                EndOfTuto();
                return;
            }
        }

        PlayStep(m_currentStep);
    }

    /// <summary>
    /// Destroys every object in m_tutoObjects (popups, circles, highlights) so none carry into the
    /// next phase.
    /// </summary>
    void EndOfPhase() {
        DebugExt.Log("End of Phase");

        foreach (var item in m_tutoObjects) {
            Destroy(item);
        }
        m_tutoObjects.Clear();
    }

    /// <summary>
    /// Only clears the flag and broadcasts TUTO_END with an empty string; spawned objects are
    /// destroyed through EndOfPhase, which NextStep runs first when the last phase finishes.
    /// </summary>
    void EndOfTuto() {
        m_isInTuto = false;
        DebugExt.Log("End of Tuto");
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>(Constants.TUTO_END, string.Empty);
    }
    

    #region les step d'un tuto

    private void EndStep() { 
        NextStep();
    }


    private void Wait(TutorialData.StepData _step) {
        TutorialData.WaiterData _waiter = _step as TutorialData.WaiterData;

        // Each handler first casts to its own step class; a mismatch logs an error and skips to
        // the next step so the tutorial does not stall.
        if (_waiter == null) {
            DebugExt.LogError("step is not a waiter step");
            NextStep();

            return;
        }



        // Advances after the step's duration in seconds instead of at once; the cast is needed
        // because Invoke takes a float delay.
        Invoke("NextStep", (float)_waiter.duration);
    }


    private void ShowHide(TutorialData.StepData _step, bool show) {
        TutorialData.TypeNameStepData _data = _step as TutorialData.TypeNameStepData;

        if (_data == null) {
            DebugExt.LogError("step is not a show step");
            NextStep();

            return;
        }


        Singleton<MapChapterSetter>.Instance.ShowHideImg(_data.name, show);
        
        NextStep();
    }
    
    private void Booster(TutorialData.StepData _step) {
        TutorialData.BoosterData data = _step as TutorialData.BoosterData;

        if (data == null) {
            DebugExt.LogError("step is not a booster step");
            NextStep();

            return;
        }

        object param = null;
        // A nonzero duration is sent as the booster's parameter, otherwise the name: duration 5
        // sends the number 5, and duration 0 sends data.name.
        if (data.duration != 0) {
            param = data.duration;
        }
        else {
            param = data.name;
        }


        Singleton<BoostManager>.Instance.DoBooster(data.type, param);

        NextStep();
    }

    /// <summary>
    /// Places a pulse marker on a target found by type and name, through the owner of that kind of
    /// target, and keeps it in m_tutoObjects so the phase end removes it. An unmatched type places
    /// nothing and just advances.
    /// </summary>
    private void Circle(TutorialData.StepData _step) {
        TutorialData.CircleData data = _step as TutorialData.CircleData;

        if (data == null) {
            DebugExt.LogError("step is not a able step");
            NextStep();

            return;
        }

        DebugExt.Log("step circle " + data.type + " " + data.name + " " + data.offset.x + ", " + data.offset.y);

        GameObject go = null;
        GameObject pulse = prefabTuto.Find((e) => e.name == "tuto_pulse");
        switch (data.type) {
            case "props":
                go = Singleton<SceneManager>.Instance.CircleProps(data.name, pulse);
                break;
            case "level":
                go = Singleton<MapChapterSetter>.Instance.CircleLevel(data.name, pulse);
                break;
            case "booster":
                go = Singleton<GameController>.Instance.guiBas.boostManager.CircleBooster(data.name, pulse);
                break;

            case "gui_map":
                go = Singleton<MapChapterSetter>.Instance.CircleMapBtn(data.name, pulse);
                break;

            case "gui":
                go = Singleton<GameController>.Instance.CircleGameBtn(data.name, pulse, data.offset);
                break;

            case "objective":
                // With name all, objectives 1 and 2 are circled and stored here, and go is reset
                // to null so the shared add below does not store the second one again.
                if (data.name == "all") {
                    go = Singleton<ObjectiveManager>.Instance.CircleObjective(1, pulse, data.offset);
                    if (go != null) {
                        m_tutoObjects.Add(go);
                    }

                    go = Singleton<ObjectiveManager>.Instance.CircleObjective(2, pulse, data.offset);
                    if (go != null) {
                        m_tutoObjects.Add(go);
                    }

                    go = null;
                }
                else {
                    go = Singleton<ObjectiveManager>.Instance.CircleObjective(data.name, pulse, data.offset);
                }
                break;
        }

        if (go != null) {
            m_tutoObjects.Add(go);
        }

        NextStep();
    }

    private void Highlight(TutorialData.StepData _step) {
        TutorialData.HighlightData data = _step as TutorialData.HighlightData;

        if (data == null) {
            DebugExt.LogError("step is not a highlite step");
            NextStep();

            return;
        }


        // Each entry is highlighted with its own type, name and show values before the step
        // advances once.
        foreach (TutorialData.TypeNameData item in data.list) {
            Highlight(item.type, item.name, item.show);
        }

        NextStep();
    }

    /// <summary>
    /// Only type label yields an object, made from the fx_gelulle prefab; it is renamed highlight_
    /// plus the name and kept for phase-end cleanup. Other types do nothing.
    /// </summary>
    private void Highlight(string _type, string _name, bool bShow) { 
        DebugExt.Log("step hightlight " + _type + " " + _name);

        GameObject highlight = null;
        switch (_type) {
            case "label":
                GameObject gelullePrefab = prefabTuto.Find((e) => e.name == "fx_gelulle");
                highlight = Singleton<GameController>.Instance.GelluleManager.Highlight(_name, gelullePrefab);
                break;

            default:
                break;
        }

        if (highlight != null) {
            highlight.name = "highlight_" + _name;
            m_tutoObjects.Add(highlight);
        }
    }

    private void ShowBlackScreen(TutorialData.StepData _step) {
        DebugExt.Log("step show blackScreen");

        TutorialData.ShowBlackScreenData data = _step as TutorialData.ShowBlackScreenData;

        if (data == null) {
            DebugExt.LogError("step is not a able step");
            NextStep();

            return;
        }


        // Runs the overlay tween forward to show it or in reverse to hide it; without an overlay
        // found, the step only advances.
        if (Singleton<TutorialManager>.Instance.darkScene != null) {
            DebugExt.Log("dark scene " + data.show);
            Singleton<TutorialManager>.Instance.darkScene.Play(data.show);
        }

        NextStep();
    }

    private void Able(TutorialData.StepData _step,bool enable) {
        TutorialData.EnableData data = _step as TutorialData.EnableData;

        if (data == null) {
            DebugExt.LogError("step is not a able step");
            NextStep();

            return;
        }


        // Every listed target is enabled or disabled before the step advances once.
        foreach (TutorialData.TypeNameData item in data.list) {
            Able(item.type, item.name, enable);
        }
        NextStep();
    }

    /// <summary>
    /// Routes by target kind; gui switches the whole game GUI and ignores the name, and levelview
    /// does nothing.
    /// </summary>
    private void Able(string _type, string _name,  bool b) {
        DebugExt.Log("able " + _type + " " + _name + " : " + b);
        switch(_type) {
            case "props":
                Singleton<GameController>.Instance.Gameplay.AbleProps(_name, b);
                break;

            case "level":
                Singleton<MapChapterSetter>.Instance.AbleLevel(_name, b);
                break;

            case "map":
                Singleton<MapChapterSetter>.Instance.AbleMap(_name, b);
                break;
            case "gui":
                Singleton<GameController>.Instance.AbleGUI(b);
                break;

            case "levelview":

                break;
        }
    }

    private void PauseGame(TutorialData.StepData _step) {
        TutorialData.TimeData data = _step as TutorialData.TimeData;

        if (data == null) {
            DebugExt.LogError("step is not a time step");
            NextStep();

            return;
        }

        DebugExt.Log("pause " + data.pause);
        // True pauses the score timer and false resumes it.
        if (data.pause) {
            Singleton<GameController>.Instance.Score.PauseTime();
        }
        else {
            Singleton<GameController>.Instance.Score.ResumeTime();
        }

        NextStep();
    }

    /// <summary>
    /// Subscribes OnClickOnWaiter to the click event for the step's type and returns without
    /// advancing, so the tutorial waits for that click.
    /// </summary>
    private void WaitForClick(TutorialData.StepData _step) {
        TutorialData.WaitClickData data = _step as TutorialData.WaitClickData;

        if (data == null) {
            DebugExt.LogError("step is not a wait click step");
            NextStep();

            return;
        }

        DebugExt.Log("WaitForClick " + data.type + " " + data.name);

        switch (data.type) {
            case "reminder":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_reminder", OnClickOnWaiter);
                break;

            case "btn_popup":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_btn_popup_tuto", OnClickOnWaiter);
                break;

            case "props":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_props", OnClickOnWaiter);
                break;
            case "booster":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_booster", OnClickOnWaiter);
                break;
            case "level":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_level", OnClickOnWaiter);
                break;
            case "gui_map":
                Singleton<GlobalEventListener>.Instance.AddEventListener<string>("tuto_click_btn_map", OnClickOnWaiter);
                break;
        }           
    }

    /// <summary>
    /// Reads m_currentStep, so the current step must still be the wait step when the event arrives.
    /// For props the clicked name is compared without case, and for booster, level and gui_map
    /// exactly; a click on another name returns early and keeps listening. The listener is removed
    /// before NextStep so one click advances only once.
    /// </summary>
    void OnClickOnWaiter(string name) {
        TutorialData.WaitClickData data = m_currentStep as TutorialData.WaitClickData;

        switch (data.type) {
            case "reminder":
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_reminder", OnClickOnWaiter);
                break;

            case "btn_popup":
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_btn_popup_tuto", OnClickOnWaiter);
                break;

            case "props":
                if (name.ToLower() != data.name.ToLower()) {
                    return;
                }
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_props", OnClickOnWaiter);
                break;
            case "booster":
                if (name != data.name) {
                    return;
                }
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_booster", OnClickOnWaiter);
                break;
            case "level":
                if (name != data.name) {
                    return;
                }
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_level", OnClickOnWaiter);
                break;
            case "gui_map":
                if (name != data.name) {
                    return;
                }
                Singleton<GlobalEventListener>.Instance.RemoveEventListener<string>("tuto_click_btn_map", OnClickOnWaiter);
                break;
        }   

        NextStep();
    }

    private void ShowPopup(TutorialData.StepData _step) {
        TutorialData.PopupData data = _step as TutorialData.PopupData;

        if (data == null) {
            DebugExt.LogError("step is not a popup step");
            NextStep();

            return;
        }

        DebugExt.Log("show popup " + data.preset);
        // Spawns the popup prefab named by the preset and fills it from the step.
        GameObject popup = ShowTutoPrefab(data.preset);

        TutorialPopup tPopup = popup.GetComponent<TutorialPopup>();

        tPopup.Init(data);

        // Without a button the tutorial moves on at once; with one, a synthetic btn_popup wait
        // step listens for the popup's button and is stored as m_currentStep, since
        // OnClickOnWaiter reads its type from there.
        if (!data.showButton) {
            NextStep();
        }else {
            TutorialData.WaitClickData wait = new TutorialData.WaitClickData();
            wait.type = "btn_popup";
            WaitForClick(wait);
            m_currentStep = wait;
        }
    }

    // =============== FACTORY POPUP
    private void InstantiatePopup(TutorialData.StepData _step)
    {
        TutorialData.FactoryPopup data = _step as TutorialData.FactoryPopup;
        if (data == null)
        {
            DebugExt.LogError("step is not a popup step");
            NextStep();

            return;
        }

        // Only type like opens a popup (popup_like); any type then advances.
        switch (data.type)
        {
            case "like":
                PopupManager.ShowPopup("popup_like");
                break;
        }

        NextStep();
    }

    private void Track(TutorialData.StepData _step) {
        TutorialData.TrackData data = _step as TutorialData.TrackData;

        if (data == null) {
            DebugExt.LogError("step is not a track step");
            NextStep();

            return;
        }

        DebugExt.Log("Tracking " + data.value + ", " + data.type);

        // fValue is passed as the tracker's second argument and value as the third.
        TrackerManager.TrackEvent(data.type, data.fValue, data.value, string.Empty, string.Empty);

        NextStep();
    }


    /// <summary>
    /// Returns an instance of the named prefab under tutoParent and records it for phase-end
    /// cleanup. A missing name falls back to eden_left when the name contains left, else
    /// eden_right; with no fallback either, it logs and returns null.
    /// </summary>
    public GameObject ShowTutoPrefab(string _name) {
        GameObject go = prefabTuto.Find((e) => e != null && e.name == _name);
        if (go == null) {
            if (_name.Contains("left")) {
                go = prefabTuto.Find((e) => e.name == "eden_left");
            }
            else {
                go = prefabTuto.Find((e) => e.name == "eden_right");
            }

            if (go == null) {
                DebugExt.LogError("cannot find tuto prefab " + _name);
                return null;
            }

            DebugExt.LogWarning("cannot find tuto prefab " + _name + " replace by eden right");
        }
        go = NGUITools.AddChild(tutoParent.gameObject, go);

        m_tutoObjects.Add(go);

        return go;
    }
    #endregion
}
