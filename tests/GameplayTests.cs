using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// A level's play: GameplayBase with the game's GUI, objectives and gauges listening to it.
public class GameplayTests {
	// The Gameplay base class as the modes use it; the step after the game (end message, bonuses,
	// popups) is only counted.
	class ProbeGameplay : Gameplay {
		public int steps;

		void Awake() {
			m_gameplayBase = GetComponent<GameplayBase>();
		}

		protected override void NextStep() {
			steps++;
		}
	}

	class Level {
		public GameController gc;
		public GameplayBase gb;
		public ProbeGameplay gameplay;
		public List<PropsData> props = new List<PropsData>();
		public UILabel objectsFound;
		public ChillMessage chill;
		public readonly Dictionary<string, List<int>> sent = new Dictionary<string, List<int>>();
		public readonly List<string> failed = new List<string>();
		public readonly List<string> timeUp = new List<string>();

		public List<int> Sent(string name) {
			return sent.ContainsKey(name) ? sent[name] : new List<int>();
		}

		public PropsData Prop(string id) {
			return props.Find(p => p.id == id);
		}

		public T Find<T>() where T : Objective {
			return UnityEngine.Object.FindObjectOfType<T>();
		}
	}

	static PropsData Prop(string id, int apparition) {
		PropsData p = new PropsData();
		p.id = id;
		p.name = id;
		p.apparition = apparition;
		return p;
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component {
		return Child(parent, name).AddComponent<T>();
	}

	static Gauge AddGauge(GameObject go) {
		go.AddComponent<UISprite>().width = 300;
		return go.AddComponent<Gauge>();
	}

	static GameObject ObjectivePrefab(string type, string className) {
		return EngineHost.BuildAsset("tests/objective_" + type, delegate {
			GameObject go = new GameObject("objective_" + type);
			Objective o = (Objective)go.AddComponent(typeof(Objective).Assembly.GetType(className));
			o.label = go.AddComponent<UILabel>();
			o.checkSprite = Child(go, "check").AddComponent<UISprite>();
			return go;
		});
	}

	// The game scene around GameplayBase, with the level's props; the gameplay is initialised and
	// the objects to find are drawn, as the scene's creation does.
	static Level Play(string gameplay, int objectToFound, float blitzTime, string[] achievements, params PropsData[] props) {
		Level level = new Level();
		level.props.AddRange(props);
		List<GameObject> prefabs = new List<GameObject> {
			ObjectivePrefab("time", "ObjectiveTime"), ObjectivePrefab("points", "ObjectiveScore"),
			ObjectivePrefab("hits", "ObjectiveHit"), ObjectivePrefab("objects", "ObjectiveObj"),
			ObjectivePrefab("combos", "ObjectiveCombo")
		};

		GameObject bonusFX = EngineHost.BuildAsset("tests/fx_bonus", delegate {
			GameObject go = new GameObject("fx_particle_time_left_01");
			go.AddComponent<FXBonusPoints>().duration = 1000;
			return go;
		});

		Harness.Start(delegate {
			PlayerDataController pdc = new GameObject("pdc").AddComponent<PlayerDataController>();
			pdc.Player = new PlayerDesc();
			pdc.Player.levels = new List<PlayerDesc.LevelRank>();
			pdc.playerConfiguration = ScriptableObject.CreateInstance<PlayerConfigurationData>();
			pdc.playerConfiguration.timeBeforeWarning = 60;
			pdc.playerConfiguration.durationWarning = 60;

			LevelDesc ld = ScriptableObject.CreateInstance<LevelDesc>();
			ld.id = "chap1_test1";
			ld.idStory = 1;
			ld.gameplay = gameplay;
			ld.objectToFound = objectToFound;
			ld.blitzTime = blitzTime;
			ld.scoreSteps = new List<int> { 100000, 200000, 300000 };
			ld.boostsInGame = new List<string>();
			ld.achievements = new List<CData>();
			foreach (string a in achievements) {
				string[] kv = a.Split('=');
				ld.achievements.Add(new CData(kv[0], kv[1]));
			}

			ScoreData sd = ScriptableObject.CreateInstance<ScoreData>();
			sd.found_score = 100;
			sd.combo_bonus = 50;
			sd.combo_timeOut = 2000;
			sd.remaining_time = 10;
			sd.time_noPenalty = sd.time_highPenalty = sd.time_MediumPenalty = sd.time_SlowPenalty = 10;
			sd.time_penaltyByMilliSec = sd.time_penaltyMediumByMilliSec = 1;
			sd.time_coefSlowPenalty = 0.9f;
			sd.time_coefScoreBase = 1;

			GameObject game = new GameObject("game");
			level.gc = game.AddComponent<GameController>();
			// Its Start loads the level from files; the test hands it the level instead.
			level.gc.enabled = false;
			game.AddComponent<LevelDescLoader>().PropsData = new List<PropsData>(props);
			level.gb = game.AddComponent<GameplayBase>();
			level.gameplay = game.AddComponent<ProbeGameplay>();
			level.gc.levelDesc = ld;
			level.gc.scoreData = sd;

			GameObject bas = new GameObject("guiBas");
			GUIBas guiBas = bas.AddComponent<GUIBas>();
			GameObject speed = Child(bas, "gaugeSpeed");
			AddGauge(speed);
			guiBas.gaugeSpeed = speed.AddComponent<GaugeSpeed>();
			GameObject score = Child(bas, "gaugeScore");
			AddGauge(score);
			guiBas.gaugeScore = score.AddComponent<GaugeScore>();
			guiBas.gaugeScore.m_stars = new List<UISprite>();
			guiBas.gaugeScore.m_seperators = new List<Transform>();
			for (int i = 0; i < 3; i++) {
				guiBas.gaugeScore.m_stars.Add(Add<UISprite>(score, "star" + i));
				guiBas.gaugeScore.m_seperators.Add(Child(score, "separator" + i).transform);
			}
			guiBas.objectiveManager = Add<ObjectiveManager>(bas, "objectives");
			guiBas.objectiveManager.contObjective1 = Child(bas, "objective1").transform;
			guiBas.objectiveManager.contObjective2 = Child(bas, "objective2").transform;
			guiBas.objectiveManager.prefabs = prefabs;
			guiBas.boostManager = Add<BoostManager>(bas, "boosts");
			guiBas.warning = Add<Warning>(bas, "warning");
			guiBas.warning.cont = Child(guiBas.warning.gameObject, "cont");
			guiBas.warning.cont.SetActive(false);
			guiBas.warning.gauge = AddGauge(guiBas.warning.cont);
			guiBas.tween = bas.AddComponent<TweenPosition>();
			level.gc.guiBas = guiBas;

			GameObject haut = new GameObject("guiHaut");
			GUIHaut guiHaut = haut.AddComponent<GUIHaut>();
			GameObject combo = Child(haut, "gaugeCombo");
			AddGauge(combo);
			guiHaut.gaugeCombo = combo.AddComponent<GaugeCombo>();
			guiHaut.gaugeCombo.m_label = Add<UILabel>(combo, "label");
			guiHaut.gaugeCombo.FXEasyCombo = Child(combo, "fxEasyCombo");
			guiHaut.gaugeCombo.m_anim = combo.AddComponent<Animation>();
			guiHaut.textObjectsFound = Add<TextObjectsFound>(haut, "objectsFound");
			level.objectsFound = guiHaut.textObjectsFound.label = guiHaut.textObjectsFound.gameObject.AddComponent<UILabel>();
			guiHaut.gelluleManager = Add<GelluleManager>(haut, "gellules");
			guiHaut.btnQuit = Child(haut, "quit");
			guiHaut.btnQuit.AddComponent<BoxCollider>();
			guiHaut.tween = haut.AddComponent<TweenPosition>();
			level.gc.guiHaut = guiHaut;

			GameObject origin = new GameObject("offset_origin");
			GameObject picture = Child(Child(origin, "offset_bg"), "background");
			picture.AddComponent<UITexture>();
			Background bg = picture.AddComponent<Background>();
			bg.offsetOrigin = origin.transform;
			bg.offsetBG = picture.transform.parent;
			SceneManager sm = Add<SceneManager>(picture, "scene");
			sm.bg = bg;
			sm.bgCollider = picture.AddComponent<BGCollider>();
			picture.AddComponent<BoxCollider>();
			level.chill = sm.bgCollider.chillMessage = Add<ChillMessage>(picture, "chill");
			level.chill.gameObject.SetActive(false);

			FXManager fx = new GameObject("fx").AddComponent<FXManager>();
			fx.m_scene = sm.gameObject;
			fx.m_background = picture;
			fx.m_overlay = Child(fx.gameObject, "overlay");
			ObjectPool pool = new GameObject("pool").AddComponent<ObjectPool>();
			pool.pools.Add(new ObjectPool.PoolDesc { name = "fx_particle_time_left_01", prefab = bonusFX, count = 1 });
		});
		EngineHost.Frame(1f / 30f);

		foreach (string name in new[] { Constants.UPDATE_SCORE, Constants.UPDATE_NB_OBJECTS, Constants.UPDATE_COMBO, Constants.UPDATE_HIT }) {
			List<int> values = level.sent[name] = new List<int>();
			Singleton<GlobalEventListener>.Instance.AddEventListener<int>(name, values.Add);
		}
		Singleton<GlobalEventListener>.Instance.AddEventListener<Objective>(Constants.OBJECTIVE_FAIL, o => level.failed.Add(o.Type));
		Singleton<GlobalEventListener>.Instance.AddEventListener<Objective>(Constants.TIME_UP, o => level.timeUp.Add(o.Type));

		// GameController.Start, then CreateScene as Gameplay does it.
		level.gb.Init();
		level.gb.ReInit();
		level.gameplay.Init();
		level.gb.ComputeApparitionProps();
		level.gb.CreateRandomListOfObjects();
		level.gb.CreateListObjectsToFind(objectToFound);
		return level;
	}

	static object Call(object target, string method, params object[] args) {
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	[Fact]
	public void FoundObjectsScoreWithCombosAndAreCountedUntilAllAreFound() {
		Level level = Play("ho", 3, 0, new[] { "objects=3" },
			Prop("a", 100), Prop("b", 100), Prop("scenery", 0), Prop("absent", -1), Prop("rare", 1));
		// Only props that can appear are asked; one passed over by the draw fills in.
		List<string> toFind = level.gb.ListObjectToFind.ConvertAll(p => p.id);
		toFind.Sort();
		Assert.Equal(new[] { "a", "b", "rare" }, toFind.ToArray());
		level.gameplay.StartGame();
		Assert.Equal("0 / 3", level.objectsFound.text);

		Assert.False(level.gb.ObjectFound(level.Prop("a")));
		EngineHost.Wait(0.5f);
		Assert.False(level.gb.ObjectFound(level.Prop("b")));
		// The second find within the combo window: 100 + 100 + 50 of combo.
		Assert.Equal(new[] { 100, 250 }, level.Sent(Constants.UPDATE_SCORE).ToArray());
		Assert.Equal(new[] { 1, 2 }, level.Sent(Constants.UPDATE_COMBO).ToArray());
		Assert.Equal(new[] { 1, 2 }, level.Sent(Constants.UPDATE_NB_OBJECTS).ToArray());
		Assert.Equal(new[] { 1, 2 }, level.Sent(Constants.UPDATE_HIT).ToArray());
		Assert.Equal("2 / 3", level.objectsFound.text);
		Assert.False(level.Find<ObjectiveObj>().checkSprite.enabled);

		// The combo gauge drains over the 2 s window, then calls back: the combo is over.
		EngineHost.Wait(2.2f);
		Assert.Equal(new[] { 1, 2, 0 }, level.Sent(Constants.UPDATE_COMBO).ToArray());

		Assert.True(level.gb.ObjectFound(level.Prop("rare")));
		Assert.Equal(350, level.Sent(Constants.UPDATE_SCORE)[2]);
		Assert.Equal(1, level.Sent(Constants.UPDATE_COMBO)[3]);
		Assert.Equal("3 / 3", level.objectsFound.text);
		Assert.True(level.Find<ObjectiveObj>().checkSprite.enabled);
		Assert.Equal(new[] { "a", "b", "rare" }, level.gb.ListObjectFound.ConvertAll(p => p.id).ToArray());

		// Won; at the bonus step the speed bonus flows into the score while the speed gauge empties,
		// then the game moves on to the extro.
		level.gameplay.EndGame(string.Empty);
		Assert.Equal("win", level.gb.ExitType);
		int speed = level.gb.Score.scoreSpeed;
		Assert.True(speed > 0);
		Gauge speedGauge = level.gc.guiBas.gaugeSpeed.GetComponent<Gauge>();
		List<int> scores = level.Sent(Constants.UPDATE_SCORE);
		level.gc.ShowBonus();
		EngineHost.Wait(0.5f);
		Assert.InRange(scores[scores.Count - 1], 351, 349 + speed);
		Assert.InRange(speedGauge.GetValue(), 0.01f, 0.99f);
		Assert.Equal(GameController.eStateGame.bonus, level.gc.State);
		EngineHost.Wait(0.6f);
		Assert.Equal(350 + speed, scores[scores.Count - 1]);
		Assert.Equal(0f, speedGauge.GetValue());
		Assert.Equal(GameController.eStateGame.extro, level.gc.State);
	}

	[Fact]
	public void WrongTapsBreakTheComboCalmThePlayerDownAndUseHitsUntilTheLevelIsLost() {
		Level level = Play("ho", 3, 0, new[] { "hits=5" }, Prop("a", 100), Prop("b", 100), Prop("c", 100));
		GameObject background = level.chill.transform.parent.gameObject;
		List<int> combos = level.Sent(Constants.UPDATE_COMBO);
		List<int> hits = level.Sent(Constants.UPDATE_HIT);
		level.gameplay.StartGame();
		EngineHost.Wait(3.5f);
		level.gb.ObjectFound(level.gb.ListObjectToFind[0]);

		Assert.True(UICamera.Click(background));
		Assert.Equal(new[] { 1, 0 }, combos.ToArray());
		Assert.Equal(new[] { 1, 2 }, hits.ToArray());

		// No live combo to break any more; the third quick wrong tap in a row calms the player down.
		for (int i = 0; i < 2; i++) {
			EngineHost.Wait(0.2f);
			UICamera.Click(background);
		}
		Assert.False(level.chill.gameObject.activeSelf);
		Assert.False(level.gb.IsEndGame);
		EngineHost.Wait(0.2f);
		UICamera.Click(background);
		Assert.True(level.chill.gameObject.activeSelf);
		Assert.Equal(new[] { 1, 0 }, combos.ToArray());
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, hits.ToArray());

		// The fifth hit reaches the hits objective's limit.
		Assert.Equal(new[] { "hits" }, level.failed.ToArray());
		Assert.True(level.gb.IsEndGame);
		Assert.Equal("lose", level.gb.ExitType);
		Assert.False(level.gb.Score.HasWon);
		Assert.Equal(1, level.gameplay.steps);
		EngineHost.Wait(3.1f);
		Assert.False(level.chill.gameObject.activeSelf);
	}

	[Fact]
	public void TheTimeObjectiveCountsDownFailsAndWinsOnceTimeIsAdded() {
		Level level = Play("ho", 2, 0, new[] { "time=3", "points=200" }, Prop("a", 100), Prop("b", 100));
		ObjectiveTime time = level.Find<ObjectiveTime>();
		Assert.Equal("0:03", time.label.text);
		level.gameplay.StartGame();
		level.gb.ObjectFound(level.gb.ListObjectToFind[0]);
		EngineHost.Wait(1.1f);
		Assert.Equal("0:02", time.label.text);
		Assert.Empty(level.failed);

		EngineHost.Wait(2f);
		Assert.Equal(new[] { "time" }, level.failed.ToArray());
		Assert.Equal("0:00", time.label.text);
		Assert.Equal("lose", level.gb.ExitType);

		// The end-game booster: back to play with the elapsed time given back.
		Call(level.gc, "Resume");
		level.gb.Score.AddTime(15f);
		EngineHost.Wait(1f);
		Assert.Single(level.failed);
		Assert.False(level.gb.IsEndGame);

		Assert.True(level.gb.ObjectFound(level.gb.ListObjectToFind[1]));
		level.gameplay.EndGame(string.Empty);
		Assert.Equal("win", level.gb.ExitType);
		Assert.True(level.gb.Score.HasWon);
		Assert.True(level.gb.Score.scoreTime > 0);

		// The combo gauge stops at the end: its drain never calls back.
		int combos = level.Sent(Constants.UPDATE_COMBO).Count;
		EngineHost.Wait(2.5f);
		Assert.Equal(combos, level.Sent(Constants.UPDATE_COMBO).Count);
		Assert.Equal(2, level.gameplay.steps);
	}

	[Fact]
	public void ABlitzLevelEndsWhenItsTimeIsUpAndItsPointsDecide() {
		Level level = Play("ho_blitz", 3, 2, new[] { "points=100" }, Prop("a", 100), Prop("b", 100), Prop("c", 100));
		level.gameplay.StartGame();
		level.gb.ObjectFound(level.gb.ListObjectToFind[0]);
		Assert.Equal("1", level.objectsFound.text);

		EngineHost.Wait(2.1f);
		Assert.Equal(new[] { "time" }, level.timeUp.ToArray());
		Assert.Empty(level.failed);
		Assert.True(level.gb.IsEndGame);
		Assert.Equal("win", level.gb.ExitType);
	}

	[Fact]
	public void GameplayStringsOfTheLevelDataAreClassified() {
		GameController gc = null;
		Harness.Start(delegate {
			GameObject go = new GameObject("game");
			gc = go.AddComponent<GameController>();
			gc.enabled = false;
			gc.levelDesc = ScriptableObject.CreateInstance<LevelDesc>();
			gc.scoreDataRef = new List<ScoreData>();
			foreach (string name in new[] { "ScoreData_HO", "ScoreData_Vrac", "ScoreData_Diff", "ScoreData_Picture", "ScoreData_Puzzle" }) {
				ScoreData sd = ScriptableObject.CreateInstance<ScoreData>();
				sd.name = name;
				gc.scoreDataRef.Add(sd);
			}
		});

		// gameplay, basic gameplay, blitz, bombe, boss, sortilege, score data
		object[][] cases = {
			new object[] { "ho", "ho", false, false, false, false, "ScoreData_HO" },
			new object[] { "ho_bombe", "ho", false, true, false, false, "ScoreData_HO" },
			new object[] { "ho_sortilege", "ho", false, false, false, true, "ScoreData_HO" },
			new object[] { "ho_blitz_boss", "ho", true, false, true, false, "ScoreData_HO" },
			new object[] { "vrac", "vrac", false, false, false, false, "ScoreData_Vrac" },
			new object[] { "mutli_blitz", "mutli", true, false, false, false, "ScoreData_HO" },
			new object[] { "diff_blitz", "diff", true, false, false, false, "ScoreData_Diff" },
			new object[] { "picture", "picture", false, false, false, false, "ScoreData_Picture" },
			new object[] { "puzzle", "puzzle", false, false, false, false, "ScoreData_Puzzle" },
		};
		foreach (object[] c in cases) {
			string g = (string)c[0];
			string basic = (string)c[1];
			Assert.Equal(basic, GameplayBase.BasicGameplay(g));
			Assert.Equal(new object[] { basic == "ho", basic == "vrac", basic == "mutli", basic == "diff", basic == "picture", basic == "puzzle" },
				new object[] { GameplayBase.IsHO(g), GameplayBase.IsVrac(g), GameplayBase.IsMulti(g), GameplayBase.IsDiff(g), GameplayBase.IsPicture(g), GameplayBase.IsPuzzle(g) });
			Assert.Equal(new object[] { c[2], c[3], c[4], c[5] },
				new object[] { GameplayBase.IsBlitz(g), GameplayBase.IsBombe(g), GameplayBase.IsBoss(g), GameplayBase.IsSortilege(g) });
			gc.levelDesc.gameplay = g;
			gc.LoadScoreData();
			Assert.Equal(c[6], gc.scoreData.name);
		}
	}
}
