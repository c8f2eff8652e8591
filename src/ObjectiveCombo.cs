/*
 * Combo objective: keeps the highest combo reported through UPDATE_COMBO and succeeds once it
 * reaches the target, showing the check. The label shows the target, not progress.
 */
using System;
using UnityEngine;

public class ObjectiveCombo : Objective
{    
    #region implemented abstract members of Objective

    public override string Type
    {
        get { return "combos"; }
    }

    #endregion

    void OnDisable()
    {
        if (Singleton<GlobalEventListener>.Instance)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, UpdateComboMaxValue);
        }
    }

    public override void InitValues()
    {
        base.InitValues();
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_COMBO, UpdateComboMaxValue);
        Reset();
    }

    public override void Reset()
    {
        m_currentValue = 0;
        ShowCheck(false);
        if (label != null)
        {
            label.text = m_objectiveValue.ToString();
        }
        else
        {
            DebugExt.LogError("label not found");
        }
    }

    public override bool CheckObjective()
    {
        return m_currentValue >= m_objectiveValue;
    }

    private void UpdateComboMaxValue( int value)
    {
        // Only a larger combo replaces the stored one. Example: target 5, events 3, 6, 2 leave 6,
        // and the check stays shown.
        if(m_currentValue < value)
        {
            m_currentValue = value;
        }

        if (CheckObjective())
        {
            ShowCheck(true);
        }
    }

    internal override void Resume()
    {
        // Removing before adding keeps a single registration when Resume runs more than once.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, UpdateComboMaxValue);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_COMBO, UpdateComboMaxValue);
    }
}
