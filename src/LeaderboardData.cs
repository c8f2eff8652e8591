/// <summary>
/// Pairs a friend's FriendData with an integer score; the class is not marked Serializable.
/// </summary>
public class LeaderboardData
{
	public int score;
	public FriendData friendData;
}
