/*
 * Shows the combo count next to a gauge that times the combo out. InitValues subscribes to
 * UPDATE_COMBO and stretches the timeout by the player's failure count on the level. Each nonzero
 * combo refills the gauge and hands it ResetMultiplicator, which broadcasts a zero combo that this
 * same listener turns into an empty gauge and a "0" label. FreezeCombo and Resume pause and
 * restart that countdown.
 */
using UnityEngine;

public class GaugeCombo : MonoBehaviour
{
    public float m_timeCombo = 50;

    public UILabel m_label;

    public GameObject FXEasyCombo;

    Gauge m_gauge;
    int m_valueGaugeMax;
    GameController m_gc;

    public Animation m_anim;

    protected GaugeCombo() {}

    void Awake()
    {
        m_gauge = GetComponent<Gauge>();
    }

    void OnDisable()
    {
        if (Singleton<GlobalEventListener>.Instance)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, UpdateCombo);
        }
    }

    public void InitValues()
    {
        DebugExt.Log(Time.time + " > Gauge Combo Init Values");
        m_gc = GameController.Instance;

        // Removing before adding keeps a single subscription when InitValues runs more than once.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, UpdateCombo);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_COMBO, UpdateCombo);

        // combo_timeOut is in milliseconds, so 3000 becomes 3 seconds.
        m_timeCombo = m_gc.scoreData.combo_timeOut / 1000.0f;

        int levelNbFails = PlayerDataController.Instance.GetLevelNbFails(m_gc.levelDesc.id);

        // The thresholds rise, so the last test that passes wins. For example, 22 fails passes
        // >10, >15 and >20 and gives 1.4, turning 3 s into 4.2 s. With 10 or fewer fails the
        // multiplier stays 1.0.
        float mutiplicatorNbFailure = 1.0f;
        if (levelNbFails > 10) mutiplicatorNbFailure = 1.1f;
        if (levelNbFails > 15) mutiplicatorNbFailure = 1.2f;
        if (levelNbFails > 20) mutiplicatorNbFailure = 1.4f;
        if (levelNbFails > 25) mutiplicatorNbFailure = 1.6f;
        if (levelNbFails > 30) mutiplicatorNbFailure = 1.8f;
        if (levelNbFails > 35) mutiplicatorNbFailure = 2.0f;
        if (levelNbFails > 40) mutiplicatorNbFailure = 2.5f;
        if (levelNbFails > 50) mutiplicatorNbFailure = 3.0f;

        m_timeCombo = m_timeCombo * mutiplicatorNbFailure;

        UpdateCombo(0);

        FXEasyCombo.SetActive(false);
        m_anim.Rewind();
        m_anim.Stop();
    }

    public void UpdateCombo(int combo)
    {
        if (combo == 0)
        {
            m_gauge.SetValue(0, 0, null);
            m_label.text = "0";
            return;
        }
        // Each new combo sets the gauge full, then passes 0 with m_timeCombo and
        // ResetMultiplicator as the callback.
        m_gauge.SetValue(1.0f, 0, null);
        m_gauge.SetValue(0, m_timeCombo, ResetMultiplicator);
        m_label.text = "" + combo.ToString();
        // Play "Combo" animation.
        if (Singleton<PlayerDataController>.Instance.SHOW_FX)
        {
            m_anim.enabled = true;
            m_anim.Rewind();
            m_anim.Play();
        }
    }

    public void ResetMultiplicator()
    {
        m_label.text = "0";
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_COMBO, 0);
    }

    // Update time out combo
    public void UpdateTimeComboOut(float _bonusTime)
    {
        m_timeCombo += _bonusTime;
    }

    public void FreezeCombo()
    {
        m_gauge.FreezeValue();
    }

    public float Resume()
    {
        // The time left is the gauge fraction times the full timeout. For example, 0.5 of 4 s
        // resumes with 2 s, which is also returned.
        float currentValue = m_gauge.GetValue();
        float timeCombo = (currentValue*m_timeCombo);
        m_gauge.SetValue(0, timeCombo, ResetMultiplicator);
        return timeCombo;
    }
}
