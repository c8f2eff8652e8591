/*
 * Shows score progress against the level's three score steps, each with its own separator and
 * star. InitValues scales the gauge to the third step plus 10000, places the separators, clears
 * the stars and subscribes to UPDATE_SCORE. Each score update then sets the fill fraction and
 * lights every star whose step is newly reached, playing a sound for each.
 */
using UnityEngine;
using System.Collections.Generic;

public class GaugeScore : MonoBehaviour
{
    public List<Transform> m_seperators;

    Gauge m_gauge;
    int m_valueGaugeMax;
    int m_width;

    public List<UISprite> m_stars;
    List<int> m_scoreSteps;
    List<bool> m_starsAchieved;

    protected GaugeScore() {}
    
    GameController m_gc;

    public AudioClip SFXStar;

    void Awake()
    {
        m_gauge = GetComponent<Gauge>();
        m_width = GetComponent<UISprite>().width;
    }

    public void OnDisable()
    {
        if (Singleton<GlobalEventListener>.Instance)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("UPDATE_SCORE", UpdateScore);
        }
    }

    public void InitValues()
    {
        m_gc = GameController.Instance;
        m_scoreSteps = m_gc.levelDesc.scoreSteps;
        // With fewer than three steps, the maximum keeps its previous value.
        if (m_scoreSteps.Count > 2)
            m_valueGaugeMax = m_scoreSteps[2] + 10000;

        PositionStars();
        
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>("UPDATE_SCORE", UpdateScore);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>("UPDATE_SCORE", UpdateScore);
        UpdateScore(0);
    }

    void PositionStars()
    {            
        // This needs exactly three stars, three separators and three steps; otherwise it logs and
        // leaves the star flags unset.
        if (m_stars.Count != 3 || m_seperators.Count != 3 || m_scoreSteps.Count  != 3)
        {
            DebugExt.LogError("separator, star or score step missing");
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            int scoreStep = m_scoreSteps[i];            
            Transform separator = m_seperators[i];

            // A separator's x is its step's share of the gauge width. For example, step 40000 of
            // max 70000 on width 700 sits at 400.
            float newX = (float)scoreStep / (float)m_valueGaugeMax * m_width;            
            Vector3 lpos = separator.localPosition;
            separator.localPosition = new Vector3(newX, lpos.y, lpos.z);

            UISprite star = m_stars[i];
            star.spriteName = "ETOILE_VIDE";
        }
        m_starsAchieved = new List<bool> { false,false,false };
    }

    public void UpdateScore(int score)
    {
        float valueGauge = (float)score / m_valueGaugeMax;
        m_gauge.SetValue(valueGauge, -1f, null);

        CheckStarsAchieved(score);
    }

    public void CheckStarsAchieved(int score)
    {
        for (int i = 0; i < 3; i++)
        {
            int scoreStep = m_scoreSteps[i];
            // The achieved flag makes each star show only once, and a score that jumps past
            // several steps lights all of them in one call.
            if (score >= scoreStep && !m_starsAchieved[i])
            {
                ShowStar(i);
            }
        }
    }

    public void ShowStar(int id)
    {
        m_stars[id].spriteName = "etoile_score";
        // ShowStar can also be called directly; the flag is set only when the list exists and id
        // is in range.
        if (m_starsAchieved != null && id >= 0 && id < m_starsAchieved.Count)
        {
            m_starsAchieved[id] = true;
        }
        Singleton<SoundHandler>.Instance.PlaySound(SFXStar);
    }
}
