/*
 * Play-direction and disable-condition enums share signs: 1 forward, -1 reverse, 0 toggle or none.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum DisableCondition
	{
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
	}
}
