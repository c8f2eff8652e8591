using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Levels played in the game scene the host lays out, from the menu's Play (a new player goes into
// chap1_ho1), with taps. The rules of the map's other levels are played by giving chap1_ho1 their data first.
public class GameTests {
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }
	static GameController Gc { get { return Singleton<GameController>.Instance; } }
	static Score Score { get { return Gc.Score; } }
	static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	// Starts the game as a new player and taps Play. like: a level whose rules chap1_ho1 takes; tried: the player
	// already failed it once, so no dialog and no tutorial come first; change: more changes to the data first.
	static string Play(string like = null, bool tried = false, System.Action<LevelDesc> change = null) {
		string data = Harness.StartGame();
		MapDataController map = Singleton<MapDataController>.Instance;
		LevelDesc ld = map.GetLevelDesc("chap1_ho1");
		if (like != null) {
			LevelDesc other = map.GetLevelDesc(like);
			ld.gameplay = other.gameplay;
			ld.blitzTime = other.blitzTime;
			ld.objectToFound = other.objectToFound;
			ld.path = other.path;
			ld.achievements = other.achievements;
			ld.boostsInGame = other.boostsInGame;
			ld.boostsEndGame = other.boostsEndGame;
		}
		if (change != null) change(ld);
		if (tried) Pdc.SaveScore(ld, false, 0);
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(1f);
		if (tried) Continue();
		return data;
	}

	// A player whose save has every level before that story level won and their chapters opened plays the shipped
	// level of that story level from the map.
	static LevelDesc PlayFromMap(int story) {
		Harness.StartGame();
		MapDataController map = Singleton<MapDataController>.Instance;
		foreach (ChapterData chapter in map.map.chapters) {
			if (chapter.levels[0].idStory <= story) Pdc.AddResource(new GameResource("chapter", chapter.id, 1));
			foreach (LevelDesc l in chapter.levels) {
				if (l.idStory >= story) continue;
				Pdc.AddResource(l.rewardsWin);
				Pdc.SaveScore(l, true, l.scoreSteps[1]);
			}
		}
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("levels/level_" + story));
		Assert.True(Scenes.Click("intro_level/btn_play"));
		EngineHost.Wait(1f);
		Continue();
		return map.GetLevelDesc(story);
	}

	// The first level through its dialog, intro and in-game tutorial, which has the apple found.
	static string PlayFirstLevel() {
		string data = Play();
		Scenes.Click("popup_dial/btn_skip");
		EngineHost.Wait(1f);
		Continue();
		Assert.True(Scenes.Click("btn_tuto_ok"));
		Assert.True(Scenes.Click("props/apple"));
		return data;
	}

	static void Continue() {
		Assert.True(Scenes.Click("intro_extro/btn_continue"));
		EngineHost.Wait(1f);
	}

	// An object left to find whose gellule shows no bonus (when there is one): finding it gives no bonus.
	static string Plain() {
		List<Gellule> left = Gc.GelluleManager.m_gellulesHO.FindAll(g => g.Object != null);
		Gellule plain = left.Find(g => g.m_gelluleSprite.spriteName == "fond_popup_intro_level_cadre_noir" && !g.m_bonusSprite.gameObject.activeSelf);
		return left.Count == 0 ? null : ((PropsData)(plain ?? left[0]).Object).id;
	}

	static void FindAll() {
		for (string id = Plain(); id != null; id = Plain()) Assert.True(Scenes.Click("props/" + id));
	}

	static bool InGellule(string id) {
		return Gc.GelluleManager.m_gellulesHO.Exists(g => g.Object is PropsData && ((PropsData)g.Object).id == id);
	}

	static string Objective(int slot) {
		return Harness.Find("objective" + slot).GetComponentInChildren<Objective>().label.text;
	}

	[Fact]
	public void TheFirstLevelsDialogComesBeforeTheIntroItsLinesAdvancingOnTaps() {
		Play();
		Assert.Equal(GameController.eStateGame.dialog, Gc.State);
		Assert.Equal("Eden", Harness.Text("popup_dial/name"));
		Assert.Equal("Hello Player, something is hidden in this room.", Harness.Text("popup_dial/quote"));
		Assert.Null(Harness.Find("popups/intro_extro"));
		Assert.True(Scenes.Click("popup_dial/btn_continue"));
		EngineHost.Wait(0.6f);
		Assert.Equal("Find it before nightfall!", Harness.Text("popup_dial/quote"));
		// A tap on the last line ends the dialog: the intro comes.
		Assert.True(Scenes.Click("popup_dial/btn_continue"));
		EngineHost.Wait(1f);
		Assert.Null(Harness.Find("popups/popup_dial"));
		Assert.Equal(GameController.eStateGame.intro, Gc.State);
		Assert.Equal("180 seconds", Harness.Text("intro_extro/objective3/text"));
	}

	[Fact]
	public void TheFirstLevelsReminderAndInGameTutorialAdvanceOnTheTapsTheyWaitFor() {
		// The in-game popup placed at x 0: it moves there all the same.
		Play(change: ld => ((TutorialData.PopupData)Singleton<TutorialDataController>.Instance.GetTutorialData("tuto_ingame_1")
			.phases[0].steps[1]).position = new Vector2(0, 250));
		Scenes.Click("popup_dial/btn_skip");
		EngineHost.Wait(1f);
		Assert.True(Singleton<TutorialManager>.Instance.IsInTuto);
		Assert.Equal("Reach these objectives to win the level", Harness.Text("tutorial_panel/eden_right/text"));
		Assert.NotNull(Harness.Find("objective1/objective_time(Clone)/tuto_pulse"));
		Continue();
		Assert.Null(Harness.Find("eden_right"));
		Assert.Equal(GameController.eStateGame.game, Gc.State);

		// The in-game tutorial: time stands still until its popup's OK, then only the apple can be tapped.
		Assert.Equal("The names below are the objects to find: tap the apple in the picture", Harness.Text("eden_left/text"));
		Assert.Equal(new Vector3(0, 250, 0), Harness.Find("eden_left").transform.localPosition);
		float elapsed = Score.Elapsed;
		EngineHost.Wait(2f);
		Assert.Equal(elapsed, Score.Elapsed);
		Assert.True(Scenes.Click("btn_tuto_ok"));
		Assert.False(Scenes.Click("props/key"));
		Assert.NotNull(Harness.Find("props/apple/tuto_pulse"));
		Assert.NotNull(Harness.Find("highlight_apple"));
		Assert.True(Scenes.Click("props/apple"));
		Assert.False(Singleton<TutorialManager>.Instance.IsInTuto);
		Assert.Null(Harness.Find("eden_left"));
		Assert.True(Scenes.Click("props/key"));
		EngineHost.Wait(1f);
		Assert.True(Score.Elapsed > elapsed + 0.9f);
	}

	[Fact]
	public void ObjectsTappedInTurnScoreChainCombosAndLeaveTheirGelluleWrongTapsAndPinchesToo() {
		PlayFirstLevel();
		Assert.Equal("1 / 6", Harness.Text("objects_found"));
		// The level is drawn from its files: the key's sprite at its atlas size, its top-left corner where the level
		// data puts it.
		FindObject key = Singleton<SceneManager>.Instance.GetObjectById("key");
		Assert.Equal(60, key.sprite.width);
		Assert.Equal(new Vector3(1030, -750, 0), key.transform.localPosition);
		Assert.Null(Harness.Find("props/lamp"));
		Assert.False(Scenes.Click("props/vase"));

		Assert.True(InGellule("key"));
		Assert.True(Scenes.Click("props/key"));
		// 2 objects, and 500 for the second of the chain.
		Assert.Equal(2500, Score.ScoreFinal);
		Assert.Equal("2", Harness.Text("gauge_combo/label"));
		Assert.Equal("2 / 6", Harness.Text("objects_found"));
		Assert.Equal("key_found", key.sprite.spriteName);
		Assert.False(InGellule("key"));
		// A chain of 2 puts the bronze combo bonus on a gellule: its object, found next, is worth 50,000 more.
		Gellule bronze = Gc.GelluleManager.m_gellulesHO.Find(g => g.m_gelluleSprite.spriteName == "guibas_object2");
		Assert.True(Scenes.Click("props/" + ((PropsData)bronze.Object).id));
		Assert.Equal(54500, Score.ScoreFinal);
		Assert.Equal("+ 50000", Harness.Text("fx_text_up_02/label"));
		EngineHost.Wait(0.6f);
		Assert.Null(Harness.Find("props/key"));

		// A wrong tap breaks the combo; the fourth quick one calms the player down.
		Assert.True(Scenes.Click("background"));
		Assert.Equal("0", Harness.Text("gauge_combo/label"));
		Assert.Equal("Combo broken!", Harness.Text("background/fx_text_up_01/label"));
		Assert.NotNull(Harness.Find("scene/feedback_bad_click"));
		Assert.Equal(4, Score.currentHits);
		Scenes.Click("background");
		Scenes.Click("background");
		Assert.Null(Harness.Find("chill_message"));
		Scenes.Click("background");
		Assert.Equal("Calm down! Look before you tap.", Harness.Text("chill_message"));
		Assert.Equal(54500, Score.ScoreFinal);

		// Pinch zoom, within the configured limits.
		Background bg = Singleton<SceneManager>.Instance.bg;
		PinchGesture.Pinch(100, new Vector2(1024, 768));
		Assert.Equal(1.5f, bg.zoomValue, 3);
		PinchGesture.Pinch(1000, new Vector2(0, 0));
		Assert.Equal(2f, bg.zoomValue);
		PinchGesture.Pinch(-1000, new Vector2(1024, 768));
		Assert.Equal(1f, bg.zoomValue);
		Assert.Equal(Vector3.zero, bg.offsetOrigin.localPosition);
	}

	[Fact]
	public void AllObjectsFoundWinStarsAndRewardsSavedAndTheNextLevelUnlocked() {
		string data = PlayFirstLevel();
		FindAll();
		Assert.Equal(GameController.eStateGame.endMessage, Gc.State);
		Assert.Equal("Finished!", Harness.Text("overlay/fx_end_game/label"));
		// 6 objects, a chain of 6, and 10 a second left per object found (179 s).
		Assert.Equal(6000, Score.scoreObject);
		Assert.Equal(7500, Score.scoreCombo);
		Assert.Equal(10740, Score.scoreTime);
		Assert.Equal(0, Score.scoreSpeed);
		EngineHost.Wait(2.1f);
		Assert.Equal(GameController.eStateGame.bonus, Gc.State);
		EngineHost.Wait(1.5f);
		Assert.Equal(GameController.eStateGame.extro, Gc.State);
		EngineHost.Wait(8f);
		Assert.Equal("24,240", Harness.Text("score_total/value"));
		Assert.Equal("10,740", Harness.Text("detail4/speed"));
		Assert.NotNull(Harness.Find("win/star2"));
		Assert.Null(Harness.Find("win/star3"));
		Assert.Equal("collec1_obj2_on", Harness.Find("win/collectible2").GetComponent<UISprite>().spriteName);

		Assert.Equal(24240, Pdc.GetLevelHighScore("chap1_ho1"));
		// 10 at start, 1 for the win and 1 for the second star; a hint for the first.
		Assert.Equal(12, Pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(4, Pdc.GetCount("booster", "boost_hint_ho"));
		Assert.Equal(1, Pdc.GetCount("collectionObject", "collec1_obj2"));
		Assert.True(Scenes.Click("win/btn_share"));
		EngineHost.Wait(1f);
		Assert.Equal("levelSelection", Scene);

		EngineHost.Quit();
		Harness.StartGame(data);
		MapDataController map = Singleton<MapDataController>.Instance;
		Assert.Equal(2, Pdc.Player.levels.Find(l => l.levelName == "chap1_ho1").stars);
		Assert.Equal(12, Pdc.GetCount("currency", "hardcurrency"));
		Assert.True(Pdc.CheckCondition(map.GetLevelDesc("chap1_vrac1").conditions));
		Assert.False(Pdc.CheckCondition(map.GetLevelDesc("chap1_mutli1").conditions));
	}

	[Fact]
	public void TimeRunningOutEndsTheLevelTheExtroSellsTimeForCurrencyThenTheLoseGivesATip() {
		PlayFirstLevel();
		EngineHost.Wait(181f);
		Assert.Equal("lose", Gc.GameplayBase.ExitType);
		EngineHost.Wait(3.5f);
		Assert.Equal(GameController.eStateGame.extro, Gc.State);
		Assert.Equal("Time is up", Harness.Text("intro_extro/title"));
		Assert.Equal("10,000 points, your score: 1,000", Harness.Text("intro_extro/objective2/text"));
		Assert.Equal("5", Harness.Text("btn_buy/price"));

		// Too little currency: nothing is bought.
		Pdc.Spend(new GameResource("currency", "hardcurrency", 6));
		Assert.True(Scenes.Click("intro_extro/btn_buy"));
		Assert.Equal(4, Pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(GameController.eStateGame.extro, Gc.State);
		// Enough: 15 more seconds.
		Pdc.AddResource(new GameResource("currency", "hardcurrency", 6));
		Assert.True(Scenes.Click("intro_extro/btn_buy"));
		Assert.Equal(5, Pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(GameController.eStateGame.game, Gc.State);
		Assert.False(Gc.GameplayBase.IsEndGame);
		EngineHost.Wait(1.1f);
		Assert.Equal("0:14", Objective(1));

		EngineHost.Wait(15f);
		EngineHost.Wait(3.5f);
		Assert.True(Scenes.Click("intro_extro/btn_quit"));
		EngineHost.Wait(1f);
		Assert.Equal("Level failed", Harness.Text("lose/title"));
		Assert.Equal("Look for the objects listed at the bottom of the screen", Harness.Text("lose/tip"));
		Assert.Equal(1, Pdc.GetLevelNbFails("chap1_ho1"));
		Assert.True(Scenes.Click("lose/btn_quit"));
		EngineHost.Wait(1f);
		Assert.Equal("levelSelection", Scene);
	}

	[Fact]
	public void QuittingMidLevelAsksFirstAndTheIdleWarningEndsTheLevel() {
		LevelDesc level = PlayFromMap(Gameplay.LEVEL_START_WARNING);
		Assert.Equal("ho", level.gameplay);
		Assert.True(Scenes.Click("guiHaut/btn_quit"));
		EngineHost.Wait(0.5f);
		Assert.Equal("Leave the level?", Harness.Text("extro_quit/title"));
		Assert.True(Gc.GameplayBase.IsEndGame);
		Assert.True(Scenes.Click("extro_quit/btn_continue"));
		EngineHost.Wait(1f);
		Assert.False(Gc.GameplayBase.IsEndGame);

		// Idle: the warning shows after 30 s, its gauge runs 10 s, then the level ends.
		EngineHost.Wait(29f);
		Assert.Null(Harness.Find("warning/cont"));
		EngineHost.Wait(1.5f);
		Assert.NotNull(Harness.Find("warning/cont"));
		EngineHost.Wait(10f);
		Assert.Equal("warning", Gc.GameplayBase.ExitType);
		Assert.Equal("You stopped playing", Harness.Text("extro_warning/title"));
		// Continue plays the level again.
		Assert.True(Scenes.Click("extro_warning/btn_continue"));
		EngineHost.Wait(1f);
		Assert.Equal(GameController.eStateGame.intro, Gc.State);
		Continue();
		Assert.True(Scenes.Click("props/" + Plain()));
		Assert.True(Scenes.Click("guiHaut/btn_quit"));
		EngineHost.Wait(0.5f);
		Assert.True(Scenes.Click("extro_quit/btn_quit"));
		EngineHost.Wait(1f);
		Assert.Equal("Level failed", Harness.Text("lose/title"));
		Assert.Equal(1, Pdc.GetLevelNbFails(level.id));
	}

	[Fact]
	public void HitsAreTapsTheirBonusGivesSomeBackAndUnderTheLimitTheyAndSpeedAddToTheScore() {
		Play(null, true, ld => ld.achievements = new List<CData> { new CData("points", "10000"), new CData("hits", "8") });
		Assert.Equal("8", Objective(1));
		Scenes.Click("props/" + Plain());
		Assert.Equal("7", Objective(1));
		// The hits bonus shows on a gellule within 10 s: finding its object gives 2 hits back.
		EngineHost.Wait(10.1f);
		Gellule bonus = Gc.GelluleManager.m_gellulesHO.Find(g => g.m_bonusSprite.gameObject.activeSelf);
		Assert.Equal("Info_Coups", bonus.m_bonusSprite.spriteName);
		Assert.True(Scenes.Click("props/" + ((PropsData)bonus.Object).id));
		Assert.Equal(0, Score.currentHits);
		Assert.Equal("8", Objective(1));
		Scenes.Click("background");
		Scenes.Click("background");
		FindAll();
		Assert.Equal(6, Score.currentHits);
		Assert.Equal("win", Gc.GameplayBase.ExitType);
		Assert.Equal(6000, Score.scoreHit);
		Assert.True(Score.scoreSpeed > 0);
		// The bonus gauges flow into the score, then the extro comes.
		EngineHost.Wait(4.5f);
		Assert.Equal(GameController.eStateGame.extro, Gc.State);

		// Three wrong taps with 3 hits allowed: lost.
		Play(null, true, ld => ld.achievements = new List<CData> { new CData("points", "10000"), new CData("hits", "3") });
		Scenes.Click("background");
		Scenes.Click("background");
		Assert.False(Gc.GameplayBase.IsEndGame);
		Scenes.Click("background");
		Assert.True(Gc.GameplayBase.IsEndGame);
		Assert.Equal("lose", Gc.GameplayBase.ExitType);
		Assert.False(Gc.ObjectiveManager.GetCompletion("hits"));
	}

	[Fact]
	public void ABlitzLevelEndsWhenItsTimeIsUpWithTheEasyComboKeepingItsChainAlive() {
		Play("chap1_ho2", true, ld => {
			Pdc.AddResource(new GameResource("level", "chap1_ho1", 1));
			Pdc.AddResource(new GameResource("booster", "boost_easy_combo", 1));
		});
		Assert.Equal("1:00", Objective(2));
		// The level's own scoring (its spec file): 800 an object, chains broken after 4 s.
		Scenes.Click("props/" + Plain());
		Assert.Equal(800, Score.ScoreFinal);
		Assert.Equal("1", Harness.Text("objects_found"));
		Assert.True(Scenes.Click("boost_time/booster(Clone)"));
		Assert.Equal(0, Pdc.GetCount("booster", "boost_easy_combo"));
		Assert.Equal("0", Harness.Text("boost_time/booster(Clone)/qty"));
		EngineHost.Wait(6f);
		Scenes.Click("props/" + Plain());
		EngineHost.Wait(6f);
		Scenes.Click("props/" + Plain());
		Assert.Equal(3, Score.maxCombo);
		Assert.True(Harness.Find("objective1").GetComponentInChildren<Objective>().checkSprite.enabled);

		EngineHost.Wait(49f);
		Assert.True(Gc.GameplayBase.IsEndGame);
		Assert.Equal("lose", Gc.GameplayBase.ExitType);
		Assert.True(Gc.ObjectiveManager.GetCompletion("combos"));
		Assert.False(Gc.ObjectiveManager.GetCompletion("points"));
	}

	[Fact]
	public void HintBombAndHourglassAreUsedAndCountedThenNoneLeftAsksToBuyOne() {
		Play("chap1_ho3", true, ld => {
			Pdc.AddResource(new GameResource("level", "chap1_ho1", 1));
			Pdc.AddResource(new GameResource("booster", "boost_add_time_ingame", 1));
		});
		Assert.Equal("6", Objective(1));
		Assert.Equal("2:00", Objective(2));

		Assert.True(Scenes.Click("boost_hint/booster(Clone)"));
		Assert.Equal("2", Harness.Text("boost_hint/booster(Clone)/qty"));
		Assert.Equal(2, Pdc.GetCount("booster", "boost_hint_ho"));
		Assert.NotNull(Harness.Find("scene/fx_boost_magnifying_glass"));

		Assert.True(Scenes.Click("boost_bomb/booster(Clone)"));
		Assert.Equal(0, Pdc.GetCount("booster", "boost_bombe"));
		Assert.Equal(1, Score.nbObjectsFound);
		Assert.NotNull(Harness.Find("fx/flash"));

		EngineHost.Wait(20f);
		Assert.True(Scenes.Click("boost_time/booster(Clone)"));
		Assert.Equal(0, Pdc.GetCount("booster", "boost_add_time_ingame"));
		EngineHost.Wait(1.1f);
		Assert.Equal("1:54", Objective(2));

		// None left: the game stops for the buy popup.
		Assert.True(Scenes.Click("boost_bomb/booster(Clone)"));
		Assert.Equal("boost_bombe", AddBooster.buyBoosterId);
		float elapsed = Score.Elapsed;
		EngineHost.Wait(1f);
		Assert.Equal(elapsed, Score.Elapsed);
		Assert.Equal(1, Score.nbObjectsFound);
	}

	[Fact]
	public void WithTheEffectsOffTheHintIsSpentWithoutItsGlass() {
		Play(tried: true, change: ld => Pdc.SHOW_FX = false);
		Assert.True(Scenes.Click("boost_hint/booster(Clone)"));
		Assert.Equal("2", Harness.Text("boost_hint/booster(Clone)/qty"));
		Assert.Null(Harness.Find("scene/fx_boost_magnifying_glass"));
	}

	[Fact]
	public void ABombLevelPutsAsManyBombsAsItsPercentsAsk() {
		// 100% of the six gellules: a bomb on each, of 5 hits (the level's default).
		Play(tried: true, change: ld => { ld.gameplay = "ho_bombe"; ld.bombePercentMin = 100; ld.bombePercentMax = 100; });
		Assert.Equal(6, Gc.GelluleManager.m_gellulesHO.FindAll(g => g.m_bombeLabel.text == "5").Count);
	}

	[Fact]
	public void TheInGameBuyPopupNamesTheBoosterByItsText() {
		Play("chap1_ho3", true, ld => Pdc.AddResource(new GameResource("level", "chap1_ho1", 1)));
		Assert.True(Scenes.Click("boost_time/booster(Clone)"));
		Assert.Equal("Hourglass", Harness.Text("add_booster/title"));
	}

	[Fact]
	public void PastStoryLevel8TheFourthLossOfALevelInOneStartOffersABoosterBeforeTheLosePopup() {
		PlayFromMap(9);
		for (int fail = 1; fail <= 4; fail++) {
			if (fail > 1) {
				Assert.True(Scenes.Click("lose/btn_retry"));
				Assert.True(Scenes.Click("intro_level/btn_play"));
				EngineHost.Wait(1f);
				Continue();
			}
			Assert.True(Scenes.Click("guiHaut/btn_quit"));
			EngineHost.Wait(0.5f);
			Assert.True(Scenes.Click("extro_quit/btn_quit"));
			EngineHost.Wait(1f);
			Assert.Equal(fail == 4, Harness.Find("popup_incentive") != null);
		}
		Assert.Equal("x3", Harness.Text("popup_incentive/qty"));
		Assert.True(Scenes.Click("popup_incentive/btn_close"));
		EngineHost.Wait(0.5f);
		Assert.Equal("Level failed", Harness.Text("lose/title"));
	}

	[Fact]
	public void ALevelWhoseFilesAreAbsentSendsThePlayerToTheDownloadScreen() {
		Harness.StartGame();
		Singleton<MapDataController>.Instance.GetLevelDesc("chap1_ho1").preview = "chap1_ho9";
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(1f);
		Assert.Equal("download_screen", Scene);
		Assert.Equal(1, Pdc.GetChapterIDToDL());
	}
}
