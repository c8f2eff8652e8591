/*
 * Handles bombs on the six HO gellules. InitValues reads the hit and count limits from the level
 * and must run before StartGame, which arms a random subset of gellules. Each click lowers every
 * bomb's counter. Clicking a bombed object defuses it, counters of 1 or 2 show a warning, and 0
 * counts as a miss. onAddObject may arm newly added gellules up to the maximum.
 */
using UnityEngine;
using System.Collections.Generic;

public class HOBombe : MonoBehaviour 
{
	//Gameplay ref
	private GameController m_gc;
	private HOGameplay m_gameplay;
	
	private List<Bomb> m_bombs;
	
	private int maxHit = 5;
	private int minHit = 5;
	private int numObjMin = 3;
	private int numObjMax = 3;
	
	public class Bomb
	{
		public int hitLeft;
		public Gellule gellule;
	}

	public void InitValues()
	{
		m_gc = Singleton<GameController>.Instance;
		m_gameplay = m_gc.Gameplay as HOGameplay;
		
		m_bombs = new List<Bomb>();
		
		maxHit = m_gc.levelDesc.bombeMaxHit;
		minHit = m_gc.levelDesc.bombeMinHit;
		
		float maxPercent = m_gc.levelDesc.bombePercentMax;
		float minPercent = m_gc.levelDesc.bombePercentMin;
		
		// The percentages apply to six slots: the minimum is rounded up and the maximum rounded
		// down. For example, 30%/60% gives ceil(1.8)=2 and floor(3.6)=3. With 40%/45%, ceil(2.4)=3
		// and floor(2.7)=2, so the maximum is raised to 3.
		int minFromPercents = (int)Mathf.Ceil(6 * (minPercent / 100f));
		int maxFromPercents = (int) Mathf.Floor(6 * (maxPercent / 100f));
		
		if(maxFromPercents<minFromPercents)
			maxFromPercents = minFromPercents;

		numObjMin = minFromPercents;
		numObjMax = maxFromPercents;
	}
	
	public void StartGame()
	{		
		m_bombs = new List<Bomb>();
		
		int i =0;
		int nb = 0;
		
		// Random.Range with int bounds excludes the max, hence the + 1: with min and max both 3 nb
		// is always 3.
		nb = Random.Range(numObjMin, numObjMax + 1);
		
		string s = string.Empty;
		List<int> lstGelluleToBomb = new List<int>();
		for(i = 0; i<6; i++)
		{
			// The first nb slots get 1. The swap loop below shuffles them so that nb random
			// gellules receive bombs.
			lstGelluleToBomb.Add( i < nb ? 1 : 0);		
		}
		
		//mix the result
		for(i = 0; i< lstGelluleToBomb.Count; i++)
		{
			int newIndex = Random.Range(i, lstGelluleToBomb.Count);
			
			int temp = lstGelluleToBomb[i];
			lstGelluleToBomb[i] = lstGelluleToBomb[newIndex];
			lstGelluleToBomb[newIndex] = temp;
		}
		
		for(i = 0; i<6; i++)
		{
			if(lstGelluleToBomb[i] == 1)
			{
				// Indexes m_gellulesHO 0 to 5, so six entries are needed.
				ActivateBomb(m_gc.GelluleManager.m_gellulesHO[i]);
			}
		}
	}
	
	
	
	public void EndGame()
	{
	}
	
	
	// ---------------------------------------------	
	private void ActivateBomb(Gellule g)
	{
		Bomb b = new Bomb();
		b.gellule = g;
		
		// The upper bound is exclusive, hence the + 1, so maxHit can be drawn too.
		int c = Random.Range(minHit, maxHit + 1);
		DebugExt.Log("activate bomb random hit = "+c+" / " + minHit+", "+ maxHit);
		
		b.hitLeft = c;
		g.ShowBomb(b.hitLeft);
		m_bombs.Add(b);
	}
	
	private void LaunchBomb(Bomb b)
	{		
		m_gameplay.MissObject(b.gellule.Object as PropsData);
	}
	
	private void AlmostExplose(Bomb b)
	{
		b.gellule.ShowFXBombAlmostExplose(true);
	}
	
	private void StopBomb(Bomb b)
	{
		b.gellule.HideBomb();
	}
	
	
	public void PropsClicked(PropsData _props)
	{
		// Gellule cliquée - Strike !					
		m_bombs.ForEach(b=> b.gellule.ShowBomb(--b.hitLeft));
		
		//stop current bomb
		List<Bomb> l = m_bombs.FindAll(b=>b.gellule.Object == _props);
		if(l.Count>0)
		{
			StopBomb(l[0]);
			
			m_bombs.Remove(l[0]);
		}
		
		l = m_bombs.FindAll(b=>b.hitLeft>0 && b.hitLeft <= 2); //1 and 2
		// The warning is reapplied on every click while a counter stays at 1 or 2.
		l.ForEach(b=> AlmostExplose(b));
		
		l = m_bombs.FindAll(b=>b.hitLeft <=0);
		l.ForEach(b=> LaunchBomb(b));
		
		m_bombs.RemoveAll(b=>b.hitLeft <=0);
	}
	
	public void OnHitBG()
	{
	}
	
	public void onAddObject(Gellule g)
	{
		int nbBomb = CountActiveBomb();
		// Below the minimum a bomb is always armed. Between the minimum and the maximum,
		// Random.Range(1,10) returns 1 to 9, so only 6 to 9 arm one, a 4-in-9 chance.
		if(nbBomb + 1 <= numObjMax)
		{
			if(nbBomb < numObjMin)
			{
				ActivateBomb(g);
			}
			else 
			{
				if(Random.Range(1,10)>5)
				{
					ActivateBomb(g);
				}
			}
		}
	}
	
	private int CountActiveBomb()
	{
		int nb = 0;
		foreach(Bomb b in m_bombs)
		{
			if(b.hitLeft>0)
			{
				nb++;
			}
		}
		
		return nb;
	}
}
