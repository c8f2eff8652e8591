/*
 * On click, shows the inherited popup only when condition.Test(1) returns true.
 */
using UnityEngine;

public class OpenPopupConditionnal : OpenPopup {
    [SerializeField]
    GameCondition condition;

    private void OnClick() {

        if (condition.Test(1)) {
            PopupManager.ShowPopup(popup);
        } 
    }
}
