using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The map's vrac, multi, diff, picture and puzzle levels, each reached as a player reaches it (the
// levels before it won in the game's save, Play on the menu, chapter 2 opened at the barrier and downloaded, the
// level's button, Play in its intro), then played with taps; and the rules of each gameplay.
public class GameplayTests {
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }
	static GameController Gc { get { return Singleton<GameController>.Instance; } }
	static SceneManager Sm { get { return Singleton<SceneManager>.Instance; } }
	static List<PropsData> Asked { get { return Gc.GameplayBase.ListObjectToFind; } }

	// Up to the level's start: change alters the level's data first.
	static LevelDesc Play(string id, System.Action<LevelDesc> change = null) {
		Harness.StartGame();
		MapDataController map = Singleton<MapDataController>.Instance;
		LevelDesc level = map.GetLevelDesc(id);
		foreach (ChapterData chapter in map.map.chapters) {
			foreach (LevelDesc before in chapter.levels) {
				if (before.idStory < level.idStory) {
					Pdc.AddResource(before.rewardsWin);
					Pdc.SaveScore(before, true, before.scoreSteps[2]);
				}
			}
		}
		if (change != null) change(level);
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(1f);
		if (map.GetChapter(level.idStory) != map.map.chapters[0]) {
			Assert.True(Scenes.Click("barrier_01"));
			Assert.True(Scenes.Click("popup_unlock_chapter/btn_ok"));
			EngineHost.Wait(2f);
			Scenes.Click("popup_state_chapter/btn_close");
			Assert.True(Scenes.Click("dl_panel/btn_download"));
			EngineHost.Wait(3f);
		}
		Assert.True(Scenes.Click("level_" + level.idStory));
		Assert.True(Scenes.Click("intro_level/btn_play"));
		EngineHost.Wait(1f);
		Assert.True(Scenes.Click("intro_extro/btn_continue"));
		EngineHost.Wait(1f);
		return level;
	}

	// After the last find: the win popup with its stars, the level won in the save.
	static void Won(LevelDesc level, int stars) {
		EngineHost.Wait(14f);
		Assert.Equal("Well done!", Harness.Text("win/title"));
		for (int i = 1; i <= 3; i++) Assert.Equal(i <= stars, Harness.Find("win/star" + i) != null);
		Assert.Equal(1, Pdc.GetCount("level", level.id));
		Assert.Equal(stars, Pdc.Player.levels.Find(l => l.levelName == level.id).stars);
		Assert.Equal(Gc.Score.ScoreFinal, Pdc.GetLevelHighScore(level.id));
	}

	static string Hits() {
		return Harness.Find("objective1").GetComponentInChildren<Objective>().label.text;
	}

	static string Center() {
		return Harness.Text("gellule_central/label");
	}

	[Fact]
	public void AVracLevelAsksForItsObjectsOneAtATimeInTheCentralGellule() {
		LevelDesc level = Play("chap1_vrac1");
		List<PropsData> asked = new List<PropsData>(Asked);
		Assert.Equal(5, asked.Count);
		for (int i = 0; i < asked.Count; i++) {
			Assert.Equal(Localization.Get(asked[i].textId), Center());
			Assert.NotNull(Harness.Find("props/" + asked[asked.Count - 1].id));
			if (i + 1 < asked.Count) Assert.False(Scenes.Click("props/" + asked[i + 1].id));
			Assert.True(Scenes.Click("props/" + asked[i].id));
			Assert.Equal((i + 1) + " / 5", Harness.Text("objects_found"));
		}
		Won(level, 1);
	}

	[Fact]
	public void VracTrimsItsListToTheObjectsToFindMovesThemAmongTheirPlacesUnlessStaticAndShufflesThem() {
		// Static places and no shuffle: the list in stacking order (the last prop first), cut to the 3 to find.
		Play("chap1_vrac1", ld => { ld.objectToFound = 3; ld.vracStaticPos = true; ld.vracRandIndex = false; });
		Assert.Equal(new[] { "p05", "p04", "p03" }, Asked.ConvertAll(p => p.id));
		Assert.Null(Harness.Find("props/p02"));
		Assert.Null(Harness.Find("props/p01"));
		FindObject vase = Sm.GetObjectById("p05");
		Assert.Equal(new Vector3(1600 + 50, -300 - 50, 0), vase.transform.localPosition);
		// One more kept in the picture, not asked for.
		Gc.levelDesc.objInBg = 1;
		Gc.Gameplay.CreateScene();
		Assert.Equal(new[] { "p05", "p04", "p03" }, Asked.ConvertAll(p => p.id));
		Assert.NotNull(Harness.Find("props/p02"));
		Assert.Null(Harness.Find("props/p01"));

		// Moved and shuffled: the props trade the level's places, in another order from one game to the next, each
		// one first about as often (1 in 5).
		Gc.levelDesc.vracStaticPos = false;
		Gc.levelDesc.vracRandIndex = true;
		Gc.levelDesc.objectToFound = 5;
		HashSet<string> orders = new HashSet<string>(), places = new HashSet<string>();
		int vaseFirst = 0;
		for (int i = 0; i < 200; i++) {
			Gc.Gameplay.CreateScene();
			orders.Add(string.Join(",", Asked.ConvertAll(p => p.id)));
			if (Asked[0].id == "p05") vaseFirst++;
			places.Add(Asked.Find(p => p.id == "p01").hiddenLayer.position.ToString());
			List<string> all = Asked.ConvertAll(p => p.hiddenLayer.position.x + ":" + p.hiddenLayer.position.y);
			all.Sort();
			Assert.Equal(new[] { "1250:-900", "1600:-300", "200:-300", "550:-900", "900:-300" }, all);
		}
		Assert.True(orders.Count > 1);
		Assert.True(places.Count > 1);
		Assert.InRange(vaseFirst, 10, 70);
	}

	[Fact]
	public void AMultiLevelOffersAllItsTargetsAtOnceCountedUnderOneName() {
		LevelDesc level = Play("chap1_mutli1");
		Assert.Equal("0 / 5 Coin", Center());
		Assert.True(Scenes.Click("props/p04"));
		Assert.True(Scenes.Click("props/p02"));
		Assert.Equal("2 / 5 Coin", Center());
		Assert.False(Scenes.Click("props/p04"));
		// Finds and wrong taps count as hits: 3 of the 10 allowed.
		Assert.True(Scenes.Click("background"));
		Assert.Equal("7", Hits());
		foreach (string id in new[] { "p05", "p01", "p03" }) Assert.True(Scenes.Click("props/" + id));
		Assert.Equal("5 / 5 Coin", Center());
		Assert.Equal("win", Gc.GameplayBase.ExitType);
		Won(level, 2);
	}

	[Fact]
	public void ADiffLevelShowsEachDifferenceOnOneCopyAndATapOnEitherCopyFindsIt() {
		LevelDesc level = Play("chap1_diff1");
		DiffGameplay diff = (DiffGameplay)Gc.Gameplay;
		Assert.Equal("Differences found: 0 / 5", Center());
		// Side "both": each object is drawn on one picture only.
		foreach (PropsData p in Asked) Assert.NotEqual(Sm.GetObjectById(p.id).sprite.enabled, diff.GetObjectDiffById(p.id).sprite.enabled);
		Assert.True(Scenes.Click("props/p01"));
		Assert.False(Scenes.Click("props_diff/p01"));
		Assert.True(Scenes.Click("props_diff/p02"));
		Assert.False(Scenes.Click("props/p02"));
		Assert.Equal("Differences found: 2 / 5", Center());
		Assert.Equal(2, Gc.Score.nbObjectsFound);
		foreach (string id in new[] { "props/p03", "props_diff/p04", "props/p05" }) Assert.True(Scenes.Click(id));
		Won(level, 1);
	}

	[Fact]
	public void DiffSidesChooseTheCopyThatHidesTheObjectAndTheMirrorTurnsTheSecondPictureAndItsProps() {
		Play("chap1_diff1", ld => ld.diffSide = "left");
		DiffGameplay diff = (DiffGameplay)Gc.Gameplay;
		foreach (PropsData p in Asked) {
			Assert.True(Sm.GetObjectById(p.id).sprite.enabled);
			Assert.False(diff.GetObjectDiffById(p.id).sprite.enabled);
		}
		Gc.levelDesc.diffSide = "right";
		diff.CreateScene();
		foreach (PropsData p in Asked) {
			Assert.False(Sm.GetObjectById(p.id).sprite.enabled);
			Assert.True(diff.GetObjectDiffById(p.id).sprite.enabled);
		}

		// Mirrored, one picture above the other: the second one upside down, its props too.
		Gc.levelDesc.diffMirror = true;
		diff.CreateScene();
		Assert.Equal(UIBasicSprite.Flip.Vertically, Sm.bgDiff.flip);
		Assert.Equal(new Vector3(1, -1, 1), Sm.propsParentDiff.localScale);
		// Side by side: left and right swapped, in the right half.
		Gc.levelDesc.diffPositionBg = DiffGameplay.POSITION_BG_VERTICAL;
		diff.CreateScene();
		Assert.Equal(UIBasicSprite.Flip.Horizontally, Sm.bgDiff.flip);
		Assert.Equal(1024, Sm.bgDiff.width);
		Assert.Equal(new Vector3(-1, 1, 1), Sm.propsParentDiff.localScale);
		Assert.Equal(new Vector3(512, 0, 0), Sm.propsParentDiff.localPosition);
		Assert.True(Scenes.Click("props_diff/p03"));
		Assert.Equal("Differences found: 1 / 5", Center());
	}

	[Fact]
	public void APictureLevelCutsRandomCellsOfItsPictureShowsThemInTheGellulesAndFindsThemOnTaps() {
		LevelDesc level = Play("chap2_picture1");
		PicturePiece[] pieces = Sm.propsParent.GetComponentsInChildren<PicturePiece>();
		Assert.Equal(5, pieces.Length);
		// Cells of the template's grid (300-pixel pieces within its borders: 6 x 5), each one once.
		HashSet<string> cells = new HashSet<string>();
		foreach (PicturePiece piece in pieces) {
			string[] cell = piece.name.Split('_');
			int x = int.Parse(cell[0]), y = int.Parse(cell[1]);
			Assert.InRange(x, 0, 5);
			Assert.InRange(y, 0, 4);
			Assert.True(cells.Add(piece.name));
			Assert.Equal(new Vector3(124 + 300 * x + 150, -(168 + 300 * y + 150), 0), piece.transform.localPosition);
			Gellule g = Gc.GelluleManager.m_gellulesPicture.Find(e => e.Object == piece);
			Assert.Equal(piece.Tex.uvRect, g.m_texture.uvRect);
		}
		Assert.False(Gc.GelluleManager.m_gellulesPicture[5].m_texture.enabled);

		Assert.True(Scenes.Click("props/" + pieces[2].name));
		Assert.Equal("1 / 5", Harness.Text("objects_found"));
		Assert.Null(Gc.GelluleManager.m_gellulesPicture.Find(e => e.Object == pieces[2]));
		Scenes.Click("props/" + pieces[2].name);
		Assert.Equal(1, Gc.Score.nbObjectsFound);
		foreach (int i in new[] { 0, 4, 1, 3 }) Assert.True(Scenes.Click("props/" + pieces[i].name));
		Won(level, 1);
	}

	static List<PuzzlePiece> Pieces() {
		return new List<PuzzlePiece>(Sm.propsParent.GetComponentsInChildren<PuzzlePiece>()).FindAll(p => p.name != "piece_bg");
	}

	static void Tap(PuzzlePiece piece) {
		Assert.True(Scenes.Click("props/" + piece.name));
	}

	// Whether a swap of the two leaves both off their own cell.
	static bool Wrong(PuzzlePiece a, PuzzlePiece b) {
		return a != b && (a.X != b.InitX || a.Y != b.InitY) && (b.X != a.InitX || b.Y != a.InitY);
	}

	[Fact]
	public void APuzzleMixesSomePiecesAfterADelayAndEachOneSwappedHomeIsPlaced() {
		LevelDesc level = Play("chap2_puzzle1");
		Assert.Equal(GameController.eStateGame.init, Gc.State);
		Assert.Equal(30, Pieces().Count);
		Assert.Equal(4, Sm.propsParent.GetComponentsInChildren<PuzzlePiece>().Length - 30);
		Assert.True(Pieces().TrueForAll(p => p.X == p.InitX && p.Y == p.InitY));
		EngineHost.Wait(2f);
		Assert.Equal(GameController.eStateGame.game, Gc.State);
		List<PuzzlePiece> mixed = Pieces().FindAll(p => p.X != p.InitX || p.Y != p.InitY);
		Assert.Equal(5, mixed.Count);
		Assert.True(mixed.TrueForAll(p => !p.IsAtGoodPlace && p.m_idleSprite.enabled));
		Assert.Equal("Pieces placed: 0 / 5", Center());
		// A piece dropped 0.4 of a piece below a cell's place lands on that cell.
		PuzzleGameplay puzzle = (PuzzleGameplay)Gc.Gameplay;
		foreach (PuzzlePiece p in Pieces()) Assert.Same(p, puzzle.GetPieceUnderPosition(p.transform.localPosition + new Vector3(0, -120)));

		// Each piece not placed yet, swapped with the one on its cell.
		int swaps = 0;
		for (PuzzlePiece p = mixed[0]; p != null; p = mixed.Find(q => !q.IsAtGoodPlace)) {
			Tap(p);
			Tap(Pieces().Find(q => q.X == p.InitX && q.Y == p.InitY));
			swaps++;
			Assert.True(p.IsAtGoodPlace);
			if (mixed.Exists(q => !q.IsAtGoodPlace)) EngineHost.Wait(0.5f);
		}
		Assert.Equal("Pieces placed: 5 / 5", Center());
		Assert.Equal(2 * swaps, Gc.Score.currentHits);
		Assert.Equal("win", Gc.GameplayBase.ExitType);
		// The picture complete: a flash, the end message 3 s later.
		EngineHost.Wait(0.1f);
		Assert.NotNull(Harness.Find("fx/flash"));
		Assert.Null(Harness.Find("fx_end_game"));
		EngineHost.Wait(3f);
		Assert.Equal("Finished!", Harness.Text("fx_end_game/label"));
		Won(level, 3);
	}

	[Fact]
	public void PuzzleTapsAreHitsAWrongSwapPlacesNothingAndTheHitLimitEndsTheLevelWhenAMoveEnds() {
		Play("chap2_puzzle1", ld => ld.achievements = new List<CData> { new CData("points", "10000"), new CData("hits", "5") });
		EngineHost.Wait(2f);
		List<PuzzlePiece> mixed = Pieces().FindAll(p => !p.IsAtGoodPlace);
		// Selected, then tapped again: two hits, nothing moves.
		PuzzlePiece a = mixed[0];
		Tap(a);
		Assert.True(a.m_selectedSprite.enabled);
		Tap(a);
		Assert.False(a.m_selectedSprite.enabled);
		Assert.Equal(2, Gc.Score.currentHits);
		Assert.Equal("3", Hits());

		// Two pieces that are not on each other's cell trade cells: a hit more, none placed.
		PuzzlePiece b = mixed.Find(q => Wrong(a, q));
		int ax = a.X, ay = a.Y, bx = b.X, by = b.Y;
		Tap(a);
		Tap(b);
		Assert.Equal(new[] { bx, by, ax, ay }, new[] { a.X, a.Y, b.X, b.Y });
		Assert.Equal(4, Gc.Score.currentHits);
		Assert.Equal("Pieces placed: 0 / 5", Center());
		EngineHost.Wait(0.5f);
		Assert.False(Gc.GameplayBase.IsEndGame);

		// The fifth and sixth hits: the level is lost once the pieces have moved.
		PuzzlePiece c = mixed.Find(q => mixed.Exists(r => Wrong(q, r)));
		Tap(c);
		Tap(mixed.Find(r => Wrong(c, r)));
		Assert.False(Gc.GameplayBase.IsEndGame);
		EngineHost.Wait(0.5f);
		Assert.True(Gc.GameplayBase.IsEndGame);
		Assert.Equal("lose", Gc.GameplayBase.ExitType);
		EngineHost.Wait(4f);
		Assert.Equal("Too many mistakes", Harness.Text("intro_extro/title"));
		Assert.Equal("boost_add_hits_endgame", Harness.Find("intro_extro/btn_buy/icon").GetComponent<UISprite>().spriteName);
		Assert.True(Scenes.Click("intro_extro/btn_quit"));
		EngineHost.Wait(1f);
		Assert.Equal("Level failed", Harness.Text("lose/title"));
		Assert.Equal(1, Pdc.GetLevelNbFails("chap2_puzzle1"));
	}
}
