/*
 * Loads the entities JSON config once and writes it into EntitiesDataController's shared
 * EntitiesData, creating that object if it is missing. Init fetches the text through
 * ResourceDataController, and LoadEntities finds the "entities" root. It then fills the booster
 * list from boosterList.booster and a single energy entity from energyList.energy. Boosters and
 * energy both get their common fields from FillEntityData. Boosters also get their cost and
 * unlock-condition lists.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Loads the entities config file
/// </summary>
public class EntitiesLoader : Singleton<EntitiesLoader>
{

    #region Constants
    public const string PATH_ENTITIES = "resource.master.resource.config.entities";

    #endregion

    [SerializeField]
    private TextAsset entitiesFile;

    protected EntitiesLoader() { }

    /// <summary>
    /// Static flag: once set, Init skips reloading the file.
    /// </summary>
    static bool mStarted = false;

    public void Init()
    {
        if (!mStarted)
        {
            TextFile file = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_ENTITIES);
            LoadEntities(file.text);
            mStarted = true;
        }
    }


    private void LoadEntities(string file)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(file) as Dictionary<string, object>;
        if (jsonData == null)
        {
            DebugExt.Log("Entities file issue");
        }

        Dictionary<string, object> jsonRoot = JsonUtil.GetDictionary(jsonData, "entities");
        // The loader writes straight into the controller's entities object instead of returning
        // data, so nothing is filled if the controller is missing.
        EntitiesDataController ec = Singleton<EntitiesDataController>.Instance; // get ref for assigning entities
        if (ec == null)
        {
            return;
        }
        if (ec.entities == null) // create ec.entities if missing
        {
            ec.entities = new EntitiesData();
        }
        EntitiesData entities = ec.entities;

        LoadBoosters(JsonUtil.GetList(JsonUtil.GetDictionary(jsonRoot, "boosterList"), "booster"), entities);
        LoadEnergy(JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonRoot, "energyList"), "energy"), entities);
    }

    private void LoadBoosters(List<object> jsonBoosterRoot, EntitiesData entities)
    {
        // An existing list is cleared and refilled rather than replaced, so any code holding the
        // same list sees the new boosters.
        if (entities.boosters == null)
        {
            entities.boosters = new List<BoosterData>();
        }
        else
        {
            entities.boosters.Clear();
        }

        for (int b = 0; b < jsonBoosterRoot.Count; b++)
        {
            Dictionary<string, object> jsonboosterData = jsonBoosterRoot[b] as Dictionary<string, object>;

            BoosterData booster = new BoosterData();
            // FillDescriptible's result is assigned back, and FillEntityData then adds the id,
            // icon, quantity and timer fields on top.
            booster = JsonUtil.FillDescriptible<BoosterData>(jsonboosterData, booster);
            FillEntityData(jsonboosterData, booster);

            booster.costs = new List<GameResource>();
            JsonUtil.GetGameResources(JsonUtil.GetDictionary(jsonboosterData, "costs"), booster.costs, "cost");

            // Unlock conditions are always a list, left empty when the booster has no
            // "unlockConditions" section, so code that checks them never gets null.
            booster.unlockConditions = new List<GameResource>();
            Dictionary<string, object> unlockConditions = JsonUtil.GetDictionary(jsonboosterData, "unlockConditions");
            if (unlockConditions != null) {
                JsonUtil.GetGameResources(unlockConditions, booster.unlockConditions, "unlockCondition");
            }

            entities.boosters.Add(booster);
        }

    }

    private void LoadEnergy(Dictionary<string, object> jsonEnergy, EntitiesData entities)
    {
        // Energy is a single object, not a list, and replaces any earlier energy entry on each
        // load.
        EntityData energy = new EntityData();
        energy = JsonUtil.FillDescriptible<EntityData>(jsonEnergy, energy);
        FillEntityData(jsonEnergy, energy);
        entities.energy = energy;
    }

    private void FillEntityData(Dictionary<string, object> jsonEntity, EntityData entity)
    {
        entity.id = JsonUtil.GetString(jsonEntity, "id");
        entity.icon = JsonUtil.GetString(jsonEntity, "icon");
        entity.quantity = JsonUtil.GetInt(jsonEntity, "quantity");
        entity.maxDefault = JsonUtil.GetInt(jsonEntity, "maxDefault");
        entity.timerReload = JsonUtil.GetInt(jsonEntity, "timerReload");
        entity.urlOpenGraph = JsonUtil.GetString(jsonEntity, "urlOpenGraph");
    }
}
