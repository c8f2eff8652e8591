/*
 * ScriptableObject bonus setting: a type, a timeMin to timeMax window, a duration and a value.
 */
using UnityEngine;
using System;

[Serializable]
public class HOBonusData : ScriptableObject
{
	public string type;
	public float timeMin;
	public float timeMax;
	public float duration;
	public float value;
}
