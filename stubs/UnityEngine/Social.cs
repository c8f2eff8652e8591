// Stand-in for UnityEngine.Social and its SocialPlatforms interfaces (the platform's sign-in and achievement service,
// not available here): a local player who signs in at once; reported achievements are kept for the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
	public interface IUserProfile {
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile {
		void Authenticate(Action<bool> callback);
		bool underage { get; }
	}

	public interface IAchievement {
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		DateTime lastReportedDate { get; }
	}

	public interface IAchievementDescription {
		string id { get; set; }
		string title { get; }
		string unachievedDescription { get; }
	}
}

namespace UnityEngine {
	public static class Social {
		class LocalUser : ILocalUser {
			public string userName { get { return Environment.UserName; } }
			public string id { get { return "local:" + Environment.UserName; } }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback) { callback(true); }
		}

		class Achievement : IAchievement {
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
			public DateTime lastReportedDate { get; set; }
		}

		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, Achievement> reported = new Dictionary<string, Achievement>();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Achievement a = new Achievement();
			a.id = achievementID;
			a.percentCompleted = progress;
			a.lastReportedDate = DateTime.Now;
			reported[achievementID] = a;
			callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback) {
			callback(new List<IAchievement>(reported.Values).ToArray());
		}

		// The stand-in service holds no achievement texts.
		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
			callback(new IAchievementDescription[0]);
		}
	}
}
