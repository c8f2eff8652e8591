/*
 * Runs at most one objective bonus at a time in HO levels. InitValues makes an ObjectiveBonus for
 * each time, hits or combos achievement, and StartGame picks one at random unless a tutorial is
 * running. Update ticks the bonus and reacts to its state changes. Clicking the bonus gellule
 * applies it, clicking any other while it is shown cancels it, and either way a new random bonus
 * follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class HOBonus : MonoBehaviour 
{
	public int Current;
	public bool IsActive;
	public int LastNumCombo;
	public  PropsData Props;
	
	//Gameplay ref
	private GameController m_gc;
	private HOGameplay m_gameplay;
	
	private List<CData> m_achievements;
	private List<ObjectiveBonus> m_bonus;
	private ObjectiveBonus m_currentBonus;

	public void InitValues()
	{
		m_gc = Singleton<GameController>.Instance;
		m_gameplay = m_gc.Gameplay as HOGameplay;
		
		m_achievements = m_gc.levelDesc.achievements;
		m_currentBonus = null;
		
		m_bonus = new List<ObjectiveBonus>();
		
		foreach(CData c in m_achievements)
		{
			if(CanHaveBonus(c.type))
			{
				ObjectiveBonus o = new ObjectiveBonus(c.type);
				
				m_bonus.Add(o);
			}
		}
	}
	
	public void StartGame()
	{
		if(Singleton<TutorialManager>.Instance.IsInTuto) return;
		
		if(m_bonus.Count != 0)
		{
			StartRandomBonus();
		}
	}
	
	public void EndGame()
	{		
	}
	
	
	
	
	
	private void StartRandomBonus()
	{
		ObjectiveBonus o;
		
		// The upper bound is exclusive, giving 0 to Count-1. StartGame only calls this when the
		// list is not empty.
		int n = UnityEngine.Random.Range(0, m_bonus.Count);
		o=m_bonus[n];
		
		ActivateBonus(o);
	}
	
	
	private void ActivateBonus(ObjectiveBonus _bonus)
	{
		m_currentBonus = _bonus;
		m_currentBonus.Activate();
	}
	
	private void LaunchBonus()
	{
		m_currentBonus.Start();
		
		PropsData props = m_gc.GelluleManager.ApplyHOBonusOnGellule(m_currentBonus.Type);
		
		// If no gellule takes the bonus it is cleared without picking another, because this path
		// does not call StartRandomBonus.
		if(props == null)
		{
			m_currentBonus.Stop();
			m_currentBonus = null;
			return;
		}
		
		m_currentBonus.Props = props;
		
	}
	
	private void StopBonus()
	{
		m_gc.GelluleManager.HideHOBonusOnGellule(m_currentBonus.Props);
		m_currentBonus.Stop();
		m_currentBonus = null;
		StartRandomBonus();
	}
	
	public void UseBonus()
	{
		ApplyBonus(m_currentBonus);
		StopBonus();
	}
	
	public void ApplyBonus(ObjectiveBonus _bonus)
	{
		// Hits and combos truncate the value to an int; for example, 2.7 becomes 2.
		float val = _bonus.Value;
		switch(_bonus.Type)
		{
			case "time":
				m_gameplay.AddObjTimeBonus(val);
				break;
			case "hits":
				m_gameplay.AddObjHitsBonus((int)val);
				break;
			case "combos":
				m_gameplay.AddObjComboBonus((int)val);
				break;
		}
	}
	
	public void PropsClicked(PropsData _props)
	{
		// Clicks only matter while the bonus is in STATE_SHOWN.
		if(m_currentBonus != null && m_currentBonus.State == ObjectiveBonus.STATE_SHOWN)
		{
			if(m_currentBonus.Props == _props)
			{
				UseBonus();
			}
			else
			{
				StopBonus();
			}
			return;
		}
	}
	
	private bool CanHaveBonus(string _type)
	{
		return _type == "time" 
				|| _type == "hits" 
				|| _type == "combos";
	}
	
	private void Update()
	{
		if(m_currentBonus == null) return;
		if(Singleton<GameController>.Instance.GameplayBase.IsEndGame) return;
	
		bool b = false;
		
		b = m_currentBonus.Update();
		
		// When Update returns true, the new state decides what happens: STATE_OFF stops the bonus
		// and rolls another, and STATE_SHOWN places it on a gellule.
		if(b)
		{
			switch(m_currentBonus.State)
			{
				case ObjectiveBonus.STATE_OFF:
					StopBonus();
					break;
				case ObjectiveBonus.STATE_SHOWN:
					LaunchBonus();
					break;
			}
		}
		
	}
	
}
