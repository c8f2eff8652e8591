/*
 * Request record whose token, request and type strings start empty, plus rewards, a friend and a
 * back flag.
 */
using System.Collections.Generic;
public class RequestData
{
	public string token = string.Empty;
	public string request = string.Empty;
	public string type = string.Empty;
	
	public List<GameResource> rewards;
	
	public FriendData friend;
	
	public bool back;
}
