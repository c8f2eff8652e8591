/*
 * Tests the level map and the way into a level. Each test starts the game through Harness, wins
 * levels directly through PlayerDataController, and then taps map objects. The helpers build on
 * each other. StartOnMap starts the game and wins the first level only if it has no high score
 * yet. OpenMap then presses Play and waits for the levelSelection scene. Button finds a level's
 * button by its idStory. Restarts pass the data folder returned by a start back into StartGame
 * after EngineHost.Quit, so saved stars, energy and unlocked chapters are checked across starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The level map and the way into a level, each started as the host starts the game
// and acted through taps, and the rules they rest on. Chapter 1's level count is read from the map.
public class MapTests {
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }
	/// <summary>
	/// Map gives the chapter on screen and turns single levels on or off for the tutorial.
	/// </summary>
	static MapChapterSetter Map { get { return Singleton<MapChapterSetter>.Instance; } }
	/// <summary>
	/// The index is zero-based: Chapter(1) is chapter 2.
	/// </summary>
	static ChapterData Chapter(int index) { return Singleton<MapDataController>.Instance.map.chapters[index]; }
	static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
	/// <summary>
	/// "currency" is read under the id "hardcurrency"; any other type uses its own name as id, so
	/// Count("energy") reads ("energy", "energy").
	/// </summary>
	static int Count(string type) { return Pdc.GetCount(type, type == "currency" ? "hardcurrency" : type); }

	// As the game scene ends a won level: its rewards, then the score.
	static void Win(LevelDesc level, int score) {
		Pdc.AddResource(level.rewardsWin);
		// The rewards are added before the score is saved, the same order the game scene uses.
		Pdc.SaveScore(level, true, score);
	}

	// A player who has won the first level (two stars) presses Play on the menu.
	static string StartOnMap(string data = null, string content = null) {
		data = Harness.StartGame(data, content);
		// The guard keeps a restart with a saved win from winning again and adding the rewards
		// twice; 25000 gives two stars.
		if (Pdc.GetLevelHighScore("chap1_ho1") == 0) Win(Chapter(0).levels[0], 25000);
		return OpenMap(data);
	}

	static string OpenMap(string data) {
		Assert.True(Scenes.Click("btn_play"));
		// Four seconds cover the scene change from the menu; OpenMap returns its argument so it
		// can wrap a restart, as in OpenMap(Harness.StartGame(data)).
		EngineHost.Wait(4f);
		Assert.Equal("levelSelection", Scene());
		return data;
	}

	/// <summary>
	/// Returns null when no such button is shown, as for a level of a chapter not on screen.
	/// </summary>
	static GameObject Button(LevelDesc level) { return Harness.Find("levels/level_" + level.idStory); }

	// A tap on that object, then one frame, as Scenes.Click does.
	static bool Tap(GameObject go) {
		// The result says only whether the tap was taken: a tap on a locked level still returns
		// true, so the tests check what opened separately.
		bool taken = UICamera.Click(go);
		EngineHost.Frame(1f / 30f);
		return taken;
	}

	static bool Shown(string path) { return Harness.Find(path) != null; }

	/// <summary>
	/// activeSelf reads only the child's own flag, whatever its parents' state.
	/// </summary>
	static bool Child(GameObject go, string name) { return go.transform.Find(name).gameObject.activeSelf; }

	/// <summary>
	/// The last chapter's index is the chapter count minus one, 5 with the 6 chapters of the
	/// shipped map.
	/// </summary>
	static ChapterData Last { get { return Chapter(Singleton<MapDataController>.Instance.GetNumberChapter() - 1); } }

	[Fact]
	public void TheMapShowsTheChaptersLevelsWithStarsMarkerBoostAndBarrierAndTheListSwitchesChapters() {
		StartOnMap();
		ChapterData chap1 = Chapter(0);
		// Right after the first win the map opens on chapter 1.
		Assert.Same(chap1, Map.CurrentChapter);
		Assert.Equal("background_chap1", Harness.Find("map/background").GetComponent<UITexture>().mainTexture.name);
		foreach (LevelDesc level in chap1.levels) Assert.Equal(level.icon, Button(level).GetComponent<UISprite>().spriteName);
		GameObject won = Button(chap1.levels[0]), next = Button(chap1.levels[1]), locked = Button(chap1.levels[2]);
		// 25000 on the first level gives exactly two stars: star_2 shown, star_3 hidden, no lock.
		Assert.True(Child(won, "star_2") && !Child(won, "star_3") && !Child(won, "lock"));
		Assert.True(!Child(next, "star_1") && !Child(next, "lock") && Child(locked, "lock"));
		// The marker sits at the fx_position child of the first level not yet won.
		Assert.Equal(next.transform.Find("fx_position").position, Harness.Find("last_level_marker").transform.position);
		// The player's avatar is shown, on the last unlocked level.
		Assert.Equal(next.transform.localPosition, Harness.Find("map/voyager").transform.localPosition);
		Assert.Equal(chap1.boosts[0].spriteName, Harness.Find("boosts/" + chap1.boosts[0].spriteName).GetComponent<UISprite>().spriteName);
		// barrier_01 is the barrier's sprite while it is not reached; later tests see barrier_02
		// once reached and barrier_03 once opened.
		Assert.Equal("barrier_01", Harness.Find("barriers/barrier_01").GetComponent<UISprite>().spriteName);

		// A locked level, or one the tutorial turned off, opens nothing.
		Assert.True(Tap(locked));
		// AbleLevel with false turns the next level off, so its tap is taken but opens no intro.
		Map.AbleLevel(chap1.levels[1].id, false);
		Assert.True(Tap(next));
		Assert.False(Shown("intro_level"));

		// The chapter list: one button per chapter; the last one shows the last chapter, not downloaded yet.
		Assert.True(Scenes.Click("btn_chapter"));
		EngineHost.Wait(1f);
		// Without an index the click selects the last chapter's button.
		Assert.Same(Last, Map.CurrentChapter);
		Assert.Equal("background_chap6", Harness.Find("map/background").GetComponent<UITexture>().mainTexture.name);
		// The switch removes chapter 1's buttons and shows the last chapter's levels.
		Assert.Null(Button(chap1.levels[1]));
		Assert.NotNull(Button(Last.levels[0]));
		Assert.Equal("Chapter 6", Harness.Text("dl_panel/chapter"));
	}

	[Fact]
	public void AChapterButtonDrawsAThreeDigitNumberHundredsLeftOnesRight() {
		Harness.StartGame();
		Win(Chapter(0).levels[0], 25000);
		// idStory is set before OpenMap builds the chapter list, so the buttons are drawn from
		// 123.
		Last.idStory = 123;
		OpenMap(null);
		// The button for the last chapter is picked by its Chapter reference among all
		// SelectChapter objects.
		SelectChapter button = Array.Find(UnityEngine.Object.FindObjectsOfType<SelectChapter>(), b => b.Chapter == Last);
		// The hundreds digit of 123 is 1, drawn with the sprite roulette_chapter_1.
		Assert.Equal("roulette_chapter_1", button.digit100.spriteName);
		Assert.True(button.digit100.transform.localPosition.x < button.digit1.transform.localPosition.x);
	}

	[Fact]
	public void TheMapTutorialLeavesOnlyTheNextLevelToTapThenTheMapGoesOnAndThatLevelWonAnnouncesItsBooster() {
		StartOnMap();
		LevelDesc won = Chapter(0).levels[0], next = Chapter(0).levels[1];
		Assert.Equal("Tap the next level to play it", Harness.Text("tutorial_panel/eden_left/text"));
		// The pulse is placed on the next level's button, the only one the tutorial leaves to tap.
		Assert.NotNull(Harness.Find("level_" + next.idStory + "/tuto_pulse"));
		Assert.True(Tap(Button(won)));
		// During the tutorial the won level's tap is taken but opens nothing.
		Assert.False(Shown("intro_level"));
		Assert.True(Tap(Button(next)));
		EngineHost.Wait(0.5f);
		Assert.True(Shown("intro_level"));
		// Opening the next level's intro ends the tutorial and hides its panel.
		Assert.False(Shown("eden_left"));
		Assert.False(Singleton<TutorialManager>.Instance.IsInTuto);
		// The tutorial's end ends the map's start sequence.
		Assert.False(Pdc.FirstTime);

		// Played and won in the same start: back on the map, the booster that win unlocks is announced.
		Scenes.Click("intro_level/btn_play");
		EngineHost.Wait(1f);
		Scenes.Click("intro_extro/btn_continue");
		EngineHost.Wait(1f);
		// Iterates over a copy, so the loop stays valid even if finding an object changes
		// ListObjectToFind; tapping all the props wins the level.
		foreach (PropsData p in new List<PropsData>(Singleton<GameController>.Instance.GameplayBase.ListObjectToFind)) Scenes.Click("props/" + p.id);
		// Fourteen seconds cover the end of the level and the win screen.
		EngineHost.Wait(14f);
		Assert.True(Scenes.Click("win/btn_share"));
		EngineHost.Wait(5f);
		BoosterData booster = Singleton<EntitiesDataController>.Instance.GetBoostData("boost_add_hits_endgame");
		Assert.Equal(Localization.Get(booster.title), Harness.Text("popup_booster_earned/title"));
		// The announced booster's icon is shown in its "_off" form.
		Assert.Equal(booster.icon + "_off", Harness.Find("popup_booster_earned/icon").GetComponent<UISprite>().spriteName);
		Assert.True(Scenes.Click("popup_booster_earned/btn_close"));
	}

	[Fact]
	public void ALevelOpensItsIntroWhereBoostersAreBoughtAndPlaySpendsEnergyAndOpensTheGame() {
		StartOnMap();
		LevelDesc level = Chapter(0).levels[1];
		string clicked = null;
		// The listener records the level id sent when a level button is tapped, compared below
		// with the chosen level.
		Singleton<GlobalEventListener>.Instance.AddEventListener<string>(Constants.TUTO_CLICK_LEVEL, delegate(string id) { clicked = id; });
		Assert.True(Tap(Button(level)));
		EngineHost.Wait(0.5f);
		Assert.Equal(level.id, Pdc.GetLevel());
		Assert.Equal(level.id, clicked);
		Assert.Equal("Level 2", Harness.Text("intro_level/title"));
		// The target score is shown with a thousands separator.
		Assert.Equal("Objectives 10,000", Harness.Text("intro_level/target"));
		Assert.Equal("Score at least 10,000 points", Harness.Text("intro_level/objective_1"));
		Assert.Equal("Finish in 180 seconds", Harness.Text("intro_level/objective_2"));
		Assert.Equal("preview", Harness.Find("intro_level/preview").GetComponent<UITexture>().mainTexture.name);
		Assert.Equal("boost_loupe_off", Harness.Find("booster_1").GetComponent<UISprite>().spriteName);
		// The bomb booster starts at 1 here; the pack below brings it to 4, so one pack adds 3.
		Assert.Equal("1", Harness.Text("booster_2/qty"));
		Assert.Equal("Player", Harness.Text("leaderboard/row_2/name"));

		// A booster pack bought with currency, then refused when the currency is short.
		int currency = Count("currency");
		Assert.True(Scenes.Click("booster_2"));
		// The pack's price, 5, is checked before buying.
		Assert.Equal("5", Harness.Text("add_booster/price"));
		Assert.True(Scenes.Click("add_booster/btn_buy"));
		EngineHost.Wait(0.5f);
		Assert.Equal(currency - 5, Count("currency"));
		Assert.Equal(4, Pdc.GetCount("booster", "boost_bombe"));
		Assert.Equal("4", Harness.Text("booster_2/qty"));
		Assert.False(Shown("add_booster"));
		// This leaves exactly 4 currency, one short of the price of 5.
		Pdc.Spend(new GameResource("currency", "hardcurrency", Count("currency") - 4));
		Scenes.Click("booster_2");
		// The tap is taken, but with 4 left the purchase is refused: currency and booster count
		// stay as they are and the popup stays open.
		Assert.True(Scenes.Click("add_booster/btn_buy"));
		Assert.Equal(4, Count("currency"));
		Assert.Equal(4, Pdc.GetCount("booster", "boost_bombe"));
		Assert.True(Shown("add_booster"));
		Scenes.Click("add_booster/btn_close");
		EngineHost.Wait(0.5f);

		int energy = Count("energy");
		// The launch costs one energy, checked after the scene change.
		Assert.True(Scenes.Click("intro_level/btn_play"));
		// A second tap during the launch effect neither pays nor launches again.
		Assert.False(Scenes.Click("intro_level/btn_play"));
		EngineHost.Wait(1f);
		Assert.Equal("game", Scene());
		Assert.Equal(energy - 1, Count("energy"));
		Assert.Equal(level.id, Pdc.GetLevel());
	}

	[Fact]
	public void EnergyRunsOutThenRefillsWithTimeAndIsBoughtWithCurrencyUnlessTooPoor() {
		string data = StartOnMap();
		// The maximum comes from the loaded configuration, not a fixed number.
		int max = Pdc.playerConfiguration.energyMaximum;
		Assert.Equal(max, Count("energy"));
		LevelDesc level = Chapter(0).levels[1];
		// Earlier launches: the first one from the maximum starts the refill time.
		Pdc.Spend(new GameResource("energy", "energy", 1));
		// 1 + (max − 2) = max − 1 spent leaves a single energy, which this launch uses.
		Pdc.Spend(new GameResource("energy", "energy", max - 2));
		Tap(Button(level));
		Assert.True(Scenes.Click("intro_level/btn_play"));
		EngineHost.Wait(1f);
		Assert.Equal("game", Scene());
		Assert.Equal(0, Count("energy"));

		// Empty: Play opens the energy shop and the level does not start.
		EngineHost.Quit();
		// The restart is needed so the map is shown again with 0 energy saved.
		OpenMap(Harness.StartGame(data));
		Tap(Button(level));
		Assert.True(Scenes.Click("intro_level/btn_play"));
		EngineHost.Wait(1f);
		Assert.Equal("levelSelection", Scene());
		Assert.Equal("9", Harness.Text("livesPack/price"));

		// One refill delay later the map gives one energy back.
		Pdc.Player.lastEnergyLossTime -= TimeSpan.FromSeconds(Pdc.playerConfiguration.energyRefillDelay).Ticks;
		EngineHost.Quit();
		OpenMap(Harness.StartGame(data));
		Assert.Equal(1, Count("energy"));

		// The shop opens only below the maximum; a pack costs 9 and fills up to the maximum.
		int currency = Count("currency");
		// With 1 energy, below the maximum, the energy button opens the shop.
		Assert.True(Scenes.Click("btn_energy"));
		Assert.True(Scenes.Click("livesPack/btn_buy"));
		EngineHost.Wait(0.5f);
		Assert.Equal(max, Count("energy"));
		Assert.Equal(currency - 9, Count("currency"));
		Assert.False(Shown("livesPack"));
		// At the maximum the same button opens nothing.
		Scenes.Click("btn_energy");
		Assert.False(Shown("livesPack"));
		Pdc.Spend(new GameResource("energy", "energy", 1));
		// Leaving 8 currency, one short of the price of 9, makes the buy below be refused with
		// energy and currency unchanged.
		Pdc.Spend(new GameResource("currency", "hardcurrency", Count("currency") - 8));
		Scenes.Click("btn_energy");
		Assert.True(Scenes.Click("livesPack/btn_buy"));
		Assert.Equal(max - 1, Count("energy"));
		Assert.Equal(8, Count("currency"));
		Assert.True(Shown("livesPack"));
	}

	[Fact]
	public void EnergyRefillsOneUnitPerWholeDelayKeepsTheRestOfTheTimeAndStopsAtTheMaximum() {
		Harness.StartGame();
		int max = Pdc.playerConfiguration.energyMaximum;
		// The refill delay is in seconds in the configuration; loss times are compared in DateTime
		// ticks.
		long delay = TimeSpan.FromSeconds(Pdc.playerConfiguration.energyRefillDelay).Ticks;
		Pdc.Spend(new GameResource("energy", "energy", Count("energy")));
		// 2.5 delays ago: two whole delays give 2 units, and the loss time moves forward by 2 ×
		// delay so the half delay is kept for the next unit.
		long lost = DateTime.Now.Ticks - delay * 5 / 2;
		Pdc.Player.lastEnergyLossTime = lost;
		Pdc.CheckEnergyRefill();
		Assert.Equal(2, Count("energy"));
		Assert.Equal(lost + 2 * delay, Pdc.Player.lastEnergyLossTime);
		// A second check right away still finds under one whole delay, so nothing is added.
		Pdc.CheckEnergyRefill();
		Assert.Equal(2, Count("energy"));

		// 100 delays ago would give 100 units; the count stops at the maximum.
		Pdc.Player.lastEnergyLossTime = DateTime.Now.Ticks - delay * 100;
		Pdc.CheckEnergyRefill();
		Assert.Equal(max, Count("energy"));

		// A loss time ahead of the clock (the clock was set back) starts the count again from now.
		Pdc.Spend(new GameResource("energy", "energy", 1));
		// Three delays ahead of the clock.
		Pdc.Player.lastEnergyLossTime = DateTime.Now.Ticks + delay * 3;
		Pdc.CheckEnergyRefill();
		Assert.Equal(max - 1, Count("energy"));
		// The loss time is brought back to now or earlier, and no energy is added.
		Assert.True(Pdc.Player.lastEnergyLossTime <= DateTime.Now.Ticks);
	}

	[Fact]
	public void IntroBoostersAreTheLevelsUnlockedOnesInTheirFixedSlots() {
		Harness.StartGame();
		LevelDesc first = Chapter(0).levels[0];
		// A won score alone, without the level resource, leaves the bomb locked.
		Pdc.SaveScore(first, true, 15000);
		OpenMap(null);
		Tap(Button(first));
		// With one booster unlocked it takes slot 5 and slots 1 and 2 stay hidden.
		Assert.Equal("boost_loupe_off", Harness.Find("booster_5").GetComponent<UISprite>().spriteName);
		Assert.False(Shown("booster_1") || Shown("booster_2"));

		// Winning the first level unlocks the bomb: two boosters take slots 1 and 2.
		Pdc.AddResource(new GameResource("level", first.id, 1));
		// The intro is closed and opened again so its slots are built from the new resources.
		Scenes.Click("intro_level/btn_close");
		EngineHost.Wait(0.5f);
		Tap(Button(first));
		Assert.Equal("boost_loupe_off", Harness.Find("booster_1").GetComponent<UISprite>().spriteName);
		Assert.Equal("boost_bombe_off", Harness.Find("booster_2").GetComponent<UISprite>().spriteName);
		Assert.False(Shown("booster_5"));
	}

	[Fact]
	public void TheBarrierWithEnoughStarsOpensChapter2() {
		string data = Harness.StartGame();
		List<LevelDesc> levels = Chapter(0).levels;
		// Each level but the last is won with the score at index 2 of its scoreSteps.
		foreach (LevelDesc level in levels) if (level != levels[levels.Count - 1]) Win(level, level.scoreSteps[2]);
		OpenMap(data);
		// Enough stars, but the chapter's last level not won: the barrier is not reached yet.
		Assert.Equal("barrier_01", Harness.Find("barriers/barrier_01").GetComponent<UISprite>().spriteName);
		// Winning the last level is what reaches the barrier; the restart redraws the map with it.
		Win(levels[levels.Count - 1], levels[levels.Count - 1].scoreSteps[2]);
		EngineHost.Quit();
		OpenMap(Harness.StartGame(data));
		Assert.Equal("barrier_02", Harness.Find("barriers/barrier_01").GetComponent<UISprite>().spriteName);
		// Enough stars: the popup offers an OK button and no buy button.
		Assert.True(Scenes.Click("barrier_01"));
		Assert.Equal("Chapter unlocked", Harness.Text("popup_unlock_chapter/title"));
		Assert.Equal("You have enough stars", Harness.Text("popup_unlock_chapter/unlocked"));
		Assert.False(Shown("popup_unlock_chapter/btn_buy"));
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_ok"));
		EngineHost.Wait(2f);
		// Opening the barrier adds the chapter resource chap2 and moves the map to chapter 2.
		Assert.Equal(1, Pdc.GetCount("chapter", "chap2"));
		Assert.Same(Chapter(1), Map.CurrentChapter);
		Assert.Equal("The garden waits", Harness.Text("popup_state_chapter/desc"));
		Assert.Equal("boss_dial_02", Harness.Find("popup_state_chapter/boss").GetComponent<UITexture>().mainTexture.name);
		Assert.False(Shown("popup_unlock_chapter"));
		// Chapter 2's first level is open.
		Scenes.Click("popup_state_chapter/btn_close");
		EngineHost.Wait(0.5f);
		Assert.True(Tap(Button(Chapter(1).levels[0])));
		Assert.Equal("Level 7", Harness.Text("intro_level/title"));

		// Saved: the next start shows chapter 2 and, on chapter 1, the opened barrier.
		EngineHost.Quit();
		OpenMap(Harness.StartGame(data));
		Assert.Same(Chapter(1), Map.CurrentChapter);
		// The button found at grid/btn_chapter brings the map back to chapter 1, where the opened
		// barrier is checked.
		Assert.True(Tap(Harness.Find("grid/btn_chapter")));
		EngineHost.Wait(1f);
		Assert.Equal("barrier_03", Harness.Find("barriers/barrier_01").GetComponent<UISprite>().spriteName);
		Assert.True(Scenes.Click("barrier_01"));
		// The opened barrier (barrier_03) shows no popup when tapped.
		Assert.False(Shown("popup_unlock_chapter"));
	}

	// The level played from the map, its win forced by the game scene's debug popup, then back on the map.
	static void PlayAndWin(LevelDesc level) {
		Assert.True(Tap(Button(level)));
		// The message argument names the failing step if a click is not taken; each step then
		// waits one second.
		foreach (string name in new[] { "intro_level/btn_play", "intro_extro/btn_continue", "btn_debug_game", "popup_debug_game/star3" }) {
			Assert.True(Scenes.Click(name), name);
			EngineHost.Wait(1f);
		}
		Assert.True(Scenes.Click("btn_win"));
		// Twelve seconds cover the forced win and the win screen before sharing.
		EngineHost.Wait(12f);
		Assert.True(Scenes.Click("win/btn_share"));
		EngineHost.Wait(3f);
	}

	[Fact]
	public void TheFirstWinOfAChaptersLastLevelShowsTheChapterCompleteThenItsBarrierAndASecondWinNeither() {
		string data = Harness.StartGame();
		List<LevelDesc> levels = Chapter(0).levels;
		LevelDesc last = levels[levels.Count - 1];
		foreach (LevelDesc level in levels) if (level != last) Win(level, level.scoreSteps[2]);
		OpenMap(data);
		// The promo popup shown on this map visit is closed first so it does not cover the level
		// buttons.
		Assert.True(Scenes.Click("popup_promo/btn_close"));
		EngineHost.Wait(1f);
		PlayAndWin(last);
		// Chapter complete comes first, and its OK leads to the barrier's unlock popup.
		Assert.Equal("Chapter complete", Harness.Text("popup_state_chapter/title"));
		Assert.Equal("The manor has no more secrets", Harness.Text("popup_state_chapter/desc"));
		Assert.True(Scenes.Click("popup_state_chapter/btn_ok"));
		Assert.Equal("Chapter unlocked", Harness.Text("popup_unlock_chapter/title"));
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_close"));
		PlayAndWin(last);
		// A second win of the same last level shows neither popup.
		Assert.False(Shown("popup_state_chapter") || Shown("popup_unlock_chapter"));
	}

	[Fact]
	public void TheBarrierIsClosedUntilReachedThenAsksForStarsOrCurrencyAndTheLastOneEndsTheGame() {
		string data = StartOnMap();
		// Before the barrier is reached its tap opens no popup.
		Assert.True(Scenes.Click("barrier_01"));
		Assert.False(Shown("popup_unlock_chapter"));

		// Reached with too few stars: the missing friends are bought, at 10 each.
		Pdc.AddResource(Chapter(0).barrier.conditions[0].resource);
		EngineHost.Quit();
		OpenMap(Harness.StartGame(data));
		Assert.Equal("barrier_02", Harness.Find("barriers/barrier_01").GetComponent<UISprite>().spriteName);
		Assert.True(Scenes.Click("barrier_01"));
		Assert.Equal("Collect 4 more stars to open the next chapter", Harness.Text("popup_unlock_chapter/star_desc"));
		// With too few stars the popup offers to buy, priced 30, and has no OK button.
		Assert.Equal("30", Harness.Text("popup_unlock_chapter/btn_buy/price"));
		Assert.False(Shown("popup_unlock_chapter/btn_ok"));
		// Its video button opens the free currency popup, whose video adds currency.
		int currency = Count("currency");
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_ask"));
		Assert.True(Scenes.Click("popup_free_emerald/btn_video"));
		// The video adds 2 currency, read against the count taken just before.
		Assert.Equal(currency + 2, Count("currency"));
		Scenes.Click("popup_rewards_ads/btn_close");
		Assert.True(Scenes.Click("barrier_01"));
		currency = Count("currency");
		// With less than 30 the purchase is refused: currency unchanged and chap2 not unlocked.
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_buy"));
		Assert.Equal(currency, Count("currency"));
		Assert.Equal(0, Pdc.GetCount("chapter", "chap2"));
		// Tops the currency up to exactly 30, so the purchase below leaves 0.
		Pdc.AddResource(new GameResource("currency", "hardcurrency", 30 - currency));
		Assert.True(Scenes.Click("popup_unlock_chapter/btn_buy"));
		EngineHost.Wait(2f);
		Assert.Equal(0, Count("currency"));
		Assert.Equal(1, Pdc.GetCount("chapter", "chap2"));
		Assert.Same(Chapter(1), Map.CurrentChapter);

		// Chapter 2's barrier opens the next chapter; the last chapter's, once reached, leads to the end of the game.
		Scenes.Click("popup_state_chapter/btn_close");
		// Reaching chapter 2's barrier uses its own first condition's resource.
		Pdc.AddResource(Chapter(1).barrier.conditions[0].resource);
		EngineHost.Wait(0.5f);
		Assert.True(Scenes.Click("barrier_01"));
		Assert.Equal("Chapter unlocked", Harness.Text("popup_unlock_chapter/title"));
		Scenes.Click("popup_unlock_chapter/btn_close");
		Assert.True(Scenes.Click("btn_chapter"));
		EngineHost.Wait(1f);
		// The last chapter's barrier, once reached, opens the end-of-game popup instead of an
		// unlock.
		Pdc.AddResource(Last.barrier.conditions[0].resource);
		Assert.True(Scenes.Click("barrier_01"));
		Assert.True(Shown("popup_end_game"));
	}

	[Fact]
	public void Chapter2IsDownloadedFromTheContentServerWithProgressThenMarkedDownloaded() {
		string data = StartOnMap();
		// The second argument picks the second matching button, the one for chapter 2.
		Assert.True(Scenes.Click("btn_chapter", 2));
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("dl_panel/btn_download"));
		// After a single frame the download screen is already active.
		EngineHost.Frame(1f / 30f);
		Assert.Equal("download_screen", Scene());
		Assert.Equal("Chapter 2 downloading", Harness.Text("chapter"));
		bool between = false;
		// At most 60 frames on the download screen; between becomes true once a progress text
		// other than 0 % and 100 % is seen.
		for (int i = 0; i < 60 && Scene() == "download_screen"; i++) {
			string progress = Harness.Text("progress");
			between |= progress != "0 %" && progress != "100 %";
			EngineHost.Frame(1f / 30f);
		}
		Assert.True(between);
		EngineHost.Wait(1f);
		Assert.Equal("levelSelection", Scene());
		Assert.Same(Chapter(1), Map.CurrentChapter);
		Assert.False(Shown("dl_panel"));
		foreach (LevelDesc level in Chapter(1).levels) {
			// Each level's preview folder needs its background and its preview image; puzzle
			// levels use preview_puzz.png.
			string folder = Path.Combine(data, "resource/master/resource/level_new/graph", level.preview);
			Assert.True(File.Exists(Path.Combine(folder, "0_bg.png")));
			Assert.True(File.Exists(Path.Combine(folder, GameplayBase.IsPuzzle(level.gameplay) ? "preview_puzz.png" : "preview.png")));
		}

		EngineHost.Quit();
		Harness.StartGame(data);
		// CheckIfChapterDL(2) is false once the chapter is downloaded; after a failed download it
		// stays true.
		Assert.False(Pdc.CheckIfChapterDL(2));
	}

	[Fact]
	public void ADownloadThatCannotReachTheServerShowsTheErrorAndLeavesTheChapterToDownload() {
		// Offline, the screen says so at once.
		Harness.StartGame(null, null, "English", true);
		Win(Chapter(0).levels[0], 25000);
		OpenMap(null);
		Scenes.Click("btn_chapter", 2);
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("dl_panel/btn_download"));
		EngineHost.Wait(0.5f);
		Assert.Equal("No internet connection", Harness.Text("popup_error_connection/desc"));

		// Online, with the content server gone once the map is up.
		string content = Harness.NewFolder();
		Harness.CopyContent(content);
		StartOnMap(null, content);
		Scenes.Click("btn_chapter", 2);
		EngineHost.Wait(1f);
		// The content folder is deleted after the map is up, so the download request fails instead
		// of the start.
		Directory.Delete(content, true);
		Assert.True(Scenes.Click("dl_panel/btn_download"));
		EngineHost.Wait(1f);
		Assert.Equal("The download failed, try again later", Harness.Text("popup_error_download/desc"));
		// The progress stays at 0 % after the failure.
		Assert.Equal("0 %", Harness.Text("progress"));
		Assert.True(Pdc.CheckIfChapterDL(2));
		Scenes.Click("popup_error_download/btn_close");
		EngineHost.Wait(0.5f);
		Assert.True(Scenes.Click("btn_close"));
		EngineHost.Wait(1f);
		// Closing the download screen returns to the map, where the panel still offers chapter 2.
		Assert.Equal("Chapter 2", Harness.Text("dl_panel/chapter"));
	}
}
