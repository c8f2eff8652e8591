using UnityEngine;

// The collection popup's play button: it opens the intro of the level that rewards the shown object.
public class LaunchLevelFromCollection : MonoBehaviour {
	private string m_level;

	public void SetLevel(string level) {
		m_level = level;
	}

	void OnClick() {
		Singleton<PlayerDataController>.Instance.SetLevel(m_level);
		PopupManager.ShowPopup("intro_level");
	}
}
