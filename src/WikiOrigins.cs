// Where the wiki was opened from, so that closing it goes back there (Wiki.cs). NO_ORIGIN is the default.
public enum WikiOrigins
{
	/// <summary>
	/// First member, so an unset field starts as no origin.
	/// </summary>
	NO_ORIGIN,
	FROM_LEVEL_MENU,
	FROM_PAUSE,
	FROM_START_MENU
}
