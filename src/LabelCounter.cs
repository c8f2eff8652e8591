/*
 * Animates a label from a start value to an end value over time and runs a callback when the end
 * is reached. InitValue must be called before StartCounter.
 */
using UnityEngine;

public class LabelCounter : MonoBehaviour 
{
	public delegate void callBack();

	public UILabel label;
	public static float TIME_COUNTER = 1.5f;

	private float m_timeRatio;
	private float m_startTime;
	private int m_initValue;
	private int m_endValue;
	private callBack m_callback;

	internal void InitValue(int initValue, int endValue, string _name = "")
	{
		label.text = initValue.ToString();
		m_initValue = initValue;
		m_endValue = endValue;
		name = _name;
	}

	public void StartCounter(float time, callBack _fct)
	{
		if(time != 0)
		{
			// Units per second: counting 0 to 300 over 1.5 s gives 200, so the label shows 100 at
			// 0.5 s. A time of zero leaves the previous rate.
			m_timeRatio = (m_endValue - m_initValue) / time;
		}

		m_startTime = Time.time;
		// Delegates accumulate across calls.
		m_callback += _fct;
		enabled = true;
	}

	void Update()
	{
		float currentTime = Time.time;
		float timeDelta = currentTime - m_startTime;

		int val = (int)(Mathf.Ceil(timeDelta*m_timeRatio) + m_initValue);
		if(val > m_endValue)
			val = m_endValue;
		label.text = string.Format("{0,0:N0}", val);

		// Without a callback the component stays enabled and keeps writing the end value each
		// frame.
		if(val == m_endValue)
		{
			if(m_callback != null)
			{
				enabled = false;
				DebugExt.Log("End counter " + name );
				m_callback();
			}
		}
	}

	internal void EndValue()
	{
		enabled = false;
		label.text = string.Format("{0,0:N0}", (m_endValue));
	}
}
