/*
 * Registers the builders for the shop, ad, promotion, collection, daily bonus and debug popups,
 * plus the collection row prefab and the reward atlases. It also adds the buttons on the map and
 * menu that open them. Builders that load another popup's PopupDesc, such as a purchase button's
 * completion popup, come after that popup in RegisterShopPopups. Fields without a public setter
 * are set through Wire, which takes the field's name as a string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The shop, ads, promotions, collections, daily bonus and debug popups, and the buttons that open them.
public static partial class Scenes {
	static PopupDesc Desc(string name) {
		// Unlike PopupButton, this only looks up the description, for fields that hold a PopupDesc
		// directly.
		return Resources.Load<PopupDesc>("popups/" + name);
	}

	// The map's shop panels: the shop, free currency, collections, daily bonus (its FX lit by the map) and the
	// promotion FX, which shows the promotions when tapped.
	static void MapShopButtons(MapChapterSetter map) {
		// The shop goes on the map's top bar; the other panels go on its bottom bar.
		PopupButton(Button("btn_shop", map.topGUI), "emeraldPack");
		PopupButton(Button("btn_free_emerald", map.botGUI), "popup_free_emerald");
		GameObject collection = PopupButton(Button("btn_collection", map.botGUI), "popup_collection");
		// The collection button's FX is a child of the button. The enabler component on the button
		// is given that FX object.
		GameObject fx = Sprite("fx_new_collection", collection, "fx_new").gameObject;
		Wire(collection.AddComponent<EnableFXOnNewCollectionAvailable>(), "newCollectionFx", fx);
		// Sprite's parent is the object PopupButton returns, so the daily bonus FX sits inside its
		// button. It starts hidden for the map to light.
		map.FXDailyBonus = Sprite("fx_daily_bonus", PopupButton(Button("btn_daily_bonus", map.botGUI), "popup_daily_bonus"), "fx_new").gameObject;
		map.FXDailyBonus.SetActive(false);
		// The promotion FX is itself a tappable button, hidden until game code activates it.
		map.FXPromo = Button("fx_promo", map.botGUI);
		map.FXPromo.AddComponent<ShowPromo>();
		map.FXPromo.SetActive(false);
	}

	// The developer tools, one button each.
	static void DebugButtons(GameObject parent) {
		GameObject debug = Obj("debug", parent);
		foreach (string name in new[] { "popup_debug", "popup_debug2", "popup_debug_sales", "popup_debug_settings" })
			PopupButton(Button("btn_" + name.Substring(6), debug), name);
	}

	// A ValueAdjuster or ValueSetter: the value and its minus and plus buttons.
	static T Stepper<T>(string name, GameObject parent) where T : Component {
		// T is the component the value and buttons are wired into. The same three children serve
		// both ValueAdjuster and ValueSetter.
		T stepper = Obj(name, parent).AddComponent<T>();
		Wire(stepper, "label", Label("value", stepper.gameObject, null));
		Wire(stepper, "btnMinus", Button("minus", stepper.gameObject));
		Wire(stepper, "btnPlus", Button("plus", stepper.gameObject));
		return stepper;
	}

	static void Close(GameObject p) {
		Button("btn_close", p).AddComponent<ClosePopup>();
	}

	/// <summary>
	/// Both the plain promotion and the sales event are laid out through this method. The arrows
	/// start hidden, and a finished purchase opens popup_confirmation.
	/// </summary>
	static void PromoLayout(GameObject p, PopupPromo promo) {
		promo.imgPromo = Add<UITexture>("image", p);
		promo.namePromo = Label("title", p, null);
		promo.descPromo = Label("desc", p, null);
		promo.btnBuy = Button("btn_buy", p).AddComponent<IAP_HardCurrency>();
		promo.btnBuy.purchaseCompletedPopup = Desc("popup_confirmation");
		promo.btnClose = Button("btn_close", p);
		promo.leftArrow = Button("btn_left", p);
		promo.rightArrow = Button("btn_right", p);
		promo.leftArrow.SetActive(false);
		promo.rightArrow.SetActive(false);
	}

	static void RegisterShopPopups() {
		// First the popups that the buttons of the later ones point at.
		Popup("popup_payment_feedback", delegate(GameObject p) {
			PaymentFeedbackPopup feedback = p.AddComponent<PaymentFeedbackPopup>();
			feedback.packIcon = Add<UISprite>("icon", p);
			feedback.packTitleLabel = Label("title", p, null);
			feedback.packDescriptionLabel = Label("desc", p, null);
			Close(p);
		});
		Popup("popup_confirmation", delegate(GameObject p) {
			p.AddComponent<ConfirmationPopup>().img = Add<UITexture>("image", p);
			Label("title", p, "POPUP_CONFIRMATION_TITLE");
			Close(p);
		});
		Popup("emeraldPack", delegate(GameObject p) {
			BuyEmeraldPackPopup shop = p.AddComponent<BuyEmeraldPackPopup>();
			// The list is set by field name and holds one entry.
			Wire(shop, "itemPerProfileNameList", new List<string> { "hardcurrency" });
			shop.emeraldPackList = new BuyEmeraldPackPopup.EmeraldPack[5];
			// Five rows, named pack_1 to pack_5 for indices 0 to 4. Each row is one button that
			// carries its sprite, its purchase component and its two labels.
			for (int i = 0; i < 5; i++) {
				GameObject row = Button("pack_" + (i + 1), p);
				BuyEmeraldPackPopup.EmeraldPack pack = new BuyEmeraldPackPopup.EmeraldPack();
				pack.sprite = row.AddComponent<UISprite>();
				pack.countLabel = Label("count", row, null);
				pack.priceLabel = Label("price", row, null);
				pack.iapButton = row.AddComponent<IAP_HardCurrency>();
				// After a pack purchase the payment feedback popup opens, not the confirmation
				// that promotions use.
				pack.iapButton.purchaseCompletedPopup = Desc("popup_payment_feedback");
				shop.emeraldPackList[i] = pack;
			}
			Close(p);
		});
		Popup("popup_promo", delegate(GameObject p) {
			PopupPromo promo = p.AddComponent<PopupPromo>();
			PromoLayout(p, promo);
			promo.valuePromo = Add<UISprite>("discount", p);
			promo.oldPrice = Label("old_price", p, null);
			promo.newPrice = Label("price", p, null);
			promo.timeRemaining = Label("time_left", p, null);
		});
		Popup("popup_sales_event", delegate(GameObject p) {
			PopupSalesEvent sale = p.AddComponent<PopupSalesEvent>();
			PromoLayout(p, sale);
			// The sale's buy button gets a label child of its own.
			Label("label", sale.btnBuy.gameObject, null);
			// Only the sales event gives its close button ClosePopup. The promotion popup's close
			// button stays a bare button, left to PopupPromo.
			sale.btnClose.AddComponent<ClosePopup>();
		});
		Popup("popup_free_emerald", delegate(GameObject p) {
			FreeEmeraldPopup free = p.AddComponent<FreeEmeraldPopup>();
			Label("title", p, "MOBILE_ADSORB_FREEGEM_CAPTION");
			Label("desc", p, "MOBILE_ADSORB_FREEGEM_BODY");
			free.btnShowVideo = Button("btn_video", p);
			// The offerwall entry has no collider, so Click can't tap it.
			free.btnShowOW = Obj("btn_offerwall", p);
			free.Waiter = Obj("waiter", p);
			free.Waiter.SetActive(false);
			Close(p);
		});
		Popup("popup_rewards_ads", delegate(GameObject p) {
			RewardAdsPopup ads = p.AddComponent<RewardAdsPopup>();
			Label("title", p, "MOBILE_ADSORB_REWARD");
			// The reward view carries its own sprite, with its quantity label as a child.
			ads.contReward = Obj("reward", p).AddComponent<RewardView>();
			ads.contReward.sprite = ads.contReward.gameObject.AddComponent<UISprite>();
			ads.contReward.qtyLabel = Label("qty", ads.contReward.gameObject, null);
			Close(p);
		});
		Popup("popup_no_more_video", delegate(GameObject p) {
			Label("desc", p, "POPUP_NO_MORE_VIDEO");
			Close(p);
		});

		EngineHost.BuildAsset("prefabs/collection_block", delegate {
			GameObject go = new GameObject("collection_block");
			CollectionBlock block = go.AddComponent<CollectionBlock>();
			block.collectibleSprites = new DisplayCollectionObjectDescription[3];
			// Three collectible slots, each a tappable button with its sprite on the same object.
			for (int i = 0; i < 3; i++) {
				block.collectibleSprites[i] = Button("collectible_" + (i + 1), go).AddComponent<DisplayCollectionObjectDescription>();
				block.collectibleSprites[i].sprite = block.collectibleSprites[i].gameObject.AddComponent<UISprite>();
			}
			block.rewardSprite = Add<UISprite>("reward", go);
			block.rewardCount = Label("reward_count", go, null);
			block.rewardObtainedSprite = Sprite("reward_obtained", go, "check");
			block.claimRewardButton = Button("btn_claim", go);
			block.claimRewardButton.AddComponent<GetRewardForCollection>();
			return go;
		});
		// The rewards atlas of each resolution: its texture (a blank placeholder) cut into each reward's sprite, owned
		// (_on) or not (_off).
		string[] rewards = { "hardcurrency", "boost_hint_ho", "boost_bombe", "boost_easy_combo", "boost_shield", "boost_hint_puzzle",
			"boost_bombe_puzzle", "boost_cigale", "boost_add_time_ingame", "boost_add_time_endgame", "boost_add_combo_endgame",
			"boost_add_hits_endgame" };
		foreach (string res in new[] { "sd", "hd" }) {
			// The built atlas and its texture share one resource path, loaded once as a GameObject
			// and once as a Texture.
			string path = "resource/master/resource/atlas/reward_" + res;
			EngineHost.BuildAsset(path, delegate {
				UIAtlas atlas = new GameObject("reward_" + res).AddComponent<UIAtlas>();
				atlas.texture = Resources.Load<Texture>(path);
				foreach (string reward in rewards)
					foreach (string state in new[] { "_on", "_off" })
						atlas.spriteList.Add(new UISpriteData { name = "reward_" + reward + state, x = 64 * atlas.spriteList.Count, width = 64, height = 64 });
				return atlas.gameObject;
			});
		}
		Popup("popup_collection", delegate(GameObject p) {
			CollectionPopup collection = p.AddComponent<CollectionPopup>();
			// The row prefab registered above is loaded here and handed to the popup.
			collection.oneCollectionPrefab = Resources.Load<GameObject>("prefabs/collection_block");
			collection.listGameObject = Obj("list", p);
			collection.listGameObject.AddComponent<UIGrid>();
			collection.centerer = collection.listGameObject.AddComponent<UICenterOnChild>();
			// The centring component starts disabled.
			collection.centerer.enabled = false;
			collection.descCollection = Obj("description", p);
			GameObject desc = collection.descCollection;
			collection.objectName = Label("name", desc, null);
			collection.objectMission = Label("mission", desc, null);
			collection.objectSprite = Add<UISprite>("object", desc);
			collection.objectMissionPlayButton = Button("btn_play", desc).AddComponent<LaunchLevelFromCollection>();
			// The play button's object and its label are also kept as separate fields.
			collection.objectMissionPlayObject = collection.objectMissionPlayButton.gameObject;
			collection.objectMissionPlay = Label("label", collection.objectMissionPlayObject, null);
			collection.stars = new GameObject[3];
			// Three star sprites, star1 to star3, under the description panel.
			for (int i = 0; i < 3; i++) collection.stars[i] = Sprite("star" + (i + 1), desc, "star").gameObject;
			collection.selector = Sprite("selector", p, "selection", false);
			collection.paging = Label("paging", p, null);
			collection.loading = Obj("loading", p);
			collection.m_atlas = Obj("atlas", p).AddComponent<UIAtlas>();
			Close(p);
		});

		Popup("popup_daily_bonus", delegate(GameObject p) {
			DailyBonus bonus = p.AddComponent<DailyBonus>();
			Label("title", p, "DAILYBONUS_TITLE");
			bonus.listDays = new List<DailyDay>();
			// Days run from 1 to 5. Each has a background sprite, a label and a check sprite.
			for (int i = 1; i <= 5; i++) {
				DailyDay day = Obj("day_" + i, p).AddComponent<DailyDay>();
				day.pictoBack = day.gameObject.AddComponent<UISprite>();
				day.labelDay = Label("label", day.gameObject, null);
				day.valide = Sprite("check", day.gameObject, "check").gameObject;
				bonus.listDays.Add(day);
			}
			bonus.labelTimeLeft = Label("time_left", p, null);
			bonus.btn = Button("btn_collect", p);
			bonus.labelBtn = Label("label", bonus.btn, null);
			// The close button gets no ClosePopup; closing is left to DailyBonus.
			bonus.btnClose = Button("btn_close", p);
		});

		Popup("popup_debug", delegate(GameObject p) {
			PopupDebug debug = p.AddComponent<PopupDebug>();
			// Each check box is named after the field it fills, with the field names as they
			// stand.
			foreach (string box in new[] { "modeDebug", "popupSequence", "disableTuto", "disableWarning", "disabeChillMsg", "ableAllPromo", "ableAllSales", "forceDial", "showFX" })
				Wire(debug, box, CheckBox(box, p));
			debug.nbClicksBreakCombo = Stepper<ValueAdjuster>("nbClicksBreakCombo", p);
			debug.nbClicksChillMsg = Stepper<ValueAdjuster>("nbClicksChillMsg", p);
			foreach (string button in new[] { "btnResetDB", "btnRefillLife", "btnRefillMoney", "btnResetLife", "btnResetMoney", "btnResetLog", "btnSendLog" })
				Wire(debug, button, Button(button, p));
			Close(p);
		});
		Popup("popup_debug2", delegate(GameObject p) {
			PopupDebug2 debug = p.AddComponent<PopupDebug2>();
			foreach (string button in new[] { "btnTestRequest", "btnRequestReadPermission", "btnGetProfile", "btnTestLocalNotif", "btnTestAchievment" })
				Wire(debug, button, Button(button, p));
			debug.achievmentId = Label("achievement_id", p, null);
			// The label starts with this text, which the popup then works from.
			debug.achievmentId.text = "VTF_ACH_1";
			Close(p);
		});
		Popup("popup_debug_game", delegate(GameObject p) {
			PopupDebugGame debug = p.AddComponent<PopupDebugGame>();
			debug.Stars = new List<UISprite>();
			debug.Objectives = new List<CheckBox>();
			debug.ObjectiveLabels = new List<UILabel>();
			for (int i = 1; i <= 3; i++) {
				debug.Stars.Add(Button("star" + i, p).AddComponent<UISprite>());
				debug.Objectives.Add(CheckBox("objective" + i, p));
				// Objectives[i - 1] is the check box added on the line above, so each label goes
				// under its own objective.
				debug.ObjectiveLabels.Add(Label("label", debug.Objectives[i - 1].gameObject, null));
			}
			debug.btnWin = Button("btn_win", p);
			debug.btnLose = Button("btn_lose", p);
			debug.btnClose = Button("btn_close", p);
		});
		Popup("popup_debug_sales", delegate(GameObject p) {
			PopupDebugSales debug = p.AddComponent<PopupDebugSales>();
			foreach (string button in new[] { "btnResetPromoInfo", "btnCheckSales", "btnCheckPromos" })
				Wire(debug, button, Button(button, p));
			foreach (string setter in new[] { "engagementLevel", "transactionCount", "transactionAmount", "transationSince", "lifeTime", "energyCounter" })
				Wire(debug, setter, Stepper<ValueSetter>(setter, p));
			Close(p);
		});
		Popup("popup_debug_settings", delegate(GameObject p) {
			PopupDebugSettings debug = p.AddComponent<PopupDebugSettings>();
			debug.cbDebug = CheckBox("debug_mode", p);
			debug.settingIcons = new List<UISprite>();
			// The icons come in the same prod, beta, dev order as the platform settings built in
			// BuildInit.
			foreach (string setting in new[] { "prod", "beta", "dev" }) debug.settingIcons.Add(Button(setting, p).AddComponent<UISprite>());
			Close(p);
		});
		Popup("popup_input_debug_log", delegate(GameObject p) {
			Label("title", p, "DEBUG_SEND_LOG");
			Label("input", p, null);
			Close(p);
		});
	}
}
