using System.Collections.Generic;

// Grants the rewards of a level (a win's rewards, or those of a bought level) to the player.
public class RewardManager : Singleton<RewardManager> {
	protected RewardManager() { }

	public void AddRewards(List<GameResource> rewards) {
		if (rewards == null) {
			return;
		}
		foreach (GameResource reward in rewards) {
			DebugExt.Log("reward " + reward.type + " " + reward.value + " x" + reward.qty);
			Singleton<PlayerDataController>.Instance.AddResource(reward);
		}
	}
}
