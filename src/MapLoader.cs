/*
 * Loads the map description once from a JSON resource and rebuilds the chapter list of the shared
 * Map held by MapDataController. Init reads the text at PATH_MAP and hands it to LoadMap. LoadMap
 * can also be called directly with raw text; it replaces map.chapters on every call. Each entry
 * under data.chapters.chapter goes through LoadChapter, which builds a ChapterData with its
 * boosts, barrier, images and LevelDesc objects. Many sections accept either one object or a list
 * of them, checked with JsonUtil.IsList, and both forms end up as a list.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeBex;
using MiniJSON;

public class MapLoader : Singleton<MapLoader> {

	public const string PATH_MAP				= "resource.master.resource.map.map_new";

	protected MapLoader () {}

	/// <summary>
	/// Static, so it is shared by all instances. It is set only after LoadMap returns, so an
	/// exception during loading leaves it false and the next Init tries again.
	/// </summary>
	private static bool mStarted = false;

	public void Init()
	{
		if (!mStarted) {
			TextFile jsonFile = ResourceDataController.Instance.Load<TextFile>(PATH_MAP);
			LoadMap (jsonFile.text);
			mStarted = true;
		}
	}

	public void LoadMap(string file)
	{
		Dictionary<string, object> dico = Json.Deserialize (file) as Dictionary<string, object>;

		// A failed parse is only logged, and execution continues into the lookups below with the
		// null dictionary.
		if (dico == null) {
			DebugExt.Log("Map issue");
		}

		MapDataController mapController = MapDataController.Instance;
		
		// Returns before anything is changed when there is no controller to hold the map.
		if (mapController == null) {
			return;
		}

		// An existing Map object is reused; only its chapters list is replaced below.
		if (mapController.map == null) {
			mapController.map = new Map();
		}
		
		Map map = mapController.map;

		
		Dictionary<string , object> data = JsonUtil.GetDictionary(dico, "data");

		Dictionary<string , object> chaptersDico = JsonUtil.GetDictionary(data, "chapters");
		// A fresh list means a second load discards the earlier chapters instead of appending to
		// them.
		map.chapters = new List<ChapterData>();

		List<object> chaptersList = JsonUtil.GetList(chaptersDico, "chapter");
		// The foreach casts each element to a dictionary, so an element of any other type throws
		// InvalidCastException.
		foreach (Dictionary<string , object> chptr in chaptersList) {
			LoadChapter(map, chptr);
		}
	}

	/// <summary>
	/// Builds one ChapterData from its JSON node and appends it to map.chapters, except for the
	/// show-mode filter at the end.
	/// </summary>
	void LoadChapter(Map map, Dictionary<string , object> jsonChapter) {

		
		ChapterData chapter = new ChapterData();
		chapter = JsonUtil.FillDescriptible(jsonChapter, chapter);
		
		chapter.idStory = JsonUtil.GetInt(jsonChapter, "id_story");
		string bgUrl =  JsonUtil.GetString(jsonChapter, "url");
		// Cuts at the last dot, so "maps/ch1.bg.png" becomes "maps/ch1.bg". The url must contain a
		// '.'; with none, LastIndexOf gives -1 and Substring throws.
		string bg = bgUrl.Substring (0, bgUrl.LastIndexOf ("."));
		chapter.backgroundUrl = bg; 
		chapter.icon = JsonUtil.GetString(jsonChapter, "icon");

		Dictionary<string , object> jsonSection;
		
		jsonSection = JsonUtil.GetDictionary(jsonChapter, "boosts");
		if (jsonSection != null) {

			List<object> jsonBoostList = JsonUtil.GetList(jsonSection, "boost");
			// The capacity is only a hint: null entries are skipped below, so the list can end up
			// shorter than the JSON list.
			chapter.boosts = new List<BoostData>(jsonBoostList.Count);
			
			for (int i = 0; i < jsonBoostList.Count; i++) {
				
				if (jsonBoostList[i] == null) {
					continue;
				}
				
				Dictionary<string , object> jsonBoost = jsonBoostList[i] as Dictionary<string , object>;
				
				BoostData boost = new BoostData();
				boost.id = JsonUtil.GetString(jsonBoost, "id");
				boost.spriteName = JsonUtil.GetString(jsonBoost, "icon");
				boost.x = JsonUtil.GetInt(jsonBoost, "x");
				boost.y = JsonUtil.GetInt(jsonBoost, "y");
				
				chapter.boosts.Add(boost);
			}
		}
		
		// A Barrier is attached even when there is no "barriers" section, so chapter.barrier is
		// not null after this point; its fields then keep their defaults.
		Barrier barrier = new Barrier();
		chapter.barrier = barrier;
		
		jsonSection = JsonUtil.GetDictionary(jsonChapter, "barriers");
		if (jsonSection != null) {
			Dictionary<string , object> jsonBarrier = JsonUtil.GetDictionary(jsonSection, "barrier");
			barrier.spriteName = JsonUtil.GetString(jsonBarrier, "icon");
			barrier.x = JsonUtil.GetInt(jsonBarrier, "x");
			barrier.y = JsonUtil.GetInt(jsonBarrier, "y");
			barrier.id = JsonUtil.GetString(jsonBarrier, "id");
			
			
			barrier.conditions = new List<GameCondition>();
			Dictionary<string , object> jsonConditions = JsonUtil.GetDictionary(jsonBarrier, "conditions");
			// "condition" may be a list or a single object, and both forms fill the same list.
			if (JsonUtil.IsList(jsonConditions, "condition")) {
				List<object> jsonConditionList = JsonUtil.GetList(jsonConditions, "condition");
				for (int j = 0; j < jsonConditionList.Count; j++) {
					Dictionary<string , object> jsonCondition = jsonConditionList[j] as Dictionary<string , object>;
					barrier.conditions.Add(GetCondition(jsonCondition));
				}
			}
			else {
				Dictionary<string , object> jsonCondition = JsonUtil.GetDictionary(jsonConditions, "condition");
				barrier.conditions.Add(GetCondition(jsonCondition));
			}
			
			// Rewards follow the same list-or-single pattern as conditions.
			barrier.rewards = new List<GameResource>();
			Dictionary<string , object> jsonRewards = JsonUtil.GetDictionary(jsonBarrier, "rewards");
			if (JsonUtil.IsList(jsonRewards, "reward")) {
				List<object> jsonRewardList = JsonUtil.GetList(jsonRewards, "reward");
				for (int j = 0; j < jsonRewardList.Count; j++) {
					Dictionary<string , object> jsonReward = jsonRewardList[j] as Dictionary<string , object>;
					barrier.rewards.Add(JsonUtil.GetGameResource(jsonReward));
				}
			}
			else {
				Dictionary<string , object> jsonReward = JsonUtil.GetDictionary(jsonRewards, "reward");
				barrier.rewards.Add(JsonUtil.GetGameResource(jsonReward));
			}
		}
		
		
		
		jsonSection = JsonUtil.GetDictionary(jsonChapter, "images");
		if (jsonSection != null) {
			// Unlike boosts, image entries are not checked for null before use.
			List<object> jsonImageList = JsonUtil.GetList(jsonSection, "image");

			chapter.images = new List<ImageData>(jsonImageList.Count);
			for (int i = 0; i < jsonImageList.Count; i++) {
				ImageData image = new ImageData();
				Dictionary<string , object> jsonImage = jsonImageList[i] as Dictionary<string , object>;
				image.spriteName = JsonUtil.GetString(jsonImage, "icon");
				image.x = JsonUtil.GetInt(jsonImage, "x");
				image.y = JsonUtil.GetInt(jsonImage, "y");
				image.flipX = JsonUtil.GetBool(jsonImage, "flipX");
				image.flipY = JsonUtil.GetBool(jsonImage, "flipY");
				chapter.images.Add(image);
			}
		}
		
		jsonSection = JsonUtil.GetDictionary(jsonChapter, "levels");
		if (jsonSection != null) {
			List<object> jsonLevelList = JsonUtil.GetList(jsonSection, "level");
			
			chapter.levels = new List<LevelDesc>(jsonLevelList.Count);
			for (int i = 0; i < jsonLevelList.Count; i++) {

				// LevelDesc is a ScriptableObject, so Unity requires CreateInstance rather than
				// new.
				LevelDesc level = ScriptableObject.CreateInstance<LevelDesc>();
				Dictionary<string , object> jsonLevel = jsonLevelList[i] as Dictionary<string , object>;

				level.title = JsonUtil.GetString(jsonLevel, "title");
				level.desc = JsonUtil.GetString(jsonLevel, "desc");
				level.id = JsonUtil.GetString(jsonLevel, "id");
				level.gameplay = JsonUtil.GetString(jsonLevel, "gameplay");
				// switchProp is written only when the key exists, otherwise it keeps its current
				// value. The comparison is exact, so "True" gives false.
				if (jsonLevel.ContainsKey("switchProp"))
				{
					level.switchProp = (JsonUtil.GetString(jsonLevel, "switchProp") == "true");
				}
				
				level.idStory = JsonUtil.GetInt(jsonLevel, "id_story");
				level.objectToFound = JsonUtil.GetInt(jsonLevel, "object_to_found");
				
				level.icon = JsonUtil.GetString(jsonLevel, "icon");
				level.path = JsonUtil.GetString(jsonLevel, "path");
				level.preview = JsonUtil.GetString(jsonLevel, "preview");
				if (!string.IsNullOrEmpty(level.path))
				{

					// Turns a slash path into the dot-separated form also used by PATH_MAP, e.g.
					// "levels/ch1/l3" becomes "levels.ch1.l3".
					level.path = level.path.Replace('/', '.');
				}
		
				Dictionary<string , object> jsonPosition = JsonUtil.GetDictionary(jsonLevel, "position");
				level.position = new Vector2(JsonUtil.GetInt(jsonPosition, "x"), JsonUtil.GetInt(jsonPosition, "y"));

				Dictionary<string , object> jsonLevelConditions = JsonUtil.GetDictionary(jsonLevel, "conditions");
				// Unlike barrier conditions, a level gets exactly one condition, read from a
				// single object and with no operator.
				Dictionary<string , object> jsonCondition = JsonUtil.GetDictionary(jsonLevelConditions, "condition");
				GameCondition condition = new GameCondition();
				condition.resource = JsonUtil.GetGameResource(jsonCondition);
				level.conditions = new List<GameCondition>();
				level.conditions.Add(condition);

				List<object> jsonStepList = JsonUtil.GetList(JsonUtil.GetDictionary(jsonLevel, "scores_steps"), "score_step");
				level.scoreSteps = new List<int>();
				for (int j = 0; j < jsonStepList.Count; j++)
				{
					level.scoreSteps.Add(JsonUtil.GetInt((jsonStepList[j] as Dictionary<string , object>),"value"));
				}

				Dictionary<string , object> jsonRewards = JsonUtil.GetDictionary(jsonLevel, "rewards");
				Dictionary<string , object> jsonRewardsItem = JsonUtil.GetDictionary(jsonRewards, "win_rewards");
				level.rewardsWin = new List<GameResource>();
				List<object> jsonRewardList = JsonUtil.GetList(jsonRewardsItem, "reward");
				for (int j = 0; j < jsonRewardList.Count; j++) {
					Dictionary<string , object> jsonReward = jsonRewardList[j] as Dictionary<string , object>;
					GameResource reward = JsonUtil.GetGameResource(jsonReward);
					level.rewardsWin.Add(reward);
				}
				
				jsonRewardsItem = JsonUtil.GetDictionary(jsonRewards, "steps_rewards");
				
				// Each step's rewards go into a fixed field by index: 0 to rewardsStep1, 1 to
				// rewardsStep2, and every index from 2 up to rewardsStep3. With four steps, the
				// fourth step's list is the one kept in rewardsStep3.
				List<object> jsonRewardsStepList = JsonUtil.GetList(jsonRewardsItem, "step");
				for (int j = 0; j < jsonRewardsStepList.Count; j++) {

					Dictionary<string , object> jsonRewardsStep = jsonRewardsStepList[j] as Dictionary<string , object>;
					
					List<GameResource> currentStepRewards = new List<GameResource>();
					if (j == 0)
					{
						// The list is assigned before it is filled. Because it is the same
						// reference, the rewards added below show up in the level field.
						level.rewardsStep1 = currentStepRewards;
					}
					else if (j == 1)
					{

						level.rewardsStep2 = currentStepRewards;
					}
					else
					{
						level.rewardsStep3 = currentStepRewards;
					}
					
					if (JsonUtil.IsList(jsonRewardsStep, "reward")) {
						List<object> jsonStepRewardList = JsonUtil.GetList(jsonRewardsStep, "reward");
						for (int k = 0; k < jsonStepRewardList.Count; k++) {
							GameResource reward = JsonUtil.GetGameResource(jsonStepRewardList[k] as Dictionary<string , object>);
							currentStepRewards.Add(reward);
						}
					}
					else {
						GameResource reward = JsonUtil.GetGameResource(JsonUtil.GetDictionary(jsonRewardsStep, "reward"));
						currentStepRewards.Add(reward);
					}
				}

				// Only one launch cost is read, from costs.launch_costs.cost.
				Dictionary<string , object> jsonCostsItem = JsonUtil.GetDictionary(JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonLevel, "costs"), "launch_costs"), "cost");
				level.costsLaunch = new List<GameResource>();
				level.costsLaunch.Add(JsonUtil.GetGameResource(jsonCostsItem));
				
				Dictionary<string, object> jsonLevelBoosts = JsonUtil.GetDictionary(jsonLevel, "boosts");
				Dictionary<string , object> jsonInGame = JsonUtil.GetDictionary(jsonLevelBoosts, "inGame");
				if (jsonInGame != null)
				{
					// The field is passed by ref so GetBoostList can create the list when it is
					// still null.
					GetBoostList(ref level.boostsInGame, jsonInGame);
				}
				
				Dictionary<string , object> jsonEndGame = JsonUtil.GetDictionary(jsonLevelBoosts, "endGame");
				if (jsonEndGame != null)
				{
					GetBoostList(ref level.boostsEndGame, jsonEndGame);
				}

				level.tags = new List<string>();
				if (jsonLevel.ContainsKey ("tags"))
				{
					 // Only one tag is read, taken from the "#cdata-section" value of tags.tag.
					 level.tags.Add(JsonUtil.GetString(JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonLevel, "tags"), "tag"), "#cdata-section"));
				}

				level.fakeLeaderboard = new List<int>();
				if (jsonLevel.ContainsKey ("fake_leaderboard"))
				{

					List<object> playerList = JsonUtil.GetList(JsonUtil.GetDictionary(jsonLevel, "fake_leaderboard"), "character");
					for (int k = 0; k < playerList.Count; k++) {

						Dictionary<string , object> jsonPlayer = playerList[k] as Dictionary<string , object>;

						int playerId = JsonUtil.GetInt(jsonPlayer, "id");
						// Only each character's id is kept.
						level.fakeLeaderboard.Add(playerId);
					}
				}

				// dialogId is set only when both "dialogs" and its "intro_dialog" entry are
				// present.
				if (jsonLevel.ContainsKey("dialogs") && JsonUtil.GetDictionary(jsonLevel, "dialogs").ContainsKey("intro_dialog")) 
				{
					level.dialogId = JsonUtil.GetString(JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonLevel, "dialogs"), "intro_dialog"), "id");
				}
				
				Dictionary<string, object> jsonAchievements = JsonUtil.GetDictionary(jsonLevel, "achievements");

				// An existing list is cleared and reused rather than replaced.
				if (level.achievements == null) {
					level.achievements = new List<CData>();
				}
				else {
					level.achievements.Clear();
				}

				if (JsonUtil.IsList(jsonAchievements, "achievement")) {
					List<object> jsonAchievementList = JsonUtil.GetList(jsonAchievements, "achievement");
					for (int j = 0; j < jsonAchievementList.Count; j++) {
						Dictionary<string , object> jsonAchievement = jsonAchievementList[j] as Dictionary<string , object>;
						CData conditionDesc = JsonUtil.GetCData(jsonAchievement);
						level.achievements.Add(conditionDesc);
					}
				}
				else {
					level.achievements.Add(JsonUtil.GetCData(JsonUtil.GetDictionary(jsonAchievements, "achievement")));
				}

				level.template 	= JsonUtil.GetInt(jsonLevel, "template");
				level.blitzTime		= JsonUtil.GetInt(jsonLevel, "time_blitz");

				// These helpers write through ref directly into the level fields.
				JsonUtil.ParseFloat(jsonLevel, "sortilege_max_percent", ref level.sortilegePercentMax);
				JsonUtil.ParseFloat(jsonLevel, "sortilege_min_percent", ref level.sortilegePercentMin);
				JsonUtil.ParseBool(jsonLevel, "sortilege_first_letter", ref level.sortilegeFirstLetter);
				JsonUtil.ParseBool(jsonLevel, "sortilege_last_letter", ref level.sortilegeLastLetter);
				
				JsonUtil.ParseFloat(jsonLevel, "bombe_max_percent", ref level.bombePercentMax);
				JsonUtil.ParseFloat(jsonLevel, "bombe_min_percent", ref level.bombePercentMin);
				JsonUtil.ParseInt(jsonLevel, "bombe_max_hit", ref level.bombeMaxHit);
				JsonUtil.ParseInt(jsonLevel, "bombe_min_hit", ref level.bombeMinHit);

				level.vracRandIndex = JsonUtil.GetBool(jsonLevel, "rand_index");
				level.vracStaticPos = JsonUtil.GetBool(jsonLevel, "no_mix_pos");
				level.objInBg = JsonUtil.GetInt(jsonLevel, "nb_object_bg");
				level.diffPositionBg = JsonUtil.GetString(jsonLevel, "positionBg");
				level.diffMirror = JsonUtil.GetBool(jsonLevel, "mirror");
				level.diffSide = JsonUtil.GetString(jsonLevel, "side");
				level.flipX = JsonUtil.GetBool(jsonLevel, "flipX");
				level.flipY = JsonUtil.GetBool(jsonLevel, "flipY");

				chapter.levels.Add(level);
			}
		}

		// In show mode a chapter whose idStory is above 6 is fully parsed but not added: idStory 7
		// is dropped, while 6 is kept.
		if (PlayerDataController.Instance.SHOW_MODE && chapter.idStory > 6) {
			return;
		}

		map.chapters.Add(chapter);
	}

	/// <summary>
	/// Pairs the resource parsed from the node with its "operator" string.
	/// </summary>
	GameCondition GetCondition(Dictionary<string , object> jsonCondition) {
		return new GameCondition(){ resource = JsonUtil.GetGameResource(jsonCondition), conditionOperator = JsonUtil.GetString(jsonCondition, "operator")};
	}

	/// <summary>
	/// Fills a boost id list from either a "boost" list or a single "boost" object. A null list is
	/// created and an existing one is cleared, so the caller's list object is reused when it
	/// already exists.
	/// </summary>
	static void GetBoostList (ref List<string> levelBoosts, Dictionary<string , object> jsonBoosts) 
	{
		if (levelBoosts == null)
		{
			levelBoosts = new List<string>();
		}
		else {
			levelBoosts.Clear();
		}
		
		if (JsonUtil.IsList(jsonBoosts, "boost")) {
			List<object> jsonBoostList = JsonUtil.GetList(jsonBoosts, "boost");
			for (int j = 0; j < jsonBoostList.Count; j++) {
				levelBoosts.Add(JsonUtil.GetString(jsonBoostList[j] as Dictionary<string , object>, "id"));
			}
		}
		else {
			levelBoosts.Add(JsonUtil.GetString(JsonUtil.GetDictionary(jsonBoosts, "boost"), "id"));
		}
	}
}
