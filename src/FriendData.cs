/*
 * Serializable social friend record: ids, names, picture URLs, type and story number.
 */
using System;

[Serializable]
public class FriendData {
	public string facebookId;
	public string pictureUrl;
	public string name;
	public string lastname;
	public string firstname;
	public string type;
	public string appId;
	public string pictureUrlSmall;
	public int story;

	public FriendData() {}

	/// <summary>
	/// Copies each of the nine fields from fd, which must not be null.
	/// </summary>
	public FriendData(FriendData fd) {
		facebookId = fd.facebookId;
		pictureUrl = fd.pictureUrl;
		name = fd.name;
		lastname = fd.lastname;
		firstname = fd.firstname;
		type = fd.type;
		appId = fd.appId;
		pictureUrlSmall = fd.pictureUrlSmall;
		story = fd.story;
	}

}
