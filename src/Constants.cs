/*
 * Holds the game's shared values in one class: message names, objective, resource-type and
 * gameplay tags, tutorial and request names, screen sizes, resource path prefixes and bracketed
 * text markers. Nothing here runs; other code compares against these values or concatenates them.
 * Some members are const and are fixed at compile time; others are plain static fields that are
 * read at run time. Several values are spelled differently from their identifiers, so any match
 * must use the value.
 */
using UnityEngine;

public class Constants{
	public const string UPDATE_NB_OBJECTS_MISSED= "UPDATE_NB_OBJECTS_MISSED";

	public const int NB_CHAPTER_PRELOAD = 1;

	/// <summary>
	/// Unlike the const members, these static fields are neither const nor readonly. Any code can
	/// reassign them while the game runs, and each use reads the current value. They also cannot
	/// serve as switch case labels or attribute arguments, where C# requires constants.
	/// </summary>
	public static  string UPDATE_SCORE = "UPDATE_SCORE";
	public static  string UPDATE_NB_OBJECTS = "UPDATE_NB_OBJECTS";
	public static  string UPDATE_COMBO = "UPDATE_COMBO";
	public static  string UPDATE_HIT = "UPDATE_HIT";

	public static  string UPDATE_CURRENCY ="UPDATE_CURRENCY";
	public static  string UPDATE_ENERGY ="UPDATE_ENERGY";
	public static  string UPDATE_COLLECTION ="UPDATE_COLLECTION";
	public static  string UPDATE_BOOSTER_QUANTITY ="UPDATE_BOOSTER_QUANTITY";
	public static string UPDATE_CONNEXION = "UPDATE_CONNEXION";
	public static string UPDATE_MAILCOUNT = "UPDATE_MAILCOUNT";
	
	public static  string PAUSE_GAME = "PAUSE_GAME";
	public static  string OBJECTIVE_FAIL = "OBJECTIVE_FAIL";
	public static  string TIME_UP= "TIME_UP";
	public static  string BG_HIT= "bg_hit";

	public static  string SHOW_BUY_BOOSTER = "show_buy_booster";

	public static string END_GAME_WARNING  ="end_game_warning";
	
	// Objectives
	public const string OBJECTIVE_TIME = "time";
	public const string OBJECTIVE_BLITZ = "blitz";
	/// <summary>
	/// From here the value differs from the identifier: OBJECTIVE_SCORE holds "points",
	/// OBJECTIVE_HIT holds "hits" and OBJECTIVE_OBJ holds "objects". Comparisons with data must use
	/// these values.
	/// </summary>
	public const string OBJECTIVE_SCORE = "points";
	public const string OBJECTIVE_HIT = "hits";
	public const string OBJECTIVE_OBJ = "objects";
	public const string OBJECTIVE_COMBO = "combos";

	public const string FACEBOOK_PLAYER_LOGGED_IN = "facebookPlayerLoggedIn";
	public const string FACEBOOK_GET_ACCOUNT_COMPLETE = "facebookGetAccountComplete";
	public const string FACEBOOK_GET_ACCOUNT_ERROR = "facebookGetAccountError";
	
	public const string SYNCHRO_PLAYER_DONE = "synchroPlayerDone";
	public const string SYNCHRO_PLAYER_ERROR = "sychroPlayerError";
	public const string LANGUAGE_SET = "LANGUAGE_SET";	
	
	// Types
	public const string TYPE_LEVEL = "level";
	/// <summary>
	/// These values equal the literal tags that WSAuth passes to GetListRes when it groups player
	/// resources ("chapter", "level", "star", "collectionObject", "friend", "collection"). WSAuth
	/// writes its own literals, so changing a value here does not change that grouping.
	/// </summary>
	public const string TYPE_BARRIER = "barrier";
	public const string TYPE_FRIEND = "friend";
	public const string TYPE_STAR = "star";
	public const string TYPE_CHAPTER = "chapter";
	public const string TYPE_DIALOG = "dialog";
	public const string TYPE_CURRENCY = "currency";
	public const string TYPE_SOFTCURRENCY = "softcurrency";
	public const string TYPE_HARDCURRENCY = "hardcurrency";
	public const string TYPE_MOBILE = "mobile";
	public const string TYPE_ENERGY = "energy";
	public const string TYPE_BOOSTER = "booster";
	public const string TYPE_OBJECT_COLLECTION = "collectionObject";
	public const string TYPE_COLLECTION = "collection";
	public const string UNLOCK_CHAPTER = "unlock_chapter";
	
	// Gameplay
	public const string GAMEPLAY_HO = "ho";
	public const string GAMEPLAY_VRAC = "vrac";
	public const string GAMEPLAY_MULTI = "mutli";
	public const string GAMEPLAY_DIFF = "diff";
	public const string GAMEPLAY_PICTURE = "picture";
	public const string GAMEPLAY_PUZZLE = "puzzle";
	public const string DIFF_POSITION_BG_HORIZONTAL = "horizontal";
	public const string DIFF_POSITION_BG_VERTICAL = "vertical";
	public const string DIFF_SIDE_LEFT= "left";
	public const string DIFF_SIDE_RIGHT = "right";
	public const string DIFF_SIDE_UP = "up";
	public const string DIFF_SIDE_DOWN = "down";
	public const string DIFF_SIDE_BOTH = "both";	
	public static string SELECT_PIECE_PUZZLE = "SELECT_PIECE_PUZZLE";

	// Screen
	public static  int SCREEN_WIDTH= 2048;
	/// <summary>
	/// SCREEN_HEIGHT equals SCREEN_WIDTH, while SCREEN_REAL_HEIGHT is 1536, so width by real height
	/// is 2048 by 1536, a 4:3 shape. All three are mutable statics.
	/// </summary>
	public static  int SCREEN_HEIGHT = 2048;
	public static  int SCREEN_REAL_HEIGHT = 1536;

	//maps
	public const string SHOW_CHILL_MESSAGE = "show_chill_message";

	//restore
	public const string ALL_POPUPS_CLOSED = "ALL_POPUPS_CLOSED";

	//Resources path
	public  const string PATH_RESOURCE = "resource.master.resource.";
	/// <summary>
	/// Each of these repeats PATH_RESOURCE's text as its own literal, so editing PATH_RESOURCE
	/// leaves them unchanged. Most end with a dot so that a name can be appended directly;
	/// PATH_TEMPLATE has no trailing dot.
	/// </summary>
	public  const string PATH_TIPS_IMG = "resource.master.resource.tips.img.";
	public  const string PATH_TEMPLATE= "resource.master.resource.config.templatePuzzle";
	public  const string PATH_COLLECTION = "resource.master.resource.collection.img.";
	public  const string PATH_DIAL = "resource.master.resource.dialog.img.";
	/// <summary>
	/// Uses a slash as separator, unlike the dotted keys around it.
	/// </summary>
	public  const string PATH_POPUP_DESC= "popups/";

	public  const string PATH_ATLAS= "resource.master.resource.atlas.";

	//i18n vars
	public const string I18N_VALUE = "[VALUE]";
	public const string I18N_VALUE_QTY = "[VALUE_QTY]";

	//Abandon / Win / Lose
	public const string ABANDON = "abandon";
	public const string WIN = "win";
	public const string LOSE = "lose";
	public const string WARNING = "warning";

	//Catalog
	public const string CATALOG_ITEM_DATA_PREFIX= "resource.master.resource.catalog.";

	//Tutorial
	public const string TUTO_CLICK_REMINDER = "tuto_click_reminder";
	public const string TUTO_CLICK_BTN_POPUP_TUTO = "tuto_click_btn_popup_tuto";
	public const string TUTO_CLICK_PROPS = "tuto_click_props";
	public const string TUTO_CLICK_BOOSTER = "tuto_click_booster";
	public const string TUTO_CLICK_LEVEL = "tuto_click_level";
	public const string TUTO_CLICK_BTN_MAP = "tuto_click_btn_map";
	public const string TUTO_END = "tuto_end";

	//request
	public const string REQUEST_GIFT = "GIFT";
	/// <summary>
	/// These equal the "type" and "request" values in the JSON that WSRequest.RequestsFake returns.
	/// </summary>
	public const string REQUEST_HELP = "HELP";
	public const string REQUEST_NEIGHBOUR = "NEIGHBOUR";
	/// <summary>
	/// WSRequest.ParseRequestDataResponse groups requests by its own literal "FRIEND_CHAP" and does
	/// not use this "FRIEND_" prefix.
	/// </summary>
	public const string REQUEST_FRIEND_CHAP = "FRIEND_";

	//Leaderboard
	public const string LEADERBOARD_UPDATED = "leaderboard_updated";

	public const string CHAPTER_BEGIN = "chapter_begin";
	public const string CHAPTER_FINISH = "chapter_finish";

	//HELP
	public const string HELP_FB = "FB";
	public const string HELP_GOOGLE = "GOOGLE";
	public const string HELP_APPLE = "APPLE";
	public const string CHECK_UPDATE_DONE = "CHECK_UPDATE_DONE";

	//FB
	public const string PERM_INVITE = "user_friends";
	public const string PERM_PUBLISH = "publish_actions";
	public const string ITUNES_APP_ID = "YOUR_ITUNES_APP_ID";


}
