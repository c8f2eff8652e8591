using UnityEngine;

// The map's panel offering to download the shown chapter's files (its button is a BtnDownloadChapter).
public class DLPopup : MonoBehaviour {
	public UILabel chapterLabel;

	public void Show(int chapter) {
		gameObject.SetActive(true);
		chapterLabel.text = Localization.Get("COMMON_CHAPTER") + " " + chapter;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}
}
