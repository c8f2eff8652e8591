/*
 * Debug popup that pauses gameplay and lets a tester pick a star count and which level objectives
 * count as met. It then ends the current level as a win or loss through
 * GameController.DebugEndGame, or closes and resumes play. Start must run first: it loads the
 * current level description into the static ld that EndGame reads, and sets nbStars to 3 with all
 * three stars lit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDebugGame : MonoBehaviour 
{
	//objectives
	public List<UISprite> Stars;
	public List<CheckBox> Objectives;
	public List<UILabel> ObjectiveLabels;
	
	private int nbStars;
	public static LevelDesc ld;
	
	public GameObject btnWin;
	public GameObject btnLose;
	public GameObject btnClose;

	void Start () 
	{
		ld = Singleton<MapDataController>.Instance.GetLevelDesc(Singleton<PlayerDataController>.Instance.GetLevel() );

		Singleton<GameController>.Instance.Gameplay.PauseGame();

		nbStars = 3;

		// There are always three slots. Slots past the level's achievement count have their
		// checkbox hidden, and each shown checkbox starts checked with the achievement type as its
		// label.
		for (int i=0; i<3; i++)
		{
			if (i<ld.achievements.Count)
			{
				Objectives[i].IsChecked = true;
				ObjectiveLabels[i].text = ld.achievements[i].type;
			}
			else
			{
				Objectives[i].gameObject.SetActive(false);
			}

			Stars[i].spriteName = "etoile_03";
			UIEventListener.Get(Stars[i].gameObject).onClick = OnClickStar;
		}

		UIEventListener.Get(btnWin).onClick = EndGameWin;
		UIEventListener.Get(btnLose).onClick = EndGameLose;

		UIEventListener.Get(btnClose).onClick = OnClickQuit;
	}

	void OnClickStar(GameObject o)
	{
		switch (o.name)
		{
		// Clicking star1 toggles between one and zero stars, while star2 and star3 set two or
		// three directly. For example, from 3 stars star1 gives 1, and star1 again gives 0.
		case "star1":
			if (nbStars==1)
				nbStars = 0;
			else
				nbStars = 1;

			UpdateStarValue(0, (nbStars==1));
			UpdateStarValue(1, false);
			UpdateStarValue(2, false);
			break;
		case "star2":
			nbStars = 2;
			
			UpdateStarValue(0, true);
			UpdateStarValue(1, true);
			UpdateStarValue(2, false);
			break;
		case "star3":
			nbStars = 3;
			
			UpdateStarValue(0, true);
			UpdateStarValue(1, true);
			UpdateStarValue(2, true);
			break;
		}
	}
	void UpdateStarValue(int index, bool _lit)
	{
		// An empty sprite name is how an unlit star is drawn.
		Stars[index].spriteName = _lit ? "etoile_03" : string.Empty;
	}

	void EndGameWin(GameObject o)
	{
		EndGame(true);
	}
	
	void EndGameLose(GameObject o)
	{
		EndGame(false);
	}
	
	void EndGame(bool win)
	{
		Dictionary<string, bool> objectives = new Dictionary<string, bool>();

		// Keys are achievement types and values are the checkbox states, in the same order Start
		// used to fill the slots.
		for (int i=0; i<ld.achievements.Count; i++)
		{
			objectives.Add(ld.achievements[i].type, Objectives[i].IsChecked);
		}

		Singleton<GameController>.Instance.DebugEndGame(win, nbStars, objectives);
	}
	
	void OnClickQuit(GameObject o)
	{
		PopupManager.ClosePopup();
		Singleton<GameController>.Instance.Gameplay.ResumeGame();
	}
}
