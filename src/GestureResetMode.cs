/// <summary>
/// Describes when to reset this gesture recognizer when gesture has finished.
/// </summary>
public enum GestureResetMode
{
	/// <summary>
	/// Default reset mode, this gesture recognizer won't imediately reset after gesture finish or fail.
	/// </summary>
	Default,
	/// <summary>
	/// Imediately reset this gesture recognizer when gesture has finished or failed, the recognizer become available for another gesture.
	/// </summary>
	NextFrame,
	/// <summary>
	/// End-of-touch sequence reset mode, is used to block other gesture recognizer, and ensure no other gesture when an end-of-touch sequence recognizer is active.
	/// This gesture recognizer won't automatically reset, should manually call Reset() to reset.
	/// </summary>
	EndOfTouchSequence
}
