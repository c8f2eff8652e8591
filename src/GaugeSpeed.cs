/*
 * Keeps a gauge at the current speed bonus relative to the level's time score base. InitValues
 * must run before StartGame, which reads the base through the GameController cached there. Update
 * refreshes the gauge every frame while the game is started and no tutorial is running.
 */
using UnityEngine;

public class GaugeSpeed : MonoBehaviour
{
    Gauge m_gauge;
    int m_valueGaugeMax;
    bool m_started = false;

    GameController m_gc;
    private float m_time_score_base = 1.0f;

    protected GaugeSpeed() {}

    void Awake()
    {
        m_gauge = GetComponent<Gauge>();
    }

    public void InitValues()
    {
        m_gc = GameController.Instance;
        UpdateGauge(1.0f, 0);
    }

    public void UpdateGauge(float value, float _speed = 0)
    {
        if (m_gauge != null)
            m_gauge.SetValue(value, _speed, null);
    }

    public void StartGame()
    {
        m_started = true;
        m_time_score_base = m_gc.GameplayBase.Score.TimeScoreBase;
    }

    public void EndGame()
    {
        m_started = false;
    }

    public void Resume()
    {
        m_started = true;
    }

    public void Update()
    {
        if (!m_started || TutorialManager.Instance.IsInTuto)
        {
            return; 
        }

        float scoreTime = ScoreTime();
        // The int bonus is divided by the base, so 30 over 60 gives 0.5, and 0.1 is passed as the
        // gauge speed.
        float speedGaugeValue =(scoreTime / m_time_score_base);
        UpdateGauge(speedGaugeValue, 0.1f);
    }

    public float GetValue()
    {
        return m_gauge.GetValue();
    }

    int ScoreTime()
    {
        return m_gc.GameplayBase.Score.ScoreBonusSpeed();
    }
}
