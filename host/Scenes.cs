/*
 * Builds every scene and prefab in code, so that the game's own components find the objects and
 * assets their fields expect. Start registers the prefab builders before it hands Build to
 * EngineHost and loads "init". The scene fields and PopupDesc lookups made while a scene is built
 * load those prefabs through Resources, which is why registration comes first. Build turns a scene
 * name into objects. The small helpers (Obj, Add, Button, Label, PopupButton) create children
 * under a parent and return them, so builders chain them to fill serialized fields. Click searches
 * EngineHost.AllObjects the same way the show command walks it, so an index counts objects in that
 * listing's order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// What each scene and prefab holds, as the editor would have saved it: the objects, their components, and the objects
// and assets their serialized fields point at. No game logic lives here: once the first scene is loaded, the game's own
// classes do the rest. Setting: GAME_SERVER_URL, the game server's address on this machine (the stand-in started here
// listens on its port).
public static partial class Scenes {
	public static string ServerUrl() {
		// An unset or empty variable falls back to a loopback default. The result feeds both the
		// server's port and every platform setting's base URL.
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		return string.IsNullOrEmpty(url) ? "http://127.0.0.1:18080/" : url;
	}

	// Starts the game server stand-in, registers the prefabs, loads the first scene and runs until the menu is up.
	public static void Start() {
		// Only the port is taken from the URL. A URL without one gets the scheme's default port,
		// and a malformed URL makes the Uri constructor throw before anything else starts.
		GameServer.Start(new Uri(ServerUrl()).Port);
		RegisterPrefabs();
		// EngineHost calls Build with the scene name whenever a scene loads, including the "init"
		// load on the next line.
		EngineHost.SceneBuilder = Build;
		EngineHost.Start("init");
		// The half second of frames lets init's own code move on to the menu before the first
		// command is read.
		EngineHost.Wait(0.5f);
	}

	// A tap on the newest active object of that name (or path end) that has an enabled collider (or the which-th of them
	// in the order show lists them, from 1), then one frame.
	public static bool Click(string name, int which = 0) {
		// With which at 0, each match overwrites target, so the last match in AllObjects order
		// wins.
		GameObject target = null;
		int seen = 0;
		foreach (GameObject go in EngineHost.AllObjects) {
			Collider c = go.GetComponent<Collider>();
			// The name matches the object's name or the end of its hierarchy path, so
			// "popup_help/btn_close" tells apart two btn_close objects. ++seen runs only when
			// which is not 0. With which 2, the first match makes seen 1 and is skipped, the
			// second makes it 2 and is taken, and later ones no longer equal 2.
			if (go.activeInHierarchy && c != null && c.enabled && (go.name == name || NGUITools.GetHierarchy(go).EndsWith("/" + name)) && (which == 0 || ++seen == which))
				target = go;
		}
		// A which larger than the number of matches leaves target null. A tap that UICamera
		// refuses returns false without advancing a frame.
		if (target == null || !UICamera.Click(target)) return false;
		EngineHost.Frame(1f / 30f);
		return true;
	}

	static void Build(string scene) {
		switch (scene) {
			case "init": BuildInit(); break;
			case "menu": BuildMenu(); break;
			// The two transition scenes hold nothing but a loader that goes straight on to the
			// named scene.
			case "goToGame": Loader("game"); break;
			case "returnToLevelSelection": Loader("levelSelection"); break;
			case "levelSelection": BuildLevelSelection(); break;
			case "download_screen": BuildDownloadScreen(); break;
			case "game": BuildGame(); break;
			// Any other name gets an empty interface root, so popups can still open there.
			default: UiRoot(scene); break;
		}
	}

	static GameObject Obj(string name, GameObject parent) {
		GameObject go = new GameObject(name);
		// Passing false keeps the child's local position and scale as they are, so it is not
		// rescaled to its parent. A null parent leaves the object at the scene root.
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Add<T>(string name, GameObject parent) where T : Component {
		return Obj(name, parent).AddComponent<T>();
	}

	static GameObject Button(string name, GameObject parent) {
		GameObject go = Obj(name, parent);
		// The collider is what both Click and show's "[tap]" look for; objects made with Obj alone
		// can't be tapped.
		go.AddComponent<BoxCollider>();
		return go;
	}

	static UILabel Label(string name, GameObject parent, string key) {
		UILabel label = Add<UILabel>(name, parent);
		// A null key leaves the text for game code to set. A key adds UILocalize, which supplies
		// the text.
		if (key != null) label.gameObject.AddComponent<UILocalize>().key = key;
		return label;
	}

	static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	// The scene's interface root: popups open under it.
	static GameObject UiRoot(string scene) {
		GameObject root = Obj("UI Root " + scene, null);
		// PopupManager opens popups under the "popups" child rather than under the root itself.
		root.AddComponent<PopupManager>().popupParent = Obj("popups", root).transform;
		return root;
	}

	static void Loader(string next) {
		LoadScene loader = Add<LoadScene>("loader", UiRoot("loader"));
		loader.sceneName = next;
		// With loadOnStart set, the loader scene moves on to next without any input.
		loader.loadOnStart = true;
	}

	// The first scene: the start and the controllers that live through the whole game, with their inspector data.
	static void BuildInit() {
		GameObject game = Obj("Game", null);
		// Every controller sits on this one object.
		game.AddComponent<Launcher>();
		PlayerDataController pdc = game.AddComponent<PlayerDataController>();
		pdc.playerConfiguration = Resources.Load<PlayerConfigurationData>("PlayerConfigurationData");
		pdc.version = Resources.Load<AppVersion>("AppVersion");
		pdc.fakeLeaderboardData = Resources.Load<FakeLeaderBoardData>("FakeLeaderBoardData");
		pdc.settings = new List<PlatformSetting>();
		// All three settings share one namespace and the configured server URL. Whichever one the
		// game picks, it talks to the same server.
		foreach (string name in new[] { "Prod", "Beta", "Dev" }) {
			PlatformSetting platform = new PlatformSetting();
			platform.name = name;
			platform.Namespace = "vtfgame";
			platform.OGBaseURL = ServerUrl();
			pdc.settings.Add(platform);
		}
		// The first entry, Prod, is the one in use.
		pdc.MyPlateformSettings = pdc.settings[0];
		ResourceDataController rdc = game.AddComponent<ResourceDataController>();
		rdc.applicationResources = Resources.Load<ResourcesData>("ApplicationResources");
		rdc.resourceNotNeed = Resources.Load<ResourcesData>("ResourceNotNeed");
		rdc.downloader = game.AddComponent<DownloadFile>();
		rdc.resourceLoader = game.AddComponent<ResourceLoader>();
		game.AddComponent<SetAtlases>();
		game.AddComponent<LeaderboardDataManager>();
		ObjectPool.PoolDesc levelButtons = new ObjectPool.PoolDesc();
		levelButtons.name = "level map button";
		// The pool's prefab comes from the map prefabs registered before this scene loads.
		levelButtons.prefab = Resources.Load<GameObject>("prefabs/level map button");
		game.AddComponent<ObjectPool>().pools.Add(levelButtons);
		// Runs after every controller is on the object, so it sees them all.
		InitGame(game);
	}

	static void BuildMenu() {
		GameObject root = UiRoot("menu");
		MenuController menu = root.AddComponent<MenuController>();
		root.AddComponent<AndroidKeyInput>();
		menu.bgMenu = Add<UITexture>("bg", root);
		menu.musiqueMenu = new AudioClip();
		menu.musiqueMenu.name = "menu_music";

		menu.btnPlay = Button("btn_play", root);
		// AddComponent returns the LoadScene it creates. That same component is handed to
		// BtnMenuPlay and then fetched back to set its target scene.
		menu.btnPlay.AddComponent<BtnMenuPlay>().sceneLoader = menu.btnPlay.AddComponent<LoadScene>();
		menu.btnPlay.GetComponent<LoadScene>().sceneName = "levelSelection";

		GameObject panel = Obj("option_panel", root);
		menu.btnOption = Button("btn_option", root).AddComponent<BtnMenuOption>();
		// The option panel's Animator belongs to the option button, which opens and closes it.
		menu.btnOption.anim = panel.AddComponent<Animator>();
		menu.btnOption.tMusic = OptionButton("btn_music", panel);
		// Each option toggle carries its own sprite, which its script is given.
		menu.btnOption.tMusic.gameObject.AddComponent<BtnMenuMusic>().sprite = menu.btnOption.tMusic.gameObject.AddComponent<UISprite>();
		menu.btnOption.tSound = OptionButton("btn_sound", panel);
		menu.btnOption.tSound.gameObject.AddComponent<BtnMenuSound>().sprite = menu.btnOption.tSound.gameObject.AddComponent<UISprite>();
		menu.btnOption.tFB = OptionButton("btn_fb_deco", panel);
		menu.btnOption.tFB.gameObject.AddComponent<BtnMenuDecoFB>().sprite = menu.btnOption.tFB.gameObject.AddComponent<UISprite>();
		menu.btnOption.tRemoveDL = OptionButton("btn_remove_dl", panel);
		PopupButton(menu.btnOption.tRemoveDL.gameObject, "popup_remove_dl");

		menu.btnConnect = Button("btn_connect", root);
		menu.labelBtnFB = Label("label", menu.btnConnect, null);
		menu.btnGC = Button("btn_gamecenter", root).AddComponent<BtnGameCenter>();
		menu.btnGC.iconGameCenter = Obj("icon_gamecenter", menu.btnGC.gameObject);
		// Both store icons start hidden; BtnGameCenter decides which, if either, to show.
		menu.btnGC.iconGameCenter.SetActive(false);
		menu.btnGC.iconGooglePlay = Obj("icon_googleplay", menu.btnGC.gameObject);
		menu.btnGC.iconGooglePlay.SetActive(false);
		// PopupButton returns the button it was given, so the result can be stored in a field
		// directly.
		menu.btnHelpGC = PopupButton(Button("btn_help_gc", root), "popup_help");
		menu.btnHelpFB = PopupButton(Button("btn_help_fb", root), "popup_help");
		menu.btnLike = PopupButton(Button("btn_like", root), "popup_like");
		Button("btn_quit", root).AddComponent<BtnQuitApp>();
		Button("btn_reset_player", root).AddComponent<ResetPlayer>();
		menu.displayUserNameScript = Obj("username", root).AddComponent<DisplayUsername>();
		menu.displayUserNameScript.label = menu.displayUserNameScript.gameObject.AddComponent<UILabel>();
		menu.txtUID = Label("uid", root, null);
		DebugButtons(root);
	}

	// The option panel's buttons take taps only while the panel is open.
	static BoxCollider OptionButton(string name, GameObject panel) {
		BoxCollider collider = Obj(name, panel).AddComponent<BoxCollider>();
		// A disabled collider is skipped by Click and by show's "[tap]", and stays so until game
		// code enables it.
		collider.enabled = false;
		return collider;
	}

	static GameObject PopupButton(GameObject button, string popup) {
		OpenPopup open = button.AddComponent<OpenPopup>();
		// The popup field is private, so reflection sets it. The object is loaded from Resources
		// "popups/<popup>".
		typeof(OpenPopup).GetField("popup", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(open, Resources.Load<PopupDesc>("popups/" + popup));
		return button;
	}

	// The prefabs behind the PopupDesc assets (Resources/popups/<name>.json point at prefabs/popups/<name>).
	static void RegisterPrefabs() {
		// Each popup registered here becomes a prefab under prefabs/popups/<name>, built on demand
		// by EngineHost from the delegate.
		Popup("popup_data_sync", delegate(GameObject p) {
			DataSyncPopup sync = p.AddComponent<DataSyncPopup>();
			sync.title = Label("title", p, null);
			sync.btnOk = Button("btn_ok", p);
			sync.btnClose = Button("btn_close", p);
			sync.valid = Obj("valid", p);
			sync.loading = Obj("loading", p);
		});
		Popup("popup_update_need", delegate(GameObject p) {
			PopupUpdateNeeded update = p.AddComponent<PopupUpdateNeeded>();
			update.labelTitle = Label("title", p, null);
			update.labelDesc = Label("desc", p, null);
			update.btn = Button("btn_update", p).AddComponent<OpenURL>();
		});
		Popup("popup_error_connection", delegate(GameObject p) {
			Label("desc", p, "POPUP_ERROR_CONNECTION");
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_error_download", delegate(GameObject p) {
			Label("desc", p, "POPUP_ERROR_DOWNLOAD");
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_remove_dl", delegate(GameObject p) {
			PopupRemoveDL remove = p.AddComponent<PopupRemoveDL>();
			remove.label_titre = Label("title", p, "POPUP_REMOVE_DL_TITLE");
			remove.btnOk = Button("btn_ok", p);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_help", delegate(GameObject p) {
			PopupHelp help = p.AddComponent<PopupHelp>();
			help.title = Label("title", p, null);
			help.desc = Label("desc", p, null);
			help.perso = Add<UITexture>("character", p);
			help.btnConnection = Button("btn_connection", p);
			help.iconFB = Add<UISprite>("icon_fb", p);
			help.iconGoogle = Add<UISprite>("icon_google", p);
			help.iconApple = Add<UISprite>("icon_apple", p);
			// The three login icons start hidden, so the popup can show the one that applies.
			foreach (UISprite icon in new UISprite[] { help.iconFB, help.iconGoogle, help.iconApple }) icon.gameObject.SetActive(false);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		Popup("popup_like", delegate(GameObject p) {
			PopupFBLike like = p.AddComponent<PopupFBLike>();
			like.title = Label("title", p, null);
			like.desc = Label("desc", p, null);
			like.perso = Add<UITexture>("character", p);
			like.btnConnection = Button("btn_like_page", p);
			Button("btn_close", p).AddComponent<ClosePopup>();
		});
		// After the popups their buttons open.
		RegisterSocialPopups();
		RegisterShopPopups();
		RegisterMapPrefabs();
		RegisterGamePrefabs();
	}

	static void Popup(string name, Action<GameObject> build) {
		// The builder creates a fresh root object named after the popup and lets the delegate add
		// its components and children.
		EngineHost.BuildAsset("prefabs/popups/" + name, delegate {
			GameObject p = new GameObject(name);
			build(p);
			return p;
		});
	}
}
