/*
 * Abstract base for level objectives shown as UI widgets, holding a target read from the level's
 * achievements and a current value. Subclasses give the Type key and the success test. InitValues
 * loads the target for Type and disables the component until StartGame enables it.
 */
using System;

using UnityEngine;

public abstract class Objective : MonoBehaviour {

    public UILabel label;
    public UISprite checkSprite;

    protected GameController m_gc;

    protected float m_objectiveValue;
    protected float m_currentValue;

    public abstract bool CheckObjective();

    public abstract string Type
    {
        get;
    }

    #region base functions 

    public virtual void Reset() {
        m_currentValue = 0f;
    }

    public virtual void StartGame() {
        enabled = true;
    }

    public virtual void EndGame() {

    }

    public virtual void InitValues() {
        m_gc = Singleton<GameController>.Instance;

        if(m_gc == null || m_gc.levelDesc == null || m_gc.levelDesc.achievements == null) {
            DebugExt.LogWarning("no achievements found");
            return;
        }
        GetObjectiveValue(Type);

        enabled = false;
    }

    /// <summary>
    /// Parses each achievement entry whose type matches; with several matches the last wins, and
    /// with none the previous target stays.
    /// </summary>
    protected virtual float GetObjectiveValue(string _type) {
        foreach(CData data in m_gc.levelDesc.achievements) {
            if( data.type == _type) {
                m_objectiveValue = float.Parse(data.value);
            }           
        }
        return m_objectiveValue;
    }

    protected virtual void ShowCheck(bool _show) {
        if (checkSprite != null) {
            checkSprite.enabled = _show;
        }
    }

    public virtual void ObjectiveFail() {
        // Broadcasts OBJECTIVE_FAIL with this objective as the payload.
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<Objective>(Constants.OBJECTIVE_FAIL, this);
    }
    #endregion

    public float ObjectiveValue {
        get { return m_objectiveValue; }
        set { m_objectiveValue = value; }
    }

    internal virtual void Resume()
    {
        
    }
}
