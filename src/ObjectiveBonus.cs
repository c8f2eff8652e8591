using UnityEngine;

// One objective bonus of an HO level (time, hits or combos), tuned by the HOBonusData asset
// "HOBonusData_<type>": once activated it waits timeMin to timeMax seconds, then stays on a gellule
// for duration seconds; finding that gellule's object grants value.
public class ObjectiveBonus
{
	public const int STATE_OFF = 0;
	public const int STATE_WAITING = 1;
	public const int STATE_SHOWN = 2;

	public string Type;
	public int State;
	public float Value;
	public PropsData Props;

	private HOBonusData m_data;
	private float m_timeEnd;

	public ObjectiveBonus(string type)
	{
		Type = type;
		m_data = Resources.Load<HOBonusData>("HOBonusData_" + type);
		Value = m_data.value;
	}

	public void Activate()
	{
		State = STATE_WAITING;
		m_timeEnd = Time.time + Random.Range(m_data.timeMin, m_data.timeMax);
	}

	public void Start()
	{
		State = STATE_SHOWN;
		m_timeEnd = Time.time + m_data.duration;
	}

	public void Stop()
	{
		State = STATE_OFF;
		Props = null;
	}

	// True when the state has just moved on: the wait is over (shown) or the bonus expired (off).
	public bool Update()
	{
		if (State == STATE_OFF || Time.time < m_timeEnd)
		{
			return false;
		}
		State = State == STATE_WAITING ? STATE_SHOWN : STATE_OFF;
		return true;
	}
}
