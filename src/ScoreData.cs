using UnityEngine;
using System;

[Serializable]
public class ScoreData : ScriptableObject
{
	public string type;

	// COMBO
	public int combo_timeOut;			// time to execute another combo, in milliseconds
	public int combo_bonus;			// score to add for each combo click

	// FOUND OBJECT
	public int found_score;			// score for a right found
	/// <summary>
	/// time_penalty and time_penalty_max are not read by Score; the time bonus uses the time_*
	/// fields below.
	/// </summary>
	public int time_score_base;		// score to remove on progression
	
	public int time_penalty;			// score to remove per second after the limit time
	public int time_penalty_max;		// time in seconds of the penalty
	
	// HINT
	public int hint_score_base;		// malus score when hint is clicked
	public float hint_penalty;			// malus score each second after hint click
	public int hint_time;				// time in milliseconds after hint click

	public float gain_ratio;			// gain from the score
	public float gain_ratioMJ;			// gain from the mj

	public int remaining_hit;          // hit allowed
	public int remaining_time;			// score per remaining second and found object

	/// <summary>
	/// The percentage fields are multiplied by the number of objects to give seconds.
	/// </summary>
	public float time_noPenalty;		// time under what no penalty appears ( as percentage of the game )
	public float time_highPenalty;		// time under what high penalty appears ( as percentage of the game )
	public float time_penaltyByMilliSec;		// high penalty value every milliseconds

	public float time_MediumPenalty;		// time under what medium penalty appears ( as percentage of the game )
	public float time_penaltyMediumByMilliSec;		// medium penalty value every milliseconds

	public float time_SlowPenalty;		// time under what slow penalty appears ( as percentage of the game )
	/// <summary>
	/// Applied once per second, so values below 1 shrink the bonus geometrically.
	/// </summary>
	public float time_coefSlowPenalty;	// score multiplicator applied each second of slow penalty

	public float time_coefScoreBase;	// time score multiplicator


}
