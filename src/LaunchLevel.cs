using System.Collections.Generic;
using UnityEngine;

// A level's button on the map (a pooled "level map button"): its icon, its stars and, while the level is not
// reached yet, its lock. A tap on an open level makes it the player's level and opens its intro popup.
public class LaunchLevel : MonoBehaviour {
	public Transform particuleFxPosition;		// where the map puts its marker when this is the last unlocked level
	public UISprite icon;
	public List<GameObject> stars = new List<GameObject>();
	public GameObject lockedMark;
	public int levelStoryId;
	public string levelId;

	private bool m_unlocked;

	// The tutorial turns it off to leave only the level it points at.
	public bool Clickable { get; set; }

	// Shows the level; the button comes inactive from the pool and shows here.
	public void SetLevel(LevelDesc ld) {
		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		levelId = ld.id;
		levelStoryId = ld.idStory;
		m_unlocked = ld.idStory <= pdc.GetLastUnlockedLevelIdStory() && pdc.CheckCondition(ld.conditions);
		Clickable = true;

		icon.spriteName = ld.icon;
		icon.MakePixelPerfect();
		int nbStars = pdc.GetLevelStarCount(ld.id);
		for (int i = 0; i < stars.Count; i++) {
			stars[i].SetActive(i < nbStars);
		}
		lockedMark.SetActive(!m_unlocked);
		gameObject.SetActive(true);
	}

	void OnClick() {
		if (!Clickable || !m_unlocked) {
			return;
		}
		Singleton<PlayerDataController>.Instance.SetLevel(levelId);
		PopupManager.ShowPopup("intro_level");
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>(Constants.TUTO_CLICK_LEVEL, levelId);
	}
}
