/*
 * Registers the friend-list and request row prefabs, then the popups that list them: sync, gifts,
 * help, invitations, neighbours, energy requests, the mailbox and three reward feeds.
 * EngineHost.BuildAsset returns the row objects, and the builders store them directly as each
 * popup's row prefab, so these rows are registered first. It also places the map's social buttons
 * and the energy popup's friend buttons. Most of these open through OpenPopupIfFBConnected, with
 * fallbacks to the help and connection error popups.
 */
using System.Collections.Generic;
using UnityEngine;

// The popups of Facebook, the game server and friends (sync, gifts, help and invitations, the mailbox, the wallet's
// rewards), the rows they list, and the buttons that open them on the map and in its popups.
public static partial class Scenes {
	static void RegisterSocialPopups() {
		// The returned object is shared as the row prefab by the gift, help, invite, neighbour and
		// energy request popups.
		GameObject friendView = EngineHost.BuildAsset("prefabs/friend_view", delegate {
			GameObject go = new GameObject("friend_view");
			FriendView view = go.AddComponent<FriendView>();
			view.labelName = Label("name", go, null);
			view.checkBox = CheckBox("check", go);
			view.fbPicture = Picture("picture", go);
			return go;
		});
		GameObject requestView = EngineHost.BuildAsset("prefabs/request_view", delegate {
			GameObject go = new GameObject("request_view");
			RequestView view = go.AddComponent<RequestView>();
			view.picto = Add<UISprite>("picto", go);
			view.fbPicture = Picture("picture", go);
			view.sender = Label("sender", go, null);
			view.gift = Label("gift", go, null);
			view.btnAccept = Button("btn_accept", go);
			view.btnLabel = Label("label", view.btnAccept, null);
			// A request row has two accept buttons, accept alone and accept with a gift back. The
			// ignore button fills btnClose.
			view.btnAcceptSend = Button("btn_accept_send", go);
			Label("label", view.btnAcceptSend, "REQUEST_BTN_ACCEPT");
			view.btnClose = Button("btn_ignore", go);
			return go;
		});

		Popup("popup_synchro", delegate(GameObject p) {
			FacebookConnectPopup sync = p.AddComponent<FacebookConnectPopup>();
			sync.type = "synchro";
			sync.title = Label("title", p, null);
			sync.desc = Label("desc", p, null);
			sync.FBLogo = Sprite("logo", p, "logo_fb");
			sync.valid = Sprite("valid", p, "check").gameObject;
			sync.loading = Sprite("loading", p, "loading").gameObject;
			sync.btnOk = Button("btn_ok", p);
			// OK both fills a field of the sync popup and closes it through ClosePopup.
			sync.btnOk.AddComponent<ClosePopup>();
			sync.btnClose = Button("btn_close", p);
		});
		Popup("popup_send_gift", delegate(GameObject p) {
			SendGift gift = p.AddComponent<SendGift>();
			gift.labelTitle = Label("title", p, null);
			gift.labelDesc = Label("desc", p, null);
			gift.m_loading = Sprite("loading", p, "loading").gameObject;
			gift.contNoFriends = Sprite("no_friends", p, "no_friends").gameObject;
			gift.contFriends = Obj("friends", p);
			// Game friends and other friends each have a group with its own select-all check box.
			gift.contGameFriends = Obj("game_friends", gift.contFriends);
			gift.checkBoxGameFriends = CheckBox("all_game_friends", gift.contGameFriends);
			gift.contFBFriends = Obj("fb_friends", gift.contFriends);
			gift.checkBoxFBFriends = CheckBox("all_fb_friends", gift.contFBFriends);
			gift.prefabFriendView = friendView;
			gift.btnOk = Button("btn_ok", p);
			gift.labelBtnOk = Label("label", gift.btnOk, null);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_help_friends", delegate(GameObject p) {
			HelpPopup help = p.AddComponent<HelpPopup>();
			Label("title", p, "POPUP_INCENTIVE_ASKFRIEND_TITLE");
			help.m_loading = Sprite("loading", p, "loading").gameObject;
			help.contNoFriends = Sprite("no_friends", p, "no_friends").gameObject;
			help.contFriends = Obj("friends", p);
			help.checkBoxFBFriends = CheckBox("all_fb_friends", help.contFriends);
			help.contFBFriends = Obj("fb_friends", help.contFriends);
			help.prefabFriendView = friendView;
			// OK sits inside the friends container, so it is hidden along with it when there are
			// no friends.
			help.btnOk = Button("btn_ok", help.contFriends);
			Label("label", help.btnOk, "COMMON_BUTTON_ASK");
			help.btnInvite = Button("btn_invite", p);
			help.btnInvite.AddComponent<InviteBtn>();
			Label("label", help.btnInvite, "COMMON_BUTTON_INVITE");
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_invite", delegate(GameObject p) {
			InvitePopup invite = p.AddComponent<InvitePopup>();
			invite.m_loading = Sprite("loading", p, "loading").gameObject;
			invite.labelNoFriend = Label("no_friends", p, null);
			invite.contFriends = Obj("friends", p);
			invite.checkBoxFriends = CheckBox("all_friends", invite.contFriends);
			invite.prefabFriendView = friendView;
			invite.btnOk = Button("btn_ok", p);
			invite.labelBtnOk = Label("label", invite.btnOk, null);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_add_neighbour", delegate(GameObject p) {
			AddNeighbour add = p.AddComponent<AddNeighbour>();
			add.contFriends = Obj("friends", p);
			// The select-all check box hangs from the popup itself, not from the friends
			// container.
			add.checkBoxFriends = CheckBox("all_friends", p);
			add.prefabFriendView = friendView;
			add.btnOk = Button("btn_ok", p);
			add.labelBtnOk = Label("label", add.btnOk, null);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_ask_friends_life", delegate(GameObject p) {
			AskFriendsLife ask = p.AddComponent<AskFriendsLife>();
			Label("title", p, "POPUP_INCENTIVE_ASKFRIEND_TITLE");
			ask.m_loading = Sprite("loading", p, "loading").gameObject;
			ask.contNoFriends = Sprite("no_friends", p, "no_friends").gameObject;
			ask.contFriends = Obj("friends", p);
			ask.checkBoxFBFriends = CheckBox("all_fb_friends", ask.contFriends);
			ask.contFBFriends = Obj("fb_friends", ask.contFriends);
			ask.prefabFriendView = friendView;
			ask.btnOk = Button("btn_ok", p);
			ask.labelBtnOk = Label("label", ask.btnOk, null);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_mailbox", delegate(GameObject p) {
			MailBox mail = p.AddComponent<MailBox>();
			mail.m_loading = Sprite("loading", p, "loading").gameObject;
			mail.noMail = Sprite("no_mail", p, "mailbox_empty").gameObject;
			mail.withMail = Obj("with_mail", p);
			mail.scrollView = Add<UIScrollView>("scroll", mail.withMail);
			// Request rows go under the scroll view's child.
			mail.contMail = Obj("requests", mail.scrollView.gameObject);
			mail.contMail.AddComponent<BoxCollider>();
			mail.prefabRequest = requestView;
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		// The three reward feeds share one layout and differ only in name.
		foreach (string name in new string[] { "popup_rewards_invite", "popup_rewards_help", "popup_rewards_offer" }) {
			Popup(name, delegate(GameObject p) {
				RewardFeedPopup feed = p.AddComponent<RewardFeedPopup>();
				feed.labelDesc = Label("desc", p, null);
				feed.contRewards = new List<RewardView>();
				for (int i = 0; i < 5; i++) {
					RewardView reward = Add<RewardView>("reward_" + i, p);
					reward.sprite = reward.gameObject.AddComponent<UISprite>();
					reward.qtyLabel = Label("qty", reward.gameObject, null);
					// Five reward slots and three friend pictures. The slots start hidden, so the
					// popup shows as many as it needs.
					reward.gameObject.SetActive(false);
					feed.contRewards.Add(reward);
				}
				feed.contFBPics = new List<LoadingFBPic>();
				for (int i = 0; i < 3; i++) feed.contFBPics.Add(Picture("friend_" + i, p));
				feed.btnOk = Button("btn_ok", p);
				feed.btnClose = Button("btn_close", p);
			});
			// The popup knows its own PopupDesc, which points back at the prefab.
			Resources.Load<RewardFeedPopup>("prefabs/popups/" + name).popupDesc = Resources.Load<PopupDesc>("popups/" + name);
		}
	}

	// On the map: the mail badge opens the mailbox; gifts and invitations have their buttons.
	static void MapSocialButtons(MapChapterSetter map) {
		// The mail counter gets a collider, so it can be tapped like a button.
		map.MailCount.gameObject.AddComponent<BoxCollider>();
		FBButton(map.MailCount.gameObject, "popup_mailbox");
		FBButton(Button("btn_send_gift", map.botGUI), "popup_send_gift");
		FBButton(Button("btn_invite", map.botGUI), "popup_invite");
	}

	// What the energy popup offers besides packs: asking friends for energy, and adding neighbours.
	static void EnergyFriendButtons(GameObject popup) {
		Button("btn_ask_energy", popup).AddComponent<EnergyAskingBtn>();
		GameCondition enabled = new GameCondition();
		// The button's condition is this one resource; its three arguments are passed as they
		// stand.
		enabled.resource = new GameResource("friend", "energy", 1);
		OpenPopupConditionnal ask = Button("btn_ask_friends", popup).AddComponent<OpenPopupConditionnal>();
		Wire(ask, "condition", enabled);
		// The private popup field is declared on OpenPopup, so it is looked up on that type and
		// set on the derived component.
		typeof(OpenPopup).GetField("popup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(ask, Resources.Load<PopupDesc>("popups/popup_ask_friends_life"));
		FBButton(Button("btn_add_neighbour", popup), "popup_add_neighbour");
	}

	// Opens the popup once signed in and known to the server; else the Facebook help, or the offline error.
	static GameObject FBButton(GameObject button, string popup) {
		OpenPopupIfFBConnected open = button.AddComponent<OpenPopupIfFBConnected>();
		// The target, help and no-connection popups are all set by field name.
		Wire(open, "popup", Resources.Load<PopupDesc>("popups/" + popup));
		Wire(open, "popupInfo", Resources.Load<PopupDesc>("popups/popup_help"));
		Wire(open, "popupNoConnection", Resources.Load<PopupDesc>("popups/popup_error_connection"));
		return button;
	}

	static CheckBox CheckBox(string name, GameObject parent) {
		CheckBox box = Button(name, parent).AddComponent<CheckBox>();
		box.checkMark = Sprite("check", box.gameObject, "check").gameObject;
		// The tick is a hidden child sprite, left for CheckBox to show.
		box.checkMark.SetActive(false);
		return box;
	}

	static LoadingFBPic Picture(string name, GameObject parent) {
		LoadingFBPic picture = Add<LoadingFBPic>(name, parent);
		// The picture's texture sits on the same object as its loader.
		picture.texturePic = picture.gameObject.AddComponent<UITexture>();
		return picture;
	}
}
