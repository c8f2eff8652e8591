/*
 * Object-count objective: takes the collected count from UPDATE_NB_OBJECTS and succeeds once it
 * reaches the target, showing the check. The label shows the target; the listener is removed on
 * destroy.
 */
using System;
using UnityEngine;

public class ObjectiveObj : Objective
{
    #region implemented abstract members of Objective

    public override string Type
    {
        get { return "objects"; }
    }

    #endregion

    void OnDestroy()
    {
        if (Singleton<GlobalEventListener>.Instance)
        {
            Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
        }
    }

    public override void InitValues()
    {
        base.InitValues();

        // Removing first keeps a single registration on a repeated InitValues.
        Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
        Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_NB_OBJECTS, UpdateNbObjects);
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
    }

    public override bool CheckObjective()
    {
        return m_currentValue >= m_objectiveValue;   
    }

    private void UpdateNbObjects(int value)
    {
        // The reported count replaces the current value, so a lower count lowers it.
        m_currentValue = value;
        if(CheckObjective())
        {
            ShowCheck(true);
        }
    }
}
