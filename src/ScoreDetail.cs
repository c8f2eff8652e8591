/*
 * Shows the end-of-level score breakdown as animated counters. Populate chooses one of three
 * layouts from the gameplay and the objectives, binds that layout's counters to the shared fields
 * and sets their targets. StartCounters then runs the counters one after another through
 * completion callbacks; when the last one ends, the score box flips and clicks are enabled.
 * ShowEndValues jumps every counter to its target. Populate must run before the other public
 * methods, because they use the counters it assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreDetail : MonoBehaviour {
	public GameObject detail3;
		public UILabel label3_time;
		public List<LabelCounter> m_labelCounters3;
	public UILabel labelBonusTime;

	public GameObject detail4;
		public UILabel label4_3;
		public UILabel label4_time;
		public List<LabelCounter> m_labelCounters4;

	public GameObject detail5;
		public UILabel label5_time;
		public List<LabelCounter> m_labelCounters5; 

	public UILabel highscore;
	/// <summary>
	/// Passed as the duration of each counter. TIME_BEFORE_FLIP delays the flip after the last
	/// counter ends.
	/// </summary>
	public static float TIME_COUNTER = 0.75f;
	public static float TIME_BEFORE_FLIP = 0.5f;
	
	/// <summary>
	/// Multicast: each StartCounters call with a callback adds one more, and all of them run when
	/// the counters end.
	/// </summary>
	private LabelCounter.callBack m_callback;
	// N.B. order of counters
	// for 3 : object / combo /speed
	// for 4 : object / combo / combo_bonus or move_bonus / speed
	// for 5 : object / combo / combo_bonus / hit_bonus / speed

	public GameObject scoreInfo;
	public GameObject scoreInfoDetail;
	public UILabel labelScoreTotal;
	public Animator scoreBoxAnimator;

	private Score m_score;
	private LevelDesc m_ld;
	private GameController m_gc;
	/// <summary>
	/// Holds 3, 41, 42 or 5. Versions 41 and 42 both use the four-row layout, with combo bonus or
	/// hit bonus as the third row.
	/// </summary>
	private int m_detailVersion;

	private LabelCounter labelObjectFound;
	private LabelCounter labelCombo;
	private LabelCounter labelSpeedTime;

	private UILabel labelTime;
	private LabelCounter labelComboBonus;
	private LabelCounter labelHitBonus;

	private void Awake() {
		m_gc = Singleton<GameController>.Instance;
	}

	public void Populate(){
		m_ld = m_gc.levelDesc;
		PickVersionDetail();
		m_score = m_gc.GameplayBase.Score;
		// total score
		if (labelScoreTotal != null){
			int valScoreFinal = m_score.ScoreFinal;
			labelScoreTotal.text = string.Format("{0:N0}", valScoreFinal);
			// highscore
			int valHighScore = 0;
			valHighScore = Singleton<PlayerDataController>.Instance.GetLevelHighScore(m_gc.levelDesc.id);
			// Turning off the localizer keeps it from replacing this composed text.
			highscore.GetComponent<UILocalize>().enabled = false;
			highscore.text = Localization.Get("FINISH_VICTORY_YOUR_HIGHSCORE")+" "+string.Format("{0:N0}", valHighScore);
		}

		if (labelBonusTime != null){
			labelBonusTime.text = Localization.Get("HO_EXTRO_SCORE_SPEED_BONUS_TIME");
		}
		if (label4_3 != null){
			label4_3.text = Localization.Get("HO_EXTRO_OBJECT_BONUS");
		}

		PopulateDetail();
	}

	private void PopulateDetail(){
		UILabel labelTime = null;

		detail3.SetActive(false);
		detail4.SetActive(false);
		detail5.SetActive(false);

		switch(m_detailVersion){
		case 3:
			labelTime = label3_time;
			labelObjectFound = m_labelCounters3[0];
			labelCombo = m_labelCounters3[1];
			labelSpeedTime = m_labelCounters3[2];
			detail3.SetActive(true);
			break;
		case 41:
			labelTime = label4_time;
			labelObjectFound = m_labelCounters4[0];
			labelCombo = m_labelCounters4[1];
			labelComboBonus = m_labelCounters4[2];
			labelSpeedTime = m_labelCounters4[3];
			detail4.SetActive(true);
			break;
		case 42:
			labelTime = label4_time;
			labelObjectFound = m_labelCounters4[0];
			labelCombo = m_labelCounters4[1];
			labelHitBonus = m_labelCounters4[2];
			labelSpeedTime = m_labelCounters4[3];
			detail4.SetActive(true);
			break;
		case 5:
			labelTime = label5_time;
			labelObjectFound = m_labelCounters5[0];
			labelCombo = m_labelCounters5[1];
			labelComboBonus = m_labelCounters5[2];
			labelHitBonus = m_labelCounters5[3];
			labelSpeedTime = m_labelCounters5[4];
			detail5.SetActive(true);
			break;
		}

		//time
		int time = (int)m_score.Elapsed;
		// Against a time limit, the label shows the time left instead of the time elapsed. A
		// "time" objective of "60" with 42.7 s elapsed gives 60 - 42 = 18 s, and the result is
		// clamped to 0 when time runs over. Without that objective, blitzTime is the limit.
		if (GameplayBase.IsBlitz(m_ld.gameplay) || m_ld.achievements.Find(e => e.type=="time")!=null){
			if (labelBonusTime != null){
				labelBonusTime.text = Localization.Get("HO_EXTRO_SCORE_REMAINING_BONUS_TIME");
			}
			time = (int)(m_ld.GetAchievement("time") != null ? float.Parse(m_ld.GetAchievement("time").value) : m_ld.blitzTime)-time;
			if (time < 0) time = 0;
		}
		labelTime.text = string.Format("{0} s",time);
		
		labelObjectFound.InitValue(0, m_score.scoreObject, "obj found");
		labelCombo.InitValue(0, m_score.scoreCombo, "combo");
		if (labelComboBonus != null){
			labelComboBonus.InitValue(0, m_score.scoreComboBonus, "combo bonus");
		}
		if (labelHitBonus != null){
			// A hit bonus row (versions 42 and 5) retitles the third row of the four-row layout.
			if (label4_3 != null){
				label4_3.text = Localization.Get("HO_EXTRO_MOVE_END");
			}
			labelHitBonus.InitValue(0, m_score.scoreHit, "hit bonus");
		}

		bool isTimeAchiev = false;
		if (m_ld.achievements != null){
			isTimeAchiev = m_ld.achievements.Find(e => e.type=="time")!=null;
		}
		// Timed levels count the time score. Other levels use the speed bonus from the Score.
		if (GameplayBase.IsBlitz(m_ld.gameplay) || isTimeAchiev){
			labelSpeedTime.InitValue(0, m_score.scoreTime, "speed");
		}
		else{
			labelSpeedTime.InitValue(0, m_score.ScoreBonusSpeed(), "speed");
		}
	}

	private void PickVersionDetail(){
		string basicGameplay = GameplayBase.BasicGameplay(m_ld.gameplay);
		bool hasHitsAchiev = m_ld.achievements.Find(e => e.type=="hits")!=null;
		
		// A hits objective with basic gameplay "ho" gives 5, a hits objective otherwise gives 42,
		// "ho" without hits gives 41, and anything else gives 3.
		m_detailVersion = 3;
		if (hasHitsAchiev)
		{
			if (basicGameplay == "ho")
				m_detailVersion = 5;
			else
				m_detailVersion = 42;
		}
		else
		{
			if (basicGameplay == "ho")
				m_detailVersion = 41;
		}
	}

	public void StartCounters(LabelCounter.callBack _callback = null) {
		if (_callback != null) m_callback += _callback;
		// The chains run as follows. Version 3 runs object, combo, then speed. Version 41 adds
		// combo bonus before speed, and 42 adds hit bonus before speed. Version 5 adds combo bonus
		// and then hit bonus before speed. Speed always ends in EndCounters.
		labelObjectFound.StartCounter(TIME_COUNTER, LaunchCounterComboPoints);
		scoreInfoDetail.GetComponent<BoxCollider>().enabled = true;
		// Until the counters end, clicking the detail skips to the final values. ActiveClick later
		// replaces this handler with the flip.
		UIEventListener.Get(scoreInfoDetail).onClick = ShowEndValues;
	}

	private void LaunchCounterComboPoints() {
		labelCombo.StartCounter(TIME_COUNTER, LaunchCounter3);
	}

	private void LaunchCounter3() {
		switch(m_detailVersion){
		case 3:
			LaunchCounterSpeed();
			break;
		case 41:
			LaunchCounterComboBonus();
			break;
		case 42:
			LaunchCounterHitBonus();
			break;
		case 5:
			LaunchCounterComboBonus();
			break;
		}
	}

	/// <summary>
	/// Reached only after the combo bonus counter, so version 41 goes on to speed and version 5 to
	/// hit bonus.
	/// </summary>
	private void LaunchCounter4() {
		switch(m_detailVersion){
		default:
			LaunchCounterSpeed();
			break;
		case 5:
			LaunchCounterHitBonus();
			break;
		}
	}

	private void LaunchCounterSpeed() {
		labelSpeedTime.StartCounter(TIME_COUNTER, EndCounters);
	}

	private void LaunchCounterComboBonus() {
		labelComboBonus.StartCounter(TIME_COUNTER, LaunchCounter4);
	}

	private void LaunchCounterHitBonus() {
		labelHitBonus.StartCounter(TIME_COUNTER, LaunchCounterSpeed);
	}

	private void EndCounters() {
		// Invoke finds FlipScore by name, so renaming that method stops the flip without a compile
		// error.
		Invoke("FlipScore",TIME_BEFORE_FLIP);
		ActiveClick();

		if (m_callback != null) m_callback();   
	}

	public void ActiveClick() {
		if (scoreInfo != null){
			scoreInfo.GetComponent<BoxCollider>().enabled = true;
		}
		scoreInfoDetail.GetComponent<BoxCollider>().enabled = true;
		if (scoreInfo != null){
			UIEventListener.Get(scoreInfo).onClick = onClickScore;
		}
		UIEventListener.Get(scoreInfoDetail).onClick = onClickScore;
	}

	public void FlipScore() {
		scoreBoxAnimator.SetTrigger("transition");
	}


	public void onClickScore(GameObject go = null) {
		FlipScore();
	}

	public void ShowEndValues(GameObject go = null) {
		labelObjectFound.EndValue();
		labelCombo.EndValue();
		labelSpeedTime.EndValue();
		if (labelComboBonus != null){
			labelComboBonus.EndValue();
		}
		if (labelHitBonus != null){
			labelHitBonus.EndValue();
		}
		// A click passes the clicked object and also ends the sequence, which flips the box and
		// runs the callbacks. Calls from code pass null and only set the values.
		if (go != null){
			EndCounters();
		}
	}

}
