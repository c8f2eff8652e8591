using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Level loading and the level's assets: the level's files found, read and drawn; absent files sending the player to
// the download screen; stars, sortilege names and zoom.
public class LevelTests {
	const string LEVEL = "chap1_ho1";

	class Level {
		public ResourceDataController rdc;
		public PlayerDataController pdc;
		public GameController gc;
		public LevelDescLoader loader;
		public SceneManager scene;
		public UIAtlas atlas;
		public string data;
	}

	static LevelDesc Desc(string gameplay) {
		LevelDesc ld = ScriptableObject.CreateInstance<LevelDesc>();
		ld.id = LEVEL;
		ld.gameplay = gameplay;
		ld.idStory = 1;
		ld.path = ".chap1_ho1";
		ld.preview = LEVEL;
		ld.scoreSteps = new List<int> { 1000, 2000, 3000 };
		return ld;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static GameObject PropsPrefab(UIAtlas atlas) {
		GameObject go = new GameObject("props");
		go.AddComponent<UISprite>().atlas = atlas;
		go.AddComponent<BoxCollider>();
		go.AddComponent<TweenAlpha>();
		go.AddComponent<TweenScale>();
		go.AddComponent<TweenPosition>();
		go.AddComponent<FindObject>();
		return go;
	}

	static GameObject AnimPrefab(UIAtlas atlas) {
		GameObject go = new GameObject("anim");
		go.AddComponent<UISprite>().atlas = atlas;
		go.AddComponent<AnimInGame>();
		return go;
	}

	// The game scene's level part: the persistent controllers, the GameController object with its loader, the
	// SceneManager with the zoomable background and the pools of props and animations sharing the level atlas.
	static Level Start(bool withFiles) {
		Level l = new Level();
		l.data = Harness.Start(delegate {
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "test") return;
			GameObject controllers = new GameObject("controllers");
			UnityEngine.Object.DontDestroyOnLoad(controllers);
			l.rdc = controllers.AddComponent<ResourceDataController>();
			l.rdc.applicationResources = ScriptableObject.CreateInstance<ResourcesData>();
			l.rdc.resourceNotNeed = ScriptableObject.CreateInstance<ResourcesData>();
			MapDataController mdc = controllers.AddComponent<MapDataController>();
			ChapterData chapter = new ChapterData();
			chapter.idStory = 1;
			chapter.levels = new List<LevelDesc> { Desc("ho") };
			mdc.map = new Map();
			mdc.map.chapters = new List<ChapterData> { chapter };
			l.pdc = controllers.AddComponent<PlayerDataController>();
			l.pdc.playerConfiguration = ScriptableObject.CreateInstance<PlayerConfigurationData>();
			l.pdc.Player = new PlayerDesc();
			l.pdc.Player.currentLevelName = LEVEL;

			GameObject game = new GameObject("game");
			l.loader = game.AddComponent<LevelDescLoader>();
			game.AddComponent<GameplayBase>();
			l.gc = game.AddComponent<GameController>();

			l.atlas = new GameObject("level_atlas").AddComponent<UIAtlas>();
			GameObject propsPrefab = EngineHost.BuildAsset("props", delegate { return PropsPrefab(l.atlas); });
			GameObject animPrefab = EngineHost.BuildAsset("anim", delegate { return AnimPrefab(l.atlas); });
			ObjectPool pool = new GameObject("pool").AddComponent<ObjectPool>();
			pool.pools.Add(new ObjectPool.PoolDesc { name = "hidden_object", prefab = propsPrefab, count = 2 });
			pool.pools.Add(new ObjectPool.PoolDesc { name = "anim_in_game", prefab = animPrefab, count = 0 });

			GameObject origin = new GameObject("offset_origin");
			GameObject offset = Child(origin, "offset_bg");
			GameObject picture = Child(offset, "background");
			picture.AddComponent<UITexture>();
			Background bg = picture.AddComponent<Background>();
			bg.offsetOrigin = origin.transform;
			bg.offsetBG = offset.transform;
			GameObject sceneGo = Child(picture, "scene");
			l.scene = sceneGo.AddComponent<SceneManager>();
			l.scene.bg = bg;
			l.scene.propsPrefab = propsPrefab;
			l.scene.animPrefab = animPrefab;
			l.scene.propsParent = Child(sceneGo, "props").transform;
			l.scene.bgCollider = picture.AddComponent<BGCollider>();
		});
		if (withFiles) {
			string from = Path.Combine(AppContext.BaseDirectory, "data", "level");
			foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
				string to = Path.Combine(l.data, Path.GetRelativePath(from, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
		}
		l.rdc.ReInitListResources();
		return l;
	}

	static FindObject Placed(string id) {
		return Singleton<SceneManager>.Instance.GetObjectById(id);
	}

	[Fact]
	public void LevelFilesAreReadAndTheLevelIsDrawnFromThem() {
		SetAtlases.currentResolution = SetAtlases.Resolution.HD;
		Level l = Start(true);
		// The game stops at its own Start: this test drives the loader and the scene itself.
		l.gc.enabled = false;
		l.loader.Init(LEVEL);
		l.loader.Load();

		Assert.Equal(LEVEL, l.loader.LevelDescription.id);
		Assert.Equal(2048, l.loader.BG.width);
		Assert.Equal(new Vector2(512, 256), l.loader.sizeAtlas);
		Assert.Equal(new[] { "p01", "p02", "p03" }, l.loader.PropsData.ConvertAll(p => p.id).ToArray());
		PropsData apple = l.loader.PropsData[0];
		Assert.Equal("Apple", apple.name);
		Assert.Equal("OBJ_APPLE", apple.textId);
		Assert.Equal(new Vector2(400, -300), apple.hiddenLayer.position);
		Assert.Equal("apple_found", apple.foundLayer.spriteName);
		Assert.Equal(-1, l.loader.PropsData[2].apparition);
		// The spec file's scoring replaces the gameplay's.
		Assert.Equal(150, l.loader.mScoreData.found_score);
		Assert.Equal(0.5f, l.loader.mScoreData.gain_ratio);

		l.gc.levelDesc = l.loader.LevelDescription;
		l.scene.Init();
		l.scene.InitGraphs();
		l.scene.ShowObjectsInScene();
		l.scene.ShowAnimationsInScene(l.loader.AnimsData);

		UITexture picture = l.scene.bg.GetComponent<UITexture>();
		Assert.Same(l.loader.BG, picture.mainTexture);
		Assert.Equal(2048, picture.width);
		Assert.Equal(8, l.atlas.spriteList.Count);
		Assert.Same(l.loader.AtlasTexture, l.atlas.texture);
		// Placed objects: sprite from the level atlas at its size there, top-left corner at the layer position.
		Assert.Null(Placed("p03"));
		UISprite key = Placed("p02").sprite;
		Assert.Equal("key", key.spriteName);
		Assert.Equal(60, key.width);
		Assert.Equal(100, key.height);
		Assert.Equal(new Vector3(1030, -750, 0), key.transform.localPosition);
		Assert.Equal(12, key.depth);

		// The animation plays its three frames at 10 fps, then waits its pause (1 s) on the first frame.
		UISprite bird = l.scene.propsParent.GetComponentsInChildren<AnimInGame>()[0].GetComponent<UISprite>();
		Assert.Equal("bird", bird.name);
		Assert.Equal(new Vector3(132, -232, 0), bird.transform.localPosition);
		Assert.Equal("bird_01", bird.spriteName);
		EngineHost.Wait(1.05f);
		Assert.Equal("bird_01", bird.spriteName);
		EngineHost.Wait(0.1f);
		Assert.Equal("bird_02", bird.spriteName);
		EngineHost.Wait(0.1f);
		Assert.Equal("bird_03", bird.spriteName);
		EngineHost.Wait(0.1f);
		Assert.Equal("bird_01", bird.spriteName);
		EngineHost.Wait(0.5f);
		Assert.Equal("bird_01", bird.spriteName);

		// On an SD device the level takes atlas_sd (half-size pixels): the sprites keep their size in the scene.
		l.loader.UnloadLevel(true);
		Assert.Null(l.loader.BG);
		SetAtlases.currentResolution = SetAtlases.Resolution.SD;
		try {
			l.loader.Load();
			Assert.Equal(256, l.loader.AtlasTexture.width);
			l.scene.InitGraphs();
			l.scene.ReInit();
			l.scene.ShowObjectsInScene();
			Assert.Equal(60, Placed("p02").sprite.width);
			Assert.Equal(30, l.atlas.GetSprite("key").width);
		}
		finally {
			SetAtlases.currentResolution = SetAtlases.Resolution.HD;
		}
	}

	[Fact]
	public void LevelWhoseFilesAreAbsentSendsThePlayerToTheDownloadScreen() {
		Level l = Start(false);
		// The spec file is not there either: the chapter download would skip this level.
		Assert.Equal(string.Empty, l.loader.GetLevelSpecDataFile(".chap1_ho1").text);
		EngineHost.Frame(1f / 30f);
		Assert.Null(l.loader.BG);
		EngineHost.Frame(1f / 30f);
		Assert.Equal("download_screen", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(1, l.pdc.GetChapterIDToDL());
		Assert.True(l.pdc.WasInLevel);
	}

	[Fact]
	public void StarsFollowTheScoreSteps() {
		LevelDesc ld = Desc("ho");
		Assert.Equal(0, FacebookUtil.GetStepFromScore(ld, 999));
		Assert.Equal(1, FacebookUtil.GetStepFromScore(ld, 1000));
		Assert.Equal(2, FacebookUtil.GetStepFromScore(ld, 2999));
		Assert.Equal(3, FacebookUtil.GetStepFromScore(ld, 50000));
	}

	[Fact]
	public void SortilegeNamesLoseTheLevelsShareOfLettersKeepingTheAskedOnes() {
		LevelDesc ld = Desc("ho_sortilege");
		ld.sortilegePercentMin = 50;
		ld.sortilegePercentMax = 50;
		ld.sortilegeFirstLetter = true;
		ld.sortilegeLastLetter = true;
		for (int i = 0; i < 20; i++) {
			string text = HOSortilege.obfuscateText("Red apple", ld);
			Assert.Equal(9, text.Length);
			Assert.Equal('R', text[0]);
			Assert.Equal(' ', text[3]);
			Assert.Equal('e', text[8]);
			// 8 letters, half of them hidden; the shown ones stay in place
			Assert.Equal(4, text.Split('_').Length - 1);
			for (int c = 0; c < text.Length; c++) {
				Assert.True(text[c] == '_' || text[c] == "Red apple"[c]);
			}
		}
		ld.sortilegePercentMin = 0;
		ld.sortilegePercentMax = 0;
		Assert.Equal("Red apple", HOSortilege.obfuscateText("Red apple", ld));
	}

	[Fact]
	public void PinchZoomStaysWithinTheConfiguredLimitsAndKeepsThePointUnderTheFingers() {
		Level l = Start(false);
		l.gc.enabled = false;
		l.pdc.playerConfiguration.zoomMax = 2;
		l.pdc.playerConfiguration.zoomFactor = 0.005f;
		Background bg = l.scene.bg;
		Vector2 fingers = new Vector2(1200, 900);

		// Zoom is off outside HO and multi levels.
		bg.EnableZoom = false;
		bg.SetZoom(100, fingers);
		Assert.Equal(1f, bg.zoomValue);

		bg.EnableZoom = true;
		Vector2 before = BGCollider.GetPositionTouch2(fingers);
		bg.SetZoom(100, fingers);
		Assert.Equal(1.5f, bg.zoomValue, 3);
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), bg.transform.localScale);
		Vector2 after = BGCollider.GetPositionTouch2(fingers);
		Assert.Equal(before.x, after.x, 2);
		Assert.Equal(before.y, after.y, 2);

		bg.SetZoom(1000, fingers);
		Assert.Equal(2f, bg.zoomValue);
		bg.SetZoom(-1000, fingers);
		Assert.Equal(1f, bg.zoomValue);
		Assert.Equal(0f, bg.offsetOrigin.localPosition.x);
		Assert.Equal(0f, bg.offsetOrigin.localPosition.y);

		// Zoomed in at one corner, out at the other: the picture still covers the whole screen.
		bg.SetZoom(200, new Vector2(0, 0));
		bg.SetZoom(-160, new Vector2(2048, 1536));
		Assert.Equal(1.2f, bg.zoomValue, 3);
		Vector2 bottomLeft = BGCollider.GetPositionTouch2(new Vector2(0, 0));
		Vector2 topRight = BGCollider.GetPositionTouch2(new Vector2(2048, 1536));
		Assert.True(bottomLeft.x >= -0.01f && bottomLeft.y >= -1536.01f);
		Assert.True(topRight.x <= 2048.01f && topRight.y <= 0.01f);

		bg.ResetZoom();
		Assert.Equal(1f, bg.zoomValue);
		Assert.Equal(Vector3.one, bg.transform.localScale);
	}

	[Fact]
	public void PuzzleTemplatesGiveTheirBordersAndPieceSize() {
		TemplatesPuzzle templates = new TemplatesPuzzle();
		templates.Parse("{\"grids\":{\"grid\":[{\"id\":\"1\",\"offsetLeft\":124,\"offsetRight\":\"120\",\"offsetTop\":274,\"offsetBottom\":270,\"widthPiece\":360.5,\"heightPiece\":300}]}}");
		TemplatePuzzle t = templates.GetTemplate("1");
		Assert.Equal(124, t.offsetLeft);
		Assert.Equal(120, t.offsetRight);
		Assert.Equal(274, t.offsetTop);
		Assert.Equal(270, t.offsetBottom);
		Assert.Equal(360.5f, t.widthPiece);
		Assert.Equal(300f, t.heightPiece);
	}
}
