/*
 * Holds the loaded collection list and answers two queries on it: finding a collection object by
 * id, and whether any collection is complete but its reward is not yet claimed, judged from the
 * player's resource counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionDataController : Singleton<CollectionDataController> {

    public CollectionListData collectionList;
    private PlayerDataController pdc;

    protected CollectionDataController() { }

    public void Init() {
        pdc = Singleton<PlayerDataController>.Instance;
    }

    public CollectionObjectData GetCollectionObject(string id) {
        return collectionList.collectionObjects.Find(element => element.id.Equals(id));
    }

    public bool HasAvailableRewardForCollection() {
        if (pdc == null) {
            pdc = Singleton<PlayerDataController>.Instance;
        }

        // Returns true for the first collection where the player owns at least one of every
        // collectible's icon and has a zero count for the collection's own id; the claim button
        // sets that count to one.
        for (int i = 0; i < collectionList.collections.Count; i++) {
            List<CollectibleData> collection = collectionList.collections[i].collectibles;
            int len = collection.Count;
            int count = 0;
            for (int j = 0; j < len; j++) {
                int n = pdc.GetCount("collectionObject", collection[j].collectionObject.icon);
                if (n > 0) {
                    count++;
                } else {
                    break;
                }
            }

            if (count == len && pdc.GetCount("collection", collectionList.collections[i].id) == 0) {
                return true;
            }
        }

        return false;
    }
}
