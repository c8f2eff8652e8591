/// <summary>
/// Describes what phase the hovered finger is in.
/// </summary>
public enum FingerHoverPhase
{
	/// <summary>
	/// Default.
	/// </summary>
	None,
	/// <summary>
	/// Finger has entered into hovering area.
	/// </summary>
	Enter,
	/// <summary>
	/// Finger has exited from hovering area.
	/// </summary>
	Exit
}
