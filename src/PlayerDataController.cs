/*
 * Keeps the player's saved state in memory as a PlayerDesc, stores it as a binary file under
 * Unity's persistent data path, and gives the game the operations that change it. Init must run
 * first: it loads the file or builds defaults, then loads the platform settings file. Grants go
 * through AddResource, which finds or creates the entry with that type and value and applies a
 * rule for its type, while Spend and CheckCost remove resources. SaveScore records level results
 * and pushes winning results to the server. Condition lists from map data are checked against the
 * stored counts to decide what is unlocked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using MiniJSON;
using System.Globalization;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Reached through Singleton&lt;PlayerDataController&gt;.Instance; several methods below read
/// player state back through that instance rather than through this object, so they expect this
/// object to be the instance.
/// </summary>
public class PlayerDataController : Singleton<PlayerDataController>
{
	/// <summary>
	/// Tuning data read here: energyMaximum, energyRefillDelay, defaultResources and
	/// notSynchronisedResourceTypeList; setConfiguration merges further values into this same
	/// object.
	/// </summary>
	[SerializeField]
	public PlayerConfigurationData playerConfiguration;
	public bool POPUP_AT_LAUNCH=true;
	public bool DL_BTN=true;
	public bool SHOW_FX=true;
	public bool DEBUG_MODE;
	public bool SHOW_MODE;
	public bool HIDE_TUTO;
	public bool FORCED_DIAL;
	/// <summary>
	/// Platform profiles to choose from; SetSettingsValue saves one by index and LoadSettings picks
	/// one again by the saved name.
	/// </summary>
	public List<PlatformSetting> settings;
	public PlatformSetting MyPlateformSettings;
	/// <summary>
	/// The whole saved player state. SaveData serializes exactly this object and LoadData assigns a
	/// new one, so references taken to it before a load still point at the old instance.
	/// </summary>
	[SerializeField] protected PlayerDesc playerDesc;
	/// <summary>
	/// Saved to its own settings file by SetSettingsValue, separate from the player data file.
	/// </summary>
	[SerializeField] protected SettingDesc settingDesc;
	public AppVersion version;
	
	[SerializeField] [HideInInspector] bool m_firstTime=true;
	
	[SerializeField] [HideInInspector] private static bool mStarted;
	/// <summary>
	/// Stays -1 until RefreshLastUnlockedLevel, LaunchLevel or SetChapterIDToDL sets a chapter
	/// index.
	/// </summary>
	[SerializeField] [HideInInspector] int m_lastIdChapter=-1;
	[SerializeField] [HideInInspector] bool m_forceDLFiles=false;
	public bool notifLife = false;
	/// <summary>
	/// The highscore a level had before the latest SaveScore win or CheckFirstThirdStars call, and
	/// 0 after a loss; GetPreviousHighScore returns it.
	/// </summary>
	int m_lastHighscore =0;
	/// <summary>
	/// Level ids shared during this run; held only in memory, so it starts empty at every launch.
	/// </summary>
	private List<string> m_levelShared;
	public int counterIncentive = 0;
	public FakeLeaderBoardData fakeLeaderboardData;
	public bool WasInLevel;
	private int m_idChapterToDL;
	
	/// <summary>
	/// Fail count per level id for the current run; unlike LevelRank.nbFail it is not part of
	/// playerDesc and is never written to disk.
	/// </summary>
	private Dictionary<int,int> m_failsInSession;
	/// <summary>
	/// Protected, so code outside the class hierarchy cannot create instances with new.
	/// </summary>
	protected PlayerDataController(){}

	/// <summary>
	/// Both files live in Application.persistentDataPath; SaveData also writes the data file name
	/// with a _bak suffix.
	/// </summary>
	static string GAME_DATA_FILENAME = "vtf_data.dat";
	static string GAME_SET_FILENAME = "vtf_set.dat";
	static string LANGUAGE_RESOURCE_PREFIX = "resource.master.resource.i18n.";
	
	/// <summary>
	/// Every other member dereferences playerDesc, so this runs before them. A missing or
	/// unreadable file gives a fresh PlayerDesc with defaults. A loaded player whose resources list
	/// is null also goes through SetDefaults. The settings file is loaded last and does not depend
	/// on the player file.
	/// </summary>
	public void Init()
	{
		// Tells the Mono runtime to use its reflection-based serializer. It is set here so it is
		// in effect before the first BinaryFormatter call in LoadData and LoadSettings.
		System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		if (!LoadData())
		{
			playerDesc = new PlayerDesc();
			SetDefaults();
		}
		
		if(playerDesc.resources == null)
			SetDefaults();
		
		LoadSettings();
	}

	public void CallbackTest(string jsonResponse)
	{
		DebugExt.Log("response test : "+jsonResponse);
	}

	#region Accessor/mutator
	public PlayerDesc Player
	{
		get { return playerDesc; }
		set { playerDesc = value; }
	}

	public bool FirstTime
	{
		get{return m_firstTime;}
		set{m_firstTime=value;}
	}

	public void SetLevel(string _levelId)
	{
		playerDesc.currentLevelName = _levelId;
	}
	
	public string GetLevel()
	{
		return playerDesc.currentLevelName;
	}
	
	public string FacebookId
	{
		get { return playerDesc.facebookId; }
		set { playerDesc.facebookId = value; }
	}

	public string AppId
	{
		get { return playerDesc.appId; }
		set { playerDesc.appId = value; }
	}
	
	public bool ForceDLFiles
	{
		get{return m_forceDLFiles;}
		set{m_forceDLFiles = value;}
	}
	
	public int LastIdChapter
	{
		get{return m_lastIdChapter;}
		set{m_lastIdChapter = value;}
	}
	#endregion

	#region Player data
	/// <summary>
	/// Turns music and sound on, creates any missing sub-objects, then adds the configured default
	/// resources through AddResource. Adding is cumulative: a second call on a player that already
	/// owns those resources raises their quantities again. The exceptions are the types whose rules
	/// clamp the result (energy, level and chapter).
	/// </summary>
	public void SetDefaults()
	{
		playerDesc.enableMusic = true;
		playerDesc.enableSoundEffects = true;

		if(playerDesc.transactionData==null)
			playerDesc.transactionData = new PlayerDesc.TransactionData();
		
		if(playerDesc.channelProfile==null)
			playerDesc.channelProfile = new PlayerDesc.ChannelProfile();
		
		if(playerDesc.stats==null)
			playerDesc.stats=new PlayerDesc.Stats();
		
		// Overwritten on every call, including when Init repairs a loaded player whose resources
		// list is null.
		playerDesc.stats.dateCreated = DateTime.Now.ToString();
	
		if(playerDesc.resources==null)
			playerDesc.resources =new  List<GameResource>();
		AddResource(playerConfiguration.defaultResources);
	}

	/// <summary>
	/// Check the energy refill.
	/// </summary>
	public void CheckEnergyRefill()
	{
		// Grants the energy earned since lastEnergyLossTime. The lookup takes any entry of type
		// energy, whatever its value. When there is none, a detached zero entry is used, and
		// AddResource then creates the stored entry keyed energy/energy.
		GameResource energy = playerDesc.resources.Find(element => element.type.Equals("energy"));
		if(energy == null)
			energy = new GameResource("energy", "energy", 0);
			
		// At full energy nothing is granted and the timestamp is left alone. SetResourceQty or
		// CheckEnergySpent restarts it when energy drops below the maximum.
		if (energy.qty < playerConfiguration.energyMaximum)
		{
			// lastEnergyLossTime holds DateTime ticks. A negative gap means the clock now reads
			// earlier than the stored time, so the base time is reset to now and nothing is
			// granted.
			int nbElapse = (int)(new TimeSpan(DateTime.Now.Ticks-playerDesc.lastEnergyLossTime).TotalSeconds);
			
			if(nbElapse<0)
			{
				playerDesc.lastEnergyLossTime = DateTime.Now.Ticks;
				return;
			}
			
			// Integer division counts whole refill periods. Example: with a 300 s delay and 1000 s
			// elapsed this gives 3 units, and AddEnergy then clamps the total to energyMaximum.
			int elapse = (int)(new TimeSpan(DateTime.Now.Ticks - playerDesc.lastEnergyLossTime).TotalSeconds) / playerConfiguration.energyRefillDelay ;
			
			if(elapse<0)
				elapse=0;
			
			AddResource(energy,elapse);
			
			DateTime newBaseTime = DateTime.Now;
			// The base time moves forward only by the periods granted (3 × 300 = 900 s of the 1000
			// s), so the remaining 100 s count toward the next unit. The clamp keeps the base from
			// landing in the future.
			newBaseTime = new DateTime(playerDesc.lastEnergyLossTime);
			newBaseTime  = newBaseTime.AddSeconds(elapse*playerConfiguration.energyRefillDelay);

			if(newBaseTime>DateTime.Now)
				newBaseTime = DateTime.Now;

			playerDesc.lastEnergyLossTime = newBaseTime.Ticks;
		}
	}

	#region Save and Load in files
	/// <summary>
	/// Returns false when the file is missing, or when opening or deserializing throws. Any
	/// exception is caught and logged as a warning, and playerDesc keeps whatever it held before,
	/// because the assignment never runs.
	/// </summary>
	[ContextMenu("Load player data")]
	public bool LoadData()
	{
		try
		{
			// The path must match the one SaveData copies its backup onto.
			string sFile = Application.persistentDataPath + "/" + GAME_DATA_FILENAME;
			if (!File.Exists(sFile))
			{
				return false;
			}	
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(sFile, FileMode.Open);
			playerDesc = (PlayerDesc)bf.Deserialize(file);
			file.Close();
			DebugExt.Log("Player loaded");
			return true;
		}
		catch
		{
			DebugExt.LogWarning("Unable to load persistent data");
		}
		return false;
	}
	
	/// <summary>
	/// Serializes into the _bak file first and only then copies it over the main file. An exception
	/// during serialization therefore leaves the last complete save in place. A null player is
	/// logged and nothing is written. File exceptions are not caught here.
	/// </summary>
	[ContextMenu("Save player data")]
	public void SaveData()
	{
		if(playerDesc == null)
		{
			DebugExt.Log("Can not save a null player");
			return;
		}

		string sFileBackUp = Application.persistentDataPath + "/" + GAME_DATA_FILENAME + "_bak";
		string sFile = Application.persistentDataPath + "/" + GAME_DATA_FILENAME;
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(sFileBackUp);
		bf.Serialize(file, playerDesc);
		file.Close();
		FileInfo sourceFile = new FileInfo(sFileBackUp);
		sourceFile.CopyTo(sFile, true);
		DebugExt.Log("Player saved");
	}
	
	/// <summary>
	/// Returns PlayerDesc's own ToString text, or an empty string for a null player.
	/// </summary>
	public string SaveDataToString()
	{
		if(playerDesc == null)
		{
			DebugExt.Log("Can not save a null player");
			return string.Empty;
		}
			
		string result = string.Empty;
	
		result = playerDesc.ToString();
		
		return result;
	}
	#endregion

	/// <summary>
	/// Player.story is the highest story index reached. GetLevelUnlockedCount returns this same
	/// number, so the unlocked count equals that index.
	/// </summary>
	public int GetLastUnlockedLevelIdStory()
	{
		return Player.story;
	}

	public int GetLevelUnlockedCount()
	{
		return GetLastUnlockedLevelIdStory();
	}

	public int GetLevelWithThreeStarsCount()
	{
		if (Player.levels == null)
			return 0;

		// Counts rank records with exactly three stars; a level with no rank record is not
		// counted.
		return Player.levels.FindAll(element => element.stars ==3).Count;
	}
	
	public int GetChapterUnlockedCount()
	{
		if (Player.resources == null)
			return 0;

		// Counts chapter entries, not their quantities, so an entry whose 0/1 flag is 0 still
		// counts.
		return Player.resources.FindAll(element => element.type.Equals("chapter")).Count;
	}

	/// <summary>
	/// Recomputes the story position from map data by taking the highest idStory among levels whose
	/// conditions pass. If that level already has a highscore, the position moves to the next
	/// idStory. Example: levels pass up to idStory 7 and level 7 has highscore 1200, so story
	/// becomes 8 and currentLevelName becomes level 8's id if the map has one. Nothing changes when
	/// no map is loaded or no passing level has idStory above 0.
	/// </summary>
	public void RefreshLastUnlockedLevel()
	{
		int highestIdStory = -1;

		if(Singleton<MapDataController>.Instance.map==null) return;

		List<ChapterData> chapters = Singleton<MapDataController>.Instance.map.chapters;
		foreach(var chapter in chapters)
		{
			foreach(var levelTest in chapter.levels)
			{
				if(!CheckCondition(levelTest.conditions)) continue;
				if(levelTest.idStory>highestIdStory)
				{
					highestIdStory = levelTest.idStory;
				}
			}
		}

		if(highestIdStory>0)
		{
			LevelDesc currentLevel = Singleton<MapDataController>.Instance.GetLevelDesc(highestIdStory);
			if(currentLevel != null)
			{
				// LastIdChapter follows the chapter of the highest passing level, taken before the
				// advance to the next level.
				LastIdChapter = Singleton<MapDataController>.Instance.GetChapter(highestIdStory).idStory;
				if(GetLevelHighScore(currentLevel.id)>0)
				{
					highestIdStory++;
					currentLevel = Singleton<MapDataController>.Instance.GetLevelDesc(highestIdStory);
				}
					
				if(currentLevel !=null)
					Player.currentLevelName = currentLevel.id;
			}
			Player.story = highestIdStory;
		}

	}

	/// <summary>
	/// Returns the chapter that holds the level at Player.story; the result is used without a
	/// check, so that level must exist in the map.
	/// </summary>
	public int GetLastUnlockedChapterIdStory()
	{
		ChapterData chap = Singleton<MapDataController>.Instance.GetChapter(Player.story);
		return chap.idStory;
	}

	/// <summary>
	/// SaveScore moves each saved rank to the end of the list, so the last entry is the most
	/// recently played level. A new level counts as unlocked when that level's idStory is behind
	/// Player.story. Example: last played idStory 4 with story 5 gives true. Ranks built by
	/// FillProfile are not given an idStory.
	/// </summary>
	public bool NewLevelUnlocked()
	{
		if(playerDesc.levels==null || playerDesc.levels.Count<1)
			return false;
		
		if(Player.levels[Player.levels.Count-1].idStory < GetLastUnlockedLevelIdStory())
			return true;
		return false;
	}

	#endregion

	#region Resources management
	/// <summary>
	/// Add the resource to the player.
	/// </summary>
	/// <param name="resource">Resource.</param>
	public void AddResource(List<GameResource> resources)
	{
		// Adds each entry in order and ignores each result, so entries with an empty type or value
		// are skipped silently.
		for(int i=0;i<resources.Count;i++)
			AddResource(resources[i]);
	}

	/// <summary>
	/// Add the resource to the player.
	/// </summary>
	/// <param name="resource">Resource.</param>
	public bool AddResource(GameResource resource)
	{
		// Grants the quantity carried on the resource object itself.
		return AddResource(resource, resource.qty);
	}

	/// <summary>
	/// Add the resource to the player.
	/// </summary>
	/// <param name="resource">Resource.</param>
	public bool AddResource(GameResource resource, int quantity)
	{
		// Entries are keyed by type plus value. A matching player entry is reused; otherwise a
		// zero-quantity entry is appended first, so the per-type rule always works on the stored
		// object. Returns false only for an empty type or value, never because of clamping.
		if(string.IsNullOrEmpty(resource.type) ||
			string.IsNullOrEmpty(resource.value))
			return false;
	
		if(playerDesc.resources == null)
			playerDesc.resources = new List<GameResource>();

		// Compares with Equals on both fields, so stored entries must have non-null type and
		// value.
		GameResource playerResource = playerDesc.resources.Find(element => element.type.Equals(resource.type) && element.value.Equals(resource.value));

		if(playerResource == null)
		{
			playerResource = new GameResource(string.Empty, string.Empty, 0);
			playerResource.type = resource.type;
			playerResource.value = resource.value;
			playerResource.qty = 0;
			playerDesc.resources.Add(playerResource);
		}
		
		AddResourceToItsMaximum(playerResource,quantity);
		return true;
	}

	/// <summary>
	/// Sets the resource's qty.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="value">Value.</param>
	/// <param name="qty">Qty.</param>
	internal void SetResourceQty(string type, string value, int qty)
	{
		// Sets an absolute quantity, with no clamping, unlike AddResource, and creates the entry
		// when it is missing. Does nothing when the player has no resources list.
		if(string.IsNullOrEmpty(type) ||
			string.IsNullOrEmpty(value) ||
			playerDesc.resources == null)
			return;


		GameResource playerResource = playerDesc.resources.Find(element => element.type.Equals(type) && element.value.Equals(value));

		if (playerResource != null)
		{
			playerResource.qty = qty;
		}
		else
		{
			playerDesc.resources.Add(new GameResource(type, value, qty));
		}

		// Matches the exact type string hardcurrency and sends the value as the event argument.
		if(type.Equals("hardcurrency"))
			Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_CURRENCY, value);

		if(type.Equals("energy"))
		{
			// Any value below the maximum restarts the refill timer from now. Example with maximum
			// 5: setting 4 restarts it, setting 5 does not.
			if(qty<=playerConfiguration.energyMaximum-1)
				Singleton<PlayerDataController>.Instance.Player.lastEnergyLossTime = DateTime.Now.Ticks;
			Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_ENERGY, qty);
		}
	}
	
	/// <summary>
	/// Adds the resource to its maximum.
	/// </summary>
	/// <param name="resource">Resource.</param>
	/// <param name="quantity">Quantity.</param>
	
	protected void AddResourceToItsMaximum(GameResource resource, int quantity)
	{
		// Chooses a rule by the stored entry's type. Only energy is capped, levels and chapters
		// become 0/1 flags, boosters also broadcast their new quantity, and every other type,
		// including unknown ones, simply adds the quantity. Negative quantities pass straight
		// through the adding cases.
		Debug.Log("add resource : "+resource+" qty "+ quantity);
		switch (resource.type)
		{
			case "energy":
				AddEnergy(resource,quantity);
				break;
			case "currency":
				AddCurrency(resource,quantity);
				break;
			case "chapter":
				AddChapter(resource,quantity);
				break;
			case "level":
				AddLevel(resource,quantity);
				break;
			case "booster":
				resource.qty += quantity;
				Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_BOOSTER_QUANTITY, resource);
				break;
			case "star":
				AddStar(resource,quantity);
				break;
			default:
				resource.qty += quantity;
				break;
		}
	}

	private void AddEnergy(GameResource resource,int quantity)
	{
		// Example: maximum 5, holding 4, adding 3 gives 5; adding -10 gives 0. The event is sent
		// only when the listener instance exists.
		resource.qty = Mathf.Clamp(quantity + resource.qty, 0, playerConfiguration.energyMaximum);
		if(Singleton<GlobalEventListener>.Instance)
			Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_ENERGY, resource.qty);
	}

	private void AddCurrency(GameResource resource,int quantity)
	{
		resource.qty += quantity;
		if(Singleton<GlobalEventListener>.Instance)
			Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_CURRENCY, resource.value);
	}
	private void AddStar(GameResource resource,int quantity)
	{
		Debug.Log("add star : "+resource+" qty "+ quantity);
		resource.qty += quantity;
	}
	/// <summary>
	/// Chapters follow the level rule: a 0/1 flag plus a story update.
	/// </summary>
	private void AddChapter(GameResource resource,int quantity)
	{
		AddLevel(resource,quantity);
	}

	private void AddLevel(GameResource resource,int quantity)
	{
		// The granted amount sets the flag on its own, not added to what is held, so granting 0 or
		// a negative amount clears an owned level.
		resource.qty = Mathf.Clamp(quantity, 0, 1);
		SetLastLevel(resource);
	}

	/// <summary>
	/// Moves the story position only forward.
	/// </summary>
	private void SetLastLevel(GameResource levelResource)
	{
		// The story index that follows the granted level replaces Player.story only when it is
		// larger.
		int idNewStory = Singleton<MapDataController>.Instance.GetNextIdStory(levelResource.value);
		if(idNewStory>Player.story)
			Player.story = idNewStory;
	}
	
	/// <summary>
	/// Adds up stars over rank records whose level name starts with the given id, so level ids are
	/// matched to a chapter by prefix. Returns 0 when no levels are stored.
	/// </summary>
	public int GetChapterStarCount(string id)
	{
		Debug.Log("GET CHAPTER STAR COUNT");

		if (Player.levels == null)
		{
			Debug.Log("KILL");
			return 0;
		}
		int count=0;
		foreach (PlayerDesc.LevelRank LevelRank in Player.levels)
		{
			if (LevelRank != null && LevelRank.levelName.StartsWith(id))
			{
				count += LevelRank.stars;
				Debug.Log("count : "+count);
			}
		}
		Debug.Log("count : "+count);
		return count;
	}
	

	/// <summary>
	/// Returns the highscore of the first rank with that exact name, or 0 when none exists.
	/// RefreshLastUnlockedLevel treats a value above 0 as a beaten level.
	/// </summary>
	public int GetLevelHighScore(string id)
	{
		if (Player.levels == null)
			return 0;

		PlayerDesc.LevelRank LevelRank = Player.levels.Find(element => element.levelName.Equals(id));
		
		if (LevelRank != null)
		{
			return LevelRank.highscore;
		}
		
		return 0;
	}
		
	public int GetPreviousHighScore()
	{
		return m_lastHighscore;
	}

	/// <summary>
	/// Counts fails saved in the player file by SaveScore, across sessions, unlike
	/// GetNumFailInSession.
	/// </summary>
	internal int GetLevelNbFails(string id)
	{
		if (Player.levels == null)
			return 0;
		
		PlayerDesc.LevelRank LevelRank = Player.levels.Find(element => element.levelName.Equals(id));
		
		if (LevelRank != null)
		{
			return LevelRank.nbFail;
		}
		
		return 0;
	}

	public int GetLevelStarCount(string id)
	{
		if (Player.levels == null)
			return 0;
		
		PlayerDesc.LevelRank LevelRank = Player.levels.Find(element => element.levelName.Equals(id));
		
		if (LevelRank != null)
		{
			return LevelRank.stars;
		}
		
		return 0;
	}

	/// <summary>
	/// Adds up quantities over all entries of the type. A null value matches every value; otherwise
	/// only the exact value counts. Example: star entries ch1=12 and ch2=7 give 19 for
	/// GetCount("star") and 12 when the value is ch1.
	/// </summary>
	public int GetCount(string resourceType,  string resourceValue = null)
	{
		if (Player.resources == null)
			return 0;
		
		int count=0;
		foreach (GameResource resource in Player.resources)
		{
			if (resource != null && resource.type == resourceType)
			{
				if(resourceValue != null)
				{
					if(resource.value != null && resource.value == resourceValue)
						count += resource.qty;
				}
				else
					count += resource.qty;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns null when the friend list is null or no friend has that id; channelProfile itself
	/// must be set.
	/// </summary>
	public FriendData GetFriendData(string fbId)
	{
		if(playerDesc.channelProfile.GetFriends()!=null)
			return playerDesc.channelProfile.GetFriends().Find(e=>e.facebookId == fbId);
		return null;
	}
	
	public int GetFriendCount( )
	{
		if(playerDesc.channelProfile.GetFriends()!=null)
			return playerDesc.channelProfile.GetFriends().Count;
		return 0;
	}

	#endregion
	
	#region Synch with server
	/// <summary>
	/// Records one level result in its rank record, creating the record on a first play. A win
	/// raises highscore when higher, always overwrites score, and raises stars only. A loss only
	/// adds one to nbFail. Wins with an AppId send a partial profile to the server. First plays and
	/// new stars trigger achievement checks.
	/// </summary>
	public void SaveScore(LevelDesc levelDesc, bool bWon, int score)
	{
		PlayerDesc.LevelRank rank = null;
		int index = -1;
		if (Player.levels != null)
		{
			index = Player.levels.FindIndex(element => element.levelName.Equals(levelDesc.id));
		}
		else
			Player.levels = new List<PlayerDesc.LevelRank>();

		bool bNewLevel = false;
		if (index == -1)
		{
			rank = new PlayerDesc.LevelRank();
			rank.levelName = levelDesc.id;
			rank.idStory = levelDesc.idStory;
			bNewLevel = true;
		}
		else
			rank = Player.levels[index];

		bool bNewReward = false;
		if (bWon)
		{
			// Read before the highscore update so GetPreviousHighScore can compare the old best
			// with this run.
			m_lastHighscore = rank.highscore;

			// A previous highscore of 0 marks the first win of the level; the tracked event
			// carries the number of fails before it.
			if(m_lastHighscore == 0)
				TrackerManager.TrackEvent("LEVEL", "LEVEL_"+levelDesc.idStory, "FAIL_"+rank.nbFail, string.Empty, string.Empty);

			if(rank.highscore < score)
			{
				Singleton<OpenGraphManager>.Instance.NewHighscoreLevel(levelDesc.id, score);
				rank.highscore = score;
			}

			rank.score = score;
			// Stars come from the level's score steps; a later lower score never lowers the stored
			// stars.
			int step = FacebookUtil.GetStepFromScore(levelDesc, score);
			if(rank.stars < step)
			{
				rank.stars = step;
				bNewReward = true;
			}

			if(step == 3)
				Singleton<OpenGraphManager>.Instance.Get3StarsLevel(levelDesc.id);
		}
		else
		{
			m_lastHighscore = 0;
			rank.nbFail += 1;
		}

		// Removing at the index found earlier and appending again keeps one rank per level and
		// puts this level last, which NewLevelUnlocked relies on.
		if(index != -1)
			Player.levels.RemoveAt(index);
		
		Player.levels.Add(rank);

		if(bWon && !string.IsNullOrEmpty(AppId))
		{
			string sJson = WSAuth.createPartialSynch(Player, levelDesc);
			// The local rank is already updated at this point; a failed server call is only logged
			// by CallbackErrorSetProfile.
			Singleton<ServerLink>.Instance.SetProfile(AppId, sJson, CallbackSetProfile, CallbackErrorSetProfile );
		}
		if(bNewLevel)
			Singleton<AchievmentManager>.Instance.CheckAchievmentLevels();
		if(bNewReward)
		{
			// The chapter's star count takes this level's new stars before the star milestones are checked.
			string chapId = Singleton<MapDataController>.Instance.GetChapter(levelDesc.id).id;
			SetResourceQty("star", chapId, GetChapterStarCount(chapId));
			Singleton<AchievmentManager>.Instance.CheckAchievmentStars();
		}
	}

	/// <summary>
	/// Tells whether this score earns the third star for the first time; scoreSteps[2] is the
	/// three-star threshold. Example: steps 1000/2000/3000 with score 3200 and stored highscore
	/// 2500 give true, while a stored 3000 gives false. A level with no rank gives true, but a null
	/// levels list gives false. When a rank exists its highscore is stored in m_lastHighscore.
	/// </summary>
	internal bool CheckFirstThirdStars(LevelDesc _ld, int _score)
	{
		if(_ld.scoreSteps[2]>_score)
			return false;

		PlayerDesc.LevelRank rank = null;
		int index = -1;
		
		if (Player.levels != null)
		{
			index = Player.levels.FindIndex(element => element.levelName.Equals(_ld.id));
		}
		else
			return false;

		if (index == -1)
			return true;

		rank = Player.levels[index];
		m_lastHighscore = rank.highscore;
		return (rank.highscore < _ld.scoreSteps[2]);
	}

	internal void CallbackErrorSetProfile(string txtError)
	{
		DebugExt.Log("synch failed, try to do a complete synch "+txtError);
	}

	internal void CallbackSetProfile(string txtMessage)
	{
		DebugExt.Log("synch done "+txtMessage);
	}
	#endregion
	
	// Save before pause
	public void OnApplicationPause( bool pause )
	{
		// Saves whenever the app goes to the background; quitting saves again through
		// OnApplicationQuit.
		if (pause)
			SaveData();
	}
	
	public override void OnApplicationQuit()
	{
		base.OnApplicationQuit();
		SaveData();
	}	
	
	#region Profile stocked on server

 	/// <summary>
 	/// Builds a new PlayerDesc from server JSON without touching the current player, leaving the
 	/// caller to decide whether to adopt it. The sections under data are read in the order profile,
 	/// channel, resources, requests, wallets, and CheckStars then runs on the result. An empty
 	/// string returns null, and the root cast throws if the JSON is not an object.
 	/// </summary>
 	public PlayerDesc GetPlayerDescFromServerProfile(string jsonStringProfile)
	{
		if(string.IsNullOrEmpty(jsonStringProfile))
			return null;

		PlayerDesc result = new PlayerDesc();
		Dictionary<string,object> root = (Dictionary<string,object>) Json.Deserialize(jsonStringProfile);

		Dictionary<string,object> data = JsonUtil.GetDictionary(root, "data");

		Dictionary<string,object> profile = JsonUtil.GetDictionary(data, "profile");
		FillProfile(result, profile);

		Dictionary<string,object> channel = JsonUtil.GetDictionary(data, "channel");
		FillChannel(result, channel);		

		Dictionary<string,object> resources = JsonUtil.GetDictionary(data, "resources");
		FillResources(result, resources);

		Dictionary<string,object> request = JsonUtil.GetDictionary(data,"requests");
		FillRequests(result, request);

		Dictionary<string,object> wallet = JsonUtil.GetDictionary(data,"wallets");
		FillWallet(result, wallet);


		result.CheckStars();

		return result;
	}



	/// <summary>
	/// Copies identity fields from the profile section and rebuilds the level list from
	/// data.levels. That is a map from level name to an object holding highscore, nbFail, score and
	/// stars. Example: {"l1":{"stars":2}} gives one rank named l1 with 2 stars.
	/// </summary>
	private void FillProfile(PlayerDesc profile, Dictionary<string, object> jsonProfile)
	{
		profile.appId = JsonUtil.GetString(jsonProfile, "id");
		profile.facebookId = JsonUtil.GetString(jsonProfile, "uid");
		profile.first_name = JsonUtil.GetString(jsonProfile, "first_name");
		profile.last_name = JsonUtil.GetString(jsonProfile, "last_name");
		profile.picture = JsonUtil.GetString(jsonProfile, "picture");
		profile.pic_square = JsonUtil.GetString(jsonProfile, "pic_square");
		profile.pic_large = JsonUtil.GetString(jsonProfile, "pic_large");
		profile.gender = JsonUtil.GetString(jsonProfile, "gender");
		profile.locale = JsonUtil.GetString(jsonProfile, "locale");
		profile.country = JsonUtil.GetString(jsonProfile, "country");
		profile.is_fan = JsonUtil.GetBool(jsonProfile, "is_fan");
		Dictionary<string,object> datas = JsonUtil.GetDictionary(jsonProfile, "data");
		profile.currentLevelName = JsonUtil.GetString(datas, "level");
		profile.levels = new List<PlayerDesc.LevelRank>();
		Dictionary<string, object> jsonLevels = JsonUtil.GetDictionary(datas, "levels");
		if(jsonLevels!=null)
		{
			foreach (KeyValuePair<string,object> kvpLevel in jsonLevels)
			{
				PlayerDesc.LevelRank level = new PlayerDesc.LevelRank();
				level.levelName = kvpLevel.Key;
				Dictionary<string, object> jsonLevel = (Dictionary<string, object>) kvpLevel.Value;
				level.highscore= JsonUtil.GetInt(jsonLevel,"highscore");
				level.nbFail= JsonUtil.GetInt(jsonLevel,"nbFail");
				level.score= JsonUtil.GetInt(jsonLevel,"score");
				level.stars= JsonUtil.GetInt(jsonLevel,"stars");
				profile.levels.Add(level);
			}
		}
		
		// Sets the story position directly from the server value rather than recomputing it.
		profile.story = JsonUtil.GetInt(datas, "story");
	}
	
	/// <summary>
	/// Replaces the resource list with the server's: a map from type to a map from value to an
	/// object with quantity. Types in notSynchronisedResourceTypeList are skipped. Example:
	/// {"currency":{"gold":{"quantity":50}}} gives one entry currency/gold with 50. Quantities are
	/// set directly, without AddResource rules or events.
	/// </summary>
	private void FillResources(PlayerDesc profile, Dictionary<string, object> jsonResources)
	{
		if(profile.resources == null)
			profile.resources = new List<GameResource>();
		else
			profile.resources.Clear();

		foreach (KeyValuePair<string,object> kvpCategoryResources in jsonResources)
		{
			if (playerConfiguration.notSynchronisedResourceTypeList.Contains(kvpCategoryResources.Key))
				continue;

			string resourceType = kvpCategoryResources.Key;
			Dictionary<string,object> jsonCategoryResources = (Dictionary<string,object>)kvpCategoryResources.Value;
			foreach (KeyValuePair<string, object> kvpResource in jsonCategoryResources)
			{
				string resourceValue = kvpResource.Key;
				// Quantities arrive as long and are narrowed to int.
				int resourceQty = (int)JsonUtil.GetLong((Dictionary<string,object>)kvpResource.Value, "quantity");
				
				GameResource resource = new GameResource(string.Empty, string.Empty, 0);
				resource.type = resourceType;
				resource.value = resourceValue;
				resource.qty = resourceQty;
				profile.resources.Add(resource);
			}
		}
	}
	
	/// <summary>
	/// Always creates a new channel profile and fills its friend list from the friends array.
	/// Permissions form a map from name to number, where 1 means granted and any other number means
	/// not granted. They are set only when that section exists.
	/// </summary>
	private void FillChannel(PlayerDesc profile, Dictionary<string, object> jsonChannel)
	{
		profile.channelProfile = new PlayerDesc.ChannelProfile();
		
		List<FriendData> friends = new List<FriendData>();
		List<object> jsonfriends = JsonUtil.GetList(jsonChannel, "friends");
		for (int i=0; i<jsonfriends.Count; i++)
		{
			Dictionary<string, object> jsonFriend = jsonfriends[i] as Dictionary<string, object>;
			
			FriendData friend = JsonUtil.GetFriendData(jsonFriend);
			friends.Add(friend);
		}
		profile.channelProfile.SetFriends(friends);
		
		List<PlayerDesc.Permission> permissions = new List<PlayerDesc.Permission>();
		Dictionary<string, object> jsonPermissions = JsonUtil.GetDictionary(jsonChannel, "permissions");
		if(jsonPermissions!=null)
		{
			foreach (KeyValuePair<string, object> kvpPermission in jsonPermissions)
			{
				PlayerDesc.Permission permission = new PlayerDesc.Permission();
				permission.name = kvpPermission.Key;
				// Unboxing to long requires the JSON number to have been parsed as an integer.
				permission.value =  (((long)kvpPermission.Value)==1)? true: false;
				permissions.Add(permission);
			}
			profile.channelProfile.SetPermissions(permissions);
		}
	}

	/// <summary>
	/// Rebuilds the wallet as a map from wallet type to reward list. A missing section leaves the
	/// wallet untouched, and a type whose value is not a list gets an empty list.
	/// </summary>
	private void FillWallet(PlayerDesc profile, Dictionary<string, object> jsonWallet)
	{
		if(jsonWallet==null)
			return;

		profile.wallet = new  Dictionary<string, List<GameResource>>();
		foreach(string wType in jsonWallet.Keys)
		{
			List<GameResource> wList = new List<GameResource>();
			object jsonArrayRewards = jsonWallet[wType];
			List<object> jsonRewards = jsonArrayRewards as List<object>;
			if(jsonRewards!=null)
			{
				foreach (object itemReward in jsonRewards)
				{
					Dictionary<string, object> jsonReward = itemReward as Dictionary<string, object>;
					GameResource res = JsonUtil.GetGameResourceFromWS(jsonReward);
					wList.Add(res);
				}
			}
			profile.wallet.Add(wType,wList);
		}

	}

	/// <summary>
	/// Stores a one-item list under the type. Dictionary.Add throws ArgumentException if the wallet
	/// already holds that type, so the type has to be removed first, for example through
	/// RemoveFromWallet.
	/// </summary>
	internal void AddWalletData(GameResource reward, string type)
	{
		List<GameResource> lg = new List<GameResource>();
		lg.Add(reward);
		if(Player.wallet==null)
			Player.wallet = new  Dictionary<string, List<GameResource>>();
		DebugExt.Log("add "+reward.type+" x "+reward.qty+" to wallet" );
		Player.wallet.Add(type, lg);
	}

	
	/// <summary>
	/// Reads requests.accepted, a map from request key to a list of strings, into listAccepted.
	/// GetRequestAccepted later looks keys up as FRIEND_ plus the upper-cased chapter id, so
	/// chapter ch2 reads FRIEND_CH2. A missing requests section returns before anything is
	/// assigned.
	/// </summary>
	private void FillRequests(PlayerDesc profile, Dictionary<string, object> jsonRequest)
	{
		Dictionary<string, List<string>> listAccepted = new Dictionary<string, List<string>>();

		if(jsonRequest == null)
			return;

		Dictionary<string, object> accepted = JsonUtil.GetDictionary(jsonRequest, "accepted");
		foreach(string key in accepted.Keys)
		{
			object jsonArrayanwser = accepted[key];
			List<object> jsonAnserers = jsonArrayanwser as List<object>;
			List<string> ls = new List<string>();
			foreach(object itemAnswerer in jsonAnserers)
			{
				string sfb = (string)itemAnswerer;
				ls.Add(sfb);
			}
			listAccepted.Add(key, ls);
		}

		profile.listAccepted = listAccepted;
	}
	#endregion

	#region Spending management
	/// <summary>
	/// Spends the type, value and quantity carried by the resource object.
	/// </summary>
	public bool Spend(GameResource resource)
	{		
		return Spend(resource.type, resource.value, resource.qty);
	}

	/// <summary>
	/// Deducts only when an entry with exactly this type and value holds at least qty; otherwise it
	/// returns false and changes nothing.
	/// </summary>
	internal bool Spend(string resourceType, string resourceValue, int qty)
	{
		if(Player.resources.Count==0)
			return false;

		GameResource ressource = Player.resources.Find(element => element.type.Equals(resourceType) && element.value.Equals(resourceValue));
		if(ressource==null)
			return false;
		
		if(ressource.qty<qty)
			return false;
		
		SpendPlayerResourceWithoutQuantityCheck(ressource,qty);
			
		return true;
	}

	/// <summary>
	/// Checks every cost through CheckCost before deducting any, so either every entry is spent or
	/// none is.
	/// </summary>
	internal bool Spend(List<GameResource> list)
	{
		if(Player.resources.Count==0)
			return false;
		
		if(!CheckCost(list))
			return false;
		
		foreach(var gr in list)
		{
			var ressource = Player.resources.Find(element => element.type.Equals(gr.type) && element.value.Equals(gr.value));
			SpendPlayerResourceWithoutQuantityCheck(ressource,gr.qty);
		}

		return true;
	}

	/// <summary>
	/// Fails on the first missing or short resource; an empty list passes.
	/// </summary>
	public bool CheckCost (List<GameResource> list)
	{
		foreach(var gr in list)
		{
			var ressource = Player.resources.Find(element => element.type.Equals(gr.type) && element.value.Equals(gr.value));
			if(ressource==null)
				return false;
			
			if(ressource.qty<gr.qty)
				return false;
		}

		return true;
	}

	internal bool CheckCost (GameResource g)
	{
		var ressource = Player.resources.Find(element => element.type.Equals(g.type) && element.value.Equals(g.value));
		if(ressource==null)
			return false;
		
		if(ressource.qty<g.qty)
			return false;

		return true;
	}

	/// <summary>
	/// Spends the player ressource without quantity decrementation check.
	/// </summary>
	/// <param name="resource">Resource.</param>
	protected void SpendPlayerResourceWithoutQuantityCheck(GameResource resource, int qty)
	{
		// Subtracts with no floor, so callers check the quantity first, as Spend does. Energy
		// spending may restart the refill timer, currency spending broadcasts UPDATE_CURRENCY, and
		// other types change silently.
		resource.qty -= qty;

		switch (resource.type)
		{
			case "energy":
				CheckEnergySpent(resource, qty);
				break;
			case "currency":
				CheckCurrencySpent(resource);
				break;
		}
	}

	/// <summary>
	/// Restarts the refill timer only when this spend takes energy from the maximum or above to
	/// below it, so a refill already running keeps its start time. Example with maximum 5: spending
	/// 1 from 5 restarts it; spending 1 from 4 does not.
	/// </summary>
	protected void CheckEnergySpent(GameResource resource, int qty)
	{
		if(resource.qty < playerConfiguration.energyMaximum && resource.qty + qty >= playerConfiguration.energyMaximum)
			Singleton<PlayerDataController>.Instance.Player.lastEnergyLossTime = DateTime.Now.Ticks;
	}

	protected void CheckCurrencySpent(GameResource resource)
	{
		Singleton<GlobalEventListener>.Instance.BroadcastEvent(Constants.UPDATE_CURRENCY, resource.value);
	}
	#endregion

	#region Transaction Management
	/// <summary>
	/// Any recorded purchase gives whales, whatever the amount; otherwise neverSpender.
	/// </summary>
	public PlayerDesc.PlayerBuyingProfile GetPlayerBuyingProfile()
	{
		if(playerDesc.transactionData != null && playerDesc.transactionData.count>0)
			return PlayerDesc.PlayerBuyingProfile.whales;
		return PlayerDesc.PlayerBuyingProfile.neverSpender;
	}

	/// <summary>
	/// Creates missing containers even when the amount is not positive, then adds only positive
	/// amounts to count and total.
	/// </summary>
	public void AddTransaction(double amount, string purchasedPackId)
	{
		
		if(playerDesc.transactionData==null)
			playerDesc.transactionData=new PlayerDesc.TransactionData();
		if(playerDesc.transactionData.history==null)
			playerDesc.transactionData.history=new List<CData>();
		
		if(amount<=0)
			return;
		
		playerDesc.transactionData.count+=1;
		playerDesc.transactionData.amount+=amount;
		
		// Only pack ids containing promo or sale enter the history, stamped with local time, which
		// is what IsTransactionInHistory searches.
		if(purchasedPackId.IndexOf("promo")!=-1 || purchasedPackId.IndexOf("sale")!=-1)
			playerDesc.transactionData.history.Add(new CData(purchasedPackId,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));
	}
	#endregion

	#region Promotion management
	internal PlayerDesc.PromotionData GetPromotionData(string id)
	{
		if(playerDesc.promotions!=null)
		{
			return playerDesc.promotions.Find(e=>e.id == id);
		}
	
		return null;
	}
	#endregion

	#region Server link Path
	/// <summary>
	/// Only the first daily bonus entry is used. With none, the counter is 0 and the date is
	/// DateTime.MinValue. The stored text must match yyyy-MM-dd HH:mm:ss exactly, or ParseExact
	/// throws FormatException.
	/// </summary>
	public void GetDailyBonusData(out int _counter, out DateTime _date)
	{
		if(playerDesc.dailyBonus == null || playerDesc.dailyBonus.Count == 0)
		{
			_counter = 0;
			_date = DateTime.MinValue;
			return;
		}

		_counter = playerDesc.dailyBonus[0].counter;
		string datestr = playerDesc.dailyBonus[0].date;
		_date = DateTime.ParseExact(datestr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Stores the date text as given, so it must already be in the format GetDailyBonusData parses.
	/// </summary>
	public void SetDailyBonusData(int _counter, string _date)
	{
		if(playerDesc.dailyBonus == null || playerDesc.dailyBonus.Count == 0)
		{
			playerDesc.dailyBonus = new List<PlayerDesc.DailyBonusData>();
			playerDesc.dailyBonus.Add(new PlayerDesc.DailyBonusData());
		}
		PlayerDesc.DailyBonusData db = playerDesc.dailyBonus[0];
		db.counter = _counter;
		db.date = _date;
	}


	/// <summary>
	/// The level must already have a rank, since the result of Find is used without a check. Stars
	/// rise with no cap and the chapter star resource is not updated.
	/// </summary>
	internal void AddStarOnLevel(string idLevel)
	{
		PlayerDesc.LevelRank lr = playerDesc.levels.Find(e=>e.levelName == idLevel);
		lr.stars++;
	}

	#endregion

	#region Level Helpers
	/// <summary>
	/// Records the current chapter, lets the map setter and entity controller do their scene work,
	/// then starts the scene load in a coroutine.
	/// </summary>
	public void LaunchLevel()
	{
		m_lastIdChapter = Singleton<MapChapterSetter>.Instance.CurrentChapter.idStory;
		Singleton<MapChapterSetter>.Instance.ChangeScene();
		Singleton<EntitiesDataController>.Instance.MarkAllUnlockedEntities();
		StartCoroutine(LoadNextScene());
	}

	/// <summary>
	/// The coroutine waits for unused assets to finish unloading before loading goToGame begins.
	/// </summary>
	System.Collections.IEnumerator LoadNextScene()
	{
		yield return Resources.UnloadUnusedAssets();

		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("goToGame");
	}
	#endregion

	#region Conditions
	/// <summary>
	/// Entries of type OR split the list into groups. Conditions in a group must all pass, and the
	/// list passes if any group does. Example: in [A, B, OR, C] with A false, B is never checked
	/// because of &amp;&amp;, OR resets the result to true, and C decides. A null or empty list
	/// passes, and an OR with nothing after it leaves the result true.
	/// </summary>
	public bool CheckCondition(List<GameCondition> conditionList)
	{
		if(conditionList==null || conditionList.Count==0)
			return true;
		
		bool res=true;
		
		for (int i=0;i<conditionList.Count;i++)
		{
			GameCondition condition = conditionList[i];
			
			if(condition.resource.type.Equals("OR"))
			{
				if(res)
					return true;
				res=true;
			}
			else
			{
				res = res && CheckCondition(condition);
			}
		}
		return res;
	}
	
	/// <summary>
	/// Measures the player's current quantity for the condition, then lets GameCondition.Test judge
	/// it.
	/// </summary>
	public bool CheckCondition(GameCondition condition)
	{
		int realCount = GetConditionValueQuantity(condition);
		return condition.Test(realCount);
	}

	/// <summary>
	/// Splits the type at dots, routes on the first part and lets the second part choose the
	/// measure; any further parts are ignored. Example: level.star reads the stars of the level
	/// named by the resource value. Types without a dot and unlisted prefixes go to
	/// GetUnclassifiedConditionQuantity with the whole type; that is how engagement.level reaches
	/// its case.
	/// </summary>
	private int GetConditionValueQuantity(GameCondition condition)
	{
		string[] tab = condition.resource.type.Split('.');

		if(tab.Length < 2)
			return GetUnclassifiedConditionQuantity(condition);

		string strFirst = tab[0];
		string strSecond = tab[1];

		switch (strFirst)
		{
			case "level":
				return GetLevelConditionQuantity(condition, strSecond);
			case "chapter":
				return GetChapterConditionQuantity(condition, strSecond);
			case "currency":
				return GetCurrencyConditionQuantity(condition, strSecond);
			case "star":
				return GetStarConditionQuantity(condition, strSecond);
			case "collection":
				return GetCollectionConditionQuantity(condition, strSecond);
			case "booster":
				return GetBoosterConditionQuantity(condition, strSecond);
			case "game":
				return GetGameConditionQuantity(condition, strSecond);
			case "gameplay":
				return GetGameplayConditionQuantity(condition, strSecond);
			case "pack":
				return GetPackConditionQuantity(condition, strSecond);
			case "offer":
				return GetOfferConditionQuantity(condition, strSecond);
			case "sponsor":
				return GetSponsorConditionQuantity(condition, strSecond);
			case "user":
				return GetUserConditionQuantity(condition, strSecond);
			case "daily":
				return GetDailyConditionQuantity(condition, strSecond);
			case "request":
				return GetRequestConditionQuantity(condition, strSecond);
			case "transaction":
				return GetTransactionConditionQuantity(condition, strSecond);
			default:
				return GetUnclassifiedConditionQuantity(condition);
		}
	}

	/// <summary>
	/// Measures are read through the singleton instance; highscore and unknown measures give 0.
	/// </summary>
	private int GetLevelConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		switch (conditionTypeValue)
		{
			case "star":
				return Singleton<PlayerDataController>.Instance.GetLevelStarCount(condition.resource.value);
			case "last":
				return Singleton<PlayerDataController>.Instance.GetLastUnlockedLevelIdStory();
			case "nb":
				return Singleton<PlayerDataController>.Instance.GetLevelUnlockedCount();
			case "highscore":
				return 0;
			case "threeStars":
				return Singleton<PlayerDataController>.Instance.GetLevelWithThreeStarsCount();
			default:
				return 0;
		}
	}

	/// <summary>
	/// chapter.star adds up stars for levels whose names start with the resource value.
	/// </summary>
	private int GetChapterConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		switch (conditionTypeValue)
		{
			case "nb":
				return Singleton<PlayerDataController>.Instance.GetChapterUnlockedCount();
			case "last":
				return Singleton<PlayerDataController>.Instance.GetLastUnlockedChapterIdStory();
			case "star":
				return Singleton<PlayerDataController>.Instance.GetChapterStarCount(condition.resource.value);
			default:
				return 0;
		}
	}

	/// <summary>
	/// Always 0, as are booster, gameplay, pack, offer, sponsor, user, daily and request below, so
	/// those conditions pass only if Test accepts 0.
	/// </summary>
	private int GetCurrencyConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetStarConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		switch (conditionTypeValue)
		{
			case "nb":
				return Singleton<PlayerDataController>.Instance.GetCount("star");
			default:
				return 0;

		}
	}

	private int GetCollectionConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		switch (conditionTypeValue)
		{
			case "nb":
				return Singleton<PlayerDataController>.Instance.GetCount("collection");
			default:
				return 0;
		}
	}

	private int GetBoosterConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	/// <summary>
	/// channelProfile and its friend list must both be non-null for game.friends.
	/// </summary>
	private int GetGameConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		switch (conditionTypeValue)
		{
			case "friends":
				return Singleton<PlayerDataController>.Instance.Player.channelProfile.GetFriends().Count;
			default:
				return 0;
		}
	}

	private int GetGameplayConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetPackConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetOfferConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetSponsorConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetUserConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetDailyConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	private int GetRequestConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		return 0;
	}

	/// <summary>
	/// isFan always measures 0 and lifetime is truncated to int. Any other type counts owned
	/// resources of that exact type and value through GetCount, so a condition on a plain resource
	/// reads its held quantity.
	/// </summary>
	private int GetUnclassifiedConditionQuantity(GameCondition condition)
	{
		switch (condition.resource.type)
		{
			case "isFan":
				return 0;
			case "engagement.level":
				return Singleton<PlayerDataController>.Instance.GetLastUnlockedLevelIdStory();
			case "lifetime":
				return (int)Singleton<PlayerDataController>.Instance.Player.stats.lifetime;
			default:
				return Singleton<PlayerDataController>.Instance.GetCount(condition.resource.type, condition.resource.value);
		}
	}

	/// <summary>
	/// Every transaction measure is 0 when no transaction data exists; amount is truncated to whole
	/// units.
	/// </summary>
	private int GetTransactionConditionQuantity(GameCondition condition, string conditionTypeValue)
	{
		if(Singleton<PlayerDataController>.Instance.Player.transactionData == null)
			return 0;

		switch (conditionTypeValue)
		{
			case "count":
				return Singleton<PlayerDataController>.Instance.Player.transactionData.count;
			case "amount":
				return (int)Singleton<PlayerDataController>.Instance.Player.transactionData.amount;
			case "since":
				return Singleton<PlayerDataController>.Instance.Player.transactionData.since;
			default:
				return 0;
		}
	}
	#endregion

	/// <summary>
	/// Returns the latest show time recorded for the promotion, or DateTime.MinValue when there is
	/// none; typeShow any ignores the recorded type.
	/// </summary>
	internal DateTime GetLastTimePromoShown(string promoName, string typeShow = "any")
	{
		if(playerDesc.promotions==null)
		       return DateTime.MinValue;
		
		List<PlayerDesc.PromotionData> promos;
		if(typeShow=="any")
			promos = playerDesc.promotions.FindAll(e=>e.id == promoName);
		else
			promos = playerDesc.promotions.FindAll(e=>e.id == promoName && e.type == typeShow);
			
		if(promos.Count==0)	
			return DateTime.MinValue;
		DateTime last = DateTime.MinValue;
		foreach(PlayerDesc.PromotionData promo in promos)
		{
			if(last < promo.dateValue)
				last = promo.dateValue;
		}
		
		return last;
	}

	/// <summary>
	/// Keeps one record per promotion id. An existing record gets the new type and the current
	/// time, so an earlier show type is overwritten.
	/// </summary>
	internal PlayerDesc.PromotionData SetLastTimePromoShown(string promoId, string typeShow)
	{
		if(playerDesc.promotions==null)
		{
			playerDesc.promotions = new List<PlayerDesc.PromotionData>();
		}
		
		PlayerDesc.PromotionData promo = playerDesc.promotions.Find(e=>e.id == promoId);
		
		if(promo==null)
		{
			promo = new PlayerDesc.PromotionData();
			promo.id = promoId;
			promo.type = typeShow;
			promo.dateValue = DateTime.Now;
			playerDesc.promotions.Add(promo);
		}
		else
		{
			promo.type = typeShow;
			promo.dateValue = DateTime.Now;
		}
		
		return promo;
	}

	/// <summary>
	/// Distinct promotion ids in first-seen order, skipping null records.
	/// </summary>
	internal List<string> GetPromotionIds()
	{
		List<string> result =  new List<string>();
		if(playerDesc.promotions==null)
			return result;
		foreach(PlayerDesc.PromotionData pd in playerDesc.promotions)
		{
			if(pd!=null && !result.Contains(pd.id))
				result.Add(pd.id);
		}
		return result;
	}

	/// <summary>
	/// Matches history entries on their type field against the pack id stored by AddTransaction.
	/// </summary>
	internal bool IsTransactionInHistory(string p)
	{
		if(playerDesc.transactionData==null || playerDesc.transactionData.history==null)
			return false;
		return (playerDesc.transactionData.history.Find(e=>e.type==p)!=null);
	}

	internal Dictionary<string, List<GameResource>> GetWalletData()
	{
		return playerDesc.wallet;
	}

	/// <summary>
	/// Example: idChap ch2 looks up FRIEND_CH2; returns null when the key is absent.
	/// </summary>
	internal List<string> GetRequestAccepted(string idChap)
	{
		if(playerDesc.listAccepted!=null && playerDesc.listAccepted.ContainsKey("FRIEND_"+idChap.ToUpper()))
			return playerDesc.listAccepted["FRIEND_"+idChap.ToUpper()];
		return null;
	}

	internal List<GameResource> GetWalletData(string type)
	{
		if(playerDesc.wallet!=null && playerDesc.wallet.ContainsKey(type))
			return playerDesc.wallet[type];
		return null;
	}

	/// <summary>
	/// Removes the wallet type; an absent type is ignored.
	/// </summary>
	internal void RemoveFromWallet(string type)
	{
		if(playerDesc.wallet!=null && playerDesc.wallet.ContainsKey(type))
		{
			playerDesc.wallet[type] = null;
			playerDesc.wallet.Remove(type);
		}
	}

	internal List<string> GetWalletInvites()
	{
		return playerDesc.walletInvites;
	}

	/// <summary>
	/// Builds FriendData for the local player, with the localized default name when no first name
	/// is known.
	/// </summary>
	internal FriendData GetMeData()
	{
		string firstname = Player.first_name;
		string pictureUrl = Player.picture;
		if(string.IsNullOrEmpty(firstname))
			firstname =  Localization.Get("MOBILE_DEFAULT_NAME");
		return new FriendData(){firstname = firstname, pictureUrl = pictureUrl};

	}

	internal void SetFbData(PlayerDesc pd)
	{
		Player.SetFBData(pd);
	}

	/// <summary>
	/// Id of the level at Player.story, or an empty string when the map has no such level.
	/// </summary>
	internal string GetNextLevel()
	{
		int idLevel = Player.story;
		LevelDesc ld = Singleton<MapDataController>.Instance.GetLevelDesc(idLevel);
		if(ld!=null)
			return ld.id;
		return string.Empty;
	}

	internal bool CheckLevelShared(string levelId)
	{
		if(m_levelShared==null)
			return false;

		return m_levelShared.Contains(levelId);
	}

	/// <summary>
	/// Appends even when the id is already present; CheckLevelShared only tests membership.
	/// </summary>
	internal void SharedLevel(string levelId)
	{
		if(m_levelShared==null)
			m_levelShared = new List<string>();
		
		m_levelShared.Add(levelId);
	}

	/// <summary>
	/// Also moves LastIdChapter to the chapter being downloaded.
	/// </summary>
	internal void SetChapterIDToDL(int value)
	{
		m_idChapterToDL = value;
		LastIdChapter = value;
	}

	internal int GetChapterIDToDL()
	{
		return m_idChapterToDL;
	}

	/// <summary>
	/// Returns true when the chapter still needs downloading: ids of 1 and below never do, others
	/// do until AddChapterDL records them.
	/// </summary>
	internal bool CheckIfChapterDL(int idChapter)
	{
		if(playerDesc.chapterDL==null)
			playerDesc.chapterDL = new List<int>();

		if(idChapter<=1)
			return false; //chapter 1 is already checked
			
		bool b = playerDesc.chapterDL.Contains(idChapter);
		return !b;
	}

	/// <summary>
	/// A newly created list is seeded with chapter 1 before the id is added, and the player file is
	/// saved at once so the record is on disk immediately.
	/// </summary>
	internal void AddChapterDL(int idChapter)
	{
		if(playerDesc.chapterDL==null)
		{
			playerDesc.chapterDL = new List<int>();
			playerDesc.chapterDL.Add(1);
		}
		
		playerDesc.chapterDL.Add(idChapter);
		
		SaveData();
	}

	/// <summary>
	/// Leaves only chapter 1 recorded, then saves.
	/// </summary>
	internal void ResetChapterDL()
	{
		if(playerDesc.chapterDL!=null)
		{
			playerDesc.chapterDL.Clear();
		}
		else
			playerDesc.chapterDL = new List<int>();

		playerDesc.chapterDL.Add(1);
		
		SaveData();
	}

	internal void SetQueryString (AppLinkResult res)
	{
		playerDesc.queryString= res.TargetUrl;
	}

	internal void SetFbFriends (List<FriendData> listFriends)
	{
		if(playerDesc.channelProfile==null)
			playerDesc.channelProfile = new PlayerDesc.ChannelProfile();

		playerDesc.channelProfile.SetFriends(listFriends);
	}

	/// <summary>
	/// Replaces all player data in memory and reapplies defaults; the file on disk changes only at
	/// the next SaveData.
	/// </summary>
	internal void ClearPlayer()
	{
		playerDesc = new PlayerDesc();
		SetDefaults();
	}

	
	internal bool HasEnergyLeft()
	{
		return GetCount("energy") >0;
	}

	/// <summary>
	/// Counts fails per level id for this run only.
	/// </summary>
	internal void AddFailInSession(int idLevel)
	{
		if(m_failsInSession==null)
		{
			m_failsInSession = new Dictionary<int, int>();
		}

		if(m_failsInSession.ContainsKey(idLevel))
		{
			m_failsInSession[idLevel]++;
		}
		else
		{
			m_failsInSession.Add(idLevel, 1);		
		}
	}

	internal int GetNumFailInSession(int idLevel)
	{
		if(m_failsInSession==null || !m_failsInSession.ContainsKey(idLevel))
			return 0;
		return m_failsInSession[idLevel];
	}

	/// <summary>
	/// Merges into the existing configuration object instead of replacing it.
	/// </summary>
	internal void setConfiguration(PlayerConfigurationData config)
	{
		playerConfiguration.Merge(config);
	}

	/// <summary>
	/// Makes settings[i] the active platform profile and saves its name to the settings file; an
	/// index outside the list throws. The godmode marker is always written, so any file saved here
	/// turns on debug mode at the next LoadSettings.
	/// </summary>
	internal void SetSettingsValue (int i)
	{
		#region SAVE
		string sFile = Application.persistentDataPath + "/" + GAME_SET_FILENAME;
        PlatformSetting ps =  settings[i];
        settingDesc.settingProfileName = ps.name;
		settingDesc.settingdebug = "godmode";
		this.MyPlateformSettings = ps;
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(sFile);
		bf.Serialize(file, settingDesc);
		file.Close();
		DebugExt.Log("settings saved");
		#endregion
	}

	/// <summary>
	/// Reads the settings file and selects the platform profile with the saved name. A missing file
	/// returns quietly, and any read or cast failure is logged as a warning.
	/// </summary>
	internal void LoadSettings()
	{
		try
		{
			string sFile = Application.persistentDataPath + "/" + GAME_SET_FILENAME;
			if (!File.Exists(sFile))
			{
				return;
			}	
			BinaryFormatter bf = new BinaryFormatter();
			using FileStream file = File.Open(sFile, FileMode.Open);
			SettingDesc ps = (SettingDesc)bf.Deserialize(file);
			file.Close();
			DebugExt.Log("set plateform settings : "+ps.settingProfileName);

			// If several profiles share the name the last one wins; with no match
			// MyPlateformSettings keeps its current value.
			foreach(PlatformSetting sett in settings)
			{
				if(sett.name==ps.settingProfileName)
				{
					this.MyPlateformSettings = sett;
				}
			}
		
			// The godmode marker turns on DEBUG_MODE and sets DebugExt logging to info.
			if(ps.settingdebug=="godmode")
            {
                Singleton<PlayerDataController>.Instance.DEBUG_MODE = true;
                DebugExt.DebugMode = DebugExt.debugMode.info;
            }
			return;
		}
		catch
		{
			DebugExt.LogWarning("Unable to load settings");
		}	
		return;
	}
}
