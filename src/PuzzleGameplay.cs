/*
 * Sliding-grid puzzle gameplay. A template cuts the level background into a grid of pieces, a
 * random subset of objectToFound pieces is shuffled, and the player swaps pieces by clicking two
 * or dragging one onto another. Each swap rewrites grid coordinates at once and tweens the
 * sprites. While a tween runs, m_tweening blocks clicks until TweenEnd re-enables dragging and
 * checks the hits objective. A piece back at its home cell is reported found, and the game ends
 * when the shuffled list is empty. The calls run in this order: Awake, Init, CreateScene,
 * StartGame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PuzzleGameplay : Gameplay
{
	/// <summary>
	/// Border strips around the grid, built by CreateBG. They survive a repeated CreateScene and
	/// are pooled only on destroy.
	/// </summary>
	private List<PuzzlePiece> m_BgImgs;
	private List<PuzzlePiece> m_listPieces;
	/// <summary>
	/// Shuffled pieces not yet home. A piece leaves this list when found, and an empty list means
	/// the puzzle is won.
	/// </summary>
	private List<PuzzlePiece> m_listPiecesToMix;
	private PuzzlePiece m_currentPiece;
	private Vector3 m_currentPiecePosition;
	private int m_numberPiecesX;
	
	private int m_numberPiecesY;
	private TemplatesPuzzle m_templates;
	private TemplatePuzzle m_template;
	/// <summary>
	/// True from a tweened swap or snap-back until TweenEnd runs. ClickPiece ignores input while it
	/// is set.
	/// </summary>
	private bool m_tweening;

	#region Init
	void Awake()
	{
		m_gameplayBase = GetComponent<GameplayBase>();

		// Init the template
		TextFile jsonTemplates = Singleton<ResourceDataController>.Instance.Load<TextFile>("resource.master.resource.config.templatePuzzle");
		m_templates = new TemplatesPuzzle();
		m_templates.Parse(jsonTemplates.text);
	}
	void OnDestroy()
	{
		DisposeObjects(true);
	}
	/// <summary>
	/// Returns pieces to the pool under the same "piece_puzzle" key used to fetch them. Background
	/// strips go back only when removeBG is set, so a rebuilt scene keeps its border.
	/// </summary>
	public void DisposeObjects(bool removeBG)
	{
		if (removeBG)
		{
			for (int j = 0; j < m_BgImgs.Count; j++)
			{
				if (m_BgImgs[j] != null && Singleton<ObjectPool>.Instance != null)
				{
					Singleton<ObjectPool>.Instance.Pool(m_BgImgs[j].gameObject, "piece_puzzle");
				}
			}
			m_BgImgs.Clear();
		}

		for (int i = 0; i < m_listPieces.Count; i++)
		{
			if (m_listPieces[i] != null && Singleton<ObjectPool>.Instance != null)
			{
				Singleton<ObjectPool>.Instance.Pool(m_listPieces[i].gameObject, "piece_puzzle");
			}
		}
		m_listPieces.Clear();
	}
	public override void Init()
	{
		base.Init();

		m_template = m_templates.GetTemplate(m_levelDesc.template.ToString());

		// compute the number of pieces vertically
		m_numberPiecesX = (int)((Constants.SCREEN_WIDTH - m_template.offsetLeft - m_template.offsetRight) / m_template.widthPiece);
		m_numberPiecesY = (int)((Constants.SCREEN_HEIGHT - m_template.offsetTop - m_template.offsetBottom) / m_template.heightPiece);
		// CreateBG reads m_template, so it must follow GetTemplate.
		CreateBG();
		m_tweening = false;
	}
	private void CreateBG()
	{
		m_BgImgs = new List<PuzzlePiece>();

		// top
		CreateBGPiece(0, 0, Constants.SCREEN_WIDTH, m_template.offsetTop);
		// bottom
		CreateBGPiece(0, Constants.SCREEN_HEIGHT - m_template.offsetBottom, Constants.SCREEN_WIDTH, m_template.offsetBottom);
		// left
		if (m_template.offsetLeft > 0)
		{
			// Side strips span SCREEN_REAL_HEIGHT and are skipped when their offset is zero. Top
			// and bottom strips are always made.
			CreateBGPiece(0, 0, m_template.offsetLeft, Constants.SCREEN_REAL_HEIGHT);
		}
		// right
		if (m_template.offsetRight > 0)
		{
			CreateBGPiece(Constants.SCREEN_WIDTH - m_template.offsetRight, 0, m_template.offsetRight, Constants.SCREEN_REAL_HEIGHT);
		}
	}
	private void CreateBGPiece(int x, int y, int w, int h)
	{
		Transform root = Singleton<SceneManager>.Instance.propsParent;

		GameObject objPiece = Singleton<ObjectPool>.Instance.GetFromPool("piece_puzzle");
		objPiece.transform.parent = root;
		PuzzlePiece piece = objPiece.GetComponent<PuzzlePiece>();
		// This overload takes a pixel rectangle, unlike the grid overload used in CreatePieces.
		piece.Init(this, m_gc.LevelLoader.BG, x, y, w, h);
		piece.name = "piece_bg";
		piece.SetAsBG();

		m_BgImgs.Add(piece);
	}
	public override void CreateScene()
	{
		if (m_listPieces != null)
		{
			DisposeObjects(false);
		}
		else
		{
			m_listPieces = new List<PuzzlePiece>();
		}

		CreatePieces();

		// Init the text of the cellule message
		string textInit = Localization.Get("HO_GAME_FEEDBACK_OBJECT_PUZZLE");
		textInit = textInit.Replace("[NUMBER_OBJECT]", "0");
		textInit = textInit.Replace("[NUMBER_OBJECT_TOTAL]", m_levelDesc.objectToFound.ToString());
		m_gc.GelluleManager.SetMainGelluleTxt(textInit);

		// hide the object found in the header
		m_gc.guiHaut.textObjectsFound.Hide();

		// check if we want to flip the scene
		if ( m_levelDesc.flipX )
			Singleton<SceneManager>.Instance.FlipX();

		if ( m_levelDesc.flipY )
			Singleton<SceneManager>.Instance.FlipY();
	}
	private void CreatePieces()
	{
		// create the pieces and instanciate them
		Transform root = Singleton<SceneManager>.Instance.propsParent;

		// Rows are the outer loop, so the list is row-major: a piece's index is y *
		// m_numberPiecesX + x.
		for (float y = 0; y < m_numberPiecesY; y++)
		{
			for (float x = 0; x < m_numberPiecesX; x++)
			{
				GameObject objPiece = Singleton<ObjectPool>.Instance.GetFromPool("piece_puzzle");
				objPiece.transform.parent = root;
				PuzzlePiece piece = objPiece.GetComponent<PuzzlePiece>();
				piece.Init(this, m_gc.LevelLoader.BG, x, y, m_template);
				m_listPieces.Add(piece);
			}
		}

		// SelectPiecesToMix has already marked every piece as background. This loop marks again
		// only the pieces outside the mixed subset.
		SelectPiecesToMix(m_levelDesc.objectToFound);

		foreach (PuzzlePiece p in m_listPieces)
		{
			if (m_listPiecesToMix.IndexOf(p) == -1)
				p.SetAsBG();
		}
	}
	public override void StartGame()
	{
		base.StartGame();

		// Used to stock the current selected piece
		m_currentPiece = null;

		// Every piece loses drag here. TweenEnd is what enables the misplaced ones again.
		AbleAllPieces(false);

		// swap all the positions
		MixPieces();
	}
	#endregion

	public void PieceFound(PuzzlePiece p)
	{
		// ObjectFound runs before the message is built from Score.nbObjectsFound.
		m_gameplayBase.ObjectFound(null, false);

		// We remove the piece from the list.
		// If its empty, its the end of the game.
		m_listPiecesToMix.Remove(p);
		bool endOfGame = m_listPiecesToMix.Count == 0;

		// Update the txt in the cell
		string textInit = Localization.Get("HO_GAME_FEEDBACK_OBJECT_PUZZLE");
		textInit = textInit.Replace("[NUMBER_OBJECT]", m_gameplayBase.Score.nbObjectsFound.ToString());
		textInit = textInit.Replace("[NUMBER_OBJECT_TOTAL]", m_levelDesc.objectToFound.ToString());
		m_gc.GelluleManager.SetMainGelluleTxt(textInit);

		if (endOfGame)
			EndGame(string.Empty);
	}

	/// <summary>
	/// Click on a piece
	/// </summary>
	/// <param name="puzzlePiece"></param>
	internal void ClickPiece(PuzzlePiece puzzlePiece)
	{
		if (m_gameplayBase.IsEndGame) return;

		if (m_tweening)
			return;

		// test swap
		if ((m_currentPiece != null) && (m_currentPiece == puzzlePiece))
		{
			m_currentPiece.Select(false);
			m_currentPiece = null;
			// comptabiliser le hit
			AddHit();
			return;
		}

		// A piece already home can neither start nor receive a swap. This check comes after the
		// deselect case.
		if (puzzlePiece.IsAtGoodPlace)
			return;

		if (m_currentPiece != null)
		{		
			// The broadcast carries the first-selected piece before its coordinates change.
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, m_currentPiece);

			// Swap the position
			SwapPosition(puzzlePiece, m_currentPiece, true);

			// comptabiliser le hit
			AddHit();
			AbleAllPieces(true);

			m_currentPiece = null;
		}
		else
		{
			// store the current piece
			m_currentPiece = puzzlePiece;
			puzzlePiece.Select(true);

			// comptabiliser le hit
			AddHit();
		}
	}

	/// <summary>
	/// Swap 2 pieces
	/// </summary>
	/// <param name="pieceA"></param>
	/// <param name="pieceB"></param>
	private void SwapPieces(PuzzlePiece pieceA, PuzzlePiece pieceB)
	{
		// Used only by MixPieces. Coordinates swap at once, and each piece tweens to the other's
		// current transform position rather than to a position from GetLocalPosition.
		pieceA.Select(false);
		pieceB.Select(false);

		int x_a = pieceA.X;
		int y_a = pieceA.Y;
		
		int x_b = pieceB.X;
		int y_b = pieceB.Y;

		pieceA.SetCoord(x_b, y_b);
		pieceB.SetCoord(x_a, y_a);

		Vector3 myPos_a = pieceA.gameObject.transform.localPosition;
		Vector3 myPos_b = pieceB.gameObject.transform.localPosition;

		pieceA.SetTweenTarget(myPos_b, false);
		pieceB.SetTweenTarget(myPos_a, false);

		m_tweening = true;
	}
	/// <summary>
	/// Swap 3 pieces
	/// </summary>
	/// <param name="pieceA"></param>
	/// <param name="pieceB"></param>
	/// <param name="pieceC"></param>
	private void Swap3Pieces(PuzzlePiece pieceA, PuzzlePiece pieceB, PuzzlePiece pieceC)
	{
		pieceA.Select(false);
		pieceB.Select(false);
		pieceC.Select(false);

		int x_a = pieceA.X;
		int y_a = pieceA.Y;

		int x_b = pieceB.X;
		int y_b = pieceB.Y;

		int x_c = pieceC.X;
		int y_c = pieceC.Y;

		// Three-way rotation: A takes C's cell, B takes A's and C takes B's, so all three leave
		// their cells.
		pieceA.SetCoord(x_c, y_c);
		pieceB.SetCoord(x_a, y_a);
		pieceC.SetCoord(x_b, y_b);

		Vector3 myPos_a = pieceA.gameObject.transform.localPosition;
		Vector3 myPos_b = pieceB.gameObject.transform.localPosition;
		Vector3 myPos_c = pieceC.gameObject.transform.localPosition;

		// The target is apply after the end of the dragindrop
		pieceA.SetTweenTarget(myPos_c, false);
		pieceB.SetTweenTarget(myPos_a, false);
		pieceC.SetTweenTarget(myPos_b, false);

		m_tweening = true;
	}
	/// <summary>
	/// Drag on a piece
	/// </summary>
	/// <param name="puzzlePiece"></param>
	/// <param name="pos"></param>
	internal void DragOn(PuzzlePiece puzzlePiece, Vector3 pos)
	{
		if (m_currentPiece != null)
		{
			m_currentPiece.Select(false);
		}

		puzzlePiece.Select(true);
		m_currentPiece = puzzlePiece;
		m_currentPiecePosition = pos;

		// m_currentPiece is set before this call because AbleAllPieces skips it. The dragged piece
		// keeps drag enabled while all others are disabled.
		AbleAllPieces(false);
	}

	/// <summary>
	/// End of the drag
	/// </summary>
	/// <param name="pos"></param>
	internal void DragEnd(Vector3 pos)
	{
		if (m_currentPiece == null)
			return;

		m_currentPiece.Select(false);

		PuzzlePiece newPiece = GetPieceUnderPosition(pos);

		if ((newPiece != null) && (!newPiece.IsAtGoodPlace))
		{
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<PuzzlePiece>(Constants.SELECT_PIECE_PUZZLE, m_currentPiece);

			// Swap the position
			SwapPosition(m_currentPiece, newPiece, true);
			// comptabiliser le hit
			AddHit();
		}
		else
		{
			// set back the pieces at position
			Vector3 localPos = GetLocalPosition(m_currentPiece.X, m_currentPiece.Y);

			// The target is apply after the end of the dragindrop
			m_currentPiece.SetTweenTarget(localPos, true);
			// The dragged piece tweens back to the grid position of its unchanged coordinates.
			m_tweening = true;
		}

		m_currentPiece = null;
	}
	private Vector3 GetLocalPosition(int _x, int _y)
	{
		// Converts a cell to a local position, negating y so rows grow downward. For example,
		// offsetLeft 40, offsetTop 60, pieces 100×80 and cell (2,1) give (240, -140).
		return new Vector3(m_template.offsetLeft + _x * m_template.widthPiece, -(m_template.offsetTop + _y * m_template.heightPiece));
	}

	private void AbleAllPieces(bool _able)
	{
		foreach (PuzzlePiece p in m_listPieces)
		{
			if (p != m_currentPiece)
			{
				// Disabling covers every piece except the current one. Enabling skips pieces
				// already home, so placed pieces stay fixed.
				if (!_able || !p.IsAtGoodPlace)
					p.AbleDrag(_able);
			}
		}
	}

	/// <summary>
	/// Check if the new position is the good one
	/// </summary>
	/// <param name="_piece"></param>
	private void CheckNewPosition(PuzzlePiece _piece)
	{
		// A piece that CheckCoordsAndClearSprites does not report as home becomes selectable
		// again.
		if (_piece.CheckCoordsAndClearSprites())
		{
			PieceFound(_piece);
		}
		else {
			_piece.Selectable = true;
		}
	}

	/// <summary>
	/// Compute the current position compare to the x and y of the piece
	/// </summary>
	public PuzzlePiece GetPieceUnderPosition(Vector3 pos)
	{
		// Inverse of GetLocalPosition with rounding. With offsetLeft 40 and widthPiece 100, x =
		// 265 gives 2.25, which rounds to column 2. A position outside the grid matches no piece
		// and yields null.
		float fTempX = ((pos.x - m_template.offsetLeft) / m_template.widthPiece);
		float fTempY = ((-pos.y - m_template.offsetTop) / m_template.heightPiece);

		int x = Mathf.RoundToInt(fTempX);
		int y = Mathf.RoundToInt(fTempY);
		
		return GetPieceAt(x, y);
	}
	public PuzzlePiece GetPieceAt(int _x, int _y)
	{
		// Linear search by current coordinates. List.Find returns null when no piece holds the
		// cell.
		return m_listPieces.Find(
			delegate(PuzzlePiece element)
			{
				return (element.X == _x && element.Y == _y);
			});
	}
	/// <summary>
	/// Select all pieces to mix.
	/// Parameter nbPiecesToMove is used to choose randomly the pieces to mix in the list.
	/// </summary>
	/// <param name="nbPiecesToMove"></param>
	private void SelectPiecesToMix(int nbPiecesToMove)
	{
		// Check all pieces to mix
		m_listPiecesToMix = new List<PuzzlePiece>();
		PuzzlePiece p;
		int j = 0;
		for (j = 0; j < m_listPieces.Count; j++)
		{
			p = m_listPieces[j];
			p.SetAsBG();
			m_listPiecesToMix.Add(p);
		}

		// get a list of random index
		m_listPiecesToMix = GameplayBase.Randomize<PuzzlePiece>(m_listPiecesToMix);
		// After shuffling, the first Count - nbPiecesToMove entries are dropped. For example, 20
		// pieces with 6 to find keep 6 random pieces.
		m_listPiecesToMix.RemoveRange(0, m_listPieces.Count - nbPiecesToMove);
	}

	private void ShowList(List<PuzzlePiece> list)
	{
		string t = string.Empty;
		foreach (PuzzlePiece p in list)
		{
			t += p.X + "," + p.Y + " ";
		}
		DebugExt.Log(t);
	}
	/// <summary>
	/// Mix the pieces
	/// </summary>
	private void MixPieces()
	{
		// Pieces in the shuffled list swap in consecutive pairs, and an odd count turns the last
		// pair into a three-way rotation. For example, 5 pieces give ManyTimes 2: a swap of 0 and
		// 1, then a rotation of 2, 3 and 4. Three pieces give one rotation, and a single piece is
		// not moved.
		int ManyTimes = m_listPiecesToMix.Count / 2;
		bool BeenSwapped3 = (m_listPiecesToMix.Count % 2 == 0) ? false : true;

		for (int i = 0; i < ManyTimes; i++)
		{
			if (i >= ManyTimes - 1 && BeenSwapped3)
			{
				Swap3Pieces(m_listPiecesToMix[i * 2], m_listPiecesToMix[i * 2 + 1], m_listPiecesToMix[i * 2 + 2]);
			}
			else {
				SwapPieces(m_listPiecesToMix[i * 2], m_listPiecesToMix[i * 2 + 1]);
			}
		}

		CheckAllPiecesPosition();
	}

	private void CheckAllPiecesPosition()
	{
		foreach (PuzzlePiece p in m_listPieces)
		{
			// Checks every grid piece, not only the mixed ones, and makes misplaced ones
			// selectable.
			if (!p.CheckCoordsAndClearSprites()) p.Selectable = true;
		}
	}
	/// <summary>
	/// True only when every grid piece is home, background pieces included.
	/// </summary>
	public bool IsPuzzleFinished()
	{
		foreach (PuzzlePiece p in m_listPieces)
		{
			if (!p.IsAtGoodPlace)
				return false;
		}
		return true;
	}
	#region Defi
	internal void AddHit()
	{
		m_gameplayBase.Score.currentHits++;
		// Each hit increments the score and is broadcast with the new total.
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.UPDATE_HIT, m_gameplayBase.Score.currentHits);
	}
	#endregion

	#region Next Step
	protected override void NextStep()
	{
		AbleAllPieces(false);
		m_gc.NextStep();
	}
	#endregion

	internal void TweenEnd()
	{
		// Runs when a tween finishes. It clears the flag, enables the misplaced pieces, then ends
		// the game as lost if the hits objective fails.
		m_tweening = false;
		AbleAllPieces(true);

		if (!CheckObjectiveHit())
		{
			// end the game - lost
			AbleAllPieces(false);
			EndGame(string.Empty);
		}
	}

	#region Getter Setter
	public bool Tweening { get { return m_tweening; } }
	#endregion

	#region Boosters
	public override void AbleProps(string name, bool bAble)
	{
		// Not used in this type of game
    }
	/// <summary>
	/// Returns a random piece not at its good place, or null when all are home. Random.Range with
	/// int bounds excludes the upper bound.
	/// </summary>
	internal PuzzlePiece GetRandomPieceNotInPlace()
	{
		List<PuzzlePiece> list = new List<PuzzlePiece>();
		
		foreach (PuzzlePiece p in m_listPieces)
		{
			if (!p.IsAtGoodPlace)
				list.Add(p);
		}

		if (list.Count == 0)
			return null;

		return list[UnityEngine.Random.Range(0, list.Count)];
	}
	/// <summary>
	/// Swaps grid coordinates and sends both pieces to the grid positions from GetLocalPosition.
	/// With tween false, as the boosters use it, they jump there at once. Both pieces are then
	/// checked, which can report them found and end the game.
	/// </summary>
	internal void SwapPosition(PuzzlePiece piece, PuzzlePiece pieceSwap, bool tween = true)
	{
		piece.Select(false);
		pieceSwap.Select(false);

		int x_a = piece.X;
		int y_a = piece.Y;
		
		int x_b = pieceSwap.X;
		int y_b = pieceSwap.Y;

		Vector3 myPos_a = GetLocalPosition(x_a, y_a);
		Vector3 myPos_b = GetLocalPosition(x_b, y_b);

		piece.SetCoord(x_b, y_b);
		pieceSwap.SetCoord(x_a, y_a);

		if (tween)
		{
			piece.SetTweenTarget(myPos_b, true);
			pieceSwap.SetTweenTarget(myPos_a, false);
			m_tweening = true;
		}
		else {
			piece.gameObject.transform.localPosition = myPos_b;
			pieceSwap.gameObject.transform.localPosition = myPos_a;
		}

		CheckNewPosition(piece);
		CheckNewPosition(pieceSwap);
	}
	#endregion

	protected override void OnObjectiveFails(Objective o)
	{
		// The hits objective is skipped here because TweenEnd checks it after each move. Any other
		// failed objective ends the game as lost.
		if (o is ObjectiveHit)
			return;

		// end the game - lost
		AbleAllPieces(false);
		EndGame(string.Empty);
	}
	private bool CheckObjectiveHit()
	{
		// A level without a "hits" objective always passes this check.
		Objective o = Singleton<ObjectiveManager>.Instance.GetObjective("hits");

		if (o != null)
		{
			if (!o.CheckObjective())
				return false;
		}

		return true;
	}
	internal bool ShowEndMessage()
	{
		// A finished puzzle gets a flash, then the end message three seconds later. An unfinished
		// one shows the message at once. Returns whether the puzzle was finished.
		bool puzzle = IsPuzzleFinished();
		if (puzzle)
		{
			Singleton<FXManager>.Instance.ShowFlash();
			// Invoke looks the method up by name, so renaming OnShowFinished would silently drop
			// the delayed message.
			this.Invoke("OnShowFinished", 3f);
		}
		else {
			Singleton<FXManager>.Instance.ShowEndMessage();
		}
		return puzzle;
	}

	private void OnShowFinished()
	{
		Singleton<FXManager>.Instance.ShowEndMessage();

	}
}
