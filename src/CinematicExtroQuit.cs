/*
 * Shows an end-of-level recap of up to two objectives with Quit and Continue buttons. Both buttons
 * trigger the animator's "transition" and remember which one was pressed. OnEndQuit then closes
 * the popup and either moves the game to the cinematicEnd step for Quit or resumes play.
 */
using UnityEngine;
using System.Collections.Generic;

public class CinematicExtroQuit : MonoBehaviour 
{
	public List<ReminderObjective> m_recapAchievement;

	public GameObject btnQuit;
	public GameObject btnContinue;

	public AudioClip soundQuit;

	private LevelDesc m_ld;
	private Score m_score;
	private Animator m_anim;

	private GameObject m_btnClicked;

	void Start()
	{
		m_anim = GetComponent<Animator>();

		m_ld = GameController.Instance.levelDesc;
		// m_score stays null when there is no gameplay instance.
		if(GameController.Instance.GameplayBase != null)
		{
			m_score = GameController.Instance.Score;
		}

		Populate();
	}

	private void CheckCompletion()
	{
		for (int i=0; i < m_recapAchievement.Count; i++)
		{
			if (m_recapAchievement[i].IsInitialised)
			{
				m_recapAchievement[i].CheckCompletion();
			}
		}
	}

	private void Populate()
	{
		SetObjectivesSuccess();

		UIEventListener.Get(btnQuit).onClick = OnClickBtn;
		UIEventListener.Get(btnContinue).onClick = OnClickBtn;

	}

	/// <summary>
	/// Shared by both buttons; the stored object lets OnEndQuit tell Quit from Continue.
	/// </summary>
	public void OnClickBtn(GameObject g = null)
	{
		m_anim.SetTrigger("transition");
		m_btnClicked = g;

		if(soundQuit != null)
		{
			SoundHandler.Instance.PlaySound(soundQuit);
		}
	}

	public void OnEndQuit()
	{
		PopupManager.ClosePopup();
        // A null m_btnClicked, from a call without an argument, is treated like Continue and
        // resumes.
        if(m_btnClicked == btnQuit)
        {
   		    GameController.Instance.ToStep(GameController.eStateGame.cinematicEnd);
        }
        else 
        {
			GameController.Instance.Resume();	
        }
	}

	/// <summary>
	/// Needs at least one achievement and two recap slots. With one achievement the second slot is
	/// hidden.
	/// </summary>
	private void SetObjectivesSuccess()
	{
		List<CData> achievements = m_ld.achievements;
		m_recapAchievement[0].SetObjective(achievements[0], false, false);
		if (achievements.Count > 1)
		{
			m_recapAchievement[1].SetObjective(achievements[1], false, false);
		}
		else
		{
			m_recapAchievement[1].gameObject.SetActive(false);
		}
	}
}
