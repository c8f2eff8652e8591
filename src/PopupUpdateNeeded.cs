/*
 * Points the open-link button at the store page. Only when checkVersion is 0 does it fill the
 * minor-update title and text; any other value sets both labels empty.
 */
using UnityEngine;

public class PopupUpdateNeeded : MonoBehaviour {

	public UILabel labelDesc;
	public UILabel labelTitle;
	public OpenURL btn;
	public static int checkVersion = 0;

	private string urlLink = string.Empty;

	private void Start () {
		urlLink = "https://play.google.com/store/apps/details?id=com.example.vtf";
		btn.url = urlLink;
		if (labelDesc!=null){
			string desc = string.Empty;
			string title = string.Empty;
			if (checkVersion == 0){
				desc = Localization.Get("MOBILE_UPDATE_APP_MINOR");
				title = Localization.Get("MOBILE_UPDATE_APP_MINOR_TITLE");
			}
			labelDesc.text = desc;
			labelTitle.text = title;
		}
	}
}
