/*
 * Builds the playing scene, its prefabs and its popups entirely in code, with no authored assets.
 * RegisterGamePrefabs hands EngineHost a factory for each asset under prefabs/game/, and Prefab
 * loads those same paths back through Resources, so every name used by InitGame, BuildGame and the
 * pool list must match a registered one. InitGame fills the lasting object's ObjectPool and
 * TutorialManager. BuildGame assembles the level hierarchy under the game UI root and wires each
 * controller's fields to the objects it has just created. Small builders make the repeated pieces:
 * gauges, gellules, reminders, score boxes and leaderboards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The game scene (a level being played) and the popups it opens.
public static partial class Scenes {
	// The pools the game scene's code asks for by name; each pool's prefab is the asset prefabs/game/<name>.
	static readonly string[] GamePools = { "hidden_object", "anim_in_game", "piece_puzzle", "fx_particle_object_found",
		"fx_text_up_01", "fx_text_up_02", "fx_end_game", "fx_particle_time_left_01", "fx_particle_time_left_02",
		"fx_particle_time_left_03", "feedback_bad_click", "feedback_shield", "fx_boost_easy_combo", "fx_boost_shield",
		"fx_boost_super_sablier" };

	/// <summary>
	/// Loads a built game asset by its bare name. For example, "booster" becomes the path
	/// prefabs/game/booster, the path GameAsset("booster", ...) registers.
	/// </summary>
	static GameObject Prefab(string name) {
		// The result is whatever Resources.Load gives for that path, so a name with no registered
		// asset leaves the caller holding no prefab.
		return Resources.Load<GameObject>("prefabs/game/" + name);
	}

	// What the first scene's lasting object holds for the levels: the pools, the tutorial manager with its prefabs and
	// the rivals of the offline leaderboards.
	static void InitGame(GameObject game) {
		// Expects the lasting object to already carry an ObjectPool; the pools are appended to its
		// existing list, not put in a new one.
		ObjectPool pool = game.GetComponent<ObjectPool>();
		// Each GamePools name also has a GameAsset in RegisterGamePrefabs, so every pool gets a
		// prefab built from the same name.
		foreach (string name in GamePools) pool.pools.Add(new ObjectPool.PoolDesc { name = name, prefab = Prefab(name) });
		TutorialManager tuto = game.AddComponent<TutorialManager>();
		tuto.prefabTuto = new List<GameObject>();
		// The four tutorial prefabs are stored in this order: pulse, gellule effect, left popup,
		// right popup. The two side popups are the TutorialPopup assets built per side in
		// RegisterGamePrefabs.
		foreach (string name in new[] { "tuto_pulse", "fx_gelulle", "eden_left", "eden_right" }) tuto.prefabTuto.Add(Prefab(name));
	}

	static void BuildGame() {
		GameObject root = UiRoot("game");
		// GameController, LevelDescLoader and GameplayBase share one object under the game root;
		// the GUI bars are attached to the controller further down.
		GameController gc = Obj("game", root).AddComponent<GameController>();
		gc.gameObject.AddComponent<LevelDescLoader>();
		gc.gameObject.AddComponent<GameplayBase>();
		gc.scoreDataRef = new List<ScoreData>();
		// Five ScoreData assets are loaded as ScoreData_HO, ScoreData_Vrac and so on, so index 0
		// is HO and index 4 is Puzzle.
		foreach (string type in new[] { "HO", "Vrac", "Diff", "Picture", "Puzzle" }) gc.scoreDataRef.Add(Resources.Load<ScoreData>("ScoreData_" + type));

		// The level: the picture (zoomed), its props and animations; offset_bg is the root that flipped levels mirror.
		GameObject origin = Obj("offset_origin", root);
		GameObject offset = Obj("offset_bg", origin);
		GameObject picture = Obj("background", offset);
		UITexture full = picture.AddComponent<UITexture>();
		// 2048 by 1536 is the picture's full size; the collider, the diff copy and the offsets
		// below all use these numbers.
		full.width = 2048;
		full.height = 1536;
		// The collider covers the whole picture, so clicks anywhere on the level can reach the
		// background.
		picture.AddComponent<BoxCollider>().size = new Vector3(2048, 1536, 1);
		Background bg = picture.AddComponent<Background>();
		// Background receives both the outer origin and the mirrored offset root, so it can move
		// one without the other.
		bg.offsetOrigin = origin.transform;
		bg.offsetBG = offset.transform;
		SceneManager sm = Obj("scene", picture).AddComponent<SceneManager>();
		// Shifts the scene by half the picture (-2048/2, +1536/2). If the picture is centred on
		// its own origin, the scene's origin then sits at the picture's top-left corner.
		sm.transform.localPosition = new Vector3(-1024, 768, 0);
		sm.bg = bg;
		sm.bgCollider = picture.AddComponent<BGCollider>();
		// The chill message is a label under the picture carrying a ChillMessage, reached through
		// the background collider.
		sm.bgCollider.chillMessage = Label("chill_message", picture, "CHILL_MESSAGE").gameObject.AddComponent<ChillMessage>();
		// Starts hidden.
		sm.bgCollider.chillMessage.gameObject.SetActive(false);
		sm.propsPrefab = Prefab("hidden_object");
		sm.animPrefab = Prefab("anim_in_game");
		sm.puzzlePrefab = Prefab("piece_puzzle");
		// Of the five scene prefabs, only piece_picture is not also a pool; SceneManager gets it
		// directly.
		sm.picturePrefab = Prefab("piece_picture");
		sm.propsParent = Obj("props", sm.gameObject).transform;
		// Diff levels: the second copy of the picture and of its props, which the level moves (half a screen below).
		sm.propsParentDiff = Obj("props_diff", sm.gameObject).transform;
		// -768 is half of the 1536 picture height.
		sm.propsParentDiff.localPosition = new Vector3(0, -768, 0);
		// The diff picture hangs off offset_bg beside the main picture, so it follows the same
		// mirroring; it stays disabled until a level turns it on.
		sm.bgDiff = Add<UITexture>("background_diff", offset);
		sm.bgDiff.width = 2048;
		sm.bgDiff.height = 1536;
		sm.bgDiff.enabled = false;
		// The dark screen is a disabled sprite inside the scene.
		sm.darkScreen = Add<UISprite>("dark_screen", sm.gameObject);
		sm.darkScreen.enabled = false;

		// The bottom bar: speed and score gauges, boosters, objectives, idle warning.
		GUIBas bas = Obj("guiBas", root).AddComponent<GUIBas>();
		// The bar's position tween is present but disabled, so nothing moves until the bar starts
		// it.
		bas.tween = bas.gameObject.AddComponent<TweenPosition>();
		bas.tween.enabled = false;
		// Each gauge object gets a 300-wide sprite and a Gauge from GaugeOn, then its own
		// specialised gauge component on the same object.
		bas.gaugeSpeed = GaugeOn(Obj("gauge_speed", bas.gameObject)).gameObject.AddComponent<GaugeSpeed>();
		bas.gaugeScore = GaugeOn(Obj("gauge_score", bas.gameObject)).gameObject.AddComponent<GaugeScore>();
		bas.gaugeScore.m_stars = new List<UISprite>();
		bas.gaugeScore.m_seperators = new List<Transform>();
		// Adds three stars and three separators, star1/separator1 through star3/separator3, at
		// list indices 0 to 2.
		for (int i = 1; i <= 3; i++) {
			bas.gaugeScore.m_stars.Add(Add<UISprite>("star" + i, bas.gaugeScore.gameObject));
			bas.gaugeScore.m_seperators.Add(Obj("separator" + i, bas.gaugeScore.gameObject).transform);
		}
		bas.boostManager = Obj("boosters", bas.gameObject).AddComponent<BoostManager>();
		bas.boostManager.prefabBooster = Prefab("booster");
		bas.boostManager.SFXBoosters = ScriptableObject.CreateInstance<SoundDescription>();
		bas.boostManager.SFXBoosters.clips = new List<SoundDescription.ClipDescription>();
		// The four booster sounds are stored by id with clips of the same name, in the order
		// magnifier, thunder, slow combo, shield.
		foreach (string sfx in new[] { "SFX_BoostLoupe", "SFX_BoostThunder", "SFX_BoostSlowCombo", "SFX_BoostShield" })
			bas.boostManager.SFXBoosters.clips.Add(new SoundDescription.ClipDescription { id = sfx, clip = Clip(sfx) });
		bas.boostManager.containers = new List<GameObject>();
		// Four containers in the order hint, bomb, time, shield, one child object each under the
		// boosters object.
		foreach (string slot in new[] { "boost_hint", "boost_bomb", "boost_time", "boost_shield" }) bas.boostManager.containers.Add(Obj(slot, bas.boostManager.gameObject));
		bas.objectiveManager = Obj("objectives", bas.gameObject).AddComponent<ObjectiveManager>();
		bas.objectiveManager.contObjective1 = Obj("objective1", bas.objectiveManager.gameObject).transform;
		bas.objectiveManager.contObjective2 = Obj("objective2", bas.objectiveManager.gameObject).transform;
		bas.objectiveManager.prefabs = new List<GameObject>();
		// The five objective prefabs follow the same order as the objective assets registered in
		// RegisterGamePrefabs: time, points, hits, objects, combos.
		foreach (string type in new[] { "time", "points", "hits", "objects", "combos" }) bas.objectiveManager.prefabs.Add(Prefab("objective_" + type));
		bas.warning = Obj("warning", bas.gameObject).AddComponent<Warning>();
		bas.warning.cont = Obj("cont", bas.warning.gameObject);
		Label("label", bas.warning.cont, "WARNING_IDLE");
		bas.warning.gauge = GaugeOn(Obj("gauge", bas.warning.cont));
		// The whole idle warning, its label and gauge included, starts inactive until the Warning
		// shows it.
		bas.warning.cont.SetActive(false);
		gc.guiBas = bas;

		// The top bar: combo gauge, objects found, the gellules naming the objects to find, the quit button.
		GUIHaut haut = Obj("guiHaut", root).AddComponent<GUIHaut>();
		haut.tween = haut.gameObject.AddComponent<TweenPosition>();
		haut.tween.enabled = false;
		// The frame sprite and the two ornament transforms are handed to GUIHaut so it can lay out
		// the top bar.
		haut.guiHautCadre = Add<UISprite>("frame", haut.gameObject);
		haut.ornementLeft = Obj("ornament_left", haut.gameObject).transform;
		haut.ornementRight = Obj("ornament_right", haut.gameObject).transform;
		haut.gaugeCombo = GaugeOn(Obj("gauge_combo", haut.gameObject)).gameObject.AddComponent<GaugeCombo>();
		// A null text leaves the combo label for the gauge to fill.
		haut.gaugeCombo.m_label = Label("label", haut.gaugeCombo.gameObject, null);
		haut.gaugeCombo.FXEasyCombo = Add<UISprite>("fx_easy_combo", haut.gaugeCombo.gameObject).gameObject;
		haut.gaugeCombo.m_anim = haut.gaugeCombo.gameObject.AddComponent<Animation>();
		haut.textObjectsFound = Obj("objects_found", haut.gameObject).AddComponent<TextObjectsFound>();
		haut.textObjectsFound.label = haut.textObjectsFound.gameObject.AddComponent<UILabel>();
		GelluleManager gellules = Obj("gellules", haut.gameObject).AddComponent<GelluleManager>();
		gellules.m_gellulesHO = new List<Gellule>();
		gellules.m_gellulesPicture = new List<Gellule>();
		// Six hidden-object gellules (label, bonus, bomb and effects) and six picture gellules (a
		// texture only) are made, plus one central gellule of the hidden-object kind.
		for (int i = 1; i <= 6; i++) gellules.m_gellulesHO.Add(GelluleOn("gellule" + i, gellules.gameObject, false));
		for (int i = 1; i <= 6; i++) gellules.m_gellulesPicture.Add(GelluleOn("gellule_picture" + i, gellules.gameObject, true));
		gellules.m_gelluleCentrale = GelluleOn("gellule_central", gellules.gameObject, false);
		haut.gelluleManager = gellules;
		haut.btnQuit = Button("btn_quit", haut.gameObject);
		// This button is not stored on GUIHaut; PopupButton receives the popup name it is tied to.
		PopupButton(Button("btn_debug_game", haut.gameObject), "popup_debug_game");
		gc.guiHaut = haut;

		FXManager fx = Obj("fx", root).AddComponent<FXManager>();
		fx.m_scene = sm.gameObject;
		fx.m_background = picture;
		fx.m_overlay = Obj("overlay", fx.gameObject);
		// The flash tween fades alpha from 1 to 0, and the flash object starts inactive.
		fx.m_flash = Add<UISprite>("flash", fx.gameObject).gameObject.AddComponent<TweenAlpha>();
		fx.m_flash.from = 1;
		fx.m_flash.to = 0;
		fx.m_flash.gameObject.SetActive(false);
		// m_prefabs is non-public, so it is set by reflection. Index 0 is the magnifying glass
		// effect and index 1 the puzzle variant; renaming the field makes GetField return null and
		// SetValue throw.
		typeof(FXManager).GetField("m_prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.SetValue(fx, new List<GameObject> { Prefab("fx_boost_magnifying_glass"), Prefab("fx_boost_magnifying_puzzle") });

		Transition transition = Obj("transition", root).AddComponent<Transition>();
		// The transition cover is a button carrying a sprite and a disabled fade tween, and it
		// starts inactive.
		transition.cover = Button("cover", transition.gameObject);
		transition.cover.AddComponent<UISprite>();
		transition.cover.AddComponent<TweenAlpha>().enabled = false;
		transition.cover.SetActive(false);

		GameObject tutorial = Obj("tutorial_panel", root);
		// The panel is tagged so other code can find it by tag rather than by reference.
		tutorial.tag = "Tutorial Panel";
		tutorial.AddComponent<UIPanel>();
		GameObject dark = Obj("tuto_dark", tutorial);
		dark.AddComponent<UISprite>();
		dark.AddComponent<TweenAlpha>().enabled = false;
		// The dark overlay's fade and its click-blocking collider both start disabled.
		dark.AddComponent<BoxCollider>().enabled = false;
	}

	static Gauge GaugeOn(GameObject go) {
		// Every gauge built here is 300 units wide.
		go.AddComponent<UISprite>().width = 300;
		return go.AddComponent<Gauge>();
	}

	static Gellule GelluleOn(string name, GameObject parent, bool picture) {
		Gellule g = Obj(name, parent).AddComponent<Gellule>();
		g.m_gelluleSprite = g.gameObject.AddComponent<UISprite>();
		// Picture gellules show an image of the piece and return early, so they get none of the
		// label, bonus, bomb or effect children below.
		if (picture) {
			g.m_texture = Add<UITexture>("piece", g.gameObject);
			return g;
		}
		g.m_label = Label("label", g.gameObject, null);
		g.m_bonusSprite = Add<UISprite>("bonus", g.gameObject);
		// The bonus sprite's object is deactivated, while the bomb below keeps its object active
		// and only disables the sprite component, so its child label is still under an active
		// object.
		g.m_bonusSprite.gameObject.SetActive(false);
		g.m_bombeSprite = Add<UISprite>("bomb", g.gameObject);
		g.m_bombeSprite.enabled = false;
		g.m_bombeLabel = Label("label", g.m_bombeSprite.gameObject, null);
		g.m_animLightning = Add<UISprite>("lightning", g.gameObject).gameObject.AddComponent<UISpriteAnimation>();
		// The lightning animation plays once and starts inactive.
		g.m_animLightning.loop = false;
		g.m_animLightning.gameObject.SetActive(false);
		g.m_animSparkling = Particles("sparkling", g.gameObject);
		g.m_animExplosion = Particles("explosion", g.gameObject);
		g.m_animAlmostExplose = Particles("almost_explode", g.gameObject);
		return g;
	}

	/// <summary>
	/// Every particle system made this way starts on an inactive object, so it does nothing until
	/// shown.
	/// </summary>
	static ParticleSystem Particles(string name, GameObject parent) {
		ParticleSystem p = Add<ParticleSystem>(name, parent);
		p.gameObject.SetActive(false);
		return p;
	}

	// An Animator whose "transition" clip calls the method at its end (the animation event).
	static void OnTransitionEnd(GameObject go, string method) {
		// Each call adds a new Animator to the object and registers one event: trigger
		// "transition", 0.3 delay, the given method name.
		go.AddComponent<Animator>().events.Add(new Animator.AnimationEvent { trigger = "transition", delay = 0.3f, method = method });
	}

	static void GameAsset(string name, Action<GameObject> build) {
		// Registers a factory rather than a built object. Each time the factory runs, it makes a
		// fresh object named after the asset and lets build fill it. The prefabs/game/ prefix is
		// the one Prefab loads from.
		EngineHost.BuildAsset("prefabs/game/" + name, delegate {
			GameObject go = new GameObject(name);
			build(go);
			return go;
		});
	}

	// A short effect: FX (a duration in milliseconds), with a label when it shows a text.
	static void Fx(string name, bool text) {
		GameAsset(name, delegate(GameObject p) {
			// For example, Fx("fx_end_game", true) gives an FX of 1000 with a child label, while
			// Fx("feedback_shield", false) gives an FX with a sprite named feedback_shield.
			p.AddComponent<FX>().duration = 1000;
			if (text) Add<UILabel>("label", p);
			else p.AddComponent<UISprite>().spriteName = name;
		});
	}

	static void RegisterGamePrefabs() {
		GameAsset("hidden_object", delegate(GameObject p) {
			p.AddComponent<UISprite>();
			p.AddComponent<BoxCollider>();
			p.AddComponent<TweenAlpha>().enabled = false;
			p.AddComponent<TweenPosition>().enabled = false;
			// Grows the object from 1 to 1.5 on x and y over 0.5; the tween starts disabled.
			TweenScale scale = p.AddComponent<TweenScale>();
			scale.enabled = false;
			scale.from = Vector3.one;
			scale.to = new Vector3(1.5f, 1.5f, 1);
			scale.duration = 0.5f;
			// When the scale tween ends, it calls HideObject on the FindObject added in the same
			// statement.
			scale.onFinished.Add(new EventDelegate(p.AddComponent<FindObject>(), "HideObject"));
		});
		GameAsset("anim_in_game", delegate(GameObject p) {
			p.AddComponent<UISprite>();
			p.AddComponent<AnimInGame>();
		});
		// A puzzle piece: its frame when selected or idle, and the move to its new cell, which ends by telling the piece.
		GameAsset("piece_puzzle", delegate(GameObject p) {
			p.AddComponent<UITexture>();
			p.AddComponent<BoxCollider>();
			p.AddComponent<UIDragObject>();
			PuzzlePiece piece = p.AddComponent<PuzzlePiece>();
			piece.m_selectedSprite = Add<UISprite>("selected", p);
			piece.m_idleSprite = Add<UISprite>("idle", p);
			// The move tween takes 0.3, starts disabled, and ends by calling OnTweenFinished on
			// the piece.
			piece.m_tweener = p.AddComponent<TweenPosition>();
			piece.m_tweener.enabled = false;
			piece.m_tweener.duration = 0.3f;
			piece.m_tweener.onFinished.Add(new EventDelegate(piece, "OnTweenFinished"));
		});
		GameAsset("piece_picture", delegate(GameObject p) {
			p.AddComponent<UITexture>();
			p.AddComponent<BoxCollider>();
			PicturePiece piece = p.AddComponent<PicturePiece>();
			piece.m_selectedSprite = Add<UISprite>("selected", p);
			// Picture pieces have a selected frame and an Animation, but no drag or position tween
			// like puzzle pieces.
			piece.m_anim = p.AddComponent<Animation>();
		});
		foreach (string name in new[] { "fx_particle_object_found", "fx_end_game", "feedback_bad_click", "feedback_shield", "fx_boost_easy_combo",
			"fx_boost_shield", "fx_boost_super_sablier", "fx_boost_magnifying_glass", "fx_boost_magnifying_puzzle" })
			Fx(name, name == "fx_end_game");
		Fx("fx_text_up_01", true);
		Fx("fx_text_up_02", true);
		// Builds fx_particle_time_left_01 to _03, each holding only an FXBonusPoints of duration
		// 1000. The name is computed before the delegate is created, so the loop variable is never
		// captured.
		for (int i = 1; i <= 3; i++) GameAsset("fx_particle_time_left_0" + i, delegate(GameObject p) { p.AddComponent<FXBonusPoints>().duration = 1000; });

		GameAsset("booster", delegate(GameObject p) {
			p.AddComponent<BoxCollider>();
			BoostView view = p.AddComponent<BoostView>();
			view.sprite = p.AddComponent<UISprite>();
			view.qtyLabel = Label("qty", p, null);
			view.buyBtn = Obj("buy", p);
			// The buy button and the check mark both start inactive.
			view.buyBtn.SetActive(false);
			view.checkMark = Add<UISprite>("check", p).gameObject;
			view.checkMark.SetActive(false);
		});
		// Pairs each objective asset suffix with the name of its Objective subclass.
		foreach (string[] objective in new[] { new[] { "time", "ObjectiveTime" }, new[] { "points", "ObjectiveScore" },
			new[] { "hits", "ObjectiveHit" }, new[] { "objects", "ObjectiveObj" }, new[] { "combos", "ObjectiveCombo" } }) {
			// A per-iteration local, so each deferred build delegate keeps its own pair however
			// foreach captures its variable.
			string[] o = objective;
			GameAsset("objective_" + o[0], delegate(GameObject p) {
				// Resolves the subclass by name in Objective's own assembly and adds it. For
				// example, "hits" builds objective_hits holding an ObjectiveHit.
				Objective script = (Objective)p.AddComponent(typeof(Objective).Assembly.GetType(o[1]));
				script.label = Label("value", p, null);
				script.checkSprite = Add<UISprite>("check", p);
			});
		}

		GameAsset("tuto_pulse", delegate(GameObject p) { p.AddComponent<UISprite>(); });
		GameAsset("fx_gelulle", delegate(GameObject p) { p.AddComponent<UISprite>(); });
		foreach (string side in new[] { "eden_left", "eden_right" }) {
			GameAsset(side, delegate(GameObject p) {
				TutorialPopup popup = p.AddComponent<TutorialPopup>();
				popup.dialogBox = Add<UISprite>("bubble", p);
				popup.txtPopup = Label("text", p, null);
				popup.btnOK = Button("btn_tuto_ok", p);
				popup.btnOK.AddComponent<TutorialBtn>();
			});
		}

		Popup("popup_dial", delegate(GameObject p) {
			Dial dial = p.AddComponent<Dial>();
			// The dial's transition ends by calling Quit.
			OnTransitionEnd(p, "Quit");
			dial.m_bg = Add<UITexture>("bg", p);
			dial.m_perso = Add<UITexture>("character", p);
			dial.m_perso.gameObject.AddComponent<TweenAlpha>().enabled = false;
			dial.m_namePerso = Label("name", p, null);
			dial.m_titlePerso = Label("job", p, null);
			dial.m_dialTxt = Label("quote", p, null);
			dial.m_dialTxt.gameObject.AddComponent<TweenAlpha>().enabled = false;
			dial.m_btnContinue = Button("btn_continue", p);
			dial.m_btnEndDial = Button("btn_skip", p);
		});
		Popup("intro_extro", delegate(GameObject p) {
			CinematicIntroExtro cinematic = p.AddComponent<CinematicIntroExtro>();
			OnTransitionEnd(p, "OnEndQuit");
			cinematic.title = Label("title", p, null);
			// The intro/extro popup recaps three objectives; extro_quit below recaps two.
			cinematic.m_recapAchievement = Reminders(p, 3);
			cinematic.btnQuit = Button("btn_quit", p);
			cinematic.btnContinue = Button("btn_continue", p);
			cinematic.btnContinueLabel = Label("label", cinematic.btnContinue, null);
			// The continue button has three alternative labels (plain, og and share) as siblings.
			cinematic.btnContinueLabelOG = Label("label_og", cinematic.btnContinue, null);
			cinematic.btnContinueLabelShare = Label("label_share", cinematic.btnContinue, null);
			cinematic.btnContinueOGClose = Button("btn_no_share", p);
			cinematic.btnBuy = Button("btn_buy", p);
			// The buy button carries UseEmerald; its title, price and icon are children of it.
			cinematic.m_btnBuyScript = cinematic.btnBuy.AddComponent<UseEmerald>();
			cinematic.btnBuyTitle = Label("title", cinematic.btnBuy, null);
			cinematic.btnBuyPrice = Label("price", cinematic.btnBuy, null);
			cinematic.btnBuyIcon = Add<UISprite>("icon", cinematic.btnBuy);
			cinematic.currencyGO = Obj("currency", p);
			cinematic.currencyValue = Label("value", cinematic.currencyGO, null);
		});
		Popup("win", delegate(GameObject p) {
			CinematicWin win = p.AddComponent<CinematicWin>();
			p.AddComponent<Animation>();
			win.m_labelWellDone = Label("title", p, null);
			win.m_labelVictory = Label("level", p, null);
			win.m_stars = new List<GameObject>();
			win.m_collectCont = new List<UISprite>();
			win.m_collectFx = new List<GameObject>();
			win.soundFX = new List<AudioClip>();
			// For each of stars 1 to 3: a hidden star, a collectible sprite, an inactive particle
			// effect and a JGL_Star clip. soundFX ends with JGL_Win at index 3.
			for (int i = 1; i <= 3; i++) {
				win.m_stars.Add(Add<UISprite>("star" + i, p).gameObject);
				win.m_stars[i - 1].SetActive(false);
				win.m_collectCont.Add(Add<UISprite>("collectible" + i, p));
				win.m_collectFx.Add(Particles("collectible_fx" + i, p).gameObject);
				win.soundFX.Add(Clip("JGL_Star" + i));
			}
			win.soundFX.Add(Clip("JGL_Win"));
			win.m_atlasCollection = Obj("collection_atlas", p).AddComponent<UIAtlas>();
			win.btnContinue = Button("btn_continue", p);
			win.btnReplay = Button("btn_replay", p);
			win.btnShare = Button("btn_share", p);
			Label("label", win.btnShare, null);
			// All three end buttons start hidden.
			foreach (GameObject b in new[] { win.btnContinue, win.btnReplay, win.btnShare }) b.SetActive(false);
			win.scoreDetail = ScoreDetailOn(p);
			// The win and lose popups each build their own six-row leaderboard.
			win.m_leaderboard = LeaderboardLayout(p);
			// The opening clip ends by starting the stars and the score counters.
			TweenAlpha opening = Obj("opening", p).AddComponent<TweenAlpha>();
			opening.duration = 0.5f;
			opening.onFinished.Add(new EventDelegate(win, "LaunchAnimStars"));
		});
		Popup("lose", delegate(GameObject p) {
			CinematicLose lose = p.AddComponent<CinematicLose>();
			lose.labelTitlelevel = Label("title", p, null);
			lose.labelHint = Label("tip", p, null);
			lose.texHint = Add<UITexture>("tip_image", p);
			lose.btnBuyLevel = Button("btn_buy_level", p);
			lose.labelPriceBuyLevel = Label("price", lose.btnBuyLevel, null);
			lose.labelCurrency = Label("currency", p, null);
			lose.btnQuit = Button("btn_quit", p);
			lose.btnTryAgain = Button("btn_retry", p);
			lose.soundFX = new List<AudioClip> { Clip("JGL_Lose") };
			lose.m_leaderboard = LeaderboardLayout(p);
			TweenAlpha opening = Obj("opening", p).AddComponent<TweenAlpha>();
			opening.duration = 0.5f;
			// As in the win popup, a 0.5 fade-in drives the popup; here its end calls OnAnimEnd.
			opening.onFinished.Add(new EventDelegate(lose, "OnAnimEnd"));
		});
		Popup("popup_incentive", delegate(GameObject p) {
			PopupIncentive incentive = p.AddComponent<PopupIncentive>();
			incentive.txtDesc = Label("desc", p, null);
			incentive.txtQty = Label("qty", p, null);
			incentive.icon = Add<UISprite>("icon", p);
			incentive.cadreNormal = Add<UISprite>("frame", p);
			incentive.cadrePromo = Add<UISprite>("frame_promo", p);
			incentive.txtPromo = Label("promo", p, "POPUP_INCENTIVE_PROMO");
			incentive.redLine = Add<UISprite>("red_line", p);
			// The buy button's UseEmerald is what is stored; the current and the crossed-out price
			// labels are its children.
			incentive.btnBuy = Button("btn_buy", p).AddComponent<UseEmerald>();
			incentive.price = Label("price", incentive.btnBuy.gameObject, null);
			incentive.pricePromo = Label("price_before", incentive.btnBuy.gameObject, null);
			incentive.btnCancel = Button("btn_cancel", p);
			incentive.btnClose = Button("btn_close", p);
		});
		Popup("popup_feedBack_booster", delegate(GameObject p) {
			BoosterFeedbackPopup feedback = p.AddComponent<BoosterFeedbackPopup>();
			feedback.packIcon = Add<UISprite>("icon", p);
			feedback.packQty = Label("qty", p, null);
			feedback.packTitleLabel = Label("title", p, null);
			feedback.packDescriptionLabel = Label("desc", p, null);
			feedback.btnOk = Button("btn_ok", p);
			feedback.btnClose = Button("btn_close", p);
		});
		Popup("extro_quit", delegate(GameObject p) {
			CinematicExtroQuit quit = p.AddComponent<CinematicExtroQuit>();
			// extro_quit and extro_warning both end their transition with OnEndQuit, like
			// intro_extro.
			OnTransitionEnd(p, "OnEndQuit");
			Label("title", p, "EXTRO_QUIT_TITLE");
			quit.m_recapAchievement = Reminders(p, 2);
			quit.btnQuit = Button("btn_quit", p);
			quit.btnContinue = Button("btn_continue", p);
		});
		Popup("extro_warning", delegate(GameObject p) {
			CinematicWarning warning = p.AddComponent<CinematicWarning>();
			OnTransitionEnd(p, "OnEndQuit");
			Label("title", p, "EXTRO_WARNING_TITLE");
			warning.btnQuit = Button("btn_quit", p);
			warning.btnContinue = Button("btn_continue", p);
		});
	}

	/// <summary>
	/// Makes count rows named objective1 upward, each with a text, a picto and hidden won and
	/// failed marks; a count of 0 returns an empty list.
	/// </summary>
	static List<ReminderObjective> Reminders(GameObject parent, int count) {
		List<ReminderObjective> list = new List<ReminderObjective>();
		for (int i = 1; i <= count; i++) {
			ReminderObjective r = Obj("objective" + i, parent).AddComponent<ReminderObjective>();
			r.recap = Label("text", r.gameObject, null);
			r.picto = Add<UISprite>("picto", r.gameObject);
			r.winGO = Add<UISprite>("done", r.gameObject).gameObject;
			r.loseGO = Add<UISprite>("failed", r.gameObject).gameObject;
			r.winGO.SetActive(false);
			r.loseGO.SetActive(false);
			list.Add(r);
		}
		return list;
	}

	// The score box of the win popup: the total and best score on one face, the detail counters (three layouts) on
	// the other.
	static ScoreDetail ScoreDetailOn(GameObject parent) {
		// The Animator stored here is the same class OnTransitionEnd uses.
		ScoreDetail d = Obj("score", parent).AddComponent<ScoreDetail>();
		d.scoreBoxAnimator = d.gameObject.AddComponent<Animator>();
		d.scoreInfo = Button("score_total", d.gameObject);
		d.labelScoreTotal = Label("value", d.scoreInfo, null);
		d.highscore = Label("best", d.scoreInfo, "FINISH_VICTORY_YOUR_HIGHSCORE");
		d.scoreInfoDetail = Button("score_detail", d.gameObject);
		d.labelBonusTime = Label("bonus_time_title", d.scoreInfoDetail, null);
		d.detail3 = Obj("detail3", d.scoreInfoDetail);
		d.label3_time = Label("time", d.detail3, null);
		// The three layouts have 3, 4 and 5 counters; each list keeps the order of the names
		// passed.
		d.m_labelCounters3 = Counters(d.detail3, "object", "combo", "speed");
		d.detail4 = Obj("detail4", d.scoreInfoDetail);
		d.label4_time = Label("time", d.detail4, null);
		d.label4_3 = Label("bonus_title", d.detail4, null);
		d.m_labelCounters4 = Counters(d.detail4, "object", "combo", "bonus", "speed");
		d.detail5 = Obj("detail5", d.scoreInfoDetail);
		d.label5_time = Label("time", d.detail5, null);
		d.m_labelCounters5 = Counters(d.detail5, "object", "combo", "combo_bonus", "hit_bonus", "speed");
		// Disables clicks on both faces. This assumes Button put a BoxCollider on each face;
		// otherwise GetComponent gives null and this line throws.
		foreach (GameObject face in new[] { d.scoreInfo, d.scoreInfoDetail }) face.GetComponent<BoxCollider>().enabled = false;
		return d;
	}

	/// <summary>
	/// Makes one LabelCounter per name, in order, each with its own UILabel and each disabled until
	/// started; no names give an empty list.
	/// </summary>
	static List<LabelCounter> Counters(GameObject parent, params string[] names) {
		List<LabelCounter> list = new List<LabelCounter>();
		foreach (string name in names) {
			LabelCounter counter = Obj(name, parent).AddComponent<LabelCounter>();
			counter.label = counter.gameObject.AddComponent<UILabel>();
			counter.enabled = false;
			list.Add(counter);
		}
		return list;
	}
}
