/*
 * Builds the level map, the download screen and the map's prefabs and popups in code. Map
 * controllers get their serialized fields through Wire, which sets fields by reflection, private
 * ones included, while public fields are assigned directly. Paths loaded in BuildLevelSelection,
 * such as prefabs/map_image and prefabs/btn_chapter, are the ones RegisterMapPrefabs registers
 * with EngineHost, so the names on both sides must stay equal. LeaderboardLayout is also used by
 * the game scene's win and lose popups.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The level map (levelSelection), the download screen and the popups the map opens.
public static partial class Scenes {
	static void BuildLevelSelection() {
		GameObject root = UiRoot("levelSelection");
		root.AddComponent<AndroidKeyInput>();
		// Expects UiRoot to have put a PopupManager on the root; its dark screen is a plain child
		// object.
		root.GetComponent<PopupManager>().darkScreen = Obj("dark_screen", root);

		GameObject mapObject = Obj("map", root);
		MapChapterSetter map = mapObject.AddComponent<MapChapterSetter>();
		// Each Wire call names a field of MapChapterSetter by string, so a renamed field fails
		// only when this runs.
		Wire(map, "backgroundTexture", Add<UITexture>("background", mapObject));
		Wire(map, "chapterImageParent", Obj("images", mapObject).transform);
		Wire(map, "chapterImagePrefab", Resources.Load<GameObject>("prefabs/map_image"));
		Wire(map, "levelIconParent", Obj("levels", mapObject).transform);
		// The path contains spaces and must equal the name registered in RegisterMapPrefabs
		// exactly.
		Wire(map, "levelIconPrefab", Resources.Load<GameObject>("prefabs/level map button"));
		Wire(map, "boostParent", Obj("boosts", mapObject).transform);
		Wire(map, "boostPrefab", Resources.Load<GameObject>("prefabs/map_boost"));
		Wire(map, "barrierParent", Obj("barriers", mapObject).transform);
		Wire(map, "barrierPrefab", Resources.Load<GameObject>("prefabs/map_barrier"));
		UITexture voyager = Add<UITexture>("voyager", mapObject);
		voyager.gameObject.AddComponent<TweenPosition>().enabled = false;
		// The traveller is a texture with a disabled move tween, given to the map as a Transform.
		Wire(map, "voyager", voyager.transform);
		UISprite marker = Add<UISprite>("last_level_marker", mapObject);
		marker.spriteName = "marker";
		Wire(map, "lastUnlockedLevelMarker", marker.gameObject);
		// The same livesPack popup description is also loaded for the energy button below.
		Wire(map, "refillEnergyPopup", Resources.Load<PopupDesc>("popups/livesPack"));
		Wire(map, "boosterEarned", Resources.Load<PopupDesc>("popups/popup_booster_earned"));
		Wire(map, "mapAudioClip", Clip("map_music"));
		Wire(map, "changeChapterFX", Clip("change_chapter"));

		map.topGUI = Obj("top_gui", root);
		GameObject energy = Button("btn_energy", map.topGUI);
		// The energy button opens livesPack through OpenPopupIfNotMaximumEnergy.
		Wire(energy.AddComponent<OpenPopupIfNotMaximumEnergy>(), "popup", Resources.Load<PopupDesc>("popups/livesPack"));
		// The map's button list starts with the energy button alone.
		map.m_btnsMap = new List<GameObject> { energy };
		map.botGUI = Obj("bot_gui", root);
		map.MailCount = Obj("mail_counter", map.botGUI).AddComponent<MailCounter>();
		map.MailCount.counter = Obj("count", map.MailCount.gameObject);
		map.MailCount.qtyLabel = Label("qty", map.MailCount.counter, null);
		MapSocialButtons(map);
		MapShopButtons(map);
		map.DLPanel = Obj("dl_panel", root).AddComponent<DLPopup>();
		map.DLPanel.chapterLabel = Label("chapter", map.DLPanel.gameObject, null);
		Button("btn_download", map.DLPanel.gameObject).AddComponent<BtnDownloadChapter>();
		// The download panel, with its chapter label and download button, starts inactive.
		map.DLPanel.gameObject.SetActive(false);

		GameObject list = Obj("chapterScrollListPanel", root);
		ChapterList chapters = list.AddComponent<ChapterList>();
		chapters.chapterButtonPrefab = Resources.Load<GameObject>("prefabs/btn_chapter");
		chapters.grid = Add<UIGrid>("grid", list);
		chapters.grid.gameObject.AddComponent<UICenterOnChild>();
		// The grid centres on a child and sizes itself from the chapter list, whose transform it
		// receives.
		chapters.grid.gameObject.AddComponent<SizeFromSelection>().chapterListParent = list.transform;

		GameObject tutorial = Obj("tutorial_panel", root);
		tutorial.tag = "Tutorial Panel";
		// The map's tutorial panel holds only a disabled fade tween with a disabled collider,
		// unlike the game scene's panel, which also has a UIPanel and a sprite.
		TweenAlpha dark = Add<TweenAlpha>("dark", tutorial);
		dark.enabled = false;
		dark.gameObject.AddComponent<BoxCollider>().enabled = false;
	}

	static void BuildDownloadScreen() {
		GameObject root = UiRoot("download_screen");
		DownloadScreenController screen = root.AddComponent<DownloadScreenController>();
		// The gauge is a sprite named gauge_fill that the controller drives.
		screen.gauge = Sprite("gauge", root, "gauge_fill");
		screen.chapterLabel = Label("chapter", root, null);
		screen.progressLabel = Label("progress", root, null);
		screen.btnClose = Button("btn_close", root);
	}

	// Sets a serialized field as the inspector does, private ones included.
	static void Wire(object target, string field, object value) {
		// GetField returns null for an unknown name, and SetValue then throws
		// NullReferenceException. A value of the wrong type makes SetValue throw
		// ArgumentException.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static UISprite Sprite(string name, GameObject parent, string spriteName, bool enabled = true) {
		UISprite sprite = Add<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		// Lets a sprite be created switched off, as the intro arrows and unlock price marks are.
		sprite.enabled = enabled;
		return sprite;
	}

	static void RegisterMapPrefabs() {
		EngineHost.BuildAsset("prefabs/level map button", delegate {
			// Passing null as parent builds the button at top level, since it becomes a prefab.
			GameObject go = Button("level map button", null);
			LaunchLevel level = go.AddComponent<LaunchLevel>();
			level.icon = go.AddComponent<UISprite>();
			// Adds three stars star_1 to star_3 to the stars list, which LaunchLevel must already
			// have created.
			for (int i = 1; i <= 3; i++) level.stars.Add(Sprite("star_" + i, go, "star").gameObject);
			level.lockedMark = Sprite("lock", go, "lock").gameObject;
			level.particuleFxPosition = Obj("fx_position", go).transform;
			return go;
		});
		EngineHost.BuildAsset("prefabs/map_image", delegate { return Sprite("map_image", null, null).gameObject; });
		EngineHost.BuildAsset("prefabs/map_boost", delegate { return Sprite("map_boost", null, null).gameObject; });
		EngineHost.BuildAsset("prefabs/map_barrier", delegate {
			GameObject go = Button("map_barrier", null);
			go.AddComponent<UISprite>();
			go.AddComponent<UnlockBarrier>().fx_position = Obj("fx_position", go).transform;
			return go;
		});
		EngineHost.BuildAsset("prefabs/btn_chapter", delegate {
			GameObject go = Button("btn_chapter", null);
			SelectChapter chapter = go.AddComponent<SelectChapter>();
			chapter.digit1 = Add<UISprite>("digit_1", go);
			chapter.digit10 = Add<UISprite>("digit_10", go);
			chapter.digit100 = Add<UISprite>("digit_100", go);
			chapter.tweenScale = go.AddComponent<TweenScale>();
			chapter.tweenScale.enabled = false;
			chapter.tweenAlpha = go.AddComponent<TweenAlpha>();
			chapter.tweenAlpha.enabled = false;
			return go;
		});
		// The play-level effect is an empty object; intro_level wires it below.
		EngineHost.BuildAsset("prefabs/fx_play_level", delegate { return new GameObject("fx_play_level"); });

		Popup("add_booster", delegate(GameObject p) {
			AddBoosterPopup add = p.AddComponent<AddBoosterPopup>();
			Wire(add, "boosterSprite", Add<UISprite>("icon", p));
			Wire(add, "boosterTitle", Label("title", p, null));
			Wire(add, "boosterQty", Label("qty", p, null));
			Wire(add, "boosterPrice", Label("price", p, null));
			GameObject panel = Obj("hard_currency", p);
			Wire(add, "hardCurrencyPanel", panel);
			Wire(add, "hardCurrencyCount", Label("count", panel, null));
			Wire(add, "useEmeraldButton", Button("btn_buy", p).AddComponent<UseEmerald>());
			// Closing is left to ClosePopup on the close button.
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("intro_level", delegate(GameObject p) {
			PopupIntroLevel intro = p.AddComponent<PopupIntroLevel>();
			intro.m_title = Label("title", p, null);
			intro.m_objectivePoints = Label("target", p, null);
			intro.preview = Add<UITexture>("preview", p);
			intro.m_objectives = new List<UILabel>();
			intro.m_objectiveArrows = new List<UISprite>();
			intro.m_stars = new List<UISprite>();
			for (int i = 1; i <= 3; i++) {
				intro.m_objectives.Add(Label("objective_" + i, p, null));
				intro.m_objectiveArrows.Add(Sprite("arrow_" + i, p, "arrow", false));
				intro.m_stars.Add(Sprite("star_" + i, p, "star_empty"));
			}
			// Slots 1-2 take two boosters, 4-6 three, 5 one.
			intro.m_boosters = new List<BoostView>();
			// Builds seven slots, booster_0 to booster_6. Each slot has its sprite, quantity, plus
			// sign and a hidden check, and opens the add_booster popup through AddBooster.
			for (int i = 0; i < 7; i++) {
				GameObject slot = Button("booster_" + i, p);
				BoostView view = slot.AddComponent<BoostView>();
				view.sprite = slot.AddComponent<UISprite>();
				view.qtyLabel = Label("qty", slot, null);
				view.buyBtn = Sprite("plus", slot, "btn_plus").gameObject;
				view.checkMark = Sprite("check", slot, "check").gameObject;
				view.checkMark.SetActive(false);
				Wire(slot.AddComponent<AddBooster>(), "buyBoosterPopup", Resources.Load<PopupDesc>("popups/add_booster"));
				intro.m_boosters.Add(view);
			}
			intro.m_txtNoBooster = Label("no_booster", p, "POPUP_INTRO_NO_BOOSTER");
			// The no-booster text starts hidden.
			intro.m_txtNoBooster.gameObject.SetActive(false);
			intro.btn_play = Button("btn_play", p);
			intro.btn_quit = Button("btn_close", p);
			Wire(intro, "playLevelFx", Resources.Load<GameObject>("prefabs/fx_play_level"));
			intro.learderboard = LeaderboardLayout(p);
		});
		Popup("livesPack", delegate(GameObject p) {
			BuyEnergyPopup buy = p.AddComponent<BuyEnergyPopup>();
			// The popup lists a single profile item, "energy", and offers one pack.
			Wire(buy, "itemPerProfileNameList", new List<string> { "energy" });
			BuyEnergyPopup.EnergyPack pack = new BuyEnergyPopup.EnergyPack();
			pack.sprite = Add<UISprite>("pack_icon", p);
			pack.priceLabel = Label("price", p, null);
			pack.useButton = Button("btn_buy", p).AddComponent<UseEmerald>();
			buy.energyPackList = new BuyEnergyPopup.EnergyPack[] { pack };
			EnergyFriendButtons(p);
			// The video button's click calls OnCancel on the popup.
			Button("btn_video", p).AddComponent<UIButton>().onClick.Add(new EventDelegate(buy, "OnCancel"));
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_booster_earned", delegate(GameObject p) {
			BoosterEarnedPopup earned = p.AddComponent<BoosterEarnedPopup>();
			Wire(earned, "boosterSprite", Add<UISprite>("icon", p));
			Wire(earned, "boosterTitle", Label("title", p, null));
			Wire(earned, "boosterDescription", Label("desc", p, null));
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_unlock_chapter", delegate(GameObject p) {
			UnlockChapterPopup unlock = p.AddComponent<UnlockChapterPopup>();
			unlock.title = Label("title", p, null);
			unlock.chapterDesc = Label("desc", p, null);
			unlock.textFriends = Label("friends", p, null);
			unlock.unlocked = Label("unlocked", p, null);
			unlock.titleStar = Label("star_title", p, null);
			unlock.descStar = Label("star_desc", p, null);
			unlock.character = Add<UITexture>("character", p);
			unlock.star = Sprite("star", p, "star_big");
			unlock.littleStar = Sprite("little_star", p, "star");
			unlock.check = Sprite("check", p, "check");
			unlock.fondstar = Sprite("star_background", p, "star_empty");
			unlock.btnOk = Button("btn_ok", p);
			unlock.btnAsk = Button("btn_ask", p);
			unlock.pictoVideo = Sprite("video", unlock.btnAsk, "picto_video");
			FBButton(Button("btn_ask_friends", p), "popup_help_friends");
			unlock.btnBuy = Button("btn_buy", p);
			unlock.priceChapter = Label("price", unlock.btnBuy, null);
			unlock.priceChapterFull = Label("full_price", unlock.btnBuy, null);
			// The full price, red line and discount sprite start off and are shown only when the
			// popup turns them on; the time-left text likewise.
			unlock.priceChapterFull.enabled = false;
			unlock.redLine = Sprite("red_line", unlock.btnBuy, "red_line", false);
			unlock.percentage = Sprite("percentage", unlock.btnBuy, "promo_50", false);
			unlock.textTimeLeft = Label("time_left", p, null);
			unlock.textTimeLeft.enabled = false;
			unlock.btnClose = Button("btn_close", p);
		});
		Popup("cinematic_unlock_chapter", delegate(GameObject p) {
			// The unlock cinematic holds only its particle system.
			p.AddComponent<CinematicUnlockChapter>().ps = Add<ParticleSystem>("fx_unlock", p);
		});
		Popup("popup_state_chapter", delegate(GameObject p) {
			PopupStateChapter state = p.AddComponent<PopupStateChapter>();
			state.title = Label("title", p, null);
			state.desc = Label("desc", p, null);
			state.bossIcon = Add<UITexture>("boss", p);
			state.iconNewChap = Sprite("new_chapter", p, "new_chapter", false);
			state.btnOK = Button("btn_ok", p);
			state.labelOK = Label("label", state.btnOK, null);
			state.btnClose = Button("btn_close", p);
		});
		Popup("popup_end_game", delegate(GameObject p) {
			// This popup has no controller; its title and description are fixed text keys.
			Label("title", p, "POPUP_CHAPTER_FINISH");
			Label("desc", p, "POPUP_END_GAME_DESC");
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
	}

	// The friends' ranking of a level: six rows (the player, friends, rivals) and the separators between them.
	static Leaderboard LeaderboardLayout(GameObject parent) {
		GameObject go = Obj("leaderboard", parent);
		Leaderboard board = go.AddComponent<Leaderboard>();
		board.leaderboardFriends = new List<LeaderboardFriend>();
		board.separtors = new List<GameObject>();
		// Six rows, row_1 to row_6, each with a picture loader, default avatar, rank, name, score,
		// plus button and selection sprite.
		for (int i = 1; i <= 6; i++) {
			LeaderboardFriend row = Obj("row_" + i, go).AddComponent<LeaderboardFriend>();
			row.fbPicture = Add<LoadingFBPic>("picture", row.gameObject);
			row.fbPicture.texturePic = row.fbPicture.gameObject.AddComponent<UITexture>();
			row.fbPicture.m_loading = Obj("loading", row.fbPicture.gameObject);
			row.avatarDefault = Add<UISprite>("avatar", row.gameObject);
			row.rank = Label("rank", row.gameObject, null);
			row.name = Label("name", row.gameObject, null);
			row.score = Label("score", row.gameObject, null);
			row.btnPlus = Button("btn_plus", row.gameObject);
			row.selection = Sprite("selection", row.gameObject, "selection").gameObject;
			board.leaderboardFriends.Add(row);
			// Adds separators only for i from 1 to 5, so separator_i lies between row_i and
			// row_(i+1): five separators for six rows.
			if (i < 6) board.separtors.Add(Sprite("separator_" + i, go, "separator").gameObject);
		}
		board.incitation = Label("incitation", go, "LEADERBOARD_INVITE").gameObject;
		board.btnInvite = Button("btn_invite", board.incitation);
		board.btnInvite.AddComponent<InviteBtn>();
		// The invite and connection buttons sit under the incitation label, and the connection
		// button opens popup_help.
		board.btnConnection = PopupButton(Button("btn_connection", board.incitation), "popup_help");
		board.loading = Obj("loading", go);
		// The loading object starts hidden.
		board.loading.SetActive(false);
		return board;
	}
}
