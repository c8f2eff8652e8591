/// <summary>
/// Describes what phase the moved finger is in.
/// </summary>
public enum FingerMotionPhase
{
	/// <summary>
	/// Default state.
	/// </summary>
	None,
	/// <summary>
	/// Finger has started move, and moved beyond threshold.
	/// </summary>
	Started,
	/// <summary>
	/// Finger has started move, but has not yet beyond threshold.
	/// </summary>
	Updated,
	/// <summary>
	/// Finger move has been ended (due to finger lift or gesture reset).
	/// </summary>
	Ended
}
