/*
 * Builds JSON text for web-service calls by string concatenation. createPassport writes an
 * optional "profile" block with level progress, then a "channel" block with social identity,
 * permissions and friends, then an optional "resources" block grouped by type. createPartialSynch
 * writes profile and resources only. Profile and resources are read from the PlayerDataController
 * singleton's Player; only the channel block reads the PlayerDesc argument. Escape is applied to
 * name fields only, so every other value must already be free of quotes and backslashes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WSAuth {

	/// <summary>
	/// Full passport for the singleton's current Player, the same as createPassport(Player, false).
	/// </summary>
	public static string createPassport()
	{
		PlayerDesc _pd = Singleton<PlayerDataController>.Instance.Player;
		return createPassport(_pd , false);
	}

	/// <summary>
	/// With isAuth true the result is {"channel" : {...}}; with false it is {"profile" : ...,
	/// "channel" : ..., "resources" : ...}.
	/// </summary>
	public static string createPassport(PlayerDesc _pd , bool isAuth)
	{

		string data = "{";

		if(!isAuth)
		{
			// The profile block closes with "}," because channel always follows it.
			data += "\"profile\" : {";
			List<PlayerDesc.LevelRank> levels = Singleton<PlayerDataController>.Instance.Player.levels;
			data += "\"data\" : {";
			data += "\"level\":\""+Singleton<PlayerDataController>.Instance.Player.currentLevelName+"\",";
			data += "\"story\":\""+Singleton<PlayerDataController>.Instance.Player.story+"\",";
			data += "\"levels\" : {";

			// A comma goes before every entry after the first, so there is no trailing comma. A
			// null or empty list gives "levels" : {}.
			bool first = true;
			if(levels != null){
				foreach(PlayerDesc.LevelRank lr in levels)
				{
					if(first)
					{
						first = false;
					}
					else
					{
						data += ",";
					}
					data += "\""+lr.levelName+"\" : {";
					// highscore, nbFail and stars are written quoted, as JSON strings, e.g.
					// "highscore":"1200", whereas resource quantities are unquoted numbers.
					data += "\"highscore\":\""+lr.highscore.ToString()+"\",";
					data += "\"nbFail\":\""+lr.nbFail.ToString()+"\",";
					data += "\"stars\":\""+lr.stars.ToString()+"\"";
					data += "}";
				}
			}

			data += "}";
			data += "}";
			data += "},";
		}

		data += "\"channel\" : {";

		data += "\"uid\":\""+_pd.facebookId+"\",";
		data += "\"name\":\""+Escape(_pd.name)+"\",";
		data += "\"first_name\":\""+Escape(_pd.first_name)+"\",";
		data += "\"last_name\":\""+Escape(_pd.last_name)+"\",";
		data += "\"gender\":\""+_pd.gender+"\",";
		// timezone is the only unquoted channel value, so its text must form a JSON number.
		data += "\"timezone\":"+_pd.timezone+",";
		data += "\"locale\":\""+_pd.locale+"\",";
		data += "\"third_party_id\":\""+_pd.third_party_id+"\",";
		data += "\"pic_square\":\""+_pd.pic_square+"\",";
		data += "\"query_string\":\""+_pd.queryString+"\",";
		data += "\"context\":\""+_pd.context+"\",";
		data += "\"permissions\" : {";

		List<PlayerDesc.Permission> permissions = null;
		// A null channelProfile yields empty permissions {} here and, below, an empty friends
		// array [].
		if (_pd.channelProfile!=null) {
			permissions= _pd.channelProfile.GetPermissions();
		}
		if(permissions!= null){
			bool first = true;
			foreach(PlayerDesc.Permission p in permissions)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					data += ",";
				}
				// Each permission becomes its name with 1 or 0, e.g. "user_friends":1.
				data += "\""+p.name+"\":"+(p.value ? "1" : "0");
			}
		}
		data += "},";

		data += "\"friends\" : [";
		List<FriendData> friends = null;
		if (_pd.channelProfile!=null) {			
			friends = _pd.channelProfile.GetFriends();
		}
		if(friends != null){
		bool first = true;

			foreach(FriendData fd in friends)
			{
				if(first)
				{
					first = false;
				}
				else
				{
					data += ",";
				}
				data += "{";
				data += "\"uid\":\""+fd.facebookId+"\",";
				data += "\"name\":\""+Escape(fd.name)+"\",";
				data += "\"first_name\":\""+Escape(fd.firstname)+"\",";
				data += "\"last_name\":\""+Escape(fd.lastname)+"\"";
				data += "}";
			}
		}
		data += "]";
		data += "}"; // channel

		if(!isAuth)
		{
			// This comma separates channel from resources.
			data += ",";
			data += "\"resources\" : {";

			// Resources
			List<GameResource> resources = Singleton<PlayerDataController>.Instance.Player.resources;
			// bfirst stays true until some group has written output, so the first non-empty group
			// gets no leading comma. Example: chapter is empty and level has two items, so level
			// is written without a comma and bfirst turns false; star, if non-empty, then gets a
			// leading comma.
			bool bfirst = true;
			if(resources != null){
				List<GameResource> listTemp;
				listTemp = GetListRes("chapter",resources);
				WriteList(ref data, "chapter", listTemp , true);
				if(listTemp.Count > 0)
					bfirst = false;

				listTemp = GetListRes("level",resources);
				WriteList(ref data, "level", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;

				listTemp = GetListRes("star",resources);
				WriteList(ref data, "star", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;

				listTemp = GetListRes("collectionObject",resources);
				WriteList(ref data, "collectionObject", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;

				listTemp = GetListRes("friend",resources);
				WriteList(ref data, "friend", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("collection",resources);
				WriteList(ref data, "collection", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;

			}

			// Null resources gives "resources" : {}.
			data += "}";

		}

		data += "}"; // Global

		return data;

	}

	/// <summary>
	/// Returns a new list of the resources whose type matches exactly (case-sensitive), in input
	/// order, or an empty list. Callers check resources for null first, since foreach over null
	/// throws.
	/// </summary>
	static List<GameResource> GetListRes(string type , List<GameResource> resources){
		List<GameResource> listTemp = new List<GameResource>();
		foreach(GameResource r in resources)
		{
			if(r.type == type){
				listTemp.Add(r);
			}
		}
		return listTemp;
	}

	/// <summary>
	/// Social-network text as the inside of a JSON string: quotes, backslashes and control
	/// characters escaped, e.g. Jo "J" becomes Jo \"J\". Null stays null.
	/// </summary>
	static string Escape(string text){
		// A null result concatenates as empty text, so the field comes out as "".
		if(text == null)
			return text;
		System.Text.StringBuilder res = new System.Text.StringBuilder();
		foreach(char c in text){
			if(c == '"' || c == '\\')
				res.Append('\\').Append(c);
			else if(c < ' ')
				res.Append("\\u").Append(((int)c).ToString("x4"));
			else
				res.Append(c);
		}
		return res.ToString();
	}

	/// <summary>
	/// Appends "type" : {"value" : {"quantity":n}, ...} to res. Example: stars s1 with qty 1 and s2
	/// with qty 3 give "star" : {"s1" : {"quantity":1},"s2" : {"quantity":3}}. An empty list writes
	/// nothing, not even a comma. Two resources with the same value produce duplicate keys.
	/// </summary>
	static void WriteList(ref string res, string type, List<GameResource> listTemp , bool bfirstType){
	
				
			if(listTemp.Count == 0)
				return;
		
			bool first= true;
			if(!bfirstType)
				res=res+ ",";

			res= res+"\"" +type +"\" : {";
			foreach(GameResource r in listTemp){
				if(first == true)
				{
					first = false;
				}
				else
				{
					res = res+",";
				}
				
				res=res+ "\""+r.value+"\" : {";
				
				res += "\"quantity\":"+r.qty+"}";
			}
			res = res+ "}";
	
	}

	/// <summary>
	/// Same shape as createPassport with isAuth false, minus the channel block. "levels" holds at
	/// most the one entry whose levelName equals levelDesc.id.
	/// </summary>
	public static string createPartialSynch(PlayerDesc _pd , LevelDesc levelDesc)
	{
		string data = "{";
		
		{
			data += "\"profile\" : {";
			List<PlayerDesc.LevelRank> levels = Singleton<PlayerDataController>.Instance.Player.levels;
			data += "\"data\" : {";
			data += "\"level\":\""+Singleton<PlayerDataController>.Instance.Player.currentLevelName+"\",";
			data += "\"story\":\""+Singleton<PlayerDataController>.Instance.Player.story+"\",";
			data += "\"levels\" : {";
			
			if(levels != null){
				foreach(PlayerDesc.LevelRank lr in levels)
				{
					if(lr.levelName == levelDesc.id){
						data += "\""+lr.levelName+"\" : {";
						data += "\"highscore\":\""+lr.highscore.ToString()+"\",";
						data += "\"nbFail\":\""+lr.nbFail.ToString()+"\",";
						data += "\"stars\":\""+lr.stars.ToString()+"\"";
						data += "}";
						// Stopping at the first match keeps a single entry, so no comma handling
						// is needed.
						break;
					}
				}
			}				
			
			data += "}";
			data += "}";
			data += "},";
		}

		{
			data += "\"resources\" : {";
			
			// Resources
			List<GameResource> resources = Singleton<PlayerDataController>.Instance.Player.resources;
			bool bfirst = true;
			if(resources != null){
				List<GameResource> listTemp;
				listTemp = GetListRes("chapter",resources);
				WriteList(ref data, "chapter", listTemp , true);
				if(listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("level",resources);
				WriteList(ref data, "level", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("star",resources);
				WriteList(ref data, "star", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("collectionObject",resources);
				WriteList(ref data, "collectionObject", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("friend",resources);
				WriteList(ref data, "friend", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
				listTemp = GetListRes("collection",resources);
				WriteList(ref data, "collection", listTemp , bfirst);
				if(bfirst && listTemp.Count > 0)
					bfirst = false;
				
			}
			
			data += "}";
			
		}

		data += "}"; // Global
		
		return data;

	}
}
