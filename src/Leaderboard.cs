/*
 * Fills a six-row leaderboard for a level with the player's high score, friends' scores from the
 * web service and fake characters defined by the level. Init takes the online path when Facebook
 * login, network, friend permission and an app id are all present. Otherwise it shows offline fake
 * data and waits for a player sync event to retry online. PopulateOnline merges friends, fakes and
 * the player into rank order, and keeps the friend list for GetBeatenFriend.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class Leaderboard : MonoBehaviour
{
	public class FakeInfo
	{
		public FakeCharacter fc;
		public int scoreFake;
	}

	public List<LeaderboardFriend> leaderboardFriends;
	public List<GameObject> separtors;
	public GameObject incitation;
	public GameObject btnInvite;
	public GameObject btnConnection;

	LevelDesc m_levelDesc;

	string responseJson;
	List<LeaderboardData> m_values;
	public GameObject loading;
	bool m_fakeValues;
	bool m_valuesUpdated;

	public bool FakeValues
	{
		get{ return m_fakeValues;}
	}

	public bool ValuesUpdated
	{
		get{ return m_valuesUpdated;}
	}

	void OnDestroy()
	{
		if(GlobalEventListener.Instance!=null)
		{
			GlobalEventListener.Instance.RemoveEventListener<string>("synchroPlayerDone", OnConnection);
		}
	}

	public void Init(LevelDesc _levelDesc)
	{
		if(PlayerDataController.Instance.SHOW_MODE)
		{
			gameObject.SetActive(false);
			return;
		}
		m_levelDesc = _levelDesc;
		
		// All four conditions are needed for online data; the log below shows which one failed.
		bool	connected = (FB.IsLoggedIn && ConnectionManager.Instance.Connected && FacebookUserManager.Instance.perm_friend && !string.IsNullOrEmpty(PlayerDataController.Instance.AppId));		
		
		// if not connected
		if(!connected)
		{
			DebugExt.Log("not connected : fb: " + FB.IsLoggedIn + ", internet:" + ConnectionManager.Instance.Connected + ", perm friend:" + FacebookUserManager.Instance.perm_friend + ", appId: " + PlayerDataController.Instance.AppId);
			m_fakeValues = true;
			PopulateOffline();
		}
		else
		{
			// get leaderboard values
			GetDataFromWS();
		}
	}

	void GetDataFromWS()
	{
		incitation.SetActive(false);
		if(loading != null)
			loading.SetActive(true);
		// The six rows and the five separators between them are hidden while data loads.
		for(int i=0; i<6 ; i++)
		{
			leaderboardFriends[i].gameObject.SetActive(false);
			if(i<5)
			{
				separtors[i].gameObject.SetActive(false);
			}
		}
		m_fakeValues = false;		

		// get leaderboard values
		LeaderboardDataManager.Instance.GetLeaderBoardData(m_levelDesc.id, PopulateOnline);
	}

	void PopulateOffline()
	{
		// get fake values
		int fakeScore = -1;
		FakeCharacter fake = null;
		if(m_levelDesc.fakeLeaderboard != null && m_levelDesc.fakeLeaderboard.Count > 0)
		{
			// get first fake
			int f = m_levelDesc.fakeLeaderboard[0];

			FakeLeaderBoardData fakeData = PlayerDataController.Instance.fakeLeaderboardData;
			fake = fakeData.listFakeCharacters.Find(e => e.id == f);

			FakeScore fakeScoreData = fakeData.listFakeScores[0];
			// A fake score is a multiplier times a level score step, capped by a second product.
			// With scoreSteps {1000, 2000}, multiplicator 1.2 at step 1 and multiplicatorMax 0.5
			// at step 2, the score 1200 is capped to 1000.
			fakeScore = (int)( (fakeScoreData.multiplicator) * m_levelDesc.scoreSteps[fakeScoreData.stepId - 1] );
			int scoreMax = (int)( (fakeScoreData.multiplicatorMax) * m_levelDesc.scoreSteps[fakeScoreData.stepIdMax - 1] );
			if(fakeScore > scoreMax)
				fakeScore = scoreMax;
		}

		// get save score
		int saveScore = PlayerDataController.Instance.GetLevelHighScore(m_levelDesc.id);

		// populate
		if(fakeScore != -1)
		{
			// A tie ranks the player first.
			if(saveScore >= fakeScore)
			{
				leaderboardFriends[0].Init(PlayerDataController.Instance.GetMeData(), saveScore, 1, true, false);
				leaderboardFriends[1].Init(fake, fakeScore, 2);
			}
			else
			{
				leaderboardFriends[0].Init(fake, fakeScore, 1);
				leaderboardFriends[1].Init(PlayerDataController.Instance.GetMeData(), saveScore, 2, true, false);
			}
		}
		else
		{
			leaderboardFriends[0].Init(PlayerDataController.Instance.GetMeData(), saveScore, 1, true, false);
		}

		// remove other fakes
		int l = (fakeScore != -1) ? 4 : 5;
		for(int i=5-l ; i<5 ;i++)
		{
			if(separtors[i]!=null)
				separtors[i].SetActive(false);
			if(leaderboardFriends[i+1]!=null)
				leaderboardFriends[i+1].gameObject.SetActive(false);
		}
		GlobalEventListener.Instance.AddEventListener<string>("synchroPlayerDone", OnConnection);
	}

	void OnConnection(string s)
	{
		// Unsubscribes first so the retry runs once, and refetches only while fake values are
		// still shown.
		GlobalEventListener.Instance.RemoveEventListener<string>("synchroPlayerDone", OnConnection);
		if(m_fakeValues && !string.IsNullOrEmpty(PlayerDataController.Instance.AppId))
		{
			GetDataFromWS();
		}
	}
	
	void PopulateOnline(List<LeaderboardData> _values)
	{
		if(loading!=null)
			loading.SetActive(false);
		
		// A null response falls back to the offline display.
		if(_values == null)
		{
			m_fakeValues = true;
			PopulateOffline();
			return;
		}
		
		// get save score
		int saveScore = PlayerDataController.Instance.GetLevelHighScore(m_levelDesc.id);
		bool saveScoreDone = true;
		// A zero high score means the player has no entry to place.
		if(saveScore == 0)
		{
			saveScoreDone = false;
		}
		int fakeScoreIndex = 0;

		int friendScoreIndex = 0;

		// copy values
		m_values = new List<LeaderboardData>();
		m_values.AddRange(_values);

		// One row is kept for the player when they have a score.
		int maxFriends = (saveScore > 0)?5:6;
		// remove friends
		if(m_values.Count > maxFriends)
		{
			m_values.RemoveRange(maxFriends, m_values.Count - maxFriends);
		}

		// fake count
		int fakeCount = 6 - m_values.Count - ((saveScore > 0)?1:0);
		
		// save fake
		List<FakeInfo> fakesScore = GetFakesScores(fakeCount);
		
		// save first friend
		int friendScore = (m_values.Count > friendScoreIndex) ? m_values[friendScoreIndex].score : 0;

		// save first fake
		int fakeScore = (fakesScore != null && fakesScore.Count > 0) ? fakesScore[fakeScoreIndex].scoreFake : 0;
		
		// populate
		for(int i=0; i<6 ; i++)
		{
			// Fewer entries than rows: the rest stay hidden.
			if(!saveScoreDone && friendScoreIndex >= m_values.Count && fakeScore == 0)
				break;
			leaderboardFriends[i].gameObject.SetActive(true);
			if(i<5)
			{
				separtors[i].gameObject.SetActive(true);
			}
			
			// Each row takes the highest of the current player, fake and friend heads. The player
			// is placed only when strictly ahead of both, or in the last row if not yet placed.
			// Example: player 500, friends 800 and 300, and three fakes at 400 give 800, 500, 400,
			// 400, 400, 300.
			if(saveScoreDone && ((saveScore > friendScore && saveScore > fakeScore) || i==5))
			{
				leaderboardFriends[i].Init(PlayerDataController.Instance.GetMeData(), saveScore, i + 1, true, false);
				saveScoreDone = false;
				continue;
			}
			if(fakeScore > friendScore)
			{
				leaderboardFriends[i].Init(fakesScore[fakeScoreIndex].fc, fakesScore[fakeScoreIndex].scoreFake, i + 1);
				fakeScoreIndex++;
				fakeScore = (fakesScore.Count > fakeScoreIndex) ? fakesScore[fakeScoreIndex].scoreFake : 0;
			}
			else
			{
				leaderboardFriends[i].Init(m_values[friendScoreIndex].friendData, m_values[friendScoreIndex].score, i + 1, false, false);
				friendScoreIndex++;
				friendScore = (m_values.Count > friendScoreIndex) ? m_values[friendScoreIndex].score : 0;
			}	
		}

		m_valuesUpdated = true;
	}

	public LeaderboardData GetBeatenFriend(int lastHighscore, int highscore)
	{
		if(m_values == null)
		{
			return null;
		}

		foreach(var leaderboardData in m_values)
		{
			int friendScore = leaderboardData.score;
			// Returns the first friend in list order whose score lies strictly between the old and
			// new high score.
			if(highscore > friendScore && lastHighscore < friendScore)
			{
				return leaderboardData;
			}
		}

		return null;
	}

	List<FakeInfo> GetFakesScores(int nbFakeScoreNeeded)
	{
		if(m_levelDesc.fakeLeaderboard == null || m_levelDesc.fakeLeaderboard.Count == 0)
			return null;

		List<FakeInfo> result = new List<FakeInfo>();
		FakeCharacter fake;
		int fakeScore;
		FakeInfo fi;
		// Stops at the number needed or the number of fakes the level lists, whichever is smaller.
		for(int i=0; i < nbFakeScoreNeeded && i < m_levelDesc.fakeLeaderboard.Count; i++)
		{
			// get a fake
			int f = m_levelDesc.fakeLeaderboard[i];

			FakeLeaderBoardData fakeData = PlayerDataController.Instance.fakeLeaderboardData;
			fake = fakeData.listFakeCharacters.Find(e => e.id == f);
			
			// get the fake scrore
			FakeScore fakeScoreData = fakeData.listFakeScores[0];
			fakeScore = (int)( (fakeScoreData.multiplicator) * m_levelDesc.scoreSteps[fakeScoreData.stepId - 1] );

			int fakeMaxScore = (int)( (fakeScoreData.multiplicatorMax) * m_levelDesc.scoreSteps[fakeScoreData.stepIdMax - 1] );
			if(fakeScore > fakeMaxScore)
				fakeScore = fakeMaxScore;

			fi = new FakeInfo();
			fi.fc = fake;
			fi.scoreFake = fakeScore;

			result.Add(fi);
		}

		return result;
	}
}
