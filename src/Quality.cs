// Art quality of this build: the phone's standard definition, whose textures keep their plain Resources names.
public static class Quality
{
	public static bool UseHightQuality()
	{
		return false;
	}

	/// <summary>
	/// Loaders try the name plus suffix first, then the plain name.
	/// </summary>
	public static string GetQualitySuffix()
	{
		return string.Empty;
	}
}
