/*
 * Builds one Objective per level achievement from prefabs named "objective_" plus the type,
 * placing the first two non-points objectives in two UI containers referred to as indices 1 and 2.
 * Blitz levels with fewer than two placed objectives get an added time objective. EndGame stores
 * each objective's result by Type in m_dicoSuccess, which CheckObjectives, GetCompletion and
 * GetObjectiveSuccess read and SetObjectiveDebugValues replaces.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ObjectiveManager : Singleton<ObjectiveManager>
{
    public Transform contObjective1;
    public Transform contObjective2;
    public List<GameObject> prefabs;

    private GameController m_gc;
    private List<CData> m_objectiveData;
    private List<Objective> m_objectives;
    /// <summary>
    /// Objectives in the first and second containers; null when a slot is unused.
    /// </summary>
    private Objective m_obj1;
    private Objective m_obj2;
    /// <summary>
    /// Null until EndGame or SetObjectiveDebugValues fills it.
    /// </summary>
    Dictionary<string, bool> m_dicoSuccess;

    protected ObjectiveManager()
    {
    }

    void Start()
    {
    }

    public void InitValues()
    {
        m_gc = Singleton<GameController>.Instance;
        m_objectiveData  = m_gc.levelDesc.achievements;
        InitObjectives();
    }

    private void InitObjectives()
    {
        if(m_objectiveData == null)
        {
            DebugExt.Log("no objectives found");
            return;
        }

        if(m_objectives != null)
        {
            // A re-init destroys the earlier objectives before building new ones.
            RemoveObjectives();
        }

        int count = 0;
        m_objectives = new List<Objective>();
        Objective objective;
        // Points objectives get -1 and no container; others take slots in order. Example: [points,
        // hits, combos] gives points -1, hits 0, combos 1, count 2.
        foreach (CData data in m_objectiveData)
        {
            if(data.type == "points")
            {
                objective = CreateObjective(data.type, -1);
                m_objectives.Add(objective);
            }
            else
            {
                objective = CreateObjective(data.type, count);
                m_objectives.Add(objective);
                ++count;
            }
        }

        // Example: a blitz level with [points, hits] adds a time objective at count 1, in the
        // second container.
        if (count < 2 && GameplayBase.IsBlitz(m_gc.levelDesc.gameplay))
        {
            var objTime = CreateObjective("time", count) as ObjectiveTime;            
            m_objectives.Add(objTime);
        }
    }

    private Objective CreateObjective(string type, int count)
    {
        GameObject prefab = GetPrefab(type);
        if (prefab == null)
        {
            DebugExt.LogError("prefab not found " + type);
            return null;
        }

        GameObject obj = GameObject.Instantiate(prefab);
        Objective objective = obj.GetComponent<Objective>();

        // Only counts 0 and 1 are parented and recorded in a slot, and only when that container is
        // set; for 2 and above the transform is still reset but left unparented.
        if (objective != null && count != -1)
        {
            if (count == 0 && contObjective1 != null)
            {
                m_obj1 = objective;
                obj.transform.parent = contObjective1;
            }
            else if (count == 1 && contObjective2 != null)
            {
                m_obj2 = objective;
                obj.transform.parent = contObjective2;
            }
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        // Every objective is initialised, placed or not.
        objective.InitValues();

        return objective;
    }
    
    private void RemoveObjectives()
    {
        for (int i = 0; i < m_objectives.Count; i++)
        {
            m_objectives[i].enabled = false;
            Destroy(m_objectives[i].gameObject);
            m_objectives[i] = null;
        }
        m_objectives.Clear();
        m_obj1 = null;
        m_obj2 = null;
    }

    private GameObject GetPrefab( string _type)
    {
        foreach (GameObject obj in prefabs)
        {
            if (obj.name == "objective_" + _type)
            {
                return obj;
            }
        }
        return null;
    }

    /// <summary>
    /// Resets values on the existing objectives without rebuilding them.
    /// </summary>
    public void ReInit()
    {
		m_objectives.ForEach(e => 
			{
				e.Reset();
			});
    }

    /// <summary>
    /// Only the two slotted objectives are started here.
    /// </summary>
    public void StartGame()
    {
        if(m_obj1 != null)
            m_obj1.StartGame();
        if(m_obj2 != null)
            m_obj2.StartGame();
    }

    public void EndGame()
    {
        // Rebuilt on each call; objectives sharing a Type overwrite, the last one winning.
        m_dicoSuccess = new Dictionary<string, bool>();
        bool success;
        foreach (Objective objective in m_objectives)
        {
            objective.EndGame();
            success = objective.CheckObjective();
            m_dicoSuccess[objective.Type] = success;
            objective.enabled = false;
        }
    }

    public void Resume()
    {
        foreach (Objective objective in m_objectives)
        {
            // Re-enables every objective, and each re-registers its listener.
            objective.enabled = true;
            objective.Resume();
        }        
    }

    private void Update()
    {
    }

    /// <summary>
    /// Ands the stored results, skipping time in blitz levels and points when checkScore is false;
    /// an empty list gives true. Each remaining Type must be in m_dicoSuccess, so EndGame has to
    /// run first.
    /// </summary>
    public bool CheckObjectives(bool checkScore = true)
    {
        bool success = true;
        string type;
        foreach (Objective objective in m_objectives)
        {
            type = objective.Type;
            if(type == "time" && GameplayBase.IsBlitz(m_gc.levelDesc.gameplay))
            {
                continue;
            }

            if(type == "points" && checkScore == false)
            {
                continue;
            }

            success = success && m_dicoSuccess[type];
        }
        return success;
    }

    internal bool GetCompletion(string _type)
    {
        return m_dicoSuccess[_type];
    }

    internal Dictionary<string, bool> GetObjectiveSuccess()
    {
        return m_dicoSuccess;
    }

    /// <summary>
    /// Returns 1 or 2 for the slot holding an objective of the matching class, or -1; "blitz" is
    /// treated as "time".
    /// </summary>
    internal int GetIndexObjective(string type)
    {
        switch (type)
        {
            case "blitz":
            case "time":
                if (m_obj1 is ObjectiveTime) return 1;
                if (m_obj2 is ObjectiveTime) return 2;
                break;
            case "hits":
                if (m_obj1 is ObjectiveHit) return 1;
                if (m_obj2 is ObjectiveHit) return 2;
                break;
            case "objects":
                if (m_obj1 is ObjectiveObj) return 1;
                if (m_obj2 is ObjectiveObj) return 2;
                break;
            case "combos":
                if (m_obj1 is ObjectiveCombo) return 1;
                if (m_obj2 is ObjectiveCombo) return 2;
                break;
        }

        return -1;
    }

    /// <summary>
    /// Maps a slot index to its container; other indices give null.
    /// </summary>
    internal Transform GetObjectiveContainer(int i)
    {
        if (i == 1)
        {
            return contObjective1;
        }
        if (i == 2)
        {
            return contObjective2;
        }

        return null;
    }

    internal Transform GetObjectiveContainer(string type)
    {
        int index = GetIndexObjective(type);
        if (index == 1)
        {
            return contObjective1;
        }

        if (index == 2)
        {
            return contObjective2;
        }

        return null;
    }

    internal Objective GetObjective(string type)
    {
        // Falls back to a "blitz" objective when "time" is asked for and not found.
        Objective obj = m_objectives.Find(e => e.Type == type);
        if (obj == null && type == "time")
        {
            obj = m_objectives.Find(e => e.Type == "blitz");        
        }
        return obj;
    }

    internal void SetObjectiveDebugValues(Dictionary<string, bool> objValues)
    {
        m_dicoSuccess = new Dictionary<string, bool>();
        // Only types present among the current objectives are copied.
        for (int i = 0 ; i < m_objectives.Count ; i++)
        {
            if(objValues.ContainsKey(m_objectives[i].Type))
                m_dicoSuccess.Add(m_objectives[i].Type, objValues[m_objectives[i].Type]);
        }
    }

    internal GameObject CircleObjective(string typeObj, GameObject prefabCircle, Vector2 offset)
    {
        // The circle goes under the slot container for the type, at the given local offset; null
        // when the type has no slot.
        Transform tf = GetObjectiveContainer(typeObj);
        if(tf != null)
        {
            GameObject circle = NGUITools.AddChild(tf.gameObject, prefabCircle);
            circle.transform.localPosition = offset;

            return circle;
        }

        return null;

    }

    internal GameObject CircleObjective(int index, GameObject prefabCircle, Vector2 offset)
    {

        // Unlike the type overload, this parents the circle to the objective's own GameObject.
        GameObject container = null;
        if (index == 1 && m_obj1 != null)
        {
            container = m_obj1.gameObject;
        }
        if (index == 2 && m_obj2 != null)
        {
            container = m_obj2.gameObject;
        }

        if (container != null)
        {
            GameObject circle = NGUITools.AddChild(container, prefabCircle);
            circle.transform.localPosition = offset;

            return circle;
        }

        return null;
    }
}
