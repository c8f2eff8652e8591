/*
 * Unity asset describing one level: identity and art, story placement, score steps, conditions,
 * per-step rewards, costs, boosts, tags, dialog, collection objects and per-gameplay tuning
 * values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelDesc : ScriptableObject {
	public string title;
	public string desc;
	public string id;
	public string gameplay;
	public int objectToFound;
	public string path;
	public string preview;
	public string icon;
	public Vector2 position;
	public int idStory;
	public List<CData> achievements;
	public List<int> scoreSteps;
	public List<GameCondition> conditions;
	public List<GameResource> rewardsWin;
	public List<GameResource> rewardsStep1;
	public List<GameResource> rewardsStep2;
	public List<GameResource> rewardsStep3;
	public List<GameResource> costsLaunch;
	public List<GameResource> costsBuy;
	public List<string> boostsInGame;
	public List<string> boostsEndGame;
	public List<string> tags;
	public string dialogId;
	public List<CollectionObjectData> collectionObjects;
	public List<int> fakeLeaderboard;
	public int objInBg;
	/// <summary>
	/// These defaults apply to newly created assets: both bombe percentages start at 50 and both
	/// hit counts start at 5.
	/// </summary>
	public bool vracRandIndex = true;
	public bool vracStaticPos;
	public float blitzTime;
	public int template;
	public float bombePercentMax = 50.0f;
	public float bombePercentMin = 50.0f;
	public int bombeMaxHit = 5;
	public int bombeMinHit = 5;
	public float sortilegePercentMax;
	public float sortilegePercentMin;
	public bool sortilegeFirstLetter;
	public bool sortilegeLastLetter;
	public string diffPositionBg;
	public bool diffMirror;
	public string diffSide;
	public bool switchProp;
	public bool flipX;
	public bool flipY;

	/// <summary>
	/// Returns the first achievement whose type equals _type, or null when the list is missing or
	/// nothing matches; with entries ("score","100") and ("time","60"), GetAchievement("time")
	/// returns the second entry.
	/// </summary>
	internal CData GetAchievement (string _type) {
		if (achievements == null)
			return null;
		return achievements.Find(delegate (CData e){
			return e.type == _type;
		});
	}
}
