/*
 * ScriptableObject that pairs a list of fake characters (id, names, picture) with FakeScore
 * entries, each holding a step id with a multiplicator and a maximum step id with a maximum
 * multiplicator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class FakeLeaderBoardData : ScriptableObject
{
	public List<FakeCharacter> listFakeCharacters;
	public List<FakeScore> listFakeScores;
}

[Serializable]
public class FakeCharacter
{
	public int id;
	public string name;
	public string firstName;
	public string picture;
}

[Serializable]
public class FakeScore
{
	public int stepId;
	public float multiplicator;
	public int stepIdMax;
	public float multiplicatorMax;
}
