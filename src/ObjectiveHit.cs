/*
 * Hit objective: takes the hit count from UPDATE_HIT, shows the hits left on the label and
 * succeeds only while hits stay below the target. Reaching the target broadcasts a failure.
 */
using System;
using UnityEngine;

public class ObjectiveHit : Objective
{

    #region implemented abstract members of Objective

    public override string Type
    {
        get { return "hits"; }
    }

    #endregion

    void OnDestroy()
    {
        if (Singleton<GlobalEventListener>.Instance)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_HIT, UpdateHitValue);
        }
    }

    public override void InitValues()
    {
        base.InitValues();
        // Removing first keeps a single registration if InitValues runs again.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_HIT, UpdateHitValue);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_HIT, UpdateHitValue);
        Reset();
    }

    public override void Reset()
    {
        m_currentValue = 0f;
        ShowCheck(false);
        // Passing 0 refreshes the label to the full target; a target of 0 fails at once.
        UpdateHitValue( (int)m_currentValue );
    }

    public override bool CheckObjective()
    {
        return m_currentValue < m_objectiveValue;
    }

    private void UpdateHitValue( int value)
    {
        m_currentValue = value;
        if (label != null)
        {
            // Example: target 10 and 7 hits show 3; at 10 hits it shows 0 and ObjectiveFail fires.
            label.text = ((int)(m_objectiveValue - m_currentValue)).ToString();
        }

        if (!CheckObjective())
        {
            ObjectiveFail();
        }
   }

    internal override void Resume()
    {
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_HIT, UpdateHitValue);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_HIT, UpdateHitValue);
    }
}
