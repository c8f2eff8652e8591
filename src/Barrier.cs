/*
 * A map image from ImageData that also carries an id, GameCondition requirements and GameResource
 * rewards.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Barrier : ImageData
{
	public string id;
	public List<GameCondition> conditions;
	public List<GameResource> rewards;
}
