/*
 * Renders one leaderboard row, with one Init for a real friend and one for a fake character. Both
 * set the rank and a score formatted with thousands separators.
 */
using UnityEngine;

public class LeaderboardFriend : MonoBehaviour
{
	public LoadingFBPic fbPicture;
	public UISprite avatarDefault;
	public UILabel rank;
	public UILabel name;
	public UILabel score;
	public GameObject btnPlus;
	public GameObject selection;

	public void Init(FriendData _frienData, int _score, int _rank, bool _selected, bool _showBtn)
	{
		rank.text = _rank.ToString();

		string s = string.Format("{0:N0}", _score);
		score.text = s;
		name.text = _frienData.firstname;
		btnPlus.SetActive(_showBtn);

		selection.SetActive(_selected);

		// A friend without a picture URL gets the default avatar sprite; otherwise the picture is
		// loaded from the URL.
		if(string.IsNullOrEmpty(_frienData.pictureUrl))
		{
			// path the default
			avatarDefault.spriteName = "avatar-defaut.jpg";
		}
		else
		{
			fbPicture.Init(_frienData.pictureUrl);
		}
	}
	
	public void Init(FakeCharacter _frienData, int _score, int _rank)
	{
		rank.text = _rank.ToString();
		
		string s = string.Format("{0:N0}", _score);
		score.text = s;
		// Fake names are localization keys, and fake rows never show the button or the selection.
		name.text = Localization.Get(_frienData.firstName);
		avatarDefault.spriteName = _frienData.picture;
		btnPlus.SetActive(false);
		selection.SetActive(false);
	}
}
