/*
 * Tracks one round's score: points per found object, a combo that grows with finds made before its
 * timeout and resets on background hits, a hit count, and a timer that can be paused, resumed,
 * shifted or set. Start runs first. It clears the counters, loads ScoreData, scales the combo
 * timeout by the player's fail count on the level, and derives the speed-bonus windows from the
 * level's object count. The Compute methods fill the bonus fields that ScoreFinal sums with the
 * object and combo points.
 */
using UnityEngine;
using System;

/// <summary>
/// Score, give score and create score data
/// </summary>
[Serializable]
public class Score
{
	//Score object  !not include combo
	public int scoreObject;
	//Score from combo directly
	public int scoreCombo;
	//Bonus from a combo ( combo up )
	public int scoreComboBonus;
	//Bonus decreasing by time
	public int scoreTime;
	//Bonus from Hit Count
	public int scoreHit;
	//Bonus from Current Time
	public int scoreSpeed;

	public int nbObjectsFound;
	// HIT
	public int currentCombo;
	public int maxCombo;
	public float timeLastCombo;

	public int currentHits;
	public int maxHits;
	public int currentMiss;


	// DATA
	public ScoreData scoreData;
	private float m_timeOutCombo;


	// TIMER
	private float m_time_start;
	private float m_time_pause;
	private float m_time_end;

	private float m_time_score_base;

	private float m_time_noPenalty;
	private float m_time_SlowPenalty;
	private float m_time_mediumPenalty;
	private float m_time_highPenalty;
	private float m_time_penaltyMediumByMilliSec;
	private float m_time_penaltyByMilliSec;
    public int scoreDebug = -1;

	public int m_currentScoreTime;

	public void Start(ScoreData _scoreData)
	{
		maxCombo = 0;
		scoreTime= 0;
		scoreSpeed = 0;
		scoreHit = 0;
        scoreDebug = -1;
        scoreObject = 0;
		scoreCombo = 0;
		scoreComboBonus = 0;
		currentCombo = 0;
		currentHits = 0;
		nbObjectsFound = 0;
		scoreData = _scoreData;
		// combo_timeOut is in milliseconds, so 2000 becomes 2 s here. With 22 previous fails the
		// factor below is 1.4, giving 2.8 s.
		m_timeOutCombo = scoreData.combo_timeOut / 1000f;

		int lastFails = Singleton<PlayerDataController>.Instance.GetLevelNbFails( Singleton<GameController>.Instance.levelDesc.id);
		float corecFact = 1;
		// The ifs run in order, so the highest threshold passed wins, and 10 fails or fewer keep
		// the factor at 1.
		if (lastFails > 10) { corecFact = 1.1f; }
		if (lastFails > 15) { corecFact = 1.2f; }
		if (lastFails > 20) { corecFact = 1.4f; }
		if (lastFails > 25) { corecFact = 1.6f; }
		if (lastFails > 30) { corecFact = 1.8f; }
		if (lastFails > 35) { corecFact = 2f; }
		if (lastFails > 40) { corecFact = 2.5f; }
		if (lastFails > 50) { corecFact = 3f; }
		m_timeOutCombo = m_timeOutCombo * corecFact;

		m_time_start = Time.time;
		m_time_pause = 0;
		m_time_end = 0;
        
        HasWon = false;
        CalculateVariableTime();
    }

	internal void EndGame()
	{
		m_time_end = Time.time;
	}

	public void Found(bool bAddHit=true)
	{
        scoreObject += scoreData.found_score;
		nbObjectsFound++;
		float now = Time.time;
		//Found Before combo timeout ?
		if (IsComboTimeOut())
		{
			//Then Reset current Combo
			currentCombo = 0;
		}

		// AddCombo stamps timeLastCombo with the current time, so the timeout test above has to
		// run first to see an expired combo.
		AddCombo();
        if (bAddHit)
        {
            currentHits++;
        }

    }

	public bool IsComboTimeOut()
	{
		float now = Time.time;
		return timeLastCombo == 0 || now > timeLastCombo + m_timeOutCombo;
	}

	public int ScoreFinal
	{
		get 
        {
            // A scoreDebug of -1 means unset; any other value replaces the computed total.
            if (scoreDebug == -1)
            {
                return scoreObject + scoreCombo + scoreComboBonus + scoreTime + scoreHit + scoreSpeed;
            }
            else
            {
                return scoreDebug;
            }
        }
	}
    public int ScoreBeforeBonus
	{
        get
        {
            if (scoreDebug == -1)
            {
                return scoreObject + scoreCombo + scoreComboBonus;
            }
            else
            {
                return scoreDebug;
            }
        }
    }
    public void AddCombo(int _value = 1)
	{
		currentCombo+= _value;
		if (maxCombo < currentCombo)
		{
			maxCombo = currentCombo;
		}
		// Update lastHit
		timeLastCombo = Time.time;

		//Add ComboScore with current Bonus
		scoreCombo += ComputeComboScore();
	}

	public int ComputeComboScore()
	{
        if (currentCombo <= 1)
        {
            return 0;
        }
        // Example: combo 3 with combo_bonus 50 adds 100, while combos 0 and 1 add nothing.
        return Mathf.FloorToInt((currentCombo - 1) * scoreData.combo_bonus);
	}

	public void AddScoreComboBonus(int bonus)
	{
		scoreComboBonus += bonus; 
	}

    internal void AddHits(int value)
    {
        currentHits -=  value;

        Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_HIT, currentHits);
    }

    public void UpdateTimeComboOut(float _bonusTime)
    {
        // Adds to the window, keeping the fail-based factor applied in Start.
        m_timeOutCombo += _bonusTime;
    }

    //Called if the player hit on BG
    public void HitOnBG()
	{
		// A zero stamp makes IsComboTimeOut report true until the next find.
		timeLastCombo = 0;

		currentCombo = 0;

		currentHits++;

    }

	public float TimeScoreBase
	{
		get { return m_time_score_base; }
	}

	public float AddTime( float _value )
	{
		// Moves the start forward to shorten elapsed time, never past now, and returns the amount
		// applied. Example: with start 100 and now 130, a value of 50 is cut to 30, so elapsed
		// becomes 0 and 30 is returned.
		if( m_time_start + _value > Time.time ){
			_value =  Time.time - m_time_start;
		}

		m_time_start += _value;
		if ( m_time_start > Time.time )
		{
			m_time_start = Time.time;
		}
		return _value;
	}

	public void ResumeTime()
	{
		// Elapsed is read while the pause stamp is still set, so the paused reading carries over.
		// Paused at 40 after a start at 10 and resumed at 55, the new start is 25 and elapsed
		// stays 30.
		m_time_start = Time.time - Elapsed;
		m_time_pause = 0;
		m_time_end = 0;
	}

	public void PauseTime()
	{
		m_time_pause = Time.time;
	}

	public float Elapsed
	{
		get {
			// A zero start means not started. Otherwise the end stamp wins, then the pause stamp,
			// else the live clock is used.
			if( m_time_start == 0 ) 
			{
				return 0;
			}
			if( m_time_end > 0 ) 
			{
					return m_time_end - m_time_start;
			}
			if( m_time_pause > 0 ) 
			{
				return m_time_pause - m_time_start;
			}
			return Time.time - m_time_start;
		}
	}

	public int ScoreBonusSpeed()
	{
		// While not paused, elapsed time reduces the base in stages. First comes a free window,
		// then a linear stretch at m_time_penaltyByMilliSec, then a linear stretch at the medium
		// rate, then one multiply by time_coefSlowPenalty per second, capped at m_time_SlowPenalty
		// seconds. Each stage only sees time left after the previous ones. Example: with a 10 s
		// free window, a 20 s first stretch and 25 s elapsed, 15000 ms remain, all charged at the
		// first rate.
		float result = m_time_score_base;

		if( m_time_pause == 0 ) {
			float ms = Elapsed * 1000;

			if( ms > m_time_noPenalty * 1000 )
			{
				ms -= m_time_noPenalty * 1000;
				if(ms > m_time_highPenalty * 1000 )
				{
					result -= m_time_highPenalty * 1000 * m_time_penaltyByMilliSec;
					ms -= m_time_highPenalty * 1000;

					if( ms > m_time_mediumPenalty * 1000 )
					{
						result -= m_time_mediumPenalty * 1000 * m_time_penaltyMediumByMilliSec;
						ms -= m_time_mediumPenalty * 1000;
                        float nbSeconds = m_time_SlowPenalty;
						if (ms < m_time_SlowPenalty * 1000)
						{
                            nbSeconds = ms / 1000;
                        }
						// The loop runs up to the first integer not below nbSeconds, so 2.3
						// seconds applies the factor three times.
						for( int i = 0; i< nbSeconds;i++ )
						{
							result *= scoreData.time_coefSlowPenalty;
						}
					}
					else{
						result -= ms * m_time_penaltyMediumByMilliSec;
					}
				}
				else{
					result -= ms * m_time_penaltyByMilliSec;
				}
			}
		}
		else{

			// While paused, the last computed value is returned; a stored -1 is first replaced by
			// the unreduced base.
			if (m_currentScoreTime == -1)
            {
                m_currentScoreTime = (int)result;
            }
            return m_currentScoreTime;

		}
		m_currentScoreTime = (int)result;
        return (int)result;
	}

	private void CalculateVariableTime()
	{
		int n = Singleton<GameController>.Instance.levelDesc.objectToFound;
		int s = n * scoreData.found_score;
		// c is the combo score of a perfect run, since ComputeComboScore adds (k−1)·combo_bonus on
		// the k-th find. Example: 5 objects, found_score 100 and combo_bonus 50 give s = 500 and c
		// = 50·(4+3+2+1) = 500, so base = time_coefScoreBase · 1000.
		int c = GetComboPerfect( n-1 );

		m_time_score_base = scoreData.time_coefScoreBase * ( s + c );

		m_time_noPenalty = Mathf.Round(scoreData.time_noPenalty * n);
		m_time_highPenalty = Mathf.Round(scoreData.time_highPenalty * n );

		m_time_penaltyByMilliSec = Mathf.Round( m_time_score_base / m_time_highPenalty / scoreData.time_penaltyByMilliSec );

		m_time_mediumPenalty = Mathf.Round(scoreData.time_MediumPenalty * n);
		m_time_penaltyMediumByMilliSec =Mathf.Round( m_time_score_base / m_time_mediumPenalty / scoreData.time_penaltyMediumByMilliSec );

		m_time_SlowPenalty = Mathf.Round( scoreData.time_SlowPenalty * n );

	}

	protected int GetComboPerfect( int _combo )
	{
		if( _combo < 1 ) return 0;
		return ( _combo * scoreData.combo_bonus ) + GetComboPerfect( _combo - 1 );
	}

    public bool HasWon { get; set; }

    internal void Resume()
    {
		ResumeTime();
		scoreTime = 0;
		scoreSpeed = 0;
		scoreHit = 0;
    }

	public void AssignElapsedTime(float value)
    {
		// Sets the start so Elapsed equals value. If paused or ended, those stamps move to now, so
		// the frozen reading is also value.
		m_time_start = Time.time - value;
		if (m_time_pause != 0)
        {
			m_time_pause = Time.time;
        }
		if( m_time_end != 0)
        {
			m_time_end = Time.time;			
        }
    }

    internal void ComputeBonusSpeed()
    {
		scoreSpeed = ScoreBonusSpeed();

    }
	internal void ComputeBonusHit( int _maxHit)
	{
		// Example: a max of 10 with 7 hits used gives 9000, and more hits than the max gives a
		// negative bonus.
		scoreHit = (_maxHit - currentHits) * 3000;
	}

	internal void ComputeBonusTime(float maxTime)
	{
		// The cast truncates the remaining seconds before multiplying: 60 − 42.7 gives 17, so
		// remaining_time 10 with 5 found gives 850.
		scoreTime = (int)(maxTime - Elapsed) * scoreData.remaining_time * nbObjectsFound;
	}

    internal void SetComboTimeLeft(float timeleftCombo)
    {
        // Back-dates the stamp so IsComboTimeOut turns true exactly timeleftCombo seconds from
        // now.
        timeLastCombo = Time.time - m_timeOutCombo + timeleftCombo;
    }

}
