/*
 * Shows a warning whose Quit and Continue buttons both fire the same "transition" animation
 * trigger and the optional sound, remembering which one was pressed; OnEndQuit then closes all
 * popups and either quits the scene or replays the level.
 */
using UnityEngine;

public class CinematicWarning : MonoBehaviour
{
	public GameObject btnQuit;
	public GameObject btnContinue;
	public AudioClip soundQuit;
	//----------------------------------------------------------------------

	private Animator m_anim;
	private GameObject m_btnClicked;
	//----------------------------------------------------------------------

	void Start()
	{
		m_anim = GetComponent<Animator>();
		Populate();
	}

	private void Populate()
	{
		UIEventListener.Get(btnQuit).onClick = OnClickBtn;
		UIEventListener.Get(btnContinue).onClick = OnClickBtn;
	}

	public void OnClickBtn( GameObject g = null )
	{
		m_anim.SetTrigger("transition");
		m_btnClicked = g;
		if ( soundQuit != null )
			Singleton<SoundHandler>.Instance.PlaySound(soundQuit);
	}

	public void OnEndQuit()
	{
		// Quit always leaves the scene; Continue also leaves on puzzle gameplay, and replays the
		// level for any other gameplay.
		if ( m_btnClicked == btnQuit ) {
			PopupManager.CloseAllPopups();
			Singleton<GameController>.Instance.QuitScene();
		} else if ( GameplayBase.IsPuzzle(Singleton<GameController>.Instance.levelDesc.gameplay) ) {
			PopupManager.CloseAllPopups();
			Singleton<GameController>.Instance.QuitScene();
		} else {
			PopupManager.CloseAllPopups();
			Singleton<GameController>.Instance.Replay();
		}
	}
}
