// Stand-in for the GameAnalytics SDK's GameAnalytics class (outside code, not available here): logs each design event.
using UnityEngine;

namespace GameAnalyticsSDK {
	public static class GameAnalytics {
		public static void NewDesignEvent(string eventName) {
			Debug.Log("GameAnalytics design event: " + eventName);
		}
	}
}
