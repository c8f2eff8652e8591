using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using VoxelBusters.NativePlugins;
using Xunit;

// Shop, ads, promotions, collections, daily bonus, achievements and debug tools,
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

	// As the game scene ends a won level: its rewards and those of the stars given, then a score worth these stars.
	static void Win(string id, int stars) {
		LevelDesc level = Level(id);
		Pdc.AddResource(level.rewardsWin);
		foreach (List<GameResource> step in new[] { level.rewardsStep1, level.rewardsStep2, level.rewardsStep3 }.Take(stars)) Pdc.AddResource(step);
		Pdc.SaveScore(level, true, level.scoreSteps[stars - 1]);
	}

	static void OpenMap() {
		Tap("btn_play", 4f);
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
	public void ALostLevelAndTheMapOpenTheShopOfFivePacksWhereAnUnpaidPurchaseGrantsNothing() {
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
		// (On a device whose locale writes a decimal comma: its amount is tracked with a dot.)
		Billing.MarkPaidForTest("pack_hc_2");
		Tap("lose/btn_buy_level");
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		int logged = DebugExt.seesionLog.Length;
		Tap("emeraldPack/pack_2", 1f);
		CultureInfo.CurrentCulture = culture;
		Assert.Contains("&d3=USD_1.99", DebugExt.seesionLog.Substring(logged));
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
	public void TheMapShowsThePromoOnceThenOnlyFromItsFxAndASalesEventOnALaterVisit() {
		string data = PromoPlayer();
		// Shown on a device whose time separator is a dot: the date it was shown still reads back at the next start.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator = ".";
		OpenMap();
		CultureInfo.CurrentCulture = culture;
		Assert.Equal(new[] { "Emerald offer", "3.99 USD", "1.99" }, Texts("popup_promo", "title", "old_price", "price"));
		Assert.Equal("sales_event_macaron_50", Harness.Find("popup_promo/discount").GetComponent<UISprite>().spriteName);
		Tap("popup_promo/btn_close");
		Assert.False(Shown("popup_promo"));

		// Other visits of the map (the last chapter, then the first): the sales event only between its dates, once.
		SalesEventData sale = Singleton<SalesEventDataController>.Instance.GetPromoById("SALE_1");
		sale.dateEnd = DateTime.Now.AddMinutes(-1);
		Tap("btn_chapter", 1f);
		Assert.False(Shown("popup_sales_event"));
		sale.dateEnd = DateTime.Now.AddDays(1);
		Assert.True(Scenes.Click("btn_chapter", 1));
		EngineHost.Wait(4f);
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
		// A store in euros, a currency with no old price: the new price shows, the old one stays blank.
		Tap("popup_promo/btn_close");
		NPBinding.Billing.GetStoreProduct("pack_hc_promo_1").CurrencyCode = "EUR";
		Tap("fx_promo");
		NPBinding.Billing.GetStoreProduct("pack_hc_promo_1").CurrencyCode = "USD";
		Assert.Equal(new[] { "", "1.99" }, Texts("popup_promo", "old_price", "price"));
		Tap("btn_chapter", 1f);
		Assert.False(Shown("popup_sales_event"));
	}

	// The images these popups load ship and are listed: each loads, and the log names none as missing.
	[Fact]
	public void ThePromoSalesEventAndCollectionPopupsLoadTheirShippedImages() {
		string log = Logged(delegate {
			PromoPlayer();
			OpenMap();
			Assert.Equal("pack_hc_promo_1", Harness.Find("popup_promo/image").GetComponent<UITexture>().mainTexture.name);
			Tap("popup_promo/btn_close");
			Tap("btn_chapter", 1f);
			Assert.Equal("pack_hc_3", Harness.Find("popup_sales_event/image").GetComponent<UITexture>().mainTexture.name);
			Tap("popup_sales_event/btn_close");
			Tap("btn_collection");
			Assert.NotNull(Harness.Find("collection_0000/reward").GetComponent<UISprite>().atlas.GetSprite("reward_hardcurrency_off"));
		});
		Assert.DoesNotContain("does not exists on listing", log);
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

	[Fact]
	public void AtTheBarrierOfChapter5WithTooFewStarsTheNextChapterIsOfferedAtHalfPriceAtRandom() {
		Harness.StartGame();
		Reach("chap5_ho3", 1);
		Win("chap5_ho3", 1);
		OpenMap();
		// The offer starts at random: the popup is closed and opened again until it shows.
		Tap("barrier_01");
		for (int i = 0; i < 40 && Pdc.GetPromotionData("PROMO_CHAPTER_6") == null; i++) {
			Tap("popup_unlock_chapter/btn_close");
			Tap("barrier_01");
		}
		Assert.Equal(new[] { "15", "30" }, Texts("popup_unlock_chapter/btn_buy", "price", "full_price"));
		int currency = Currency;
		Tap("popup_unlock_chapter/btn_buy", 2f);
		Assert.Equal(currency - 15, Currency);
		Assert.Equal(1, Pdc.GetCount("chapter", "chap6"));
	}

	// The save of a player who has won every level before that one, with these stars, and opened their chapters.
	static LevelDesc Reach(string id, int stars = 2) {
		LevelDesc level = Level(id);
		foreach (ChapterData chapter in Singleton<MapDataController>.Instance.map.chapters) {
			if (chapter.levels[0].idStory > level.idStory) break;
			Pdc.AddResource(new GameResource("chapter", chapter.id, 1));
			foreach (LevelDesc l in chapter.levels) if (l.idStory < level.idStory) Win(l.id, stars);
		}
		return level;
	}

	[Fact]
	public void TheFreeVideoTheHelperAdsTheSuccessAdAndTheInterstitialWhereTheGameOffersThem() {
		// Chapters 1 and 2 won, chapter 3 open: its first level is story level 9.
		Harness.StartGame();
		LevelDesc far = Reach("chap3_ho1");
		OpenMap();
		// A reward ad is shown once loaded, and its caller hears back.
		string state = null;
		Singleton<AdsManager>.Instance.ShowReward(delegate(string s, string e, GameResource r) { state = s; }, "", "");
		Assert.Equal(AdsManager.STATE_SUCCESS, state);
		int currency = Currency;
		Tap("btn_free_emerald");
		Tap("popup_free_emerald/btn_video");
		Assert.Equal(currency + 2, Currency);
		Assert.Equal("x2", Harness.Text("popup_rewards_ads/reward/qty"));
		Tap("popup_rewards_ads/btn_close");

		// At a loss past story level 8 the helper ad (loaded at the start) gives the time booster: the level goes on.
		EngineHost.Wait(120f);
		PlayFromMap(far);
		EngineHost.Wait(185f);
		Assert.Equal(GameController.eStateGame.game, Singleton<GameController>.Instance.State);
		Assert.False(Singleton<GameController>.Instance.GameplayBase.IsEndGame);
		QuitLevel();
		Tap("lose/btn_quit", 1f);

		// A new third star past story level 8 (a win forced by the debug popup): the success ad gives 5 (the level's
		// rewards 4).
		currency = Currency;
		PlayFromMap(far);
		ForceEnd(true);
		WaitFor("popup_rewards_ads");
		Assert.Equal("x5", Harness.Text("popup_rewards_ads/reward/qty"));
		Assert.Equal(currency + 4 + 5, Currency);
		Assert.False(Singleton<AdsManager>.Instance.IsSuccessAvailable);
		Tap("popup_rewards_ads/btn_close");
		Tap("win/btn_share", 1f);

		// The energy popup's video: the helper ad spent at the loss, the last intro (120 s later) loaded another, worth an
		// energy; spent, the next comes with an intro 120 s later.
		int energy = Pdc.GetCount("energy", "energy");
		Tap("btn_energy");
		Tap("livesPack/btn_video");
		Assert.Equal(energy + 1, Pdc.GetCount("energy", "energy"));
		Tap("popup_rewards_ads/btn_close");
		EngineHost.Wait(120f);
		PlayFromMap(far);
		QuitLevel();
		Tap("lose/btn_quit", 1f);
		Tap("btn_energy");
		Tap("livesPack/btn_video");
		Assert.Equal(energy + 1, Pdc.GetCount("energy", "energy"));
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

	static void WaitFor(string path) {
		for (int i = 0; i < 30 && !Shown(path); i++) EngineHost.Wait(1f);
	}

	static string SpriteOf(string path) { return Harness.Find(path).GetComponent<UISprite>().spriteName; }

	[Fact]
	public void AWinAwardsTheCollectionsObjectsThenItsRewardIsClaimedOnce() {
		Harness.StartGame();
		Tap("btn_play", 1f);
		Tap("popup_dial/btn_skip", 1f);
		Tap("intro_extro/btn_continue", 1f);
		Tap("btn_tuto_ok");
		Tap("props/apple", 0.1f);
		ForceEnd(true);
		WaitFor("win/btn_share");
		for (int i = 1; i <= 3; i++) Assert.Equal("collec1_obj" + i + "_on", SpriteOf("win/collectible" + i));
		Tap("win/btn_share", 1f);

		Assert.True(Shown("btn_collection/fx_new_collection"));
		// Disabled and enabled again, the button still follows the collections and the popup builds no block twice.
		GameObject button = Harness.Find("btn_collection");
		button.SetActive(false);
		button.SetActive(true);
		Tap("btn_collection");
		GameObject popup = Harness.Find("popup_collection");
		popup.SetActive(false);
		popup.SetActive(true);
		EngineHost.Wait(0.5f);
		Assert.Single(EngineHost.AllObjects, go => go.name == "collection_0000");
		for (int i = 1; i <= 3; i++) Assert.Equal("collec1_obj" + i + "_on", SpriteOf("collection_0000/collec1_obj" + i));
		Assert.Equal("+5", Harness.Text("collection_0000/reward_count"));
		int currency = Currency;
		Tap("btn_claim");
		Assert.Equal(currency + 5, Currency);
		Assert.False(Shown("btn_claim") || Shown("fx_new_collection"));
		Assert.True(Shown("collection_0000/reward_obtained"));
		Tap("popup_collection/btn_close");
		Tap("btn_collection");
		Assert.False(Shown("btn_claim"));
	}

	[Fact]
	public void ACollectionIsClaimableOnlyWithAllItsObjectsAndAMissingOneLeadsToTheLevelThatAwardsIt() {
		Harness.StartGame();
		Win("chap1_ho1", 2);
		OpenMap();
		Assert.False(Shown("fx_new_collection"));
		Tap("btn_collection");
		Assert.False(Shown("btn_claim"));
		Assert.Equal("collec1_obj3_off", SpriteOf("collection_0000/collec1_obj3"));
		Tap("collec1_obj3");
		Assert.Equal(new[] { "Locket", "Win it in level 1", "Play level 1" }, Texts("description", "name", "mission", "btn_play/label"));
		Assert.True(Shown("description/star3"));
		Tap("description/btn_play");
		Assert.Equal("Level 1", Harness.Text("intro_level/title"));

		Pdc.AddResource(new GameResource("collectionObject", "collec1_obj3", 1));
		PopupManager.CloseAllPopups();
		EngineHost.Wait(0.5f);
		Tap("btn_collection");
		Assert.True(Shown("btn_claim"));
	}

	static void LastClaim(int day, double daysAgo) {
		Pdc.SetDailyBonusData(day, DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
	}

	[Fact]
	public void ADayAfterTheLastClaimTheMapOffersTheDailyBonusWhoseHarvestGivesThatDaysReward() {
		string data = Harness.StartGame();
		Win("chap1_ho1", 2);
		LastClaim(1, 1.01);
		Restart(data);
		OpenMap();
		Assert.True(Shown("popup_daily_bonus/day_1/check"));
		Assert.Equal("vignette_daily_bonus_03", SpriteOf("popup_daily_bonus/day_2"));
		Assert.Equal("Collect", Harness.Text("btn_collect/label"));
		int currency = Currency;
		// A second tap while the popup closes claims nothing more.
		Assert.True(Scenes.Click("btn_collect"));
		Tap("btn_collect");
		Assert.Equal(currency + 5, Currency);
		Assert.Equal(2, Pdc.Player.dailyBonus[0].counter);
		Assert.False(Shown("popup_daily_bonus"));

		// Started again the same day: no popup; its button waits for tomorrow.
		Restart(data);
		OpenMap();
		Assert.False(Shown("popup_daily_bonus"));
		Tap("btn_daily_bonus");
		Assert.Equal("Come back tomorrow", Harness.Text("btn_collect/label"));
		Tap("btn_collect");
		Assert.Equal(currency + 5, Currency);
	}

	[Fact]
	public void TheDailyBonusGoesDayByDayWrapsAfterTheFifthStartsOverAfterAMissedDayAndClosingClaims() {
		Harness.StartGame();
		Win("chap1_ho1", 2);
		OpenMap();
		int currency = Currency, hints = Pdc.GetCount("booster", "boost_hint_ho");
		LastClaim(4, 1.5);
		Tap("btn_daily_bonus");
		Tap("btn_collect");
		Assert.Equal(currency + 7, Currency);
		Assert.Equal(5, Pdc.Player.dailyBonus[0].counter);
		LastClaim(5, 1.5);
		Tap("btn_daily_bonus");
		Assert.Equal("vignette_daily_bonus_03", SpriteOf("popup_daily_bonus/day_1"));
		Tap("popup_daily_bonus/btn_close");
		Assert.Equal(hints + 1, Pdc.GetCount("booster", "boost_hint_ho"));
		LastClaim(3, 3);
		Tap("btn_daily_bonus");
		Assert.False(Shown("popup_daily_bonus/day_1/check"));
		Tap("btn_collect");
		Assert.Equal(hints + 2, Pdc.GetCount("booster", "boost_hint_ho"));
		Assert.Equal(1, Pdc.Player.dailyBonus[0].counter);
	}

	[Fact]
	public void WinsPassingTheLevelAndStarMilestonesReportTheirAchievementOnceAndEachEventReachesGameAnalytics() {
		string data = Harness.StartGame();
		foreach (string id in new[] { "chap1_ho1", "chap1_vrac1", "chap1_mutli1" }) Win(id, 3);
		Assert.Empty(Achievements());
		OpenMap();
		string log = Logged(delegate {
			PlayFromMap(Level("chap1_diff1"));
			ForceEnd(true);
			WaitFor("win/btn_share");
		});
		foreach (string e in new[] { "LEVEL:LEVEL_4:START:", "LEVEL:LEVEL_4:WIN:", "LEVEL:LEVEL_4:STAR_1:" })
			Assert.Contains("GameAnalytics design event: " + e, log);
		// Level 5 reached and 10 stars: one achievement each.
		IAchievement[] reported = Achievements();
		Assert.Equal(new[] { "VTF_ACH_1", "VTF_ACH_8" }, Array.ConvertAll(reported, a => a.id).OrderBy(id => id));
		Assert.True(Array.TrueForAll(reported, a => a.completed));
		IAchievementDescription[] described = null;
		Social.LoadAchievementDescriptions(delegate(IAchievementDescription[] d) { described = d; });
		Assert.Equal(2, described.Length);

		// Started again, a win of the next level passes the same milestones: nothing is reported again.
		Restart(data);
		OpenMap();
		PlayFromMap(Level("chap1_ho2"));
		ForceEnd(true);
		WaitFor("win/btn_share");
		Assert.Equal(6, Pdc.GetLastUnlockedLevelIdStory());
		Assert.Equal(Array.ConvertAll(reported, a => a.lastReportedDate), Array.ConvertAll(Achievements(), a => a.lastReportedDate));
	}

	[Fact]
	public void TheDebugPopupsToggleFlagsRefillRunTheSalesChecksSwitchThePlatformAndForceAnEnd() {
		string data = PromoPlayer();
		Tap("btn_debug");
		Tap("modeDebug", 0f);
		Assert.True(Pdc.DEBUG_MODE);
		Assert.True(Shown("modeDebug/check"));
		Tap("ableAllPromo", 0f);
		Tap("ableAllSales", 0f);
		Assert.True(SalesEventDataController.ENABLE_ALL_SALES);
		Assert.False(SalesEventDataController.ENABLE_ALL_PROMO || Shown("ableAllPromo/check"));
		Tap("ableAllSales", 0f);
		int combo = BGCollider.NB_CLICK_BREAK_COMBO;
		Tap("nbClicksBreakCombo/plus", 0f);
		Assert.Equal(combo + 1, BGCollider.NB_CLICK_BREAK_COMBO);
		Assert.Equal((combo + 1).ToString(), Harness.Text("nbClicksBreakCombo/value"));
		Tap("btnResetMoney", 0f);
		Tap("btnResetLife", 0f);
		Assert.Equal(0, Currency + Pdc.GetCount("energy", "energy"));
		Tap("btnRefillMoney", 0f);
		Tap("btnRefillLife", 0f);
		Assert.Equal(100, Currency);
		Assert.Equal(Pdc.playerConfiguration.energyMaximum, Pdc.GetCount("energy", "energy"));
		Tap("popup_debug/btn_close");

		// The sales popup shows the player's story and runs the promo and sales checks.
		Tap("btn_debug_sales");
		Assert.Equal("3", Harness.Text("engagementLevel/value"));
		Tap("engagementLevel/plus", 0f);
		Assert.Equal(4, Pdc.Player.story);
		Tap("btnCheckPromos");
		Assert.Equal("Emerald offer", Harness.Text("popup_promo/title"));
		Tap("popup_promo/btn_close");
		Tap("btn_debug_sales");
		Tap("btnCheckSales");
		Assert.Equal("Chest of emeralds", Harness.Text("popup_sales_event/title"));
		Tap("popup_sales_event/btn_close");

		Tap("btn_debug2");
		Tap("btnTestAchievment");
		Assert.Equal("VTF_ACH_1", Achievements()[0].id);
		Tap("popup_debug2/btn_close");

		// The platform chosen is saved, with the debug mode, for the next start.
		Tap("btn_debug_settings");
		Tap("dev", 0f);
		Assert.Equal(new[] { "etoile_03_holder", "etoile_03" }, new[] { SpriteOf("prod"), SpriteOf("dev") });
		Restart(data);
		Assert.Equal("Dev", Pdc.MyPlateformSettings.name);
		Assert.True(Pdc.DEBUG_MODE);

		// In a level: a forced loss, then a forced win with the stars chosen.
		OpenMap();
		PlayFromMap(Level("chap1_ho1"));
		ForceEnd(false);
		Tap("intro_extro/btn_continue", 1f);
		Assert.Equal("Level failed", Harness.Text("lose/title"));
		Tap("lose/btn_retry");
		Tap("intro_level/btn_play", 1f);
		Tap("intro_extro/btn_continue", 1f);
		ForceEnd(true, 3);
		Assert.True(Shown("win/star3"));
		Assert.Equal(3, Pdc.GetLevelStarCount("chap1_ho1"));
	}
}
