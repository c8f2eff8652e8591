// Stand-in for UnityEngine.Social and its SocialPlatforms interfaces (the platform's sign-in and achievement service,
// not available here): a local player who signs in at once; the progress reported is kept in the data folder
// (social_achievements.txt, a line "id percent ticks" per achievement) and listed back, with a description (titled by
// its id) for each id reported.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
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

		class Description : IAchievementDescription {
			public string id { get; set; }
			/// <summary>
			/// The title is the id and the unachieved text is empty; a platform service gives the
			/// texts set up for the achievement.
			/// </summary>
			public string title { get { return id; } }
			public string unachievedDescription { get { return string.Empty; } }
		}

		static readonly LocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "social_achievements.txt"); } }

		static Dictionary<string, Achievement> Load() {
			Dictionary<string, Achievement> reported = new Dictionary<string, Achievement>();
			if (!File.Exists(FilePath)) return reported;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] f = line.Split(' ');
				Achievement a = new Achievement();
				a.id = f[0];
				a.percentCompleted = double.Parse(f[1], CultureInfo.InvariantCulture);
				a.lastReportedDate = new DateTime(long.Parse(f[2]));
				reported[a.id] = a;
			}
			return reported;
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Dictionary<string, Achievement> reported = Load();
			Achievement a = new Achievement();
			a.id = achievementID;
			a.percentCompleted = progress;
			a.lastReportedDate = DateTime.Now;
			reported[achievementID] = a;
			List<string> lines = new List<string>();
			foreach (Achievement r in reported.Values)
				lines.Add(r.id + " " + r.percentCompleted.ToString(CultureInfo.InvariantCulture) + " " + r.lastReportedDate.Ticks);
			File.WriteAllLines(FilePath, lines);
			// The callback runs before this call returns and always reports success; with a
			// platform service it comes later and can report failure.
			callback(true);
		}

		public static void LoadAchievements(Action<IAchievement[]> callback) {
			callback(new List<IAchievement>(Load().Values).ToArray());
		}

		public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback) {
			List<IAchievementDescription> descriptions = new List<IAchievementDescription>();
			foreach (string id in Load().Keys) {
				Description d = new Description();
				d.id = id;
				descriptions.Add(d);
			}
			callback(descriptions.ToArray());
		}
	}
}
