/*
 * Shows the chapter popup in one of two modes taken from MapDataController.StateChapter:
 * "chapter_begin" announces a new chapter with a share button, and any other value shows the
 * finish text and reports the next chapter as available. Start resolves the chapter and consumes
 * the state, then Populate fills the boss picture, texts and button handlers. OnClickQuit checks
 * the same state to decide whether to open the unlock popup next.
 */
using UnityEngine;

public class PopupStateChapter : MonoBehaviour {

	public UILabel title;
	public UILabel desc;
	public UITexture bossIcon;
	public UISprite iconNewChap;
	public UILabel labelOK;
	public GameObject btnOK;
	public GameObject btnClose;

	private string m_state = string.Empty;

	/// <summary>
	/// Static, so a value set before the popup opens is read here. This class never clears it, so
	/// it carries over to later popups.
	/// </summary>
	public static string chapterId;

	private void Start() {
		if (string.IsNullOrEmpty(chapterId)){
			chapterId = Singleton<MapDataController>.Instance.GetCurrentChapter().id;
		}
		m_state = Singleton<MapDataController>.Instance.StateChapter;
		// Cleared after reading so the state applies to this popup only.
		Singleton<MapDataController>.Instance.StateChapter = string.Empty;

		Populate();
	}

	private void Populate() {
		// set boss mask
		string bossName = Singleton<MapDataController>.Instance.GetBossChapter(chapterId);
		// Maps a name such as "boss_3" to "boss_dial_3" for the dialog artwork.
		bossName = bossName.Replace("boss_", "boss_dial_");
		Texture textureMap = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img."+bossName);
		if (textureMap != null){
			bossIcon.mainTexture = textureMap;
		}
		else{
			DebugExt.LogWarning("no texture found : resource.master.resource.dialog.img."+bossName);
		}
		// set content of text and ggo
		if (m_state == "chapter_begin"){
			iconNewChap.enabled = true;
			title.text = Localization.Get("GRAPH_01");
			desc.text = Localization.Get(chapterId.ToUpper()+"_START");
			labelOK.text = Localization.Get("START_CHAP_OG_EXPLICIT_BTN");
			UIEventListener.Get(btnOK).onClick = OnClickShare;
		}
		else{
			title.text = Localization.Get("POPUP_CHAPTER_FINISH");
			desc.text = Localization.Get(chapterId.ToUpper()+"_FINISH");
			labelOK.text = Localization.Get("COMMON_BUTTON_OK");
			UIEventListener.Get(btnOK).onClick = OnClickQuit;

			// For "chap3" the prefix is dropped, num is 3 and the event sent is "CHAPTER_4".
			// int.Parse throws if the rest is not a number.
			string numStr = chapterId.Substring("chap".Length);
			int num = int.Parse(numStr);
			TrackerManager.TrackEvent("CHAPTER","CHAPTER_"+(num+1), "AVAILABLE", string.Empty, string.Empty);
		}

		// show the name of the player
		string playerName = Singleton<PlayerDataController>.Instance.Player.first_name;
		if (string.IsNullOrEmpty(playerName)){
			playerName = Localization.Get("MOBILE_DEFAULT_NAME");
		}
		desc.text = desc.text.Replace("[FIRST_NAME_PLAYER]", playerName);
		UIEventListener.Get(btnClose).onClick = OnClickQuit;
	}

	private void OnClickShare(GameObject o = null) {
		Singleton<OpenGraphManager>.Instance.UnlockChapter(chapterId);
		PopupManager.ClosePopup();
	}

	private void OnClickQuit(GameObject o = null) {
		PopupManager.ClosePopup();
		if (m_state == "chapter_finish"){
			// After a finish, the unlock popup opens only when chapterId differs from "chap"
			// followed by the number GetNumberChapter returns.
			if (chapterId != "chap"+Singleton<MapDataController>.Instance.GetNumberChapter()) {
				PopupManager.ShowPopup("popup_unlock_chapter");
			}
		}
	}
}
