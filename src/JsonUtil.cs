using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Reads the trees MiniJSON gives (Dictionary<string, object>, List<object>, string, long, double, bool).
// Every getter accepts a null dictionary, a missing key or a value of another type and then gives
// null, 0 or false. Numbers may come as JSON numbers or as strings (the files come from XML).
public static class JsonUtil {

	const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

	static object GetValue(Dictionary<string, object> dict, string key) {
		object value;
		if (dict == null || key == null || !dict.TryGetValue(key, out value)) {
			return null;
		}
		return value;
	}

	public static Dictionary<string, object> GetDictionary(Dictionary<string, object> dict, string key) {
		return GetValue(dict, key) as Dictionary<string, object>;
	}

	// A single object (one XML element) is given as a list of one.
	public static List<object> GetList(Dictionary<string, object> dict, string key) {
		object value = GetValue(dict, key);
		if (value is List<object>) {
			return (List<object>)value;
		}
		if (value is Dictionary<string, object>) {
			List<object> list = new List<object>();
			list.Add(value);
			return list;
		}
		return null;
	}

	public static bool IsList(Dictionary<string, object> dict, string key) {
		return GetValue(dict, key) is List<object>;
	}

	public static string GetString(Dictionary<string, object> dict, string key) {
		return AsString(GetValue(dict, key));
	}

	static string GetString(Dictionary<string, object> dict, string key, string defaultValue) {
		string value = GetString(dict, key);
		if (value == null) {
			return defaultValue;
		}
		return value;
	}

	public static int GetInt(Dictionary<string, object> dict, string key) {
		return (int)GetLong(dict, key);
	}

	public static long GetLong(Dictionary<string, object> dict, string key) {
		long value;
		if (ToLong(GetValue(dict, key), out value)) {
			return value;
		}
		return 0;
	}

	public static float GetFloat(Dictionary<string, object> dict, string key) {
		double value;
		if (ToDouble(GetValue(dict, key), out value)) {
			return (float)value;
		}
		return 0f;
	}

	public static bool GetBool(Dictionary<string, object> dict, string key) {
		bool value;
		if (ToBool(GetValue(dict, key), out value)) {
			return value;
		}
		return false;
	}

	// Default DateTime when the value is missing or not in DATE_FORMAT.
	public static DateTime GetDateTime(Dictionary<string, object> dict, string key) {
		DateTime date;
		string value = GetString(dict, key);
		if (value != null && DateTime.TryParseExact(value.Trim(), DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
			return date;
		}
		return default(DateTime);
	}

	public static Vector2 GetVector2(Dictionary<string, object> dict, string keyX, string keyY) {
		return new Vector2(GetFloat(dict, keyX), GetFloat(dict, keyY));
	}

	// The Parse* helpers leave the field untouched when the key is missing or unreadable, so the
	// caller's default stays.
	public static void ParseBool(Dictionary<string, object> dict, string key, ref bool value) {
		bool result;
		if (ToBool(GetValue(dict, key), out result)) {
			value = result;
		}
	}

	public static void ParseFloat(Dictionary<string, object> dict, string key, ref float value) {
		double result;
		if (ToDouble(GetValue(dict, key), out result)) {
			value = (float)result;
		}
	}

	public static void ParseInt(Dictionary<string, object> dict, string key, ref int value) {
		long result;
		if (ToLong(GetValue(dict, key), out result)) {
			value = (int)result;
		}
	}

	// A missing type or value stays empty, as in the GameResource constructor.
	public static GameResource GetGameResource(Dictionary<string, object> dict) {
		return new GameResource(GetString(dict, "type", string.Empty), GetString(dict, "value", string.Empty), GetInt(dict, "qty"));
	}

	// The game server names the keys type/values/quantity.
	public static GameResource GetGameResourceFromWS(Dictionary<string, object> dict) {
		return new GameResource(GetString(dict, "type", string.Empty), GetString(dict, "values", string.Empty), GetInt(dict, "quantity"));
	}

	// Appends every resource under key, whether it holds a list or a single object.
	public static void GetGameResources(Dictionary<string, object> dict, List<GameResource> list, string key) {
		List<object> jsonList = GetList(dict, key);
		if (jsonList == null) {
			return;
		}
		for (int i = 0; i < jsonList.Count; i++) {
			Dictionary<string, object> jsonResource = jsonList[i] as Dictionary<string, object>;
			if (jsonResource != null) {
				list.Add(GetGameResource(jsonResource));
			}
		}
	}

	public static GameCondition GetGameCondition(Dictionary<string, object> dict) {
		GameCondition condition = new GameCondition();
		condition.resource = GetGameResource(dict);
		condition.conditionOperator = GetString(dict, "operator", GameCondition.DEFAULT_OPERATOR);
		return condition;
	}

	public static CData GetCData(Dictionary<string, object> dict) {
		return new CData(GetString(dict, "type"), GetString(dict, "value"));
	}

	// A friend as the game server sends it: id is the game's id, uid the Facebook id.
	public static FriendData GetFriendData(Dictionary<string, object> dict) {
		FriendData friend = new FriendData();
		friend.appId = GetString(dict, "id");
		friend.facebookId = GetString(dict, "uid");
		friend.name = GetString(dict, "name");
		friend.firstname = GetString(dict, "first_name");
		friend.lastname = GetString(dict, "last_name");
		friend.pictureUrl = GetString(dict, "pic_large");
		friend.pictureUrlSmall = GetString(dict, "pic_square");
		friend.type = GetString(dict, "type");
		friend.story = GetInt(dict, "story");
		return friend;
	}

	public static T FillDescriptible<T>(Dictionary<string, object> dict, T obj) where T : Descriptible {
		obj.id = GetString(dict, "id");
		obj.title = GetString(dict, "title");
		obj.description = GetString(dict, "description");
		return obj;
	}

	static string AsString(object value) {
		if (value is string) {
			return (string)value;
		}
		if (value is bool) {
			return (bool)value ? "true" : "false";
		}
		if (value is long || value is int || value is double || value is float) {
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		return null;
	}

	static bool ToLong(object value, out long result) {
		result = 0;
		if (value is long) {
			result = (long)value;
			return true;
		}
		if (value is int) {
			result = (int)value;
			return true;
		}
		if (value is string && long.TryParse(((string)value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) {
			return true;
		}
		double d;
		if (ToDouble(value, out d)) {
			result = (long)d;
			return true;
		}
		return false;
	}

	static bool ToDouble(object value, out double result) {
		result = 0;
		if (value is double) {
			result = (double)value;
			return true;
		}
		if (value is float) {
			result = (float)value;
			return true;
		}
		if (value is long) {
			result = (long)value;
			return true;
		}
		if (value is int) {
			result = (int)value;
			return true;
		}
		if (value is bool) {
			result = (bool)value ? 1 : 0;
			return true;
		}
		if (value is string) {
			return double.TryParse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}
		return false;
	}

	// true/false, "true"/"false" in any case, and numbers or numeric strings (0 is false).
	static bool ToBool(object value, out bool result) {
		result = false;
		if (value is bool) {
			result = (bool)value;
			return true;
		}
		if (value is string && bool.TryParse(((string)value).Trim(), out result)) {
			return true;
		}
		double d;
		if (ToDouble(value, out d)) {
			result = d != 0;
			return true;
		}
		return false;
	}
}
