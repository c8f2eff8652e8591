/*
 * On click, calls PopupManager.CloseAllPopups, with no checks or state.
 */
using UnityEngine;

public class CloseAllPopups : MonoBehaviour {
    private void OnClick() {
        PopupManager.CloseAllPopups();
    }
}
