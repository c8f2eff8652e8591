/*
 * Records the map's currently selected chapter as the one to download, then loads the download
 * screen scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BtnDownloadChapter : MonoBehaviour {
	void OnClick () {
		ChapterData c = Singleton<MapChapterSetter>.Instance.CurrentChapter;
		Singleton<PlayerDataController>.Instance.SetChapterIDToDL(c.idStory);
		UnityEngine.SceneManagement.SceneManager.LoadScene("download_screen");

	}
}
