using UnityEngine;

/// <summary>
/// Waits for the particle effect to start and finish, then opens the next chapter's state popup.
/// </summary>
public class CinematicUnlockChapter : MonoBehaviour {

	/// <summary>
	/// Particle system of the animation 
	/// </summary>
	public ParticleSystem ps;
	private bool started = false;
	
	// Update is called once per frame
	void Update () 
	{
		// Until the particles are alive, "not alive" means not started yet, so the start must be
		// seen before the end counts.
		if (!started && ps.IsAlive())
		{
			started = true;
		}
		
		if (started)
		{
			DebugExt.Log("update fx unlock " + ps.isPlaying);
		}
		
		// when the particle system has finished, switch to the chapter resume popup (start time etc)
		if (started && !ps.IsAlive())
		{
			EndAnim();
			// Disabled so EndAnim runs only once.
			enabled = false;
		}
	}
	
	public void EndAnim()
	{
		PopupManager.CloseAllPopups();
		// get chapter list
		// get chapter index displayed
		// show chapter popup
		GameObject goChapterList = GameObject.Find("chapterScrollListPanel");
		ChapterList chapList = goChapterList.GetComponent<ChapterList>();
		// Moves to the chapter after the one shown; the id is one-based, so index 2 gives "chap3".
		int chapIndex = chapList.ChapterIndex + 1;
		chapList.ScrollToChapter(chapIndex);
		
		// show resume popup
		PopupStateChapter.chapterId = "chap" + (chapIndex+1);
		Singleton<MapDataController>.Instance.StateChapter = "chapter_begin";
		PopupManager.ShowPopup("popup_state_chapter");
	}
}
