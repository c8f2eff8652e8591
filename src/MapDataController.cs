using UnityEngine;

/// <summary>
/// Singleton giving chapter and level lookups over the loaded Map.
/// </summary>
public class MapDataController : Singleton<MapDataController>
{
    public Map map = null;
    // Shortcut
    private PlayerDataController pdc = null;
    public string StateChapter = string.Empty;
    private int lastIdStory = 1 ;

    protected MapDataController() {
    }

    #region Methods

    #region Init
    public void Init()
	{
        pdc = PlayerDataController.Instance;
        
        // Launcg the MapLoader
        MapLoader.Instance.Init();

        if (map != null) {
            // Caches the story id of the last level of the last chapter. GetNextIdStory never goes
            // past it. It stays 1 if map is null here.
            lastIdStory = map.chapters[map.chapters.Count - 1].levels[map.chapters[map.chapters.Count - 1].levels.Count - 1].idStory;
        }
    }
    #endregion

    /// <summary>
    /// Get the current chapter, depends on the player's progression on chapters
    /// </summary>
    /// <returns>The current chapter</returns>
    public ChapterData GetCurrentChapter()
    {

        ChapterData currentChapter = null;

        // First we check if it's the first time the player is playing the game
        if (pdc.FirstTime)
        {
            // If the player never played the game, we show him the highest story reached.

            int maxStory = pdc.Player.story;

            // A story of 0 is treated as 1 and saved on the player.
            if (maxStory == 0) {
                pdc.Player.story = 1;
                maxStory = 1;
            }

            currentChapter = GetChapter(maxStory);

            if (currentChapter == null) {
                currentChapter = map.chapters[0];
            }

            // If the player does not own the chapter, the chapter with the previous story id is
            // shown instead. That lookup can return null, and then the first chapter is used.
            if(pdc.GetCount("chapter",currentChapter.id) < 1){
                // le joueur na pas le dernier chapitre, on le lance avec le precedent
                currentChapter = GetChapterByIdStory(currentChapter.idStory - 1);
            }
        }
        else
        {
            // If the player played the game already, we show him the chapter last chapter he played

            currentChapter = GetChapter(PlayerDataController.Instance.Player.currentLevelName);
        }

        // Falls back to the first chapter. It returns null only when the map has no chapters.
        if(currentChapter == null){
            if (map != null && map.chapters != null && map.chapters.Count > 0) {
                return map.chapters[ 0 ]; 
            }
        }
        return currentChapter;
    }

    private ChapterData GetChapterByIdStory(int idStory) {
        return map.chapters.Find( e => e.idStory == idStory);
    }

    /// <summary>
    /// Get a chapter from the id of a level contains in this chpater
    /// </summary>
    /// <param name="levelId">id of the level of the chapter</param>
    /// <returns>Chapter that contains this level id</returns>
    public ChapterData GetChapter(string levelId)
    {
        if (string.IsNullOrEmpty(levelId)) {
            return null;
        }

        for (int i = 0; i < map.chapters.Count; i++)
        {
            LevelDesc desc = map.chapters[i].levels.Find(element => element.id.Equals(levelId));
            if (desc != null)
            {
                return map.chapters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Get a chapter from its story id
    /// </summary>
    /// <param name="storyId">story id of the chapter</param>
    /// <returns>Chapter with this story id</returns>
    public ChapterData GetChapterWithIdStory(int storyId) {
        // Story ids start at 1. Zero or negative values give null.
        if (storyId <= 0) {
            return null;
        }

        return map.chapters.Find( element => element.idStory.Equals( storyId ) );
    }

    /// <summary>
    /// Get a chapter from the story id of a level contains in this chpater
    /// </summary>
    /// <param name="storyId">story id of the level of the chapter</param>
    /// <returns>Chapter that contains this story id</returns>
    public ChapterData GetChapter(int storyId)
    {
        if (storyId <= 0)
        {
            return null;
        }
       
        for (int i = 0; i < map.chapters.Count; i++)
        {
            LevelDesc desc = map.chapters[i].levels.Find(element => element.idStory.Equals(storyId));
            if (desc != null)
            {
                return map.chapters[i];
            }
        }
        
        return null;
    }

    /// <summary>
    /// Gets the chapter that follow the level
    /// </summary>
    /// <param name="levelId">Last level</param>
    /// <returns>Chapter of the level</returns>
    public ChapterData GetNextChapter(string levelId)
    {
        for (int i = 0; i < map.chapters.Count; i++)
        {
            LevelDesc desc = map.chapters[i].levels.Find(element => element.id.Equals(levelId));
            // A level in the last chapter gives null because there is no following chapter.
            if (desc != null && i < map.chapters.Count - 1)
            {
                return map.chapters[i + 1];
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the level description.
    /// </summary>
    /// <returns>The level description.</returns>
    /// <param name="levelId">Level identifier.</param>
    public LevelDesc GetLevelDesc(string levelId)
    {
        for (int i = 0; i < map.chapters.Count; i++)
        {
            LevelDesc desc = map.chapters[i].levels.Find(element => element.id.Equals(levelId));
            if (desc != null)
            {
                return desc;
            }
        }

        // An unknown id gives the very first level instead of null. This differs from the overload
        // that takes an int.
        if (map.chapters.Count > 0 && map.chapters[0].levels.Count > 0)
        {
            return map.chapters[0].levels[0];
        }

        return null;
    }

    internal int GetIdStory(string levelId) {
        for (int i = 0; i<map.chapters.Count; i++) {
            LevelDesc desc = map.chapters[i].levels.Find( element => element.id.Equals( levelId ) );
            if ( desc != null ) {
                return desc.idStory;
            }
        }

        return -1;
    }

    /// <summary>
    /// Gets the level description.
    /// </summary>
    /// <returns>The level description.</returns>
    /// <param name="storylId">Level story identifier.</param>
    public LevelDesc GetLevelDesc(int storylId)
    {
        for (int i = 0; i < map.chapters.Count; i++)
        {
            LevelDesc desc = map.chapters[i].levels.Find(element => element.idStory.Equals(storylId));
            if (desc != null)
            {
                return desc;
            }
        }
        return null;
    }

    internal bool FindBooster(string boostId) {
        for (int p=0;p < map.chapters.Count;p++) {
            if (map.chapters[p].boosts == null)
                continue;
            BoostData boost = map.chapters[p].boosts.Find(element => element.id == boostId);
            if (boost != null) {
                return true;
            }
        }

        return false;
    }

    internal string GetBossChapterFromLevel(string idLevel) {
        ChapterData data = GetChapter(idLevel);

        string bossLocked = data.icon;
        // Strips the "_unlocked" suffix by length, so the icon name must end with it. Shorter
        // names throw.
        return bossLocked.Substring(0, bossLocked.Length - "_unlocked".Length);
    }

    internal string GetBossChapter(string idChapter) {

        ChapterData data = map.chapters.Find(e => e.id == idChapter);

        if (data == null)
            return string.Empty;

        string bossLocked = data.icon;
        return bossLocked.Substring(0, bossLocked.Length - "_unlocked".Length);
    }

    internal int GetNextIdStory(string levelId) {
        int idStory = GetIdStory(levelId);

        // Adds 1 but never goes past the last story id. An unknown level (-1) gives 0.
        if ((idStory + 1) <= lastIdStory) {
            return idStory + 1;
        }

        return idStory;
    }

    internal int GetNumberChapter() {
        return map.chapters.Count;
    }

    internal bool CheckFirstLevelOfChapter(string levelId) {
        foreach (ChapterData chapter in map.chapters) {
            // The first chapter (story id 1) is skipped, so its opening level never counts as a
            // chapter start.
            if ( chapter.idStory == 1) { continue; }

            if (chapter.levels.Count == 0) continue;

            if (chapter.levels[0].id == levelId) {
                return true;
            }
        }

        return false;
    }
	#endregion
}
