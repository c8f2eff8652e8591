/*
 * Renders one level objective as a sentence and an icon. SetObjective picks a localization key
 * from the objective type, the gameplay mode and whether this is the intro, fills its placeholders
 * and stores the data. CheckCompletion later asks the objective manager whether that type was met
 * and reveals the win or lose object. SetObjective must run first, because CheckCompletion reads
 * the stored type.
 */
using UnityEngine;

public class ReminderObjective : MonoBehaviour {

	public UILabel recap;
	public GameObject winGO;
	public GameObject loseGO;
	public UISprite picto;
	public GameObject clickableGO;
	public ScoreDetail detailScore;

	private CData m_data;

	private bool m_isInitialised = false;
	public bool IsInitialised{
		get { return m_isInitialised; }
	}
	internal void SetObjective(CData achiev, bool showResult = false, bool bIntro = false)
	{
		m_isInitialised = true;
		m_data = achiev;
		string desc = string.Empty;
		string picName = string.Empty;

		// A type not listed here leaves the text and the sprite name empty.
		switch(achiev.type)
		{
		case "objects":
			if (GameplayBase.IsDiff(Singleton<GameController>.Instance.levelDesc.gameplay)){
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_OBJECT_DIFF", 
				                                new string[,] { { "[VALUE]", achiev.value } } );				
			}
			else{
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_OBJECT", 
				                                new string[,] { { "[VALUE]", achiev.value } } );					
			}
			picName = "ACHIEV_OBJETS";
			break;
		case "hits":
			desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_HITS", 
			                                new string[,] { { "[VALUE]", achiev.value } } );
			picName = "ACHIEV_COUPS";
			break;
		case "time":
			if (GameplayBase.IsDiff(Singleton<GameController>.Instance.levelDesc.gameplay)){
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_TIME_DIFF", 
				                                new string[,] { { "[VALUE]", achiev.value } } );					
			}
			else{
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_TIME", 
				                                new string[,] { { "[VALUE]", achiev.value } } );	
			}
			picName = "ACHIEV_TEMPS";
			break;
		case "points":
			int targetScore = int.Parse(achiev.value);
			// With comma grouping, a target of "12500" becomes "12,500". int.Parse throws on a
			// value that is not an integer.
			string scoreStr = string.Format("{0:N0}",targetScore);
			
			if (GameplayBase.IsBlitz(Singleton<GameController>.Instance.levelDesc.gameplay)){
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_SCORE_BLITZ", 
				                                new string[,] { { "[VALUE]", scoreStr}, 
                                                                { "[VALUE2]", Singleton<GameController>.Instance.levelDesc.blitzTime.ToString()}
				                                               } );					
			}
			else{
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_SCORE", 
				                                new string[,] { { "[VALUE]", scoreStr } } );	
			}

			picName = "ACHIEV_SCORE";
            int finalScore = Singleton<GameController>.Instance.Score.ScoreFinal;
            // After play, a missed score target appends the reached score: with a target of 12500
            // and a final score of 9800, the added text shows "9,800".
            if (!bIntro && finalScore < targetScore){
                string scoreFinalStr = string.Format("{0:N0}", finalScore);
                desc = desc + TextUtil.GetLocalization("MOBILE_YOUR_SCORE", new string[,] { { "[PLAYER_SCORE]", scoreFinalStr } });
            }
			// Score objectives also fill the optional score breakdown and jump it straight to its
			// final values, without running the counters.
			if (detailScore!=null){
				detailScore.Populate();
				detailScore.ShowEndValues();
			}
			break;
		
		case "combos":
			// The intro states only the required combo. Afterwards the text also shows the best
			// combo reached, taken from the Score.
			if (bIntro){
				desc = TextUtil.GetLocalization("POPUP_INTRO_REMIND_COMBO", 
				                                new string[,] { {"[VALUE]", achiev.value} } );					
			}
			else{
				int max = Singleton<GameController>.Instance.Score.maxCombo;
				desc = TextUtil.GetLocalization("POPUP_EXTRO_REMIND_COMBO", 
				                                new string[,] { {"[VALUE]", achiev.value}, 
																{"[NB_COMBO_MAX]", max.ToString()} } );					
			}
			picName = "ACHIEV_COMBO";
			break;
		}

		recap.text = desc;
		picto.spriteName = picName;
	}

	public void CheckCompletion(){
		bool completed = Singleton<GameController>.Instance.guiBas.objectiveManager.GetCompletion(m_data.type);
		if (completed){
			winGO.SetActive(true);
		}
		else{
			loseGO.SetActive(true);
		}
		// Clicks on the score breakdown are enabled only for score objectives, the same case in
		// which SetObjective filled the breakdown.
		if (m_data.type == "points"){
			if (detailScore!=null){
				detailScore.ActiveClick();
			}
		}
	}
}
