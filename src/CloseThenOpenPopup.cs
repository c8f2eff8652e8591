/*
 * On click, calls ClosePopup(false) and then shows the serialized popup, in that order.
 */
using UnityEngine;

public class CloseThenOpenPopup : MonoBehaviour
{
    [SerializeField]
    PopupDesc popup;

    private void OnClick()
    {
        PopupManager.ClosePopup(false);
        PopupManager.ShowPopup(popup);
    }
}
