/*
 * Builds the collection data only once, guarded by a static flag. It reads a JSON resource into
 * the list held by CollectionDataController, then walks every level of every map chapter and links
 * each collection-object reward to the level and reward step that grants it. Loading must come
 * first, since the linking looks objects up by id in the list just filled. Collections resolve
 * their collectibles against the objects loaded before them. The map data must already be loaded
 * when Init runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionLoader : Singleton<CollectionLoader>  {

    protected CollectionLoader() { }

    public const string PATH_COLLECTION = "resource.master.resource.collection.collections";

    /// <summary>
    /// Static, so every instance shares it; it is set only after both steps return, so an exception
    /// in either leaves it false and a later Init runs both again.
    /// </summary>
    static bool mStarted = false;

    public void Init() {
        if (!mStarted) {
            LoadCollectionList();
            CompleteCollectionList();
            mStarted = true;
        }
    }

    /// <summary>
    /// Complés la liste des collections avec les reférences vers les niveaux où l'on peut gagner des collections.
    /// </summary>
    private void CompleteCollectionList() {
        DebugExt.LogWarning("CompleteCollectionList");
        List<ChapterData> chapters = Singleton<MapDataController>.Instance.map.chapters;
        for (int i = 0; i < chapters.Count; i++) {
            for (int j = 0; j < chapters[i].levels.Count; j++) {
                LevelDesc level = chapters[i].levels[j];
                CheckReward(level.rewardsStep1, 1, level);
                CheckReward(level.rewardsStep2, 2, level);
                CheckReward(level.rewardsStep3, 3, level);
            }
        }
    }

    /// <summary>
    /// Only resources of type collectionObject are linked; their value holds the collection
    /// object's id.
    /// </summary>
    private void CheckReward(List<GameResource> gameResourceList, int rewardStep, LevelDesc level) {
        for (int i = 0; i < gameResourceList.Count; i++) {
            if (gameResourceList[i].type.Equals("collectionObject")) {
                AddCollectionObjectLink( gameResourceList[i], rewardStep, level);
            }
        }
    }
    
    /// <summary>
    /// Ajoute les niveaux de récompenses aux collections avec une référence directe.
    /// </summary>
    private void AddCollectionObjectLink(GameResource gameResource, int rewardStep, LevelDesc level) {
        CollectionObjectData collectionObject = Singleton<CollectionDataController>.Instance.GetCollectionObject(gameResource.value);
        // Reward ids with no matching collection object are skipped.
        if (collectionObject != null) {
            if (level.collectionObjects == null) {
                level.collectionObjects = new List<CollectionObjectData>();
            }
            level.collectionObjects.Add(collectionObject);
            // An object granted by several levels is added to each level's list, but rewardLevel
            // and rewardStep keep the last match in walk order: found in step 1 of an early level
            // and step 3 of a later one, it ends with the later level and step 3.
            collectionObject.rewardLevel = level;
            collectionObject.rewardStep = rewardStep;
        }
    }

    private void LoadCollectionList() {
        TextFile asset = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_COLLECTION);
        LoadCollectionList(asset.text);
    }

    private void LoadCollectionList(string file) {
        Dictionary<string, object> dictionaryRoot = MiniJSON.Json.Deserialize(file) as Dictionary<string, object>;

        if (dictionaryRoot == null) {
            DebugExt.Log("Collection issue");
        }

        Dictionary<string, object> root = JsonUtil.GetDictionary(dictionaryRoot, "root");

        CollectionDataController collectionDataController = Singleton<CollectionDataController>.Instance;

        if (collectionDataController == null) {
            return;
        }

        if (collectionDataController.collectionList == null) {
            collectionDataController.collectionList = new CollectionListData();
        }

        CollectionListData collectionList = collectionDataController.collectionList;

        // The object list is emptied in place and reused, while the collection list below is
        // replaced by a new one.
        if (collectionList.collectionObjects == null) {
            collectionList.collectionObjects = new List<CollectionObjectData>();
        } else {
            collectionList.collectionObjects.Clear();
        }

        // Each list sits under a wrapper key: root.collectionObjects.collectionObject, and
        // likewise root.collections.collection.
        List<object> jsonCollectionObjectList = JsonUtil.GetList(JsonUtil.GetDictionary(root, "collectionObjects"), "collectionObject");

        foreach (Dictionary<string, object> jsonCollectionObject in jsonCollectionObjectList) {
            collectionList.collectionObjects.Add(LoadCollectionObject(jsonCollectionObject));
        }

        // Collections are parsed after all objects, since each collectible resolves its id against
        // collectionObjects.
        collectionList.collections = new List<CollectionData>();
        List<object> jsonCollectionList = JsonUtil.GetList(JsonUtil.GetDictionary(root, "collections"), "collection");

        foreach (Dictionary<string, object> jsonCollection in jsonCollectionList) {
            collectionList.collections.Add(LoadCollection(collectionList, jsonCollection));
        }
    }

    private CollectionData LoadCollection(CollectionListData collectionList, Dictionary<string, object> jsonCollection) {
        CollectionData collection = new CollectionData();
        
        collection = JsonUtil.FillDescriptible<CollectionData>(jsonCollection, collection);

        collection.collectibles = new List<CollectibleData>();
        // Entries sit under objects.object, each with an id and a qty.
        List<object> jsonCollectibleList = JsonUtil.GetList(JsonUtil.GetDictionary(jsonCollection, "objects"), "object");
        foreach (Dictionary<string, object> jsonCollectible in jsonCollectibleList) {
            CollectibleData collectible = new CollectibleData();
            // The collectible points at the shared object instance with the same id, so links
            // later set on that object by CompleteCollectionList also show through the
            // collectible.
            collectible.collectionObject = collectionList.collectionObjects.Find(element => element.id.Equals(JsonUtil.GetString(jsonCollectible, "id")));
            collectible.quantity = JsonUtil.GetInt(jsonCollectible, "qty");
            collection.collectibles.Add(collectible);
        }

        collection.rewards = new List<GameResource>();
        Dictionary<string, object> dicRewards = JsonUtil.GetDictionary(jsonCollection, "rewards");
        // The reward node holds either a list of reward entries or a single reward dictionary;
        // both cases end up as entries of collection.rewards.
        if (JsonUtil.IsList(dicRewards, "reward")) {
            List<object> jsonRewards = JsonUtil.GetList(dicRewards, "reward");
            foreach (Dictionary<string, object> jsonReward in jsonRewards) {
                collection.rewards.Add(JsonUtil.GetGameResource(jsonReward));
            }
        } else {
            Dictionary<string, object> dicReward = JsonUtil.GetDictionary(dicRewards, "reward");
            collection.rewards.Add(JsonUtil.GetGameResource(dicReward));
        }

        return collection;
    }

    private CollectionObjectData LoadCollectionObject(Dictionary<string, object> jsonCollectionObject) {
        CollectionObjectData collectionObject = new CollectionObjectData();

        collectionObject = JsonUtil.FillDescriptible<CollectionObjectData>(jsonCollectionObject, collectionObject);
        // The icon is the key the player's collectionObject counts are checked against in
        // HasAvailableRewardForCollection.
        collectionObject.icon = JsonUtil.GetString(jsonCollectionObject, "icon");

        return collectionObject;
    }
}
