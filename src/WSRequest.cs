/*
 * Turns web-service JSON replies, parsed by MiniJSON into dictionaries and lists, into game
 * objects. Each parser reads the payload under a top-level "data" key. ParseRequestDataResponse
 * builds RequestData through GetRequestData and groups the results by request name.
 * ParseRecipientsDataResponse builds a FriendData list, and ParseRequestCountResponse reads a
 * single number. RequestsFake and RecipientsFake return fixed JSON strings in the shapes the first
 * two parsers read.
 */
using System.Collections.Generic;

using MiniJSON;

public class WSRequest {

	
	/// <summary>
	/// Returns null for null or empty input, otherwise a possibly empty dictionary from request
	/// name to its RequestData, kept in reply order. Any request containing FRIEND_CHAP, such as
	/// FRIEND_CHAP14, is filed under the single key FRIEND_CHAP; other requests use their exact
	/// string, e.g. GIFT.
	/// </summary>
	public static Dictionary<string ,List<RequestData>>  ParseRequestDataResponse(string jsonResponse){

		if(string.IsNullOrEmpty(jsonResponse))
		{
			return null;
		}
		Dictionary<string ,List<RequestData>> ws_data= new Dictionary<string, List<RequestData>>();
		

		// Create temporary list
		List<RequestData> tplist = new List<RequestData>();
		// The cast assumes the top-level JSON is an object. Each "data" element is also cast to a
		// dictionary in the loop, so an element of another kind throws InvalidCastException.
		Dictionary<string, object> jsonResult = (Dictionary<string, object>)Json.Deserialize(jsonResponse);
		List<object> rList = JsonUtil.GetList(jsonResult, "data");
		
		if(rList!=null && rList.Count > 0){
			foreach( Dictionary<string, object> jr in rList)
			{
				// Fill in with data returned by the WS
				tplist.Add(GetRequestData(jr));
			}

		}


		// Create correct final list
		int requestCount = 0;
		foreach(RequestData rd in tplist)
		{						
			string req = rd.request;
			// rd.request must be non-null here, since IndexOf on null throws.
			if(req.IndexOf("FRIEND_CHAP") != -1)
				req= "FRIEND_CHAP";

			// A list is created the first time a key appears, so arrival order is kept within each
			// key.
			if(!ws_data.ContainsKey(req))
			{
				ws_data[req] = new List<RequestData>();
			}
			ws_data[req].Add(rd);
			requestCount ++;
		}
		
		return ws_data;
	}

	/// <summary>
	/// Copies one request object. The sender's id, picture and name come from the nested "from"
	/// object into a new FriendData; token, type and request are copied as strings.
	/// </summary>
	public static RequestData GetRequestData(Dictionary<string, object> from){
		RequestData res = new RequestData();

		

		res.friend = new FriendData();
		Dictionary<string , object> _friend = JsonUtil.GetDictionary(from , "from");
		res.friend.facebookId	= JsonUtil.GetString(_friend,"id");
		res.friend.pictureUrl	= JsonUtil.GetString(_friend,"picture");
		res.friend.name			= JsonUtil.GetString(_friend,"name");
		
		// back becomes true only when the number reads exactly 1.
		res.back			= (JsonUtil.GetLong(from,"back") == 1);
		res.token 			= JsonUtil.GetString(from,"token");
		res.type			= JsonUtil.GetString(from,"type");
		res.request			= JsonUtil.GetString(from,"request");
		
		// rewards is never null: it stays empty when the list is missing or empty, and otherwise
		// holds each entry converted by JsonUtil.GetGameResourceFromWS.
		res.rewards			= new List<GameResource>();
		List<object> rrList = JsonUtil.GetList(from,"rewards");
		if(rrList!=null && rrList.Count > 0){
			foreach(Dictionary<string, object> rr in rrList)
			{	// Transform a WS resource
				res.rewards.Add(JsonUtil.GetGameResourceFromWS(rr));
			}
		}

		return res;
	}

	// Parse friends and neighbour
	public static List<FriendData>  ParseRecipientsDataResponse(string jsonResponse){
		
		// Null or empty input gives null. Otherwise each "data" element becomes a FriendData
		// through JsonUtil.GetFriendData, in order; an empty "data" gives an empty list.
		if(string.IsNullOrEmpty(jsonResponse))
		{
			return null;
		}
		Dictionary<string ,List<RequestData>> ws_data= new Dictionary<string, List<RequestData>>();
		List<FriendData> friends = new List<FriendData>();

		
		Dictionary<string, object> jsonResult = (Dictionary<string, object>)Json.Deserialize(jsonResponse);
		List<object> rList = JsonUtil.GetList(jsonResult, "data");
		
		if(rList!=null && rList.Count > 0){
			foreach( Dictionary<string, object> jr in rList)
			{
				// Fill in with data returned by the WS
				friends.Add(JsonUtil.GetFriendData(jr));
			}
			
		}

		return friends;
	}

	/// <summary>
	/// Returns a fixed reply holding nine requests. Passed to ParseRequestDataResponse, it yields
	/// keys FRIEND_CHAP (1 item, from FRIEND_CHAP14), GIFT (6) and NEIGHBOUR (2), each item with a
	/// sender, a back flag and rewards.
	/// </summary>
	public static string RequestsFake() {
		
		return "{\"data\":[{\"token\":\"1453319994910567\",\"type\":\"HELP\",\"request\":\"FRIEND_CHAP14\",\"from\":{\"name\":\"Jane Doe\",\"id\":\"1000000001\",\"picture\":\"https://graph.facebook.com/1000000001/picture?type=square\"},\"back\":1,\"creation_date\":\"2014-05-14 10:06:22\",\"expired\":false,\"rewards\":[{\"type\":\"friend\",\"values\":\"chap14\",\"quantity\":1}]},{\"token\":\"1453319994910567\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"Jane Doe\",\"id\":\"1000000001\",\"picture\":\"https://graph.facebook.com/1000000001/picture?type=square\"},\"back\":0,\"creation_date\":\"2014-05-14 10:06:22\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":5},{\"type\":\"currency\",\"values\":\"hardcurrency\",\"quantity\":1}]},{\"token\":\"319602318193338\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"John Roe\",\"id\":\"1000000002\",\"picture\":\"https://graph.facebook.com/1000000002/picture?type=square\"},\"back\":0,\"creation_date\":\"2014-05-14 09:50:32\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]},{\"token\":\"1440950579486308\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"John Roe\",\"id\":\"1000000002\",\"picture\":\"https://graph.facebook.com/1000000002/picture?type=square\"},\"back\":1,\"creation_date\":\"2014-05-16 14:30:13\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]},{\"token\":\"1440950579486308\",\"type\":\"NEIGHBOUR\",\"request\":\"NEIGHBOUR\",\"from\":{\"name\":\"Jane Doe\",\"id\":\"1000000001\",\"picture\":\"https://graph.facebook.com/1000000001/picture?type=square\"},\"back\":0,\"creation_date\":\"2014-05-16 14:30:13\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]},{\"token\":\"1453319994910567\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"Jane Doe\",\"id\":\"1000000001\",\"picture\":\"https://graph.facebook.com/1000000001/picture?type=square\"},\"back\":1,\"creation_date\":\"2014-05-14 10:06:22\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1},{\"type\":\"currency\",\"values\":\"hardcurrency\",\"quantity\":1}]},{\"token\":\"319602318193338\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"John Roe\",\"id\":\"1000000002\",\"picture\":\"https://graph.facebook.com/1000000002/picture?type=square\"},\"back\":1,\"creation_date\":\"2014-05-14 09:50:32\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]},{\"token\":\"1440950579486308\",\"type\":\"GIFT\",\"request\":\"GIFT\",\"from\":{\"name\":\"John Roe\",\"id\":\"1000000002\",\"picture\":\"https://graph.facebook.com/1000000002/picture?type=square\"},\"back\":1,\"creation_date\":\"2014-05-16 14:30:13\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]},{\"token\":\"1440950579486308\",\"type\":\"NEIGHBOUR\",\"request\":\"NEIGHBOUR\",\"from\":{\"name\":\"Jane Doe\",\"id\":\"1000000001\",\"picture\":\"https://graph.facebook.com/1000000001/picture?type=square\"},\"back\":0,\"creation_date\":\"2014-05-16 14:30:13\",\"expired\":false,\"rewards\":[{\"type\":\"energy\",\"values\":\"energy\",\"quantity\":1}]}],\"seed\":2473}";
	}

	/// <summary>
	/// Returns a fixed reply in the ParseRecipientsDataResponse shape: three recipients, two of
	/// type friend and one of type neighbour, each with uid, names and picture URLs.
	/// </summary>
	public  static string RecipientsFake(){
		
		return "{\"data\":[{\"id\":\"2\",\"uid\":\"1000000003\",\"last_name\":\"Smith\",\"first_name\":\"Anne\",\"name\":\"Anne Smith\",\"pic_square\":\"https://graph.facebook.com/1000000003/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https://graph.facebook.com/1000000003/picture?type=large&return_ssl_resources=1\",\"type\":\"friend\"},{\"id\":\"1481293\",\"uid\":\"1000000004\",\"last_name\":\"Jones\",\"first_name\":\"Carla\",\"name\":\"Carla Jones\",\"pic_square\":\"https://graph.facebook.com/1000000004/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https://graph.facebook.com/1000000004/picture?type=large&return_ssl_resources=1\",\"type\":\"neighbour\"},{\"id\":\"71\",\"uid\":\"1000000005\",\"last_name\":\"Brown\",\"first_name\":\"Paul\",\"name\":\"Paul Brown\",\"pic_square\":\"https://graph.facebook.com/1000000005/picture?type=square&return_ssl_resources=1\",\"pic_large\":\"https://graph.facebook.com/1000000005/picture?type=large&return_ssl_resources=1\",\"type\":\"friend\"}],\"seed\":6833}";
	}
	
	internal static int ParseRequestCountResponse(string jsonResponse)
	{
		// Null or empty input gives 0. Otherwise the number under "data" is cast from long to int;
		// in C#'s default unchecked context, a value above int.MaxValue keeps only its low 32
		// bits.
		if(string.IsNullOrEmpty(jsonResponse))
		{
			return 0;
		}
		Dictionary<string, object> jsonResult = (Dictionary<string, object>)Json.Deserialize(jsonResponse);
		return (int)JsonUtil.GetLong(jsonResult, "data");
	}

	
}
