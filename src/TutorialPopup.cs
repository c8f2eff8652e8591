/*
 * Sets up a tutorial dialog: shows or hides its OK button, fills the label with localized text in
 * which the player's first name, or a localized default name, replaces a placeholder, and
 * optionally moves the popup.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour {
    public UISprite dialogBox;
    public UILabel txtPopup;
    public GameObject btnOK;

    public void Init(TutorialData.PopupData popupStep) {
        // Position is passed as floats while size is cast to int, dropping any fraction.
        Init(popupStep.idText, popupStep.showButton, popupStep.position.x, popupStep.position.y, (int)popupStep.size.x, (int)popupStep.size.y);
    }

    public void Init(string txtId, bool isBtn, float _x = 0 , float _y = 0, int sizeX=0, int sizeY=0) {
        if (btnOK != null) {
            btnOK.SetActive(isBtn);
        }

        if (txtPopup != null) {
            string text = Localization.Get(txtId);

            string name = Singleton<PlayerDataController>.Instance.Player.first_name;
            if (string.IsNullOrEmpty(name)) {
                name = Localization.Get("MOBILE_DEFAULT_NAME");
            }

            text = text.Replace("[FIRST_NAME_PLAYER]", name);
            txtPopup.text = text;
        }

        // The position is applied unless both coordinates are zero, so (0, 0) keeps the prefab's
        // own position and (0, 250) moves the popup.
        if (_x != 0 || _y != 0) {
            transform.localPosition = new Vector3(_x, _y);
        }
    }
}
