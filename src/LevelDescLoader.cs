using System.Collections.Generic;
using System.Reflection;
using MiniJSON;
using UnityEngine;

// Loads the level being played: its description from the map, then its files through ResourceDataController, under
// the ids ResourceLoader.PreloadChapterGraph downloads them to:
// - HO-like levels (ho, vrac, multi, diff): folder resource.master.resource.level_new.graph.<preview>. holding
//   0_bg (png, the background), atlas or atlas_sd (png + txt, see AtlasManager) and level_data (json);
// - puzzle and picture levels: folder resource.master.resource.level_new<path> holding 0_bg only.
// BG stays null while these files are not on the device: the game then opens the download screen.
//
// The level spec file, resource.master.resource.level_new<path> without the last dot (e.g. path "/chap1_ho1" gives
// level_new/chap1_ho1.json), comes with the general data update, not with the chapter download: a level has its
// graphics downloaded only once its spec is there. It holds the level's own scoring when it has one (all the
// fields of ScoreData, which then replaces the gameplay's ScoreData), or nothing: {"scoreData":{"type":"ho",
// "combo_timeOut":3000,"found_score":100, ...}} or {}.
//
// level_data.json: the atlasSize (size of the full-size atlas, HD, that the level is drawn for; sizeAtlas), the
// objects (PropsData) and the animations (AnimData). Positions are pixels of the 2048x1536 picture from its top-left
// corner, y downward, and give the top-left corner of the sprite; the loader turns them to scene units (y up).
// {"atlasSize":{"w":2048,"h":2048},
//  "props":[{"id":"p01","name":"apple","textId":"OBJ_APPLE","stack":10,"apparition":100,
//            "hiddenLayer":{"x":400,"y":300,"spriteName":"apple"},"foundLayer":{"x":390,"y":290,"spriteName":"apple_found"}}],
//  "anims":[{"name":"bird","animType":"random","fps":12,"posX":100,"posY":100,"width":64,"height":64,"depth":5,
//            "framePrefix":"bird_","frameOneId":"01","numFrames":8,"minRandom":2,"maxRandom":5}]}
// apparition is the percent chance that an object is one to find in a game (0: scenery only, negative: not placed);
// stack is the sprite depth; textId the localization key of its name. See AnimInGame for the animations.
public class LevelDescLoader : Singleton<LevelDescLoader> {

	public const string LEVEL_PATH = "resource.master.resource.level_new";
	public const string GRAPH_PATH = LEVEL_PATH + ".graph.";

	public LevelDesc LevelDescription;
	public Texture BG;
	public TextFile AtlasFile;
	public Texture AtlasTexture;
	public Vector2 sizeAtlas;
	public ScoreData mScoreData;
	public List<AnimData> AnimsData;
	public List<PropsData> PropsData;

	private string m_atlasId;
	private string m_bgId;

	public void Init(string level) {
		LevelDescription = Singleton<MapDataController>.Instance.GetLevelDesc(level);
		DebugExt.Log("level " + level + " : " + LevelDescription.gameplay + ", graph " + GetGraphFolder());
	}

	public void Load() {
		ResourceDataController rdc = Singleton<ResourceDataController>.Instance;
		string folder = GetGraphFolder();

		m_atlasId = folder + (SetAtlases.currentResolution == SetAtlases.Resolution.SD ? "atlas_sd" : "atlas");
		AtlasFile = rdc.Load<TextFile>(m_atlasId);
		AtlasTexture = rdc.Load<Texture>(m_atlasId);

		ReadLevelData(Json.Deserialize(rdc.Load<TextFile>(folder + "level_data").text) as Dictionary<string, object>);
		ReadSpec(Json.Deserialize(GetLevelSpecDataFile(LevelDescription.path).text) as Dictionary<string, object>);

		LoadBG();
	}

	public void LoadBG() {
		m_bgId = GetGraphFolder() + "0_bg";
		BG = Singleton<ResourceDataController>.Instance.Load<Texture>(m_bgId);
	}

	public void UnloadLevel(bool b) {
		ResourceDataController rdc = Singleton<ResourceDataController>.Instance;
		if (BG != null) {
			rdc.Unload(BG, m_bgId, b);
		}
		if (AtlasTexture != null) {
			rdc.Unload(AtlasTexture, m_atlasId, b);
		}
		if (AtlasFile != null) {
			rdc.Unload(AtlasFile, m_atlasId, b);
		}
		BG = null;
		AtlasTexture = null;
		AtlasFile = null;
		mScoreData = null;
		PropsData = new List<PropsData>();
		AnimsData = new List<AnimData>();
	}

	public TextFile GetLevelSpecDataFile(string name) {
		return Singleton<ResourceDataController>.Instance.Load<TextFile>(LEVEL_PATH + name.TrimEnd('.'));
	}

	private string GetGraphFolder() {
		if (GameplayBase.IsPuzzle(LevelDescription.gameplay) || GameplayBase.IsPicture(LevelDescription.gameplay)) {
			return LEVEL_PATH + LevelDescription.path;
		}
		return GRAPH_PATH + LevelDescription.preview + ".";
	}

	private void ReadLevelData(Dictionary<string, object> json) {
		Dictionary<string, object> size = JsonUtil.GetDictionary(json, "atlasSize");
		sizeAtlas = new Vector2(JsonUtil.GetFloat(size, "w"), JsonUtil.GetFloat(size, "h"));

		PropsData = new List<PropsData>();
		List<object> list = JsonUtil.GetList(json, "props");
		if (list != null) {
			foreach (object o in list) {
				Dictionary<string, object> jsonProps = o as Dictionary<string, object>;
				PropsData props = new PropsData();
				props.id = JsonUtil.GetString(jsonProps, "id");
				props.name = JsonUtil.GetString(jsonProps, "name");
				props.textId = JsonUtil.GetString(jsonProps, "textId");
				props.stack = JsonUtil.GetInt(jsonProps, "stack");
				props.apparition = JsonUtil.GetInt(jsonProps, "apparition");
				props.hiddenLayer = ReadLayer(JsonUtil.GetDictionary(jsonProps, "hiddenLayer"));
				props.foundLayer = ReadLayer(JsonUtil.GetDictionary(jsonProps, "foundLayer"));
				PropsData.Add(props);
			}
		}

		AnimsData = new List<AnimData>();
		list = JsonUtil.GetList(json, "anims");
		if (list != null) {
			foreach (object o in list) {
				Dictionary<string, object> jsonAnim = o as Dictionary<string, object>;
				AnimData anim = new AnimData();
				anim.name = JsonUtil.GetString(jsonAnim, "name");
				anim.animType = JsonUtil.GetString(jsonAnim, "animType");
				anim.fps = JsonUtil.GetInt(jsonAnim, "fps");
				anim.posX = JsonUtil.GetInt(jsonAnim, "posX");
				anim.posY = -JsonUtil.GetInt(jsonAnim, "posY");
				anim.width = JsonUtil.GetInt(jsonAnim, "width");
				anim.height = JsonUtil.GetInt(jsonAnim, "height");
				anim.depth = JsonUtil.GetInt(jsonAnim, "depth");
				anim.framePrefix = JsonUtil.GetString(jsonAnim, "framePrefix");
				anim.frameOneId = JsonUtil.GetString(jsonAnim, "frameOneId");
				anim.numFrames = JsonUtil.GetInt(jsonAnim, "numFrames");
				anim.minRandom = JsonUtil.GetInt(jsonAnim, "minRandom");
				anim.maxRandom = JsonUtil.GetInt(jsonAnim, "maxRandom");
				AnimsData.Add(anim);
			}
		}
	}

	private static PropsData.ItemLayer ReadLayer(Dictionary<string, object> json) {
		PropsData.ItemLayer layer = new PropsData.ItemLayer();
		layer.position = new Vector2(JsonUtil.GetFloat(json, "x"), -JsonUtil.GetFloat(json, "y"));
		layer.spriteName = JsonUtil.GetString(json, "spriteName");
		return layer;
	}

	// ScoreData fields are ints, floats and a string, read under their own names.
	private void ReadSpec(Dictionary<string, object> json) {
		Dictionary<string, object> jsonScore = JsonUtil.GetDictionary(json, "scoreData");
		mScoreData = null;
		if (jsonScore == null) {
			return;
		}
		mScoreData = ScriptableObject.CreateInstance<ScoreData>();
		mScoreData.name = "ScoreData_" + LevelDescription.id;
		foreach (FieldInfo field in typeof(ScoreData).GetFields()) {
			if (field.FieldType == typeof(int)) {
				field.SetValue(mScoreData, JsonUtil.GetInt(jsonScore, field.Name));
			}
			else if (field.FieldType == typeof(float)) {
				field.SetValue(mScoreData, JsonUtil.GetFloat(jsonScore, field.Name));
			}
			else if (field.FieldType == typeof(string)) {
				field.SetValue(mScoreData, JsonUtil.GetString(jsonScore, field.Name));
			}
		}
	}
}
