/*
 * Facebook like popup. Start fills the character image and the localized title and description,
 * and the button opens URL_TO_LIKE and closes the popup.
 */
using UnityEngine;

public class PopupFBLike : MonoBehaviour 
{
	public UILabel title;
	public UITexture perso;
	public UILabel desc;
	public GameObject btnConnection;

	public string URL_TO_LIKE = "https://www.facebook.com/ExampleGamePage";
	
	void Start () 
	{
		Texture texture = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img.character_popup_01a");
		// If the texture does not load, the image keeps whatever texture it already had.
		if(texture != null)
			perso.mainTexture=texture;

		title.text = Localization.Get("MOBILE_POPUP_FACEBOOK_LIKE_TITLE");
		desc.text = Localization.Get("MOBILE_POPUP_FACEBOOK_LIKE_DESC");

		UIEventListener.Get(btnConnection).onClick = OnClickLike;
	}

	void OnClickLike( GameObject go )
	{
		Application.OpenURL(URL_TO_LIKE);
		PopupManager.ClosePopup();
	}
}
