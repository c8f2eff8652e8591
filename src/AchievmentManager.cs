/*
 * Signs the local user in to the platform social service, keeps a cache of which achievement ids
 * are completed, and reports achievements once game progress passes fixed thresholds. Init must
 * run first: it creates the cache, and its authentication callback sets the logged flag and fills
 * the cache through LoadMyAchievments. The Check methods read progress from PlayerDataController,
 * or take a chapter number from the caller. They turn each passed threshold into an id and call
 * ValidateAchievement, which reports 100 percent progress only for ids not yet marked completed.
 * Each report's callback reloads achievements, so the cache then holds what the service returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievmentManager : Singleton<AchievmentManager>
{
	#region Fields

	/// <summary>
	/// Set only after a successful authentication; it stops Init from authenticating again and
	/// blocks ValidateAchievement until then.
	/// </summary>
	bool m_logged;

	/// <summary>
	/// Maps an achievement id to its completed flag, filled from service results and updated
	/// locally when an achievement is reported.
	/// </summary>
	Dictionary<string, bool> m_listAchievments;

	#endregion

	#region properties

	public bool Logged
	{
		get { return m_logged; }
		set { m_logged = value; }
	}

	#endregion

	#region CallBacks

	static Action<IAchievementDescription[]> gp;

	#endregion

	
	#region Methods

	void Awake ()
	{

	}

	public void Init ()
	{
		// Once logged in, a further call keeps the existing cache and skips authentication.
		if(m_logged)
			return;

		// Created before authenticating so the load callbacks have a dictionary to fill.
		m_listAchievments = new Dictionary<string, bool> ();
		Social.localUser.Authenticate((bool success) => {
			if (success)
			{       
				DebugExt.Log ("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + "\nUser ID: " + Social.localUser.id + "\nIsUnderage: " + Social.localUser.underage;
				DebugExt.Log(userInfo);
				m_logged= true;
				// Both loads are asynchronous; their results arrive later in their own callbacks.
				LoadMyAchievments();
				LoadAchievmentsDesc ();
			}
			else
			{
				DebugExt.Log ("Authentication failed");
			}
		});
	}

	public void LoadMyAchievments ()
	{
		Social.LoadAchievements(achievements =>
		                                  {
			if (achievements.Length > 0){
				DebugExt.Log("Got " + achievements.Length + " achievement instances");
				string myAchievements = "My achievements:\n";
				foreach(IAchievement achievement in achievements) {

					myAchievements += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " +achievement.lastReportedDate + "\n";
					// Existing ids are overwritten, so a reload replaces local flags with the
					// service's completion state.
					if(!m_listAchievments.ContainsKey(achievement.id))
					{
						m_listAchievments.Add(achievement.id,achievement.completed);
					}else
					{
						m_listAchievments[achievement.id]= achievement.completed;
					}
				}
				DebugExt.Log(myAchievements);
			} else
				DebugExt.Log("No achievements returned");
		});
	}

	public void LoadAchievmentsDesc()
	{
		Social.LoadAchievementDescriptions((descriptions) => {
			if (descriptions.Length > 0) {
				Debug.Log("Got " + descriptions.Length + " achievement descriptions");
				string achievementTitles = "Achievement Descriptions:\n";
				foreach (IAchievementDescription achievement in descriptions) {
					achievementTitles += "\t" + achievement.id + " " + achievement.title + " " + achievement.unachievedDescription +"\n";
				}
				Debug.Log (achievementTitles);
			}
			else
				Debug.Log ("Failed to load achievement descriptions");
		});
	}
	
	public void ValidateAchievement (string id)
	{
		if (!m_logged) {
			DebugExt.Log ("not looged");
			return;
		}
		DebugExt.Log ("validating achievment "+id);
		// Unknown ids and ids cached as not completed are reported; completed ones are skipped, so
		// repeated checks don't report them again.
		if (!m_listAchievments.ContainsKey (id) || !m_listAchievments [id]) {
			Social.ReportProgress (id, 100.0, callbackAchievmentReported);
			// Marked completed at once, before the report callback runs, so checks made in the
			// meantime skip this id.
			m_listAchievments [id] = true;
		}
	}

	void callbackAchievmentReported (bool _done)
	{
		DebugExt.Log ("achievment reported " + _done);

		// The reload resyncs the cache with the service whether or not the report succeeded.
		LoadMyAchievments();
	}

	/// <summary>
	/// Maps index 0 to 6 to the star achievement ids; any other index gives an empty string.
	/// </summary>
	string GetAchievmentStar(int id) 
	{
		switch(id)
		{
			case 0:	
				return "VTF_ACH_1";
			case 1:	
				return "VTF_ACH_2";
			case 2:	
				return "VTF_ACH_3";
			case 3:	
				return "VTF_ACH_4";
			case 4:	
				return "VTF_ACH_5";
			case 5:	
				return "VTF_ACH_6";
			case 6:	
				return "VTF_ACH_7";
		}
		return string.Empty;
	}

	internal void CheckAchievmentStars ()
	{
		int count = Singleton<PlayerDataController>.Instance.GetCount("star");
		// Thresholds are cumulative: a count of 60 passes 10, 20 and 50, so indices 0, 1 and 2 are
		// validated.
		if(count >= 10)
		{
			ValidateAchievement(GetAchievmentStar(0) );
		}
		if(count >= 20)
		{
			ValidateAchievement(GetAchievmentStar(1) );
		}
		if(count >= 50)
		{
			ValidateAchievement(GetAchievmentStar(2) );
		}
		if(count >= 100)
		{
			ValidateAchievement(GetAchievmentStar(3) );
		}
		if(count >= 250)
		{
			ValidateAchievement(GetAchievmentStar(4) );
		}
		if(count >= 600)
		{
			ValidateAchievement(GetAchievmentStar(5) );
		}
		if(count >= 2000)
		{
			ValidateAchievement(GetAchievmentStar(6) );
		}
	}

	string GetAchievmentLevel(int id) 
	{
		switch(id)
		{
			case 0:	
				return "VTF_ACH_8";
			case 1:	
				return "VTF_ACH_9";
			case 2:	
				return "VTF_ACH_10";
			case 3:	
				return "VTF_ACH_11";
			case 4:	
				return "VTF_ACH_12";
			case 5:	
				return "VTF_ACH_13";
		}
		return string.Empty;
	}
	internal void CheckAchievmentLevels ()
	{
		// Same pattern for story progress: a last unlocked level of 120 validates indices 0 to 3.
		int level = Singleton<PlayerDataController>.Instance.GetLastUnlockedLevelIdStory();
		
		if(level >= 5)
		{
			ValidateAchievement(GetAchievmentLevel(0) );
		}
		if(level >= 15)
		{
			ValidateAchievement(GetAchievmentLevel(1) );
		}
		if(level >= 40)
		{
			ValidateAchievement(GetAchievmentLevel(2) );
		}
		if(level >= 100)
		{
			ValidateAchievement(GetAchievmentLevel(3) );
		}
		if(level >= 200)
		{
			ValidateAchievement(GetAchievmentLevel(4) );
		}
		if(level >= 500)
		{
			ValidateAchievement(GetAchievmentLevel(5) );
		}
	}

	string GetAchievmentChapter(int id) 
	{
		switch(id)
		{
			case 0:	
				return "VTF_ACH_14";
			case 1:	
				return "VTF_ACH_15";
			case 2:	
				return "VTF_ACH_16";
			case 3:	
				return "VTF_ACH_17";
			case 4:	
				return "VTF_ACH_18";
		}
		return string.Empty;
	}
	internal void CheckAchievmentChapters (int idChapter)
	{
		// Chapter 7 passes 3 and 5, so indices 0 and 1 are validated.
		if(idChapter >= 3 )
		{
			ValidateAchievement(GetAchievmentChapter(0) );
		}
		if(idChapter >= 5)
		{
			ValidateAchievement(GetAchievmentChapter(1) );
		}
		if(idChapter >= 10)
		{
			ValidateAchievement(GetAchievmentChapter(2) );
		}
		if(idChapter >= 20)
		{
			ValidateAchievement(GetAchievmentChapter(3) );
		}
		if(idChapter >= 50)
		{
			ValidateAchievement(GetAchievmentChapter(4) );
		}
	}
	#endregion
}
