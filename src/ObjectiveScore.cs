/*
 * Points objective: succeeds when the GameController's final score reaches the target, with no
 * label updates.
 */
using System;
using UnityEngine;

class ObjectiveScore : Objective
{
    #region implemented abstract members of Objective

    public override string Type
    {
        get { return "points"; }
    }

    #endregion

    public override bool CheckObjective()
    {
        return m_gc.Score.ScoreFinal >= m_objectiveValue;
    }
}
