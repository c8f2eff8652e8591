/*
 * On click, broadcasts a tutorial click event, then picks one of three popups. It shows
 * popupNoConnection when offline, and popup when Facebook is logged in and an AppId exists.
 * Otherwise it shows popupInfo.
 */
using UnityEngine;

public class OpenPopupIfFBConnected : MonoBehaviour {
    [SerializeField]
    protected PopupDesc popup;
    [SerializeField]
    protected PopupDesc popupInfo;
    [SerializeField]
    protected PopupDesc popupNoConnection;

    private void OnClick() {
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("tuto_click_btn_map", gameObject.name);
        if (ConnectionManager.Instance.Connected == false)
        {
            PopupManager.ShowPopup(popupNoConnection);
        }
        else  {
            if (Facebook.Unity.FB.IsLoggedIn == true && !string.IsNullOrEmpty(PlayerDataController.Instance.AppId)) {
                PopupManager.ShowPopup(popup);
            } else {
                PopupManager.ShowPopup(popupInfo);
            }
        } 
    }
}
