using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hidden-object mode: its props can trade positions among themselves and be reordered before a
/// subset is kept.
/// </summary>
public class VracGameplay : Gameplay
{
	void Awake()
	{
		m_gameplayBase = GetComponent<GameplayBase>();
	}
	public override void CreateScene()
	{
		m_gameplayBase.ComputeApparitionProps();
		CreateRandomListOfObjects();

		Singleton<SceneManager>.Instance.InitGraphs();
		Singleton<SceneManager>.Instance.ReInit();
		Singleton<SceneManager>.Instance.ChangePropsList(m_gameplayBase.RandomList);
		Singleton<SceneManager>.Instance.ShowObjectsInScene();
		m_gameplayBase.InitObjectsToFind(m_levelDesc.objectToFound);


		// check if we want to flip the scene
		if ( m_levelDesc.flipX )
			Singleton<SceneManager>.Instance.FlipX();

		if ( m_levelDesc.flipY )
			Singleton<SceneManager>.Instance.FlipY();
	}
	/// <summary>
	/// Only props with levelApparition above 0 take part.
	/// </summary>
	private void CreateRandomListOfObjects()
	{
		m_gameplayBase.RandomList = new List<PropsData>();
		List<Vector2> listPos = new List<Vector2>();
		foreach (PropsData p in m_propsData)
		{
			if (p.levelApparition > 0 )
				m_gameplayBase.RandomList.Add(p);
		}

		int randIndex = 0;
		// if necessaary : change the position of the props
		if (!m_levelDesc.vracStaticPos)
		{
			foreach (PropsData p in m_gameplayBase.RandomList)
			{
				Vector2 pos = new Vector2(p.hiddenLayer.position.x, p.hiddenLayer.position.y);
				listPos.Add(pos);
			}

			// Each prop draws a hidden position from the pool without replacement, so the
			// positions are permuted and none is used twice. The found layer keeps its offset from
			// the hidden layer.
			foreach (PropsData p in m_gameplayBase.RandomList)
			{
				// Get rand pos
				randIndex = UnityEngine.Random.Range(0, listPos.Count);
				Vector2 newPos = listPos[randIndex];

				Vector2 offsetFoundPos = p.foundLayer.position - p.hiddenLayer.position;

				// apply the new position
				p.hiddenLayer.position.x = newPos.x;
				p.hiddenLayer.position.y = newPos.y;

				p.foundLayer.position.x = newPos.x + offsetFoundPos.x;
				p.foundLayer.position.y = newPos.y + offsetFoundPos.y;

				// remove the pos
				listPos.RemoveAt(randIndex);
			}
		}

		// if necesssary : suffle the array
		if (m_levelDesc.vracRandIndex)
		{
			m_gameplayBase.RandomList = GameplayBase.Randomize(m_gameplayBase.RandomList);
		}

		// give a linear stack to each graph
		// so that the props in the graph can be z positionned
		int initValueForZ = 10;
		// Stacks run upward from 10 in list order; the following sort turns that order around,
		// highest stack first.
		foreach (PropsData p in m_gameplayBase.RandomList)
		{
			p.stack = initValueForZ;
			initValueForZ++;
		}

		m_gameplayBase.RandomList.Sort(delegate(PropsData p1, PropsData p2)
		{
			return -1 * p1.stack.CompareTo(p2.stack);

		});
		
		// Reduce than number of object in the scene based on the objInBg value
		if ((m_gameplayBase.RandomList.Count - m_levelDesc.objectToFound) > m_levelDesc.objInBg)
			m_gameplayBase.RandomList.RemoveRange(m_levelDesc.objectToFound + m_levelDesc.objInBg, m_gameplayBase.RandomList.Count - m_levelDesc.objectToFound - m_levelDesc.objInBg);
	}

	public override object GetRandomObject()
	{
		return m_gc.GelluleManager.m_gelluleCentrale.Object;
	}
}
