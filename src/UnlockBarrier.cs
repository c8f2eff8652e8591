/*
 * Handles clicks on a map barrier. Unless show mode is on, it opens the end-game popup for the
 * last chapter's barrier or the unlock-chapter popup for any other.
 */
using UnityEngine;

public class UnlockBarrier : MonoBehaviour {

	private Barrier barrier;
	private PlayerDataController pdc;
	public Transform fx_position;
	
	// Use this for initialization
	void Start () {
		pdc = Singleton<PlayerDataController>.Instance;
	}

	/// <summary>
	/// Must be called before the first click; OnClick reads barrier without a null check.
	/// </summary>
	public void SetBarrier (Barrier barrier){
		this.barrier =  barrier;
	}

	void OnClick(){
		if(Singleton<PlayerDataController>.Instance.SHOW_MODE) return;

		if(!Singleton<PlayerDataController>.Instance.DEBUG_MODE){
			// Normally a popup opens only for a barrier whose count is 0 and whose first condition
			// holds; DEBUG_MODE skips both checks.
			if(Singleton<PlayerDataController>.Instance.GetCount("barrier",barrier.id)==0 && Singleton<PlayerDataController>.Instance.CheckCondition(barrier.conditions[0])){
				// The final barrier's id is "chap" followed by the chapter count, e.g. "chap5"
				// when there are 5 chapters.
				if(barrier.id == "chap"+ Singleton<MapDataController>.Instance.GetNumberChapter()){
					PopupManager.ShowPopup("popup_end_game");
				}
				else{
					PopupManager.ShowPopup("popup_unlock_chapter");
				}
			}
		}
		else {
			if(barrier.id == "chap"+ Singleton<MapDataController>.Instance.GetNumberChapter()){
				PopupManager.ShowPopup("popup_end_game");
			}
			else{
				PopupManager.ShowPopup("popup_unlock_chapter");
			}
		}

	}
}
