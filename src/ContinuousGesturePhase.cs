/// <summary>
/// Phase of the current continuous gesture.
/// </summary>
public enum ContinuousGesturePhase
{
	/// <summary>
	/// No active continuous gesture.
	/// </summary>
	None,
	/// <summary>
	/// Continuous gesture is started.
	/// </summary>
	Started,
	/// <summary>
	/// Continuous gesture is updated.
	/// </summary>
	Updated,
	/// <summary>
	/// Continuous gesture is ended.
	/// </summary>
	Ended
}
