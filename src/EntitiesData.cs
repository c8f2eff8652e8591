/*
 * Root of the entity data: the list of boosters and a single energy entity.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class EntitiesData
{
	public List<BoosterData> boosters;
	public EntityData energy;
}
