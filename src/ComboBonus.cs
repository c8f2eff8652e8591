/*
 * Tracks a combo bonus tier (normal, bronze, silver, gold). After enough new combos it raises the
 * tier and asks GelluleManager to mark one prop, and it scores or drops a tier when a prop is
 * clicked. InitValues must run before CheckActiveBonusCombo or PropsClicked, since it fetches the
 * Score and subscribes to combo updates, and a combo value of 0 resets everything. Only one bonus
 * prop is held at a time.
 */
using System;
using UnityEngine;

public class ComboBonus
{
    /// <summary>
    /// Rows are indexed by tier minus one, and the columns hold tier, combos needed and score. Row
    /// 0 is bronze, with 2 combos and 50000.
    /// </summary>
    public static int[,] ARR_BONUS_COMBO = new[,] { { TYPE_BRONZE, NB_COMBO_BRONZE, SCORE_BRONZE }, { TYPE_SILVER, NB_COMBO_SILVER, SCORE_SILVER }, { TYPE_GOLD, NB_COMBO_GOLD, SCORE_GOLD } };

    public const int TYPE_NORMAL = 0;
    public const int TYPE_BRONZE = 1;
    public const int TYPE_SILVER = 2;
    public const int TYPE_GOLD = 3;

    public const int NB_COMBO_BRONZE = 2;
    public const int NB_COMBO_SILVER = 3;
    public const int NB_COMBO_GOLD = 4;

    public const int SCORE_BRONZE = 50000;
    public const int SCORE_SILVER = 85000;
    public const int SCORE_GOLD = 100000;

    public int Current = 0;
    public bool IsActive = false;
    public int LastNumCombo;
    public PropsData Props = null;

    public int m_bonusCombo;

    private Score m_score;
    private GameController m_gc;

    /// <summary>
    /// ComboBonus is not a MonoBehaviour, so Unity does not call this; its owner must call it to
    /// drop the UPDATE_COMBO listener.
    /// </summary>
    public void OnDisable()
    {
        if (Singleton<GlobalEventListener>.Instance != null)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<Int32>(Constants.UPDATE_COMBO, onComboUpdated);
        }
    }

    public void InitValues()
    {
        m_gc = Singleton<GameController>.Instance;
        m_score = m_gc.GameplayBase.Score;
        Singleton<GlobalEventListener>.Instance.AddEventListener<Int32>(Constants.UPDATE_COMBO, onComboUpdated);
    }

    public void StartGame()
    {
        IsActive = true;
        m_bonusCombo = 0;
    }

    /// <summary>
    /// Indexed by Current rather than Current-1, so it gives the need for the next tier: 2 for
    /// bronze at normal, 4 for gold at silver, and 4 from gold on.
    /// </summary>
    public int NextNbComboNeed()
    {
        if (Current >= TYPE_GOLD)
        {
            return ARR_BONUS_COMBO[TYPE_GOLD - 1, 1];
        }
		
		return ARR_BONUS_COMBO[Current, 1];
    }

    /// <summary>
    /// Indexed by Current-1, the tier already reached: bronze pays 50000, gold 100000 and normal 0.
    /// </summary>
    public int ScoreCombo()
    {
        if (Current == TYPE_NORMAL)
        {
            return 0;
        }

        if (Current >= TYPE_GOLD)
        {
            return ARR_BONUS_COMBO[TYPE_GOLD - 1, 2];
        }
        return ARR_BONUS_COMBO[Current - 1, 2];
    }

    public void NextBonus()
    {
        if (Current < TYPE_GOLD)
        {
            Current++;
        }
    }

    public void PreviousBonus()
    {
        if (Current > TYPE_NORMAL)
        {
            Current--;
        }
    }

    public void ResetBonus(bool justColor = true)
    {
        if (Props != null)
        {
            m_gc.GelluleManager.ResetComboBonus(Props);
        }
        if (!justColor)
        {
            Current = TYPE_NORMAL;
            LastNumCombo = 0;
            m_bonusCombo = 0;
        }
        Props = null;
    }

    public void onComboUpdated(int value)
    {
        if (value == 0)
        {
            ResetBonus(false);
        }
    }

    public void CheckActiveBonusCombo()
    {
        if (!IsActive)
            return;

        if (Props != null)
            return;

        // Counts new combos since the last award, minus those added by AddComboBonus. For example,
        // currentCombo 5, LastNumCombo 0 and m_bonusCombo 1 at normal give 4, which is at least 2,
        // so the tier becomes bronze.
        var combo = m_score.currentCombo - LastNumCombo;
        if (m_bonusCombo != 0)
        {
            combo -= m_bonusCombo;
        }
        if (combo >= NextNbComboNeed())
        {
            // The tier rises even if no gellule takes the bonus. Props then stays null, and the
            // next check compares against the following tier's need.
            NextBonus();
            var gel = m_gc.GelluleManager.ApplyComboBonusOnGellule(Current);

            if (gel != null)
            {
                LastNumCombo = m_score.currentCombo - m_bonusCombo;
                Props = gel.Object as PropsData;
            }
        }
    }

    public void PropsClicked(PropsData p)
    {
        if (!IsActive)
        {
            return;
        }
        if (Props == null)
        {
            return;
        }
        // Clicking the marked prop pays ScoreCombo at the current tier, and clicking any other
        // prop drops one tier. Either way ResetBonus(true) only frees the prop and keeps the tier
        // and the baseline.
        if (Current != TYPE_NORMAL)
        {
            if (p == Props)
            {
                var score = ScoreCombo();
                m_score.AddScoreComboBonus(score);
                Singleton<SceneManager>.Instance.AddFXClickObjectExtra(p, "+ " + score.ToString(), Current);
            }
            else
            {
                PreviousBonus();
            }
            ResetBonus();
        }
    }

    internal void AddComboBonus(int value)
    {
        m_bonusCombo += value;
    }
}
