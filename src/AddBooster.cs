/*
 * On click, copies the sibling BoostView's boosterId into the static buyBoosterId, then opens the
 * buy-booster popup.
 */
using UnityEngine;

public class AddBooster : MonoBehaviour {

    [SerializeField]
    PopupDesc buyBoosterPopup;

    private BoostView boostView;
    public static string buyBoosterId;

    private void Awake() {
        boostView = GetComponent<BoostView>();
    }

    private void OnClick() {
        buyBoosterId = boostView.boosterId;
        PopupManager.ShowPopup(buyBoosterPopup);
    }
}
