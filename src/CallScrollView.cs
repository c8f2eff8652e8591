/*
 * Scrolls the chapter list delta chapters from the current index on click; a delta of -1 goes back
 * one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CallScrollView : MonoBehaviour {
	public ChapterList chapterList;
	public int delta = 1;

	void Awake(){
	}

	void OnClick(){
		chapterList.ScrollToChapter(chapterList.ChapterIndex + delta);
	}
}
