using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the entities such as the boosters and the energy.
/// </summary>
public class EntitiesDataController : Singleton<EntitiesDataController>
{
    #region Public Members
    public EntitiesData entities;
    public List<BoosterData> unlockedBoosters;
    /// <summary>
    /// Id of a booster just earned; GetNextUnlockedEntity resolves it against the loaded boosters.
    /// </summary>
    public string NextBoosterEarned { get { return m_nextBoosterEarned; } set { m_nextBoosterEarned = value; } }
    #endregion

    #region Private members
    PlayerDataController pdc;
    #endregion

    protected EntitiesDataController() { }
    string m_nextBoosterEarned = null;

    public void Init()
    {
        pdc = Singleton<PlayerDataController>.Instance;
        Singleton<EntitiesLoader>.Instance.Init();
    }

    /// <summary>
    /// Mark all unlocked entities as unlocked
    /// </summary>
    public void MarkAllUnlockedEntities()
    {
        // Only fills the list when it is null or empty, so calling again after boosters are
        // unlocked adds nothing.
        if (unlockedBoosters == null || unlockedBoosters.Count == 0)
        {
            unlockedBoosters = new List<BoosterData>();
            MarkUnlockEntities(GetNewUnlockedEntities());
        }
    }

    /// <summary>
    /// Check which entity is unlocked and not already in the list of unlocccked entities.
    /// </summary>
    /// <returns>A list of newly unlocked entities.</returns>
    public List<BoosterData> GetNewUnlockedEntities()
    { 
        List<BoosterData> newUnlockedIdList = new List<BoosterData>();

        if (entities == null || entities.boosters == null)
            return newUnlockedIdList;

        // A booster counts as newly unlocked only when not already listed, its unlock conditions
        // pass CheckCost, the map data has it, and it is not "boost_shield".
        for (int i = 0; i < entities.boosters.Count; i++)
        {
            // Requires unlockedBoosters to be non-null; MarkAllUnlockedEntities creates it before
            // the first call.
            if (!unlockedBoosters.Exists(element => element.id.Equals(entities.boosters[i].id)))
            {
                if (pdc.CheckCost (entities.boosters [i].unlockConditions) && Singleton<MapDataController>.Instance.FindBooster(entities.boosters [i].id) && entities.boosters [i].id != "boost_shield")
                {
                    newUnlockedIdList.Add(entities.boosters[i]);
                }

            }
        }

        return newUnlockedIdList;
    }

    public BoosterData GetNextUnlockedEntity()
    {
        // Returns null when NextBoosterEarned is null or matches no booster id.
        return entities.boosters.Find(e => e.id == NextBoosterEarned);
    }

    /// <summary>
    /// Adds the given ids to the unlocked entity ids list.
    /// </summary>
    /// <param name="newUnlockedIdList">The ids to add.</param>
    public void MarkUnlockEntities(List<BoosterData> newUnlockedIdList)
    {
        // Adds without a duplicate check; duplicate filtering happens in GetNewUnlockedEntities.
        unlockedBoosters.AddRange(newUnlockedIdList);
    }

    public void MarkUnlockEntity(BoosterData newUnlocked)
    {
        unlockedBoosters.Add(newUnlocked);
    }

    public BoosterData GetBoostData(string _type)
    {
        if (entities == null || entities.boosters == null)
            return null;

        return entities.boosters.Find(e => e.id == _type);
    }
}
