/*
 * Waits for the centering scroll on this object to finish, then handles the centered chapter
 * entry. For each newly centered entry, it plays that entry's tween and makes its chapter the
 * map's current chapter.
 */
using UnityEngine;

public class SizeFromSelection : MonoBehaviour {
	private GameObject previousCentered;
	public Transform chapterListParent;

	private UICenterOnChild uiCenterOnChild;

	void Start(){
		uiCenterOnChild = GetComponent<UICenterOnChild>();
		uiCenterOnChild.onFinished += OnObjectCentered;
	}

	/// <summary>
	/// Runs each time centering finishes, passing whichever object is now centered.
	/// </summary>
	void OnObjectCentered(){
		OnCenter(uiCenterOnChild.centeredObject);
	}

	void OnCenter (GameObject centered) {
		if(centered == previousCentered) return; // already centered
		SelectChapter selectcomponent = centered.GetComponent<SelectChapter>();
		ChapterData chapter = selectcomponent.Chapter;
	    selectcomponent.Tween(selectcomponent);
		// A null chapter still plays the tween but leaves the current chapter unchanged.
		if(chapter!=null)
		Singleton<MapChapterSetter>.Instance.SetChapter(chapter);
		
		previousCentered = centered;
	}
	
}
