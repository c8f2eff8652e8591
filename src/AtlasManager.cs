using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

// Fills NGUI atlases from an atlas description and its texture, both loaded at run time (downloaded level and
// collection atlases). The description is TexturePacker's "JSON (Hash)" export, the one NGUI imports:
// {"frames":{"apple.png":{"frame":{"x":0,"y":0,"w":120,"h":80}}, ...}, "meta":{"image":"atlas.png","size":{"w":2048,"h":2048}}}
// A sprite is named after its frame without the file extension ("apple").
public static class AtlasManager {

	public static void ChangeAtlas(UIAtlas atlas, TextFile atlasFile, Texture texture) {
		Fill(atlas, Json.Deserialize(atlasFile.text) as Dictionary<string, object>, texture);
	}

	// The level atlas of the props and animations prefabs. The level is drawn for the full-size atlas (size, the
	// HD atlas size); an SD description is smaller, so its pixels are drawn larger and the sprites keep their size
	// in the scene. A prefab sprite without an atlas gets a new one, shared by the copies made from the prefab.
	public static void ChangeAtlas(UISprite sprite, TextFile atlasFile, Texture texture, Vector2 size) {
		UIAtlas atlas = sprite.atlas;
		if (atlas == null) {
			atlas = new GameObject("level_atlas").AddComponent<UIAtlas>();
			sprite.atlas = atlas;
		}
		Dictionary<string, object> json = Json.Deserialize(atlasFile.text) as Dictionary<string, object>;
		float width = JsonUtil.GetFloat(JsonUtil.GetDictionary(JsonUtil.GetDictionary(json, "meta"), "size"), "w");
		if (width <= 0 && texture != null) {
			width = texture.width;
		}
		atlas.pixelSize = size.x > 0 && width > 0 ? size.x / width : 1f;
		Fill(atlas, json, texture);
	}

	static void Fill(UIAtlas atlas, Dictionary<string, object> json, Texture texture) {
		Dictionary<string, object> frames = JsonUtil.GetDictionary(json, "frames");
		List<UISpriteData> sprites = new List<UISpriteData>();
		if (frames != null) {
			foreach (KeyValuePair<string, object> pair in frames) {
				Dictionary<string, object> frame = JsonUtil.GetDictionary(pair.Value as Dictionary<string, object>, "frame");
				UISpriteData sprite = new UISpriteData();
				int dot = pair.Key.LastIndexOf('.');
				sprite.name = dot > 0 ? pair.Key.Substring(0, dot) : pair.Key;
				sprite.x = JsonUtil.GetInt(frame, "x");
				sprite.y = JsonUtil.GetInt(frame, "y");
				sprite.width = JsonUtil.GetInt(frame, "w");
				sprite.height = JsonUtil.GetInt(frame, "h");
				sprites.Add(sprite);
			}
		}
		else {
			DebugExt.LogError("atlas description without frames");
		}
		atlas.spriteList = sprites;
		atlas.texture = texture;
		atlas.MarkAsChanged();
	}
}
