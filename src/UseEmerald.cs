using UnityEngine;

// The button that buys a catalog pack with hard currency: it pays the pack's cost and grants its resources,
// then runs Callback, or closes the popup when there is none. When the player cannot pay, the hard currency
// shop opens.
public class UseEmerald : MonoBehaviour {
	public OnBought Callback;
	public CatalogPackData pack;
	public delegate void OnBought();

	void OnClick() {
		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		if (!pdc.Spend(pack.cost)) {
			DebugExt.Log("not enough " + pack.cost.value + " for " + pack.id);
			PopupManager.ShowPopup("emeraldPack");
			return;
		}
		pdc.AddResource(pack.resourceList);
		TrackerManager.TrackEvent("SHOP", pack.id, "BUY", string.Empty, string.Empty);

		if (Callback != null) {
			Callback();
		} else {
			PopupManager.ClosePopup();
		}
	}
}
