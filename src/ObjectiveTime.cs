using UnityEngine;

// Time limit goal, also the countdown of blitz levels. The time left is read from the score's
// elapsed time, so pauses and added time move it too. When it runs out, a blitz level gets TIME_UP
// and any other level fails the goal.
public class ObjectiveTime : Objective
{
	// Seconds the added time takes to roll into the label.
	public const float ADD_TIME_FX_DURATION = 1f;

	private bool m_timeUp;
	private float m_timeFX;
	private float m_timeFXStart;

	public override string Type
	{
		get { return Constants.OBJECTIVE_TIME; }
	}

	// Without a "time" achievement (a blitz level) the limit is the level's blitz time.
	public override void InitValues()
	{
		base.InitValues();
		if (m_gc.levelDesc.GetAchievement(Type) == null)
		{
			m_objectiveValue = m_gc.levelDesc.blitzTime;
		}
		Reset();
	}

	public override void Reset()
	{
		m_currentValue = 0f;
		m_timeUp = false;
		m_timeFX = 0f;
		ShowCheck(false);
		ShowTime(m_objectiveValue);
	}

	public override bool CheckObjective()
	{
		return m_gc.Score.Elapsed < m_objectiveValue;
	}

	internal override void Resume()
	{
		m_timeUp = false;
	}

	// t seconds were just added: the label counts up to the new time left.
	public void AddTimeFX(float t)
	{
		m_timeFX = t;
		m_timeFXStart = Time.time;
	}

	void Update()
	{
		m_currentValue = m_gc.Score.Elapsed;
		float timeLeft = m_objectiveValue - m_currentValue;
		float rolling = m_timeFX * (1f - Mathf.Clamp01((Time.time - m_timeFXStart) / ADD_TIME_FX_DURATION));
		ShowTime(timeLeft - rolling);

		if (timeLeft > 0f || m_timeUp)
		{
			return;
		}
		m_timeUp = true;
		if (GameplayBase.IsBlitz(m_gc.levelDesc.gameplay))
		{
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<Objective>(Constants.TIME_UP, this);
		}
		else
		{
			ObjectiveFail();
		}
	}

	private void ShowTime(float seconds)
	{
		if (label == null)
		{
			return;
		}
		int s = Mathf.Max(0, Mathf.CeilToInt(seconds));
		label.text = string.Format("{0}:{1:00}", s / 60, s % 60);
	}
}
