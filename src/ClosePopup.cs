/*
 * On click, calls PopupManager.ClosePopup with its default argument.
 */
using UnityEngine;

public class ClosePopup : MonoBehaviour {
    private void OnClick() {
        PopupManager.ClosePopup();
    }
}
