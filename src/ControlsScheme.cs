/// <summary>
/// Player control schemes; the numbers are the values the options select stores and casts.
/// </summary>
public enum ControlsScheme
{
	TiltControls = 0,
	Touch = 1
}
