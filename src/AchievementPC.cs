/// <summary>
/// Provides no-op versions of the static calls AchievementManager makes on AchievementAndroid;
/// IsAuthenticated always returns true, so callers that check it always go ahead.
/// </summary>
public class AchievementPC
{
	public static void Init()
	{
	}
	
	
	public static void Authenticate()
	{
	}
	
	
	public static void ShowAchievement()
	{
	}
	
	
	public static void ShowLeaderboard()
	{
	}
	
	
	public static void ShowSavedGames()
	{
	}
	
	public static void SaveGame()
	{
	}
	
	
	public static void SetAchievementDone(AchievementType eAchievementType)
	{
	}
	
	
	public static bool IsAuthenticated()
	{
		return true;
	}
	
	
	public static void ReportLeaderboardScore(int iScore)
	{
	}
}
