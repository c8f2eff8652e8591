/// <summary>
/// Unit of measurement for distances (e.g thresholds).
/// </summary>
public enum DistanceUnit
{
	/// <summary>
	/// Device-indepenent pixel. This sysmbol px means that you are talking about device-independent pixel and not actual device pixel.
	/// Use device-independent pixels to express your sizes to make your code scale across different devices with different pixel densities.
	/// </summary>
	Pixels,
	/// <summary>
	/// Inch (in) – a traditional unit of length in the British Imperial and the United States customary systems of measurement.
	/// </summary>
	Inches,
	/// <summary>
	/// Centimeter (cm).
	/// </summary>
	Centimeters
}
