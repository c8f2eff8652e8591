/*
 * Broadcasts the tutorial popup button event, with an empty payload, when clicked.
 */
using UnityEngine;

public class TutorialBtn : MonoBehaviour
{
    void OnClick()
    {
        Singleton<GlobalEventListener>.Instance.BroadcastEvent("tuto_click_btn_popup_tuto",string.Empty);
    }
}
