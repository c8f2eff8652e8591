/*
 * Builds and holds the in-game booster buttons for the current level, one Boost component per
 * allowed type, each parented under a UI container chosen by its type. InitValues builds the list
 * once and subscribes to booster quantity events; later calls only reinitialise the existing
 * boosts. Quantity events and DoBooster calls are routed to the boost whose Type matches, with the
 * cigale type handed to the scene manager instead. End-of-game boosters create no button and
 * change the score directly. The same file also holds BoostSablier, the in-game time booster.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class BoostManager : Singleton<BoostManager> {

    /// <summary>
    /// Booster ids, matched against the level's boostsInGame list, BoosterData.id and each Boost
    /// subclass's Type.
    /// </summary>
    public const string BOOSTER_HINT_HO = "boost_hint_ho";
    public const string BOOSTER_BOMBE_HO = "boost_bombe";
    public const string BOOSTER_EASY_COMBO = "boost_easy_combo";
    public const string BOOSTER_SHIELD = "boost_shield";
    public const string BOOSTER_HINT_PUZZLE = "boost_hint_puzzle";
    public const string BOOSTER_BOMBE_PUZZLE = "boost_bombe_puzzle";
    public const string BOOSTER_CIGALE = "boost_cigale";
    public const string BOOSTER_ADD_TIME_INGAME = "boost_add_time_ingame";
    public const string BOOSTER_ADD_TIME_ENDGAME = "boost_add_time_endgame";
    public const string BOOSTER_ADD_HITS_ENDGAME = "boost_add_hits_endgame";
    public const string BOOSTER_ADD_HITS_ENDGAME_2 = "boost_add_hits_endgame2";
    public const string BOOSTER_ADD_COMBO_ENDGAME = "boost_add_combo_endgame";

    /// <summary>
    /// Clip list searched by id in PlaySFXBoostSound.
    /// </summary>
    public SoundDescription SFXBoosters;

	/// <summary>
	/// Null until the first InitValues; a non-null list means the boosters are already built.
	/// </summary>
	protected List<Boost> m_boosts;

    /// <summary>
    /// Indexed by GetSpritePosition, which returns 0 to 3.
    /// </summary>
    public List<GameObject> containers;

    public GameObject prefabBooster;

	private GameController m_gc;

    protected BoostManager() {

    }

	private void OnDisable()
	{
		// Unsubscribes only when the listener singleton still exists.
		if (Singleton<GlobalEventListener>.Instance != null)
		{
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
		}
	}

    public void InitValues() {
        // On second and later calls the buttons are kept and only reset, so the subscription below
        // is added once.
        if (m_boosts != null) {
			ReInit();
            return;
        }
        m_gc = Singleton<GameController>.Instance;
        m_boosts = new List<Boost>();
        
        CreateBoosters();

		Singleton<GlobalEventListener>.Instance.AddEventListener<GameResource>(Constants.UPDATE_BOOSTER_QUANTITY, OnUpdateBoosterQty);
    }

    public void CreateBoosters() {
        // Show mode gives a single hint booster, the puzzle or hidden-object kind chosen by the
        // gameplay type, ignoring unlocks.
        if (Singleton<PlayerDataController>.Instance.SHOW_MODE) {
            if (GameplayBase.IsPuzzle(m_gc.levelDesc.gameplay)) {
                CreateBooster(BOOSTER_HINT_PUZZLE, 0);
            }
            else {
                CreateBooster(BOOSTER_HINT_HO, 0);
            }

            return;
        }

        List<string> boosts = new List<string>();

        BoosterData data;
        // Keeps each listed type whose unlock conditions pass CheckCost, skipping the shield even
        // when unlocked. Example: [hint_ho, shield, bombe], all unlocked, gives [hint_ho, bombe].
        foreach(string type in m_gc.levelDesc.boostsInGame) {
            data = Singleton<EntitiesDataController>.Instance.GetBoostData(type);
            if (Singleton<PlayerDataController>.Instance.CheckCost(data.unlockConditions)) {
                if(type != BOOSTER_SHIELD) boosts.Add(type);
            }
        }

        int count = boosts.Count;
        for(int i = 0 ; i < count ; ++i) {
            // The index is passed along, but CreateBooster places each button by its type, not by
            // this index.
            CreateBooster(boosts[i], i);
        }
		var s = Singleton<PlayerDataController>.Instance.SaveDataToString();
		DebugExt.Log(s);
    }

    public void ReInit() {
        if (m_boosts == null) {
            return;
        }
        foreach(Boost boost in m_boosts) {
            boost.ReInit();
        }
    }

    /// <summary>
    /// Instantiates the prefab and adds the component that matches the type; types with no case
    /// here (cigale, the end-game ids) log a warning and return before Init and parenting.
    /// </summary>
    private void CreateBooster(string type, int i) {
        GameObject obj = GameObject.Instantiate(prefabBooster);
        Boost boost = null;

        switch (type) {
            case BOOSTER_HINT_HO:
                boost = obj.AddComponent<BoostHintHO>();
                break;
            case BOOSTER_BOMBE_HO:
                boost = obj.AddComponent<BoostBombe>();
                break;
            case BOOSTER_EASY_COMBO:
                boost = obj.AddComponent<BoostEasyCombo>();
                break;
            case BOOSTER_SHIELD:
                boost = obj.AddComponent<BoostShield>();
                break;
            case BOOSTER_HINT_PUZZLE:
                boost = obj.AddComponent<BoostHintPuzzle>();
                break;
            case BOOSTER_BOMBE_PUZZLE:
                boost = obj.AddComponent<BoostBombePuzzle>();
                break;
            case BOOSTER_ADD_TIME_INGAME:
                boost = obj.AddComponent<BoostSablier>();
                break;
        }

        if (boost == null) {
            DebugExt.LogWarning("cannot initalyse booster " + type);
            return;
        }

        // Init runs before parenting, with the shared GameController.
        boost.Init(m_gc);

        int pos = GetSpritePosition(type);

        // Reparented, then local position and scale are reset so the button sits at the
        // container's origin at unit scale.
        obj.transform.parent = containers[pos].transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);

        m_boosts.Add(boost);
    }

	/// <summary>
	/// Static lookup of a booster's small or big sprite name; unknown ids give an empty string.
	/// </summary>
	internal static string GetSpriteNameBooster(string _boosterName, bool big = false) {
        switch (_boosterName) {
            case BOOSTER_HINT_HO:
                return big ? BoostHintHO.BigSpriteName : BoostHintHO.SpriteName;
            case BOOSTER_BOMBE_HO:
                return big ? BoostBombe.BigSpriteName : BoostBombe.SpriteName;
            case BOOSTER_EASY_COMBO:
                return big ? BoostEasyCombo.BigSpriteName : BoostEasyCombo.SpriteName;
            case BOOSTER_SHIELD:
                return big ? BoostShield.BigSpriteName : BoostShield.SpriteName;
            case BOOSTER_HINT_PUZZLE:
                return big ? BoostHintPuzzle.BigSpriteName : BoostHintPuzzle.SpriteName;
            case BOOSTER_BOMBE_PUZZLE:
                return big ? BoostBombePuzzle.BigSpriteName : BoostBombePuzzle.SpriteName;
            case BOOSTER_ADD_TIME_INGAME:
                return big ? BoostSablier.BigSpriteName : BoostSablier.SpriteName;
            default: return string.Empty;
        }
    }

	/// <summary>
	/// Slot index into containers: hint types 0, bomb types 1, time and easy combo share 2, shield
	/// and any unknown id 3.
	/// </summary>
	internal int GetSpritePosition(string _boosterName) {
        switch (_boosterName) {
            case BOOSTER_HINT_HO:
            case BOOSTER_HINT_PUZZLE:
                return 0;
            case BOOSTER_BOMBE_HO:
            case BOOSTER_BOMBE_PUZZLE:
                return 1;
            case BOOSTER_ADD_TIME_INGAME:
            case BOOSTER_EASY_COMBO:
                return 2;
            case BOOSTER_SHIELD:
                return 3;
            default: return 3;
        }
    }

    #region boosters Action

    /// <summary>
    /// Applied to the score instead of creating a button: the combo id sets HasWon, the two hit ids
    /// add 8 or 4 hits, the time id adds 15; any other id does nothing.
    /// </summary>
    internal void ApplyEndGameBooster(BoosterData _boosterData) {
        switch (_boosterData.id) {
            case BOOSTER_ADD_COMBO_ENDGAME:
                m_gc.GameplayBase.Score.HasWon = true;
                break; 
            case BOOSTER_ADD_HITS_ENDGAME_2:
                m_gc.GameplayBase.Score.AddHits(8);
                break;
            case BOOSTER_ADD_HITS_ENDGAME:
                m_gc.GameplayBase.Score.AddHits(4);
                break;
            case BOOSTER_ADD_TIME_ENDGAME:
                m_gc.GameplayBase.Score.AddTime(15f);
                break;
        }
    }

    #endregion

    public void OnUpdateBoosterQty(GameResource res)
    {
        // Nothing to update before InitValues has built the list or when the level has no
        // boosters.
        if (m_boosts == null || m_boosts.Count == 0) {
            return;
        }
        foreach(Boost boost in m_boosts)
        {
            // Every boost whose Type equals the resource's value refreshes its quantity.
            if(boost.Type == res.value)
            {
                boost.UpdateQtyValue();
            }
        }
    }
    
    /// <summary>
    /// Jouer le son spécifique d'un bonus
    /// </summary>
    public void PlaySFXBoostSound(string sfxName)
    {
        // A missing id plays nothing.
        SoundDescription.ClipDescription clip = SFXBoosters.clips.Find( e => e.id == sfxName);
        if(clip != null)
        {
            Singleton<SoundHandler>.Instance.PlaySound(clip.clip);
        }
    }

    internal GameObject CircleBooster(string name, GameObject prefabCircle)
    {
        int pos = GetSpritePosition(name);
        // The circle becomes a child of the booster's slot container, so an unknown name lands in
        // slot 3.
        return NGUITools.AddChild(containers[pos], prefabCircle);
    }

    internal void DoBooster(string _type, object o)
    {
        // if game controller
        Boost boost = m_boosts.Find(e => e.Type == _type);
        if(boost != null)
        {
            boost.DoAction(o);
        }
        // if scene controller
        else
        {
            // Only the cigale type has a fallback; other unmatched types do nothing.
            switch (_type)
            {
                case BoostManager.BOOSTER_CIGALE:
                    DoCigale(o);
                    break;
            }
        }
    }

    private void DoCigale(object o) {
        Singleton<SceneManager>.Instance.DoCigale(o);
    }
}

/// <summary>
/// In-game time booster; both sprite names are the same string.
/// </summary>
public class BoostSablier : Boost
{
    public override void SetSprite()
    {
        if (m_view != null)
        {
            m_view.SetSprite(SpriteName);
        }
    }
    public override string Type
    {
        get { return BoostManager.BOOSTER_ADD_TIME_INGAME; }
    }
    public static string SpriteName
    {
        get { return "boost_time_ingame_off"; }
    }
    public static string BigSpriteName
    {
        get { return "boost_time_ingame_off"; }
    }
    public override void DoAction(object o)
    {
        // The effect is shown at the time objective's container, raised by 768 on y; with no such
        // container no effect is shown.
        Transform tf = Singleton<ObjectiveManager>.Instance.GetObjectiveContainer("time");
        if (tf != null)
        {
            Singleton<FXManager>.Instance.ShowFXByName("fx_boost_super_sablier", tf.localPosition.x, tf.localPosition.y + 768f, false);
        }
        ObjectiveTime obj = Singleton<ObjectiveManager>.Instance.GetObjective("time") as ObjectiveTime;
        float time = Singleton<PlayerDataController>.Instance.playerConfiguration.timeSablier;
        // AddTime returns the time actually applied, which is passed to the objective so its
        // effect shows that amount.
        float finalTime = Singleton<GameController>.Instance.Score.AddTime(time);
        obj.AddTimeFX(finalTime);
    }
}
