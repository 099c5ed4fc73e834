// Stand-in for Amazon GameCircle: the service never gets ready (no Amazon account: Init raises ServiceNotReadyEvent); overlays, achievements and scores do nothing.
using System;
using System.Collections.Generic;

public class AGSRequestResponse
{
	public string error;

	public bool IsError() { return !string.IsNullOrEmpty(error); }
}

public class AGSRequestAchievementsResponse : AGSRequestResponse { public List<AGSAchievement> achievements = new List<AGSAchievement>(); }

public class AGSUpdateAchievementResponse : AGSRequestResponse { public string achievementId; }

public class AGSSubmitScoreResponse : AGSRequestResponse { public string leaderboardId; }

public class AGSAchievement { public string id, title, description; }

public static class AGSClient
{
	public static Action ServiceReadyEvent;
	public static Action<string> ServiceNotReadyEvent;

	public static void Init(bool bSupportsLeaderboards, bool bSupportsAchievements, bool bSupportsWhispersync)
	{
		if (ServiceNotReadyEvent != null)
			ServiceNotReadyEvent("No Amazon account on this device");
	}

	public static bool IsServiceReady() { return false; }

	public static void SetPopUpEnabled(bool bEnabled) { }
}

public static class AGSAchievementsClient
{
	/// <summary>
	/// No method of this stub raises these Completed events or SubmitScoreCompleted, unlike
	/// GameCircle, which answers each request through them.
	/// </summary>
	public static Action<AGSUpdateAchievementResponse> UpdateAchievementCompleted;
	public static Action<AGSRequestAchievementsResponse> RequestAchievementsCompleted;

	public static void ShowAchievementsOverlay() { }

	public static void UpdateAchievementProgress(string sAchievementId, float fProgress, int iUserData) { }

	public static void RequestAchievements(int iUserData) { }
}

public static class AGSLeaderboardsClient
{
	public static Action<AGSSubmitScoreResponse> SubmitScoreCompleted;

	public static void ShowLeaderboardsOverlay() { }

	public static void SubmitScore(string sLeaderboardId, long lScore, int iUserData) { }
}
