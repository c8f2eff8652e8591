using UnityEngine;
/// <summary>
/// Inactivity warning: after timeBeforeWarning seconds without a reset, a gauge counts down
/// durationWarning and then broadcasts END_GAME_WARNING.
/// </summary>
public class Warning : MonoBehaviour
{
	public static bool DISABLE_WARNING = false;
	
	private float TIME_WARNING = 5;
	private float TIME_WARNING_APPARITION = 5;
	
	public GameObject cont;
	public Gauge gauge;

	private GameController m_gc;
	private float m_timeLastFound;
	private bool m_enable;

	public bool Enable
	{
		get { return m_enable; }
		set { m_enable = value; }
	}

	void Start()
	{
		m_gc = Singleton<GameController>.Instance;
		m_timeLastFound = 0f;

		TIME_WARNING = Singleton<PlayerDataController>.Instance.playerConfiguration.durationWarning;
		TIME_WARNING_APPARITION = Singleton<PlayerDataController>.Instance.playerConfiguration.timeBeforeWarning;
	}
	void Update()
	{
		// 0 means the timer is off.
		if (m_timeLastFound == 0f)
			return;

		if (Time.time - m_timeLastFound > TIME_WARNING_APPARITION)
		{
			ShowWarning();
			// Reinit the timer
			m_timeLastFound = 0f;
		}
	}

	/// <summary>
	/// Activate the warning back
	/// </summary>
	public void StartWarning()
	{
		DebugExt.Log("start warning");

		HideWarning();
		m_timeLastFound = Time.time;
		this.enabled = true;
	}

	/// <summary>
	/// Stop the receiving for the warning
	/// </summary>
	public void StopWarning()
	{
		DebugExt.Log("stop warning");

		HideWarning();
		m_timeLastFound = 0f;
		this.enabled = false;
	}

	/// <summary>
	/// Show the warning
	/// </summary>
	public void ShowWarning()
	{
		if (Singleton<PlayerDataController>.Instance.SHOW_MODE || DISABLE_WARNING )
			return;

		if (!m_enable || Singleton<TutorialManager>.Instance.IsInTuto)
			return;

		DebugExt.Log("show warning");
		cont.SetActive(true);

		// Start the gauge
		if (gauge != null)
		{
			// The gauge is reset to full and then drains to 0 over TIME_WARNING.
			gauge.SetValue(1, 0, null);
			gauge.SetValue(0, TIME_WARNING, OnWarningComplete);
		}
	}
	void OnWarningComplete()
	{
		DebugExt.Log("End game Warning");
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.END_GAME_WARNING, 0);
		StopWarning();
	}
	/// <summary>
	/// Hide the warning
	/// </summary>
	public void HideWarning()
	{
		if (cont.activeInHierarchy)
		{
			cont.SetActive(false);

			//stop gauge
			if (gauge != null)
			{
				gauge.SetValue(0, 0, null);
			}
		}

		// Reinit the receiving
		// Do not reinit it when it is the end of a level
		if (this.enabled)
		{
			m_timeLastFound = Time.time;
		}
	}	
}
