/*
 * Puzzle bomb booster that takes a random misplaced piece and swaps it, without tweening, with the
 * piece in that piece's initial cell. The chosen piece therefore lands home at once. Outside
 * puzzle gameplay it does nothing.
 */
using UnityEngine;

public class BoostBombePuzzle : Boost
{
	public static string SpriteName { get { return "boost_bombe_puzzle_off"; } }
	public static string BigSpriteName { get { return "boost_bombe_puzzle_off"; } }

	public override void SetSprite()
	{
		if (m_view != null)
		{
			m_view.SetSprite(SpriteName);
		}
	}

	public override void DoAction(object o)
	{
		PuzzleGameplay game = m_gc.Gameplay as PuzzleGameplay;
		if (game == null)
			return;

		PuzzlePiece pieceA = game.GetRandomPieceNotInPlace();
		PuzzlePiece pieceB = game.GetPieceAt(pieceA.InitX, pieceA.InitY);
		game.SwapPosition(pieceA, pieceB, false);

		Singleton<FXManager>.Instance.ShowFlash();
		Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostThunder");
	}

	public override string Type { get { return "boost_bombe_puzzle"; } }
}
