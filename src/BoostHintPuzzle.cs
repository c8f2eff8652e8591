/*
 * Puzzle hint booster that highlights a random misplaced piece together with the piece in its
 * initial cell, showing the swap that would place it. It moves nothing, and outside puzzle
 * gameplay it does nothing.
 */
using UnityEngine;

public class BoostHintPuzzle : Boost {

	public static string SpriteName { get { return "boost_switch_off"; } }
	public static string BigSpriteName { get { return "boost_switch_off"; } }

	public override void SetSprite()
	{
		if (m_view != null)
		{
			m_view.SetSprite(SpriteName);
		}
	}

	public override string Type { get { return "boost_hint_puzzle"; } }

	public override void DoAction(object o)
	{
		PuzzleGameplay game = m_gc.Gameplay as PuzzleGameplay;

		if (game == null)
			return;

		PuzzlePiece pieceA = game.GetRandomPieceNotInPlace();
		PuzzlePiece pieceB = game.GetPieceAt(pieceA.InitX, pieceA.InitY);

		Singleton<FXManager>.Instance.AddFXMagnifyingGlassPuzzle(pieceA.gameObject, pieceB.gameObject);
		Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostLoupe");		
	}
}
