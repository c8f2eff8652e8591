/*
 * Builds the map screen for one chapter and then runs a chain of post-load steps. Start reads the
 * player's level and picks a chapter, and SetChapter stores it and starts a coroutine. The
 * coroutine darkens the scene, loads the background, and rebuilds boosts, the barrier, decor
 * images and level buttons one frame apart. Building the barrier and levels may set playerPosition
 * and lastPlayerPosition, which the voyager move reads later. After loading, a SequenceManager
 * runs steps picked for a first launch, a new unlock or a plain return, and each step must call
 * Next, wait for a popup to close or register a listener before the chain goes on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class MapChapterSetter : Singleton<MapChapterSetter>
{
	#region Editor
	/// <summary>
	/// Pool key used both to return old level buttons and to take new ones in SetLevels, so both
	/// calls share this one name.
	/// </summary>
	[SerializeField] private string levelIconPrefabName = "level map button";
    [SerializeField] private AudioClip changeChapterFX = null;                     // The sound to play when switching chapter
    [SerializeField] private GameObject chapterImagePrefab = null;                 // The map img prefab
	[SerializeField] private Transform chapterImageParent = null;                  // The map img prefab's parent
    [SerializeField] private GameObject levelIconPrefab = null;                    // The level's portrait and damages indicator
	[SerializeField] private Transform levelIconParent = null;                     // The level's prefabs parent
    [SerializeField] private GameObject boostPrefab = null;                        // The boost's prefab
	[SerializeField] private Transform boostParent = null;                         // The boost's prefab's parent
    [SerializeField] private GameObject barrierPrefab = null;                      // The barrier's prefab
	[SerializeField] private Transform barrierParent = null;                       // The barrier's prefab's parent
	/// <summary>
	/// Start reads a TweenPosition from it, and ShowAndMoveVoyager sets its UITexture, so the
	/// object needs both components.
	/// </summary>
	[SerializeField] private Transform voyager = null;                             // The avatar of the Profil's player on the things begins
    [SerializeField] private PopupDesc refillEnergyPopup = null;                   // The popup show when no more energy
    [SerializeField] private PopupDesc boosterEarned = null;                       // The popup show when booster available
	[SerializeField] private GameObject lastUnlockedLevelMarker = null;            // The marker placed on the last unlocked level and/or barrier
	/// <summary>
	/// Used both as the tween duration and as the Invoke delay in MoveVoyager, so the sequence
	/// resumes when the walk ends.
	/// </summary>
	[SerializeField] private float voyagerMoveDuration = 3f;                       // The avatar's movement duration
    [SerializeField] private AudioClip mapAudioClip = null;
    [SerializeField] private UITexture backgroundTexture = null;                   // The chapter's background
    public MailCounter MailCount = null;											// The player inbox object
	public GameObject FXDailyBonus = null;											// The daily bonus FX
	public GameObject FXPromo = null;												// The promotion/freebe FX
	public GameObject topGUI = null;												// The Wallet panel
	public GameObject botGUI = null;												// The Shop panel
	public DLPopup DLPanel = null;                                                    // The Download chapter panel
	#endregion

	#region Attributes
	private MapDataController mdc = null;
	private PlayerDataController pdc = null;
	private EntitiesDataController edc = null;
	/// <summary>
	/// SetChapter compares the new chapter against this reference and skips reloading when they are
	/// the same object.
	/// </summary>
	protected ChapterData chapter = null;                 // The current chapter descriptor
    protected string playerLevel = null;                  // The player's current level id
    protected TweenPosition voyagerTweener = null;        // The avatar's movement tweener
    /// <summary>
    /// Tween start point; null means the voyager is placed straight on playerPosition with no walk.
    /// </summary>
    protected Transform lastPlayerPosition = null;        // The last position playe reached
    /// <summary>
    /// Set by SetBarrier or SetLevels during loading; if it stays null the voyager stays hidden.
    /// </summary>
    protected Transform playerPosition = null;            // The player position
    /// <summary>
    /// Rebuilt by SetLevels with one entry per level slot, including slots whose LevelDesc was
    /// null.
    /// </summary>
    protected List<LaunchLevel> m_levelIcons = null;      // The list of gameObject level's icon on the map
	protected List<GameObject> m_mapImgs = null; // List of map img
    /// <summary>
    /// Null when no chain is running; several steps set it to null when a popup is already open,
    /// and the mail and tutorial callbacks then skip Next.
    /// </summary>
    private SequenceManager sequenceAfterLoad = null;										// Sequence after load list of action
	
	#endregion

	/// <summary>
	/// Protected so outside code cannot create instances with new.
	/// </summary>
	protected MapChapterSetter() {
	}

	#region Accessors
	/// <summary>
	/// Searched by GameObject name in CircleMapBtn and AbleMap.
	/// </summary>
	public List<GameObject> m_btnsMap;
	
	public ChapterData CurrentChapter { get { return chapter; } }
	#endregion

	#region Methods

	
	#region MonoBehaviour
	/// <summary>
	/// The tweener is cached here because the post-load sequence started by UpdateMap later tweens
	/// the voyager. In SHOW_MODE the wallet and shop panels are hidden, and StartSequenceAfterLoad
	/// also returns early, so no post-load steps run.
	/// </summary>
	public void Start()
    {
        voyagerTweener = voyager.GetComponent<TweenPosition>();
        UpdateMap();

        if (PlayerDataController.Instance.SHOW_MODE)
        {
            topGUI.SetActive(false);
            botGUI.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// Update the map using the reference to the mapDataController
    /// </summary>
    private void UpdateMap()
	{
        DebugExt.Log("Update Map");
        mdc = MapDataController.Instance;
		pdc = PlayerDataController.Instance;
        edc = EntitiesDataController.Instance;
		pdc.CheckEnergyRefill();
		playerLevel = pdc.GetLevel();
		// An empty level id is replaced by the default and saved back, so later calls to GetLevel
		// return it.
		if(string.IsNullOrEmpty(playerLevel)) {
            pdc.SetLevel("chap1_ho1");
			playerLevel = "chap1_ho1";
		}

        // On first time launch, we'll show most recent chapter
        ChapterData chapterToLoad = null;

        // -1 means no chapter is remembered, so the chapter is derived from progress instead.
        // GetChapterWithIdStory returns null for ids of zero or below or for unknown ids, and
        // SetChapter then only logs a warning.
        if (pdc.LastIdChapter != -1) {
            chapterToLoad = mdc.GetChapterWithIdStory(pdc.LastIdChapter);
        }
        else {
            chapterToLoad = mdc.GetCurrentChapter();
        }

        SetChapter(chapterToLoad);
        MailCount.Hide();
    }
	#region Set chapter
	/// <summary>
	/// Any running sequence is torn down before the same-chapter check, so passing the current
	/// chapter still cancels pending steps without reloading the map.
	/// </summary>
	public void SetChapter(ChapterData chapter)
    {

        if (chapter == null) {
			DebugExt.LogWarning("Trying to set a null chapter");
			return;
		}

        if (sequenceAfterLoad != null) {
            sequenceAfterLoad.Destroy();
            sequenceAfterLoad = null;
            // Stops a pending SequenceAfterLoadNext from a voyager walk and drops the mail
            // listener, so neither can advance a later sequence.
            CancelInvoke("SequenceAfterLoadNext");
            GlobalEventListener.Instance.RemoveEventListener<int>(Constants.UPDATE_MAILCOUNT, this.CallbackMailCount);
        }

        if (chapter == this.chapter) {
			return;
		}

		this.chapter = chapter;
        StartCoroutine(LaunchChapterLoading());
    }

    private IEnumerator LaunchChapterLoading() {
        PopupManager.Instance.DarkenScene();

        // WaitForSeconds counts scaled time, so multiplying by Time.timeScale gives about a
        // quarter second of real time for any positive scale; at scale 2 it waits 0.5 scaled
        // seconds.
        yield return new WaitForSeconds(0.25f * Time.timeScale);

        SoundHandler.Instance.PlaySound(changeChapterFX);
        SoundHandler.Instance.PlayMusicClip(mapAudioClip);

        string path = chapter.backgroundUrl;

        // Editor hack for bowling is wrote in background_chap1.png and default.unity3d contains background_chap1.png_sd
        if (SetAtlases.Instance.activateMultipleResolution && SetAtlases.currentResolution != SetAtlases.Resolution.HD) {
            path += "_sd";
        }
        
        // Slashes become dots to form the key passed to ResourceDataController.Load, e.g.
        // "maps/bg_sd" becomes "maps.bg_sd".
        path = path.Replace('/', '.');

        backgroundTexture.mainTexture = ResourceDataController.Instance.Load<Texture>(path);

        // VERY BASIC way to reset the voyager's position
        voyager.gameObject.SetActive(false);
        // Cleared so that only SetBarrier or SetLevels below can set a new position; if neither
        // does, the voyager and marker stay hidden.
        playerPosition = null;
        lastPlayerPosition = null;
        lastUnlockedLevelMarker.SetActive(false);

        SetBoosts(chapter.boosts);
        yield return new WaitForEndOfFrame();

        // The barrier is built before the levels, so when both qualify, the level's playerPosition
        // overwrites the barrier's.
        SetBarrier(chapter.barrier);
        yield return new WaitForEndOfFrame();

        SetImages(chapter.images);
        yield return new WaitForEndOfFrame();

        SetLevels(chapter.levels);
        yield return new WaitForEndOfFrame();
 
        PopupManager.Instance.EnlightenScene();

		// The download panel is touched only when DL_BTN is set; then it shows when
		// CheckIfChapterDL is true for this chapter and hides otherwise.
		if( pdc.DL_BTN )
		{
            bool b = pdc.CheckIfChapterDL(chapter.idStory);
            if (b)
			{
				DLPanel.Show(chapter.idStory);
			}
			else
			{
				DLPanel.Hide( ) ;
			}
		}

        // The sequence begins only after every map element exists and the scene is lit again.
        StartSequenceAfterLoad();

        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so children keep their indexes while this loop
    /// walks them. A null list leaves the map with no boosts, and "boost_shield" entries are never
    /// placed.
    /// </summary>
    private void SetBoosts (List<BoostData> boosts) {
		for (int i = 0; i < boostParent.childCount; i++) {
			Destroy(boostParent.GetChild(i).gameObject);
		}

        if (boosts == null) {
            return;
        }

        for (int i = 0; i < boosts.Count; ++i) {
			if (boosts[i].id == "boost_shield") { // because of the Plaster, never used
				continue;
			}

            GameObject mapBoost = Instantiate(boostPrefab);
            string boostSpriteName = boosts[i].spriteName;

            // Assigning transform.parent keeps the world scale, so the local scale is reset to one
            // right after.
            mapBoost.transform.parent = boostParent;
            mapBoost.transform.localScale = Vector3.one;
            mapBoost.GetComponent<UISprite>().spriteName = boostSpriteName;
            mapBoost.GetComponent<UISprite>().MakePixelPerfect();
            // The JSON y is negated and then doubled by GetPositionOnMap, e.g. (10, 20) becomes
            // (20, -40, 0).
            mapBoost.transform.localPosition = GetPositionOnMap(new Vector3(boosts[i].x, -boosts[i].y, 0));
            mapBoost.name = boosts[i].spriteName;
        }
    }

	/// <summary>
	/// The sprite comes from GetMobileBarrierSpritename, while the object name keeps the raw
	/// spriteName.
	/// </summary>
	private void SetBarrier (Barrier barrier) {
		for (int i = 0; i < barrierParent.childCount; i++) {
			Destroy(barrierParent.GetChild(i).gameObject);
		}

        GameObject mapBarrier = Instantiate(barrierPrefab);
        string barrierSpriteName = GetMobileBarrierSpritename(barrier);

        mapBarrier.transform.parent = barrierParent;
        mapBarrier.transform.localScale = Vector3.one;
        mapBarrier.GetComponent<UISprite>().spriteName = barrierSpriteName;
        mapBarrier.GetComponent<UISprite>().MakePixelPerfect();
        mapBarrier.transform.localPosition = GetPositionOnMap(new Vector3(barrier.x, -barrier.y, 0));
        mapBarrier.name = barrier.spriteName;

        UnlockBarrier unlockBarrier = mapBarrier.GetComponent<UnlockBarrier>();
        unlockBarrier.SetBarrier(barrier);

		// A barrier not yet counted in player data whose first condition holds becomes the player
		// position. lastPlayerPosition is null, so the voyager appears there without walking.
		if (PlayerDataController.Instance.GetCount("barrier", barrier.id) == 0 && PlayerDataController.Instance.CheckCondition(barrier.conditions[0])) {
			playerPosition = unlockBarrier.transform;
			lastPlayerPosition = null;
			lastUnlockedLevelMarker.transform.position = unlockBarrier.fx_position.position;
			lastUnlockedLevelMarker.SetActive(true);
		}
    }
    #endregion


    #region Voyager
    /// <summary>
    /// Returns true only when a walk tween was started, which tells MoveVoyager to wait for it;
    /// false means the sequence can move on at once.
    /// </summary>
    private bool ShowAndMoveVoyager () {
        if (FacebookUserManager.Instance.userPicture != null) {
            voyager.GetComponent<UITexture>().mainTexture = FacebookUserManager.Instance.userPicture;
		}

        if (playerPosition != null)
        {
            voyager.gameObject.SetActive(true);
        } else
        {
			return false;
		}

        if (lastPlayerPosition == null) {
            voyager.position = playerPosition.position;
            return false;
        }

        // The start is set from the world position, while the tween runs between local positions.
        voyager.position = lastPlayerPosition.position;
        voyagerTweener.duration = voyagerMoveDuration;
        voyagerTweener.from = lastPlayerPosition.localPosition;
        voyagerTweener.to = playerPosition.localPosition;
        voyagerTweener.PlayForward();
        return true;
    }
    #endregion

	/// <summary>
	/// Picks one of three sprite states by suffix: already counted replaces "01" with "03",
	/// condition met replaces it with "02", otherwise the name is kept. For example "barrier_01"
	/// becomes "barrier_03". String.Replace changes every occurrence of "01".
	/// </summary>
	public static string GetMobileBarrierSpritename(Barrier barrier) {
        if (PlayerDataController.Instance.GetCount("barrier", barrier.id) > 0){
            return barrier.spriteName.Replace("01", "03");
        } else if(PlayerDataController.Instance.CheckCondition(barrier.conditions[0])) {
			return barrier.spriteName.Replace("01", "02");
		}

		return barrier.spriteName;
	}

	
	/// <summary>
	/// Create an img from the img's data and adds it to chapterImage List
	/// </summary>
	/// <param name="images">List of img</param>
	private void SetImages (List<ImageData> images) {
		// Clear old map's imgs
		for (int i = 0; i < chapterImageParent.childCount; i++) {
			Destroy(chapterImageParent.GetChild(i).gameObject);
		}

        if (images == null) {
            return;
        }

		// The list is rebuilt only after the null check.
		m_mapImgs = new List<GameObject>();

		// Initialize chapterImageParent
		for (int i = 0; i < images.Count; i++) {
			
			UISprite uisprite = null;
			GameObject mapImg = Instantiate(chapterImagePrefab);
			
			mapImg.transform.parent = chapterImageParent;
			mapImg.transform.localScale = Vector3.one;
			
			uisprite = mapImg.GetComponent<UISprite>();
			uisprite.spriteName = images[i].spriteName;
			uisprite.MakePixelPerfect();
			
			// On calcul les coordonnées de l'image
			float mPosX = images[i].x * 2;
			float mPosY = images[i].y * 2;
			float scaleX = 1, scaleY = 1;
			if (images[i].flipX)
			{
				scaleX = -1;
				mPosX += uisprite.width;
			}
			if (images[i].flipY)
			{
                scaleY = -1;
				mPosY -= uisprite.height;
			}
			
			// On met à jour la position de l'image
			mapImg.transform.localPosition = new Vector3(mPosX, -mPosY, 0);
			mapImg.transform.localScale = new Vector3(scaleX , scaleY , 1f);
			
			// On modif le nom du gameObject
			mapImg.name = images[i].spriteName;

			// On ajoute l'image à la liste
			m_mapImgs.Add(mapImg);
        }
	}

	/// <summary>
	/// Create a button level from the level's data and adds it to levelButton List
	/// </summary>
	/// <param name="levels">List of level data</param>
	private void SetLevels (List<LevelDesc> levels) {
		// Children are walked from last to first so the indexes stay valid if pooling takes a
		// child out of the parent.
		m_levelIcons = new List<LaunchLevel>();
		
		// Clear old level boxes
		for (int i = levelIconParent.childCount - 1; i >= 0; --i) {
			ObjectPool.Instance.Pool(levelIconParent.GetChild(i).gameObject, levelIconPrefabName);
		}

        if (levels == null) {
            return;
		}

		// Initialize levelButton array
        for (int i = 0; i < levels.Count; ++i)
        {
			LevelDesc level = levels[i];
            GameObject mobileLevelButton = ObjectPool.Instance.GetFromPool(levelIconPrefabName, false);
			LaunchLevel launcher = mobileLevelButton.GetComponent<LaunchLevel>();

			// The launcher is added before the null check, so a null slot still takes a list entry
			// with a button that is not set up or parented.
			m_levelIcons.Add(launcher);

			if (level == null)
            {
				DebugExt.LogError("Level[" + i + "] is null");
				continue;
            }

			// This rewrites the icon on the shared LevelDesc itself, not on a copy.
			level.icon = GetMobileSpriteName(level.icon);

			launcher.SetLevel(level);
            
            // Update some values
            mobileLevelButton.transform.parent = levelIconParent;
            // Called after reparenting so NGUI widgets pick up their new parent.
            NGUITools.MarkParentAsChanged(mobileLevelButton);
            mobileLevelButton.transform.localScale = Vector3.one;
			mobileLevelButton.transform.localPosition = GetPositionOnMap(new Vector3(level.position.x, -level.position.y, 0));
            mobileLevelButton.name = "level_" + level.idStory;
            
			// The last unlocked level whose conditions hold becomes the destination. The start is
			// level idStory-1, found only among icons already added in this loop, so a previous
			// level later in the list or in another chapter gives null and no walk.
			if (level.idStory == pdc.GetLastUnlockedLevelIdStory() && PlayerDataController.Instance.CheckCondition(level.conditions)) {
				playerPosition = launcher.transform;
				lastPlayerPosition = GetLevelPosition(level.idStory - 1);
				lastUnlockedLevelMarker.transform.position = launcher.particuleFxPosition.position;
				lastUnlockedLevelMarker.SetActive(true);
			}
        }
    }

	private Transform GetLevelPosition (int storyID) {
		// Story ids below 1 name no level (level 1 has no previous level to come from).
		if (storyID < 1) {
			return null;
		}
		
		// Linear search that returns the first icon with a matching levelStoryId.
		foreach (LaunchLevel l in m_levelIcons) {
			if (l.levelStoryId == storyID) {
				return l.transform;
			}
		}
		return null;
	}

	/// <summary>
	/// Map data is at half scale, so positions are doubled; callers negate y before calling.
	/// </summary>
	private static Vector3 GetPositionOnMap(Vector3 jsonPosition) {
		return jsonPosition * 2;
	}

	/// <summary>
	/// Strips both suffixes anywhere in the name, e.g. "icon_vert" becomes "icon".
	/// </summary>
	public static string GetMobileSpriteName(string levelSpriteName) {
		return levelSpriteName.Replace("_vert", string.Empty).Replace("_rouge", string.Empty);
	}
    #endregion

	#region SequenceAfterLoad
	/// <summary>
	/// Start all sequence needed after the loading of the chapter
	/// </summary>
	private void StartSequenceAfterLoad () {
        if (PlayerDataController.Instance.SHOW_MODE) {
            return;
        }

        // The first-launch branch wins over the new-unlock branch when both apply.
        bool firstLaunch = pdc.FirstTime;
		bool newLevelUnlokedAndNotFirstTime = false;
		// The middle branch runs after a new unlock, a replay, or when the chapter state equals
		// Constants.CHAPTER_FINISH.
		if (pdc.NewLevelUnlocked() || pdc.Player.replay || MapDataController.Instance.StateChapter == Constants.CHAPTER_FINISH)
        {
			newLevelUnlokedAndNotFirstTime = true;
        }

        List<SequenceManager.fct> functionList = null ; // List of action to do
		
        functionList = new List<SequenceManager.fct>();
        // The wallet reward check runs first in every branch, then the voyager is shown and moved.
        functionList.Add(CheckWallet);
        functionList.Add(MoveVoyager);

		if (firstLaunch) {
            // On first launch every unlocked entity is marked before the steps run.
            EntitiesDataController.Instance.MarkAllUnlockedEntities();

            functionList.Add(CheckDailyBonus);
			functionList.Add(CheckPromotion);
			functionList.Add(CheckMailBox);
			functionList.Add(OpenSendGift);
			functionList.Add(CheckTuto);
		} else if ( newLevelUnlokedAndNotFirstTime ) {
            // Steps run in list order, and any step that opens a popup holds the chain until it
            // closes.
            functionList.Add(BoostEarned); 
            functionList.Add(CheckTuto); 
            functionList.Add(CheckBestScore);          
            functionList.Add(OpenNextLevelOrBarrier);
            functionList.Add(CheckMailBox);
        } else {
			functionList.Add(CheckSalesEvent);
			functionList.Add(CheckLifePlayer);
			functionList.Add(CheckBestScore);
			functionList.Add(CheckMailBox);
		}

        // Guards against an old sequence still being set when a new one is built.
        if (sequenceAfterLoad != null)
        {
            sequenceAfterLoad.Destroy();
            sequenceAfterLoad = null;
        }

        // Create a new sequenceManager with the action list created previously and start the sequence
        sequenceAfterLoad = new SequenceManager();
		sequenceAfterLoad.Init(functionList);
        sequenceAfterLoad.StartSequence(AfterStartSequence);
    }

    /// <summary>
    /// Shows the free emerald.
    /// </summary>
    private void ShowFreeEmerald() {
        PopupManager.ShowPopup("popup_free_emerald");
        sequenceAfterLoad.AddEventWhenPopupClose();
    }
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void AfterStartSequence()
    {
        // Set it to false
        pdc.FirstTime = false;

        sequenceAfterLoad.Destroy();
        sequenceAfterLoad = null;
        }
    #endregion

    #region Deposit
    #region Reward
    // check the wallet data if there are some reward to collect
    public void CheckWallet()
    {
        // A null wallet moves the sequence on straight away.
        Dictionary<string,List<GameResource>> dicoWallet = PlayerDataController.Instance.GetWalletData();

        if (dicoWallet == null) {
            sequenceAfterLoad.Next();
            return;
        }

        // Only the first key is examined: the method returns after it whatever it holds, showing
        // the matching popup for "offer", "invite" or "help". An empty dictionary reaches the
        // final Next.
        foreach (var elem in dicoWallet.Keys)
        {
            switch (elem) {
                case "offer":
                    PopupManager.ShowPopup("popup_rewards_offer");
                    break;
                case "invite":
                    PopupManager.ShowPopup("popup_rewards_invite");
                    break;
                case "help":
                    PopupManager.ShowPopup("popup_rewards_help");
                    break;
            }
            return;
        }

        if (sequenceAfterLoad != null) {
            sequenceAfterLoad.Next();
        }
    }
    #endregion

    #region Daily Bonuss
    /// <summary>
    /// If a popup is already open, the sequence reference is dropped and the chain stops here. With
    /// POPUP_AT_LAUNCH off, this step is skipped.
    /// </summary>
    private void CheckDailyBonus()
    {
        if (PopupManager.IsPopupShown()) {
            sequenceAfterLoad = null;
            return;
        }

        if (!pdc.POPUP_AT_LAUNCH) {
            sequenceAfterLoad.Next();
            return;
        }

		int streak = 0;
		DateTime lastTime = DateTime.MinValue;
		PlayerDataController.Instance.GetDailyBonusData(out streak, out lastTime);
		bool haveReward = false;

		TimeSpan ts = DateTime.Now - lastTime;
		// The reward is due only when the last claim is one to two days old: 30 hours gives 1.25
		// days and true, 50 hours gives false, and DateTime.MinValue gives false.
		haveReward = ts.TotalDays >= 1 && ts.TotalDays < 2;

		// On a first launch the popup opens and the chain waits; otherwise only the FX is lit and
		// the chain moves on.
		if (PlayerDataController.Instance.FirstTime)
        {
            // Show the daily bonus popup
            if (haveReward) {
                PopupManager.ShowPopup("popup_daily_bonus");

                // Wait for the popup to be close to go to the next item
                sequenceAfterLoad.AddEventWhenPopupClose();
            } else {
                sequenceAfterLoad.Next();
            }
		} else {
			if (haveReward) {
                FXDailyBonus.SetActive(true);
            }

            sequenceAfterLoad.Next();
		}
    }
    #endregion

    #region SalesEvent
    private void CheckSalesEvent ()
    {
        if(PopupManager.IsPopupShown()){
            sequenceAfterLoad = null;
            return;
        }

        if (!pdc.POPUP_AT_LAUNCH) {
            sequenceAfterLoad.Next();
            return;
        }

        // The sales controller may open a popup itself, so IsPopupShown afterwards decides whether
        // to wait or continue.
        SalesEventDataController.Instance.CheckSalesEvent();
        if (PopupManager.IsPopupShown()) {
            sequenceAfterLoad.AddEventWhenPopupClose();
        } else {
            sequenceAfterLoad.Next();
        }

    }
    #endregion

    #region player live
    /// <summary>
    /// Not gated by POPUP_AT_LAUNCH; an energy count of zero or less opens the refill popup and
    /// waits for it to close.
    /// </summary>
    private void CheckLifePlayer ()
    {
        if (PopupManager.IsPopupShown()) {
            sequenceAfterLoad = null;
            return;
        }

        if (pdc.GetCount("energy", "energy") <= 0) {
			PopupManager.ShowPopup(refillEnergyPopup);
			sequenceAfterLoad.AddEventWhenPopupClose();
		} else {
			sequenceAfterLoad.Next();
		}
    }
    #endregion

	#region Promotions
	// Promotions : ? Emerald = ? money
	private void CheckPromotion () {
        if (PopupManager.IsPopupShown()) {
            sequenceAfterLoad = null;
            return;
        }

        if (!pdc.POPUP_AT_LAUNCH) {
            sequenceAfterLoad.Next();
            return;
        }

        // The result is an int: 2 is treated as a popup being open and waited on, 1 only lights
        // the promo FX, and other values go straight on.
        int hasPromo = SalesEventDataController.Instance.CheckPromoAvailable(PlayerDataController.Instance.FirstTime);

        if (hasPromo == 2) {
            sequenceAfterLoad.AddEventWhenPopupClose();
        } else {
            if (hasPromo == 1) {
                FXPromo.SetActive(true);
            }
            sequenceAfterLoad.Next();
        }
    }
    #endregion

    #region MailBox
    private void CheckMailBox()
    {
        if (PopupManager.IsPopupShown()) {
            sequenceAfterLoad = null;
            return;
        }

        if (!pdc.POPUP_AT_LAUNCH) {
            sequenceAfterLoad.Next();
            return;
        }        

        // "checking" waits for the UPDATE_MAILCOUNT event, "checkDone" uses the known count at
        // once, and "notConnected" skips. Any other state leaves the step without Next.
        switch (MailCount.state) {
            case MailCounter.stateCounter.checking :
                GlobalEventListener.Instance.AddEventListener<int>(Constants.UPDATE_MAILCOUNT,this.CallbackMailCount);
                break;
            case MailCounter.stateCounter.checkDone :
                CallbackMailCount(MailCount.qty);
                break;
            case MailCounter.stateCounter.notConnected :
                sequenceAfterLoad.Next();
                break;
        }
    }

    private void CallbackMailCount(int _qty)
    {
        // Unsubscribes first so the callback runs once per registration. The null checks cover
        // events that arrive after the sequence was torn down.
        GlobalEventListener.Instance.RemoveEventListener<int>(Constants.UPDATE_MAILCOUNT, this.CallbackMailCount);

        // The mailbox popup opens only on a first launch with at least one mail.
        if (pdc.FirstTime && _qty > 0)
        {
            PopupManager.ShowPopup("popup_mailbox");
            if (sequenceAfterLoad != null) {
                sequenceAfterLoad.AddEventWhenPopupClose();
            }
        } else if (sequenceAfterLoad != null) {
            sequenceAfterLoad.Next();
        }
    }

    #endregion

    #region Gift
    /// <summary>
    /// The gift popup needs all five conditions; failing any one skips the step.
    /// </summary>
    private void OpenSendGift()
    {
        // Send gift
        if (!pdc.POPUP_AT_LAUNCH ||
            !FB.IsLoggedIn ||
            !ConnectionManager.Instance.Connected ||
            !FacebookUserManager.Instance.perm_friend ||
            string.IsNullOrEmpty(pdc.AppId)
           ){
            sequenceAfterLoad.Next();
            return;
        }
        PopupManager.ShowPopup("popup_send_gift");
        sequenceAfterLoad.AddEventWhenPopupClose();
    }
    #endregion

    /// <summary>
    /// Passes straight to the next step.
    /// </summary>
    private void CheckBestScore()
    {
        sequenceAfterLoad.Next();
    }

    private void MoveVoyager()
    {
		if (!ShowAndMoveVoyager())
        {
            sequenceAfterLoad.Next();
        } else
        {
            // Invoke is given the method by name, which CancelInvoke in SetChapter and ChangeScene
            // must match.
            Invoke("SequenceAfterLoadNext", voyagerMoveDuration);
        }
    }

    private void SequenceAfterLoadNext()
    {
        sequenceAfterLoad.Next();
    }

    private void OpenNextLevelOrBarrier()
    {
        // The popup is given the chapter id from MapDataController.GetCurrentChapter, not the
        // chapter shown on this map.
        if (MapDataController.Instance.StateChapter == "chapter_finish")
        {
            PopupStateChapter.chapterId = MapDataController.Instance.GetCurrentChapter().id;
            PopupManager.ShowPopup("popup_state_chapter");
            sequenceAfterLoad.AddEventWhenPopupClose();
        }
        else
        {
            sequenceAfterLoad.Next();
        }
    }

    /// <summary>
    /// Only the first newly unlocked booster is checked, and its popup opens only if that boost is
    /// listed on this chapter; b records whether the chain must continue here.
    /// </summary>
    private void BoostEarned() {
        if ( chapter == null ) return;
        bool b = true;
        List<BoosterData> boosters = edc.GetNewUnlockedEntities();

        if (boosters.Count > 0) {
            string nameBoost = boosters[0].id;
            if (chapter.boosts != null && chapter.boosts.Find(e => e.id == nameBoost) != null) {
                DebugExt.Log("Show Booster earned popup for " + nameBoost);
                EntitiesDataController.Instance.NextBoosterEarned = nameBoost;
                PopupManager.ShowPopup(boosterEarned);
                sequenceAfterLoad.AddEventWhenPopupClose();
                b = false;
            }
            else {
                DebugExt.Log("boost not on the map " + nameBoost);
            }

        }

        if ( b ) {
            sequenceAfterLoad.Next();
        }
    }

    #endregion

    #region tutorial

    private void CheckTuto() {
        string id = pdc.GetNextLevel();
        // Looks for a tutorial only on an untouched next level (no fails, no score) that is in
        // this chapter. When CheckTuto returns true, the sequence goes on at the tutorial's end.
        if (pdc.GetLevelNbFails(id) == 0 && pdc.GetLevelHighScore(id) == 0 && chapter.levels.Find(e=>e.id == id) != null) {
            // If TutorialManager finds no tutorial to start, the chain continues; otherwise it
            // resumes on TUTO_END.
            if ( !Singleton<TutorialManager>.Instance.CheckTuto("map", id) ) {
                sequenceAfterLoad.Next();
            } else {
                GlobalEventListener.Instance.AddEventListener<string>(Constants.TUTO_END, this.CallbackTutoEnd);
            }
        }
        else if (sequenceAfterLoad != null) {
            DebugExt.Log("Next after checktuto");
            sequenceAfterLoad.Next();
        } else {
            // Reached when the sequence was already dropped; nothing advances.
            DebugExt.Log("kjhkjkjh");
        }
    }

    private void CallbackTutoEnd(string _id)
    {
        // Unsubscribes so one tutorial end advances the sequence once.
        GlobalEventListener.Instance.RemoveEventListener<string>(Constants.TUTO_END, this.CallbackTutoEnd);
        if (sequenceAfterLoad != null) {
            sequenceAfterLoad.Next();
        }
    }

    internal GameObject CircleLevel(string name, GameObject prefabCircle) {
        LaunchLevel launchLevel = m_levelIcons.Find(e => e.levelId == name);
        GameObject newCircle = NGUITools.AddChild(launchLevel.gameObject, prefabCircle);
        // The circle is placed at a fixed local offset on the level icon found by levelId.
        newCircle.transform.localPosition = new Vector3(80,-56);
        return newCircle;
    }

    internal GameObject CircleMapBtn(string name, GameObject prefabCircle) {
        // Looks up the first map button whose GameObject name matches.
        GameObject mapButton = m_btnsMap.Find(e => e.name == name);
        return NGUITools.AddChild(mapButton, prefabCircle);
    }

    internal void AbleLevel(string name, bool bAble) {
        // "all" toggles every level icon; any other name toggles the first match, and unknown
        // names are ignored.
        if (name == "all") {
            foreach (LaunchLevel launchLevel in m_levelIcons) {
                launchLevel.Clickable = bAble;
            }
        }
        else {
            LaunchLevel launchLevel = m_levelIcons.Find(e => e.levelId == name);
            if (launchLevel != null) {
                launchLevel.Clickable = bAble;
            }
        }
    }

    /// <summary>
    /// "all" or an exact name toggles the Collider, so every listed button needs a Collider
    /// component.
    /// </summary>
    internal void AbleMap(string _name, bool b) {
        foreach (GameObject go in m_btnsMap) {
            if (_name == "all" || go.name == _name) {
                go.GetComponent<Collider>().enabled = b;
            }
        }
    }

    internal void ShowHideImg(string _name, bool b) {
        // Map images are named after their sprite, so the lookup is by sprite name and takes the
        // first match.
        GameObject go = m_mapImgs.Find(e => e.name == _name);
        if (go != null) {
            go.SetActive(b);
        }
    }
    #endregion

    /// <summary>
    /// Does the same teardown as SetChapter so no step, delayed Invoke or mail callback runs after
    /// leaving, then clears notifLife.
    /// </summary>
    internal void ChangeScene() {
        if (sequenceAfterLoad != null) {
            sequenceAfterLoad.Destroy();
            sequenceAfterLoad = null;
            CancelInvoke("SequenceAfterLoadNext");
            GlobalEventListener.Instance.RemoveEventListener<int>(Constants.UPDATE_MAILCOUNT, this.CallbackMailCount);
        }
        pdc.notifLife = false;
    }

    private void OnApplicationPause(bool isPaused)  {
    }
}
