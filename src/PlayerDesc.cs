/*
 * Serializable player profile: social identity fields, sound settings, level progress, stats,
 * resources, transactions, promotions and wallet data, with nested types for each part. SetFBData
 * copies social fields from another PlayerDesc, and CheckStars recomputes the star resource of
 * each world from the level ranks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

[Serializable]
public class PlayerDesc {
	public string appId;
	public string facebookId;
	public string last_name;
	public string first_name;
	public string name;
	public string picture;
	public string pic_square;
	public string pic_large;
	public string gender;
	public string locale;
	public string country;
	public bool is_fan;
	public string session_id;
	public string connection;
	public string updated_time;
	public int timezone;
	public string third_party_id;
	public string queryString;
	public string context;
	public ChannelProfile channelProfile;
	public bool enableSoundEffects;
	public bool enableMusic;
	
	public string currentLevelName;
	public int story;
	public List<LevelRank> levels;
	public Stats stats;
	public List<DailyBonusData> dailyBonus;
	public Int64 lastEnergyLossTime;
	
	// Not Serializable
	[NonSerialized]
	public bool replay;

	public List<GameResource> resources;
	public TransactionData transactionData;
	public List<PromotionData> promotions;	
	public List<string> channels;
	public Dictionary<string, List<string>> listAccepted;
	public Dictionary<string, List<GameResource>> wallet;
	public List<string> walletInvites;
	public List<int> chapterDL;
	
	public enum PlayerBuyingProfile {
		neverSpender = 0,	// default value
		whales = 10,
	}

	[Serializable]
	public class Stats {
		public string dateCreated;
		
		/// <summary>
		/// Seconds elapsed since dateCreated, or 0 when no date is stored; the date is parsed and
		/// written with the current culture's format.
		/// </summary>
		public double lifetime
		{
			get
			{
				if (string.IsNullOrEmpty(dateCreated))
				{
					return 0;
				}
				DateTime date = DateTime.Parse(dateCreated);
				return DateTime.Now.Subtract(date).TotalSeconds;
			}
			set
			{
				// Stores the moment that lies value seconds before now, so setting 3600 records a
				// date one hour ago, and the getter then returns about 3600 plus the time elapsed
				// since.
				dateCreated = DateTime.Now.AddSeconds(value*-1).ToString();
			}
		}
	}

	[Serializable]
	public class TransactionData {
		public int count;
		public double amount;
		public int since;
		public List<CData> history;
	}
	
	[Serializable]
	public class PromotionData {
		public string id;
		public string date;
		public string type;
		/// <summary>
		/// Reads and writes date in the fixed invariant format "yyyy-MM-dd HH:mm:ss"; stored text
		/// in any other form makes the getter throw a FormatException.
		/// </summary>
		public DateTime dateValue
		{
			get{ return DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
			set { date = value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		}
	}

	[Serializable]
	public class Permission {
		public string name;
		public bool value;
	}

	[Serializable]
	public class ChannelProfile {
		/// <summary>
		/// Friends and permissions are private and reached through the accessor pairs below.
		/// </summary>
		List<Permission> permissions;
		List<FriendData> friends;
		
		public List<FriendData> GetFriends () {
			return friends;
		}
		
		internal void SetFriends(List<FriendData> value) {
			friends = value;
		}
		
		public List<Permission> GetPermissions () {
			return permissions;
		}
		
		internal void SetPermissions(List<Permission> value) {
			permissions = value;
		}

	}

	[Serializable]
	public class LevelRank : IComparable
	{
		public int idStory;
		public string levelName;
		public int highscore;
		public int nbFail;
		public int score;
		public int stars;
		public int friendRank;
		
		/// <summary>
		/// Ranks are equal when the other object's runtime type is exactly LevelRank and levelName
		/// matches; scores and stars are ignored, and GetHashCode matches this by hashing levelName
		/// alone.
		/// </summary>
		public override bool Equals (object obj)
		{
			if (obj == null)
				return false;
			
			if (!obj.GetType().Equals(typeof(LevelRank)))
				return false;
			
			return (obj as LevelRank).levelName.Equals(levelName);
		}
		
		public override int GetHashCode ()
		{
			return levelName.GetHashCode();
		}
		
		/// <summary>
		/// Orders by levelName using string comparison; a null argument, a null own name or another
		/// type yields -1.
		/// </summary>
		public int CompareTo (object obj)
		{
			if (obj == null || levelName == null)
				return -1;
			
			if (!obj.GetType().Equals(typeof(LevelRank)))
				return -1;
			
			return levelName.CompareTo((obj as LevelRank).levelName);
		}

		/// <summary>
		/// Lists every field except friendRank, each followed by ", ".
		/// </summary>
		public override string ToString ()
		{
			string result = string.Empty;
			result += "idStory = " + idStory + ", ";
			result += "levelName = " + levelName + ", ";
			result += "highscore = " + highscore + ", ";
			result += "nbFail = " + nbFail + ", ";
			result += "score = " + score + ", ";
			result += "stars = " + stars + ", ";
			return result;
		}
	}
	
	[Serializable]
	public class DailyBonusData
	{
		public int counter;
		public string date;
	}
	
	
	
	
	
	

	internal void SetFBData (PlayerDesc pd) {
		facebookId = pd.facebookId;
		first_name = pd.first_name;
		last_name = pd.last_name;
		name = pd.name;
		// All three picture fields take the source's large picture.
		picture = pd.pic_large;
		pic_large = pd.pic_large;
		pic_square = pd.pic_large;
		gender = pd.gender;
		locale = pd.locale;
		third_party_id = pd.third_party_id;
		timezone = pd.timezone;
		
		// pd.locale must not be null; country is the part after the first underscore, so "en_US"
		// gives "US", and a locale without an underscore leaves country unchanged.
		string[] tmps = pd.locale.Split(new char[] {'_'});
		if (tmps.Length > 1)
			country = tmps[1];
		
		context = "android";
		// Channel profile
		channelProfile = new ChannelProfile();
		List<FriendData> fds = pd.channelProfile.GetFriends();
		List<FriendData> friends = new List<FriendData>();
		if (fds != null && fds.Count > 0) {
			foreach (FriendData fd in fds) {
				FriendData friend = new FriendData(fd);
				friends.Add(friend);
			}
		}
		channelProfile.SetFriends(friends);
	}

	public override string ToString ()
	{
		string result = string.Empty;
		result += "facebookId = " + this.facebookId + ", ";
		result += "first_name = " + this.first_name + ", ";
		result += "last_name = " + this.last_name + ", ";
		result += "name = " + this.name + ", ";
		result += "picture = " + this.pic_large + ", ";
		result += "gender = " + this.gender + ", ";
		result += "locale = " + this.locale + ", ";
		result += "third_party_id = " + this.third_party_id + ", ";
		result += "timezone = " + this.timezone + ", ";
		result += "\nlevels\n";
		if (levels != null)
			foreach (LevelRank lr in levels) {
				result += lr.ToString() + ", ";
			}
		result += "\nresources\n";
		if (resources != null)
			foreach (GameResource r in resources) {
				result += r.ToString() + ", ";
			}
		return result;
	}

	/// <summary>
	/// Sums stars per world, where the world is levelName up to the first underscore: levels "w1_1"
	/// with 2 stars and "w1_2" with 3 give w1 = 5. Both levels and resources must be non-null.
	/// </summary>
	internal void CheckStars () {
		Dictionary<string, int>	dico = new Dictionary<string, int>();
		// Add all levels
		string worldId = string.Empty;
		foreach (LevelRank lr in levels) {
			string[] keys = lr.levelName.Split(new char[]{'_'});
			if (keys != null && keys.Length > 0) {
				worldId = keys[0];
				if (!dico.ContainsKey(worldId))
					dico.Add(worldId, 0);
				
				dico[worldId] += lr.stars;
			}
		}
		
		// then stars
		foreach (string worldIdKey in dico.Keys) {
			// A local copy gives the delegate its own variable for each iteration.
			string k = worldIdKey;
			// Only an existing resource of type "star" whose value is the world id is updated; no
			// resource is created for a world that lacks one.
			GameResource gr = resources.Find(delegate(GameResource r) {
				return r.type == "star" && r.value == k;
			});
			if (gr != null) {
				gr.qty = dico[k];
			}
		}
	}
}
