/// <summary>
/// The method used to tell the twist angle for TwistGesture.
/// </summary>
public enum TwistMethod
{
	/// <summary>
	/// Calculate twist angle as a standard angle between two fingers which always in 0-180 degree range.
	/// </summary>
	Standard,
	/// <summary>
	/// Calculate twist angle as a signed angle between two fingers which can be in -180-180 degree range.
	/// Using this method, when rotate clockwisely twist angle will be negative, and when rotate counter-clockwisely twist angle will be positive.
	/// </summary>
	Pivot
}
