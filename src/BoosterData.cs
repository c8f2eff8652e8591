/*
 * An entity description extended with two GameResource lists: costs and unlockConditions.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class BoosterData : EntityData
{
	public List<GameResource> costs;
	public List<GameResource> unlockConditions;
}
