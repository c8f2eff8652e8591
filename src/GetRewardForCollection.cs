/*
 * Claims a completed collection's reward on click: it grants the rewards, records the collection
 * as claimed with a count of one, refreshes the block and notifies listeners.
 */
using UnityEngine;

public class GetRewardForCollection : MonoBehaviour {

    private PlayerDataController pdc;
    private CollectionPopup popup;
    private CollectionBlock collectionBlock;

    // Use this for initialization
    void Start () {
        pdc = Singleton<PlayerDataController>.Instance;
        popup = GetComponentInParent<CollectionPopup>();
        collectionBlock = GetComponentInParent<CollectionBlock>();
    }

    void OnClick() {
        pdc.AddResource(collectionBlock.collection.rewards);
        // This count of one is what makes HasAvailableRewardForCollection stop reporting the
        // collection.
        pdc.AddResource(new GameResource("collection", collectionBlock.collection.id, 1));
        popup.SetCollectionBlockDisplay(collectionBlock.collection, collectionBlock);
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<GameObject>(Constants.UPDATE_COLLECTION, null);

        Singleton<OpenGraphManager>.Instance.ExchangeCollection(collectionBlock.collection.id);
        TrackerManager.TrackEvent("COLLECTION", collectionBlock.collection.id.ToUpper(), "EXCHANGE", string.Empty, string.Empty);
    }
}
