/*
 * Collectible object with an icon, linked through rewardLevel and rewardStep to a LevelDesc and an
 * integer step.
 */
using System;
[Serializable]
public class CollectionObjectData : Descriptible
{
	public string icon;
	public LevelDesc rewardLevel;
	public int rewardStep;
}
