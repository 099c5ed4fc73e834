// Where the zoom was started from, so that GameManager returns there when it ends (Zoom.cs). NO_ORIGIN is the default.
public enum ZoomOrigins
{
	/// <summary>
	/// Keep this first: as value 0 it is what an unset field of this type holds.
	/// </summary>
	NO_ORIGIN,
	FROM_MATCH,
	FROM_PAUSE,
	FROM_START_MENU
}
