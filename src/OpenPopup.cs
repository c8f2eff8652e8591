/*
 * On click, broadcasts this object's name as "tuto_click_btn_map", then shows the popup only when
 * SHOW_MODE is off.
 */
using UnityEngine;

public class OpenPopup : MonoBehaviour {
    [SerializeField]
    protected PopupDesc popup;

    private void OnClick() {

        Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("tuto_click_btn_map", gameObject.name);
        if (PlayerDataController.Instance.SHOW_MODE == false) {
            PopupManager.ShowPopup(popup);
        }
    }
}
