/*
 * Runs a store purchase for one catalog pack when clicked. It first checks that the billing store
 * knows the product. It then starts the purchase through InAppPurchaseController and briefly
 * disables its own collider. On success it credits the pack's resources, broadcasts a currency
 * update, records the transaction, shows the completion popup and tracks the payment. On failure
 * it closes the popup and tracks the failure.
 */
using UnityEngine;

public class IAP_HardCurrency : MonoBehaviour {

    public PopupDesc purchaseCompletedPopup;
    public string purchasedItemId;
    public CatalogPackData itemData;
    public int amount;
    /// <summary>
    /// Sent as the payload of the UPDATE_CURRENCY broadcast after a purchase.
    /// </summary>
    string currencyName = "hardcurrency";

    private Collider m_collider;

    void Start () {
        m_collider = GetComponent<Collider>();
    }

    private void OnClick()
    {
        DebugExt.Log("Get purchasable item " + purchasedItemId);

        TrackerManager.TrackEvent("SHOP", purchasedItemId, "CLICK", string.Empty, string.Empty);

        // With no store product for this id, no purchase is attempted: the popup is closed and
        // onFailed runs, which tracks a FAILED event.
        if (NPBinding.Billing.GetStoreProduct(purchasedItemId) == null)
        {
            DebugExt.Log("no item found "+purchasedItemId);
            PopupManager.ClosePopup(false);
            onFailed();
            return;
        }

        DebugExt.Log("Initiate purchase for it");
        // Initiate purchase
        TrackerManager.TrackEvent("PAYMENT", purchasedItemId, "OPEN", string.Empty, string.Empty);
        InAppPurchaseController.Instance.BuyProduct(purchasedItemId, onFailed, onPurchased);
        // The collider is re-enabled one second after the purchase starts, so repeated clicks are
        // blocked in between.
        Invoke("ReactiveCollider",1f);
        m_collider.enabled = false;
    }

    private void ReactiveCollider()
    {
        // Skips re-enabling if no collider was found or it has been destroyed.
        if (m_collider != null)
        {
            m_collider.enabled = true;
        }
    }

	private void onPurchased ()
	{
		Debug.Log ("Purchase success");

        PopupManager.RemovePopupByNames("emeraldPack|popup_store_connection");
        RemoveEvents ();

        // Each resource in the pack is credited with its own qty.
        for(int i=0; i<itemData.resourceList.Count; i++)
        {
            GameResource myResource = itemData.resourceList[i];
            PlayerDataController.Instance.AddResource(myResource,myResource.qty);
        }
	    Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>(Constants.UPDATE_CURRENCY,currencyName);
        // The price is fetched from the controller separately for the transaction record and for
        // payment tracking.
        PlayerDataController.Instance.AddTransaction(InAppPurchaseController.Instance.GetPrice(purchasedItemId), purchasedItemId);

        InAppPurchaseController.lastPurchasedItemId = purchasedItemId;
	    PopupManager.ShowPopup(purchaseCompletedPopup);
        TrackerManager.TrackEvent("PAYMENT", purchasedItemId, "BUY", string.Empty, string.Empty);
        TrackerManager.TrackPayment(InAppPurchaseController.Instance.GetPrice(purchasedItemId),InAppPurchaseController.Instance.GetLocalizedPrice(purchasedItemId) , purchasedItemId);
	}

	private void onCancelled ()
	{
		Debug.Log ("Purchase cancel");
        PopupManager.ClosePopup();
        RemoveEvents ();
        TrackerManager.TrackEvent("PAYMENT", purchasedItemId, "CANCELLED", string.Empty, string.Empty);
	}

	private void onFailed ()
	{
		Debug.Log ("Purchase fail");
	    PopupManager.ClosePopup();
		RemoveEvents ();
        TrackerManager.TrackEvent("PAYMENT", purchasedItemId, "FAILED", string.Empty, string.Empty);
	}

	private void RemoveEvents() {

    }
}
