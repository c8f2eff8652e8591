using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;
using Xunit;

// Jobs J21, J22, J27, J28, J29 and J32 (shop, ads, promotions, collections, daily bonus, achievements, debug tools),
// each started as the host starts the game and acted through taps, and the rules they rest on. A player's progress
// before a test comes through the game's own save (its wins and fails), as the game records them.
public class ShopTests {
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }
	static LevelDesc Level(string id) { return Singleton<MapDataController>.Instance.GetLevelDesc(id); }
	static int Currency { get { return Pdc.GetCount("currency", "hardcurrency"); } }
	static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
	static bool Shown(string path) { return Harness.Find(path) != null; }

	static void Tap(string name, float wait = 0.5f) {
		Assert.True(Scenes.Click(name), name);
		EngineHost.Wait(wait);
	}

	// As the game scene ends a won level: its rewards, then a score worth the stars given.
	static void Win(string id, int stars) {
		Pdc.AddResource(Level(id).rewardsWin);
		Pdc.SaveScore(Level(id), true, Level(id).scoreSteps[stars - 1]);
	}

	static void OpenMap() {
		Tap("btn_play", 1f);
		Assert.Equal("levelSelection", Scene);
	}

	static string Restart(string data) {
		EngineHost.Quit();
		return Harness.StartGame(data);
	}

	// From the map: the level's intro, then Play, then the game's intro.
	static void PlayFromMap(LevelDesc level) {
		Tap("levels/level_" + level.idStory);
		Tap("intro_level/btn_play", 1f);
		Tap("intro_extro/btn_continue", 1f);
	}

	// Quits the level being played: the lose popup comes.
	static void QuitLevel() {
		Tap("guiHaut/btn_quit");
		Tap("extro_quit/btn_quit", 1f);
	}

	// The debug popup of the game scene ends the level: a win with the stars given, or a loss.
	static void ForceEnd(bool win, int stars = 3) {
		Tap("btn_debug_game");
		Scenes.Click("popup_debug_game/star" + stars);
		Tap(win ? "btn_win" : "btn_lose", 12f);
	}

	// The diagnostics the game and the stand-ins write while act runs.
	static string Logged(Action act) {
		TextWriter err = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { act(); } finally { Console.SetError(err); }
		return log.ToString();
	}

	static IAchievement[] Achievements() {
		IAchievement[] list = null;
		Social.LoadAchievements(delegate(IAchievement[] a) { list = a; });
		return list;
	}

	static string[] Texts(string parent, params string[] names) {
		return Array.ConvertAll(names, n => Harness.Text(parent + "/" + n));
	}

	[Fact]
	public void J21_ALostLevelAndTheMapOpenTheShopOfFivePacksWhereAnUnpaidPurchaseGrantsNothing() {
		Harness.StartGame();
		for (int i = 0; i < CinematicLose.NB_FAIL_SHOW_BUY_LEVEL; i++) Pdc.SaveScore(Level("chap1_ho1"), false, 0);
		Pdc.Spend(new GameResource("currency", "hardcurrency", 6));
		Tap("btn_play", 1f);
		Tap("intro_extro/btn_continue", 1f);
		QuitLevel();
		Assert.Equal("10", Harness.Text("lose/btn_buy_level/price"));
		Tap("lose/btn_buy_level");
		string[] counts = { "10", "25", "60", "130", "300" }, prices = { "0.99", "1.99", "4.99", "9.99", "19.99" };
		for (int i = 0; i < 5; i++)
			Assert.Equal(new[] { counts[i], prices[i] + " USD" }, Texts("emeraldPack/pack_" + (i + 1), "count", "price"));

		// The billing answers unpaid: the shop closes and nothing is granted.
		Tap("emeraldPack/pack_1", 1f);
		Assert.False(Shown("emeraldPack"));
		Assert.Equal(4, Currency);

		// A purchase the store reports paid grants its pack and shows it; then the level can be bought.
		Billing.MarkPaidForTest("pack_hc_2");
		Tap("lose/btn_buy_level");
		Tap("emeraldPack/pack_2", 1f);
		Assert.Equal(29, Currency);
		Assert.Equal(1, Pdc.Player.transactionData.count);
		Assert.Equal("Bag of emeralds", Harness.Text("popup_payment_feedback/title"));
		Tap("popup_payment_feedback/btn_close");
		Tap("lose/btn_buy_level", 1f);
		Assert.Equal(19, Currency);
		Assert.Equal(1, Pdc.GetCount("level", "chap1_ho1"));

		Assert.Equal("levelSelection", Scene);
		Tap("btn_shop");
		Assert.Equal("300", Harness.Text("emeraldPack/pack_5/count"));
	}

	// Won: chap1_ho1 and chap1_vrac1 (story 3); failed last: chap1_mutli1, so the next map visits bring no new level.
	static string PromoPlayer() {
		string data = Harness.StartGame();
		Win("chap1_ho1", 2);
		Win("chap1_vrac1", 2);
		Pdc.SaveScore(Level("chap1_mutli1"), false, 0);
		return data;
	}

	[Fact]
	public void J21_TheMapShowsThePromoOnceThenOnlyFromItsFxAndASalesEventOnALaterVisit() {
		string data = PromoPlayer();
		OpenMap();
		Assert.Equal(new[] { "Emerald offer", "3.99 USD", "1.99" }, Texts("popup_promo", "title", "old_price", "price"));
		Assert.Equal("sales_event_macaron_50", Harness.Find("popup_promo/discount").GetComponent<UISprite>().spriteName);
		Tap("popup_promo/btn_close");
		Assert.False(Shown("popup_promo"));

		// Another visit of the map (chapter 2): the sales event, once.
		Tap("btn_chapter", 1f);
		Assert.Equal(new[] { "Chest of emeralds", "Buy for 4.99" }, Texts("popup_sales_event", "title", "btn_buy/label"));
		Tap("popup_sales_event/btn_close");
		Tap("btn_chapter", 1f);
		Assert.False(Shown("popup_sales_event"));

		// Started again within a day: no popup, the FX offers the promo.
		Restart(data);
		OpenMap();
		Assert.False(Shown("popup_promo"));
		Tap("fx_promo");
		Assert.Equal("Emerald offer", Harness.Text("popup_promo/title"));
		Tap("btn_chapter", 1f);
		Assert.False(Shown("popup_sales_event"));
	}

	static void PromoShownHoursAgo(double hours) {
		foreach (PlayerDesc.PromotionData p in Pdc.Player.promotions)
			p.date = DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	[Fact]
	public void APromoNeedsItsConditionDatesAndCarenceComesBackAfterItsGapAndNotOnceSold() {
		PromoPlayer();
		SalesEventDataController sales = Singleton<SalesEventDataController>.Instance;
		Pdc.Player.story = 2;
		Assert.Equal(0, sales.CheckPromoAvailable(true));
		Pdc.Player.story = 3;
		Assert.Equal(2, sales.CheckPromoAvailable(true));
		EngineHost.Wait(0.5f);
		Assert.True(Shown("popup_promo"));
		// Within its run: at a start only the FX; asked for, the popup.
		Assert.Equal(1, sales.CheckPromoAvailable(true));
		Assert.Equal(2, sales.CheckPromoAvailable(false));

		// Its run (a day) over: it starts again once the carence (an hour) has passed.
		PromoShownHoursAgo(24.5);
		Assert.Equal(0, sales.CheckPromoAvailable(true));
		PromoShownHoursAgo(26);
		Assert.Equal(2, sales.CheckPromoAvailable(true));
		PromoShownHoursAgo(26);
		sales.GetPromoById("PROMO_1").dateEnd = DateTime.Now.AddMinutes(-1);
		Assert.Equal(0, sales.CheckPromoAvailable(true));
		sales.GetPromoById("PROMO_1").dateEnd = DateTime.Now.AddDays(1);

		// Bought from its popup: the confirmation shows the pack, and it is never offered again.
		PopupManager.CloseAllPopups();
		EngineHost.Wait(0.5f);
		Assert.Equal(2, sales.CheckPromoAvailable(false));
		EngineHost.Wait(0.5f);
		Billing.MarkPaidForTest("pack_hc_promo_1");
		int currency = Currency;
		Tap("popup_promo/btn_buy");
		Assert.Equal(currency + 50, Currency);
		Assert.True(Shown("popup_confirmation"));
		PromoShownHoursAgo(26);
		Assert.Equal(0, sales.CheckPromoAvailable(false));
	}

	// Finds each object the gellules name, in turn.
	static void FindAll() {
		for (Gellule g = Next(); g != null; g = Next()) Tap("props/" + ((PropsData)g.Object).id, 0.1f);
	}

	static Gellule Next() {
		return Singleton<GameController>.Instance.GelluleManager.m_gellulesHO.Find(g => g.Object != null);
	}

	[Fact]
	public void J22_TheFreeVideoTheHelperAdsTheSuccessAdAndTheInterstitialWhereTheGameOffersThem() {
		// Chapter 1 won, chapter 2 open; its first level, story level 9 (past the shipped ones), plays on chap1_ho1's data.
		Harness.StartGame();
		foreach (LevelDesc l in Singleton<MapDataController>.Instance.map.chapters[0].levels) Win(l.id, 2);
		Pdc.AddResource(new GameResource("chapter", "chap2", 1));
		LevelDesc far = Level("chap2_picture1"), ho = Level("chap1_ho1");
		far.idStory = Pdc.Player.story = 9;
		far.gameplay = ho.gameplay;
		far.path = ho.path;
		far.preview = ho.preview;
		far.objectToFound = ho.objectToFound;
		far.achievements = ho.achievements;
		far.boostsInGame = ho.boostsInGame;
		far.boostsEndGame = ho.boostsEndGame;
		far.scoreSteps = new List<int> { 1000, 2000, 3000 };
		OpenMap();
		int currency = Currency;
		Tap("btn_free_emerald");
		Tap("popup_free_emerald/btn_video");
		Assert.Equal(currency + 2, Currency);
		Assert.Equal("x2", Harness.Text("popup_rewards_ads/reward/qty"));
		Tap("popup_rewards_ads/btn_close");

		// At a loss past story level 8 the helper ad (loaded at this first intro 120 s into the game) gives the time
		// booster: the level goes on.
		EngineHost.Wait(120f);
		PlayFromMap(far);
		EngineHost.Wait(185f);
		Assert.Equal(GameController.eStateGame.game, Singleton<GameController>.Instance.State);
		Assert.False(Singleton<GameController>.Instance.GameplayBase.IsEndGame);
		QuitLevel();
		Tap("lose/btn_quit", 1f);

		// A new third star past story level 8: the success ad gives 5 (the level's rewards 4).
		currency = Currency;
		PlayFromMap(far);
		FindAll();
		for (int i = 0; i < 30 && !Shown("popup_rewards_ads"); i++) EngineHost.Wait(1f);
		Assert.Equal("x5", Harness.Text("popup_rewards_ads/reward/qty"));
		Assert.Equal(currency + 4 + 5, Currency);
		Tap("popup_rewards_ads/btn_close");
		Tap("win/btn_share", 1f);

		// The energy popup's video: none is loaded after the last show; an intro 120 s later loads one, worth an energy.
		int energy = Pdc.GetCount("energy", "energy");
		Tap("btn_energy");
		Tap("livesPack/btn_video");
		Assert.Equal(energy, Pdc.GetCount("energy", "energy"));
		Assert.False(Shown("livesPack"));
		EngineHost.Wait(120f);
		PlayFromMap(far);
		QuitLevel();
		Tap("lose/btn_quit", 1f);
		Tap("btn_energy");
		Tap("livesPack/btn_video");
		Assert.Equal(energy, Pdc.GetCount("energy", "energy"));
		Assert.Equal("x1", Harness.Text("popup_rewards_ads/reward/qty"));
		Tap("popup_rewards_ads/btn_close");

		// The interstitial comes at every fifth intro outside chapter 1.
		for (int intro = 4; intro <= 5; intro++) {
			Tap(intro == 4 ? "levels/level_9" : "lose/btn_retry");
			string log = Logged(delegate { Tap("intro_level/btn_play", 1f); });
			Tap("intro_extro/btn_continue", 1f);
			Assert.Equal(intro == 5, log.Contains("Adsorb: interstitial shown"));
			QuitLevel();
		}
	}
}
