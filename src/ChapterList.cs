using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The map's scrolling list of chapters (the object "chapterScrollListPanel"): one SelectChapter button per
// chapter in the grid, whose UICenterOnChild centres the chosen one (its SizeFromSelection then shows that
// chapter on the map).
public class ChapterList : MonoBehaviour {
	public GameObject chapterButtonPrefab;
	public UIGrid grid;

	private List<SelectChapter> m_buttons = new List<SelectChapter>();

	public int ChapterIndex { get; set; }

	// Built a frame after the scene starts, once MapChapterSetter has picked its chapter: the list opens on it.
	IEnumerator Start() {
		yield return null;
		List<ChapterData> chapters = Singleton<MapDataController>.Instance.map.chapters;
		for (int i = 0; i < chapters.Count; i++) {
			SelectChapter button = NGUITools.AddChild(grid.gameObject, chapterButtonPrefab).GetComponent<SelectChapter>();
			button.Set(i, this);
			m_buttons.Add(button);
		}
		grid.Reposition();
		ScrollToChapter(chapters.IndexOf(Singleton<MapChapterSetter>.Instance.CurrentChapter));
	}

	// Centres the chapter at that index, kept within the list.
	public void ScrollToChapter(int index) {
		if (m_buttons.Count == 0) {
			return;
		}
		ChapterIndex = Mathf.Clamp(index, 0, m_buttons.Count - 1);
		grid.GetComponent<UICenterOnChild>().CenterOn(m_buttons[ChapterIndex].transform);
	}
}
