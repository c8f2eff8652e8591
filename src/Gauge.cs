using UnityEngine;

// A filled sprite showing a value (1 is full) that moves to a new value over a given time.
public class Gauge : MonoBehaviour
{
	public delegate void OnComplete();

	// The filled sprite: the one on this object when left empty.
	public UIBasicSprite sprite;

	private float m_value;
	private float m_from;
	private float m_to;
	private float m_duration;
	private float m_time;
	private bool m_moving;
	private OnComplete m_callback;

	void Awake()
	{
		if (sprite == null)
		{
			sprite = GetComponent<UIBasicSprite>();
		}
	}

	public float GetValue()
	{
		return m_value;
	}

	// Stops where it is; the pending callback is dropped.
	public void FreezeValue()
	{
		m_moving = false;
		m_callback = null;
	}

	// Moves to value over duration seconds (at once when duration is 0 or less), then calls back.
	// A new call replaces the move under way and its callback.
	public void SetValue(float value, float duration, OnComplete callback)
	{
		m_from = m_value;
		m_to = value;
		m_duration = duration;
		m_time = 0f;
		m_callback = callback;
		m_moving = true;
		if (duration <= 0f)
		{
			Finish();
		}
	}

	void Update()
	{
		if (!m_moving)
		{
			return;
		}
		m_time += Time.deltaTime;
		if (m_time >= m_duration)
		{
			Finish();
			return;
		}
		Show(Mathf.Lerp(m_from, m_to, m_time / m_duration));
	}

	private void Finish()
	{
		m_moving = false;
		Show(m_to);
		OnComplete callback = m_callback;
		m_callback = null;
		if (callback != null)
		{
			callback();
		}
	}

	private void Show(float value)
	{
		m_value = value;
		sprite.fillAmount = value;
	}
}
