using UnityEngine;

public class EnableFXOnNewCollectionAvailable : MonoBehaviour
{
    [SerializeField]
    private GameObject newCollectionFx;

    /// <summary>
    /// Shows the effect as soon as the view is enabled, then follows every collection update, so the
    /// state holds before the first event arrives.
    /// </summary>
    private void OnEnable()
    {
        SetFxStatus();
        Singleton<GlobalEventListener>.Instance.AddEventListener<GameObject>(Constants.UPDATE_COLLECTION, SetFxStatus);
    }

    private void OnDisable()
    {
        // The singleton may already be gone when scenes unload, so the check guards the
        // unsubscribe.
        if (Singleton<GlobalEventListener>.Instance != null)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<GameObject>(Constants.UPDATE_COLLECTION, SetFxStatus);
        }
    }

    private void SetFxStatus(GameObject origin = null)
    {
        newCollectionFx.SetActive(Singleton<CollectionDataController>.Instance.HasAvailableRewardForCollection());
    }
}
