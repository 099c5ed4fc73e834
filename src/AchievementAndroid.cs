// Android (Google Play Games) side of AchievementManager: each call is handed on to PlayGameServicesAndroid.
public class AchievementAndroid
{
	public static void Init()
	{
		Singleton<PlayGameServicesAndroid>.Instance.Init();
	}
	
	
	public static void Authenticate()
	{
		Singleton<PlayGameServicesAndroid>.Instance.Authenticate();
	}
	
	
	public static void ShowAchievement()
	{
		Singleton<PlayGameServicesAndroid>.Instance.ShowAchievement();
	}
	
	
	public static void ShowLeaderboard()
	{
		Singleton<PlayGameServicesAndroid>.Instance.ShowLeaderboard();
	}
	
	
	public static void ShowSavedGames()
	{
		Singleton<PlayGameServicesAndroid>.Instance.ShowSavedGames();
	}
	
	public static void SaveGame()
	{
		Singleton<PlayGameServicesAndroid>.Instance.SaveGame();
	}
	
	
	public static void SetAchievementDone(AchievementType eAchievementType)
	{
		Singleton<PlayGameServicesAndroid>.Instance.UnlockAchievement(eAchievementType);
	}
	
	
	public static bool IsAuthenticated()
	{
		return Singleton<PlayGameServicesAndroid>.Instance.IsAuthenticated();
	}
	
	
	public static void ReportLeaderboardScore(int iScore)
	{
		Singleton<PlayGameServicesAndroid>.Instance.ReportLeaderboard(iScore);
	}
}
