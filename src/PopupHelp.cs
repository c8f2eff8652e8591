/*
 * Fills a help popup for the sign-in mode stored in the static mode field, which defaults to "FB".
 * Start loads a character portrait and localizes the title and description with mode-suffixed
 * keys. It also shows the mode's icon and wires the connection button. Clicking while offline
 * shows an error popup. Outside the "menu" scene it loads menu and requests a Facebook login;
 * inside it, only FB mode acts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopupHelp : MonoBehaviour {

    public UILabel title;
    public UITexture perso;
    public UILabel desc;
    public GameObject btnConnection;

    public UISprite iconFB;
    public UISprite iconGoogle;
    public UISprite iconApple;

    public static string mode;

    void Start()
    {
        if (string.IsNullOrEmpty(PopupHelp.mode))
        {
            PopupHelp.mode = "FB";
        }

        Texture _texture = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img.character_popup_01a");
        // The portrait keeps its current texture if loading returns null.
        if( _texture != null )
        {
            perso.mainTexture = _texture;
        }

        // For example, mode "GOOGLE" reads MOBILE_POPUP_HELP_TITLE_GOOGLE and
        // MOBILE_POPUP_HELP_DESC_GOOGLE.
        string titletxt = Localization.Get("MOBILE_POPUP_HELP_TITLE_" + PopupHelp.mode);
        title.text = titletxt;

        desc.text = Localization.Get("MOBILE_POPUP_HELP_DESC_" + PopupHelp.mode);

        UIEventListener.Get(btnConnection).onClick = OnClickConnection;

        // Only the matching icon is activated, and an unknown mode activates none.
        switch (PopupHelp.mode)
        {
            case "FB":
                iconFB.gameObject.SetActive(true);
                break;
            case "APPLE":
                iconApple.gameObject.SetActive(true);
                break;
            case "GOOGLE":
                iconGoogle.gameObject.SetActive(true);
                break;
        }
    }

    private void OnClickConnection(GameObject go)
    {
        if (ConnectionManager.Instance.Connected == false)
        {
            PopupManager.ShowPopup("popup_error_connection");
            return;
        }

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "menu")
        {
            PopupManager.CloseAllPopups();
            UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
            // Asks for "user_friends" whatever the mode, while inside menu FB mode passes an empty
            // string.
            FacebookUserManager.Instance.ClickOnLogToFacebook("user_friends");
        }
        else
        {
            switch (PopupHelp.mode)
            {
                case "FB":
                    PopupManager.ClosePopup();
                    FacebookUserManager.Instance.ClickOnLogToFacebook(string.Empty);
                    break;
                case "GOOGLE":
                    break;
                case "APPLE":
                    break;
            }
        }
    }
}
