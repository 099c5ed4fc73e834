/*
 * Wraps the AGS client for achievements and a single best-score leaderboard. OnEnable subscribes
 * to the client's events, and Init starts the service. Once ServiceReady fires, the achievement
 * list is fetched and cached for the name and description lookups, which match on the enum's name.
 * Show, update and submit calls act only while the service is ready. The show calls fall back to
 * Init, while updates and submits are dropped, and all responses are only logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCircleAmazon : Singleton<GameCircleAmazon>
{    
    /// <summary>
    /// Leaderboard id used for every score submitted through ReportAchievement.
    /// </summary>
    private const string m_ksLeaderboardID = "sleepattackBestScore";
    /// <summary>
    /// PlayerPrefs key set to 1 the first time the service becomes ready.
    /// </summary>
    const string m_ksAchConfirmed = "AchConfirmed";

    /// <summary>
    /// Feature flags passed to AGSClient.Init by Init.
    /// </summary>
    private static bool m_bSupportsWhispersync = false;

    // Cache the states of requests here:
    private List<AGSAchievement> m_aoAchievements = new List<AGSAchievement>();
    /// <summary>
    /// Allows one retry of a failed achievement fetch; ServiceReady resets it so each ready event
    /// gets its own retry.
    /// </summary>
    private bool m_bRetriedAchievements = false;
    /// <summary>
    /// Static; set true by ServiceReady and not reset anywhere in this class.
    /// </summary>
    private static bool m_bIsAvailable = false;

    private static bool m_bSupportsAchievements = true;
    private static bool m_bSupportsLeaderboards = true;

    private void OnEnable()
    {
        AGSClient.ServiceReadyEvent += ServiceReady;
        AGSClient.ServiceNotReadyEvent += ServiceNotReady;
        AGSAchievementsClient.UpdateAchievementCompleted += UpdateAchievement;
        AGSAchievementsClient.RequestAchievementsCompleted += RequestAchievements;
        AGSLeaderboardsClient.SubmitScoreCompleted += UpdateLeaderboard;
    }
	protected override void OnApplicationQuit ()
	{
        AGSClient.ServiceReadyEvent -= ServiceReady;
        AGSClient.ServiceNotReadyEvent -= ServiceNotReady;
        AGSAchievementsClient.UpdateAchievementCompleted -= UpdateAchievement;
        AGSAchievementsClient.RequestAchievementsCompleted -= RequestAchievements;
    }
	public void Init () 
	{
        AGSClient.Init(m_bSupportsLeaderboards, m_bSupportsAchievements, m_bSupportsWhispersync);
	}
    /// <summary>
    /// When the service is not ready this only starts Init; the overlay is not opened once
    /// readiness arrives, so it must be requested again.
    /// </summary>
    public void ShowAchievement()
    {
        if (AGSClient.IsServiceReady())
        {
            AGSAchievementsClient.ShowAchievementsOverlay();
        }
        else
        {
            Init();
        }
    }
    public void ShowLeaderboard()
    {
        if (AGSClient.IsServiceReady())
        {
            AGSLeaderboardsClient.ShowLeaderboardsOverlay();
        }
        else
        {
            Init();
        }
    }
    /// <summary>
    /// Reports 100 percent progress using the enum member name as the achievement id.
    /// </summary>
    public void SetAchievementDone(AchievementType eAchievementType)
    {
        if (AGSClient.IsServiceReady())
        {
            AGSAchievementsClient.UpdateAchievementProgress(eAchievementType.ToString(), 100f, 0);
        }
    }
    /// <summary>
    /// Submits iScore to the leaderboard, not an achievement.
    /// </summary>
    public void ReportAchievement(int iScore)
    {
        if (AGSClient.IsServiceReady())
        {
            AGSLeaderboardsClient.SubmitScore(m_ksLeaderboardID, iScore, 0);
        }
    }
    /// <summary>
    /// Linear search of the cached list; returns an empty string until achievements have loaded or
    /// when no id matches.
    /// </summary>
    public string GetNameAchievement(AchievementType eType)
    {
        string asAchievementID = eType.ToString();
        for (int i = 0; i < m_aoAchievements.Count; ++i)
        {
            if(m_aoAchievements[i].id.Equals(asAchievementID))
            {
                return m_aoAchievements[i].title;
            }
        }
        return string.Empty;
    }
    public string GetDescriptionAchievement(AchievementType eType)
    {
        string asAchievementID = eType.ToString();
        for (int i = 0; i < m_aoAchievements.Count; ++i)
        {
            if (m_aoAchievements[i].id.Equals(asAchievementID))
            {
                return m_aoAchievements[i].description;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Refetches achievements and enables popups before marking the service available.
    /// </summary>
    private void ServiceReady()
    {
        m_bRetriedAchievements = false;
        AGSAchievementsClient.RequestAchievements(0);
        if (PlayerPrefs.GetInt(m_ksAchConfirmed, 0) != 1)
        {
            PlayerPrefs.SetInt(m_ksAchConfirmed, 1);
            PlayerPrefs.Save();
        }
        AGSClient.SetPopUpEnabled(true);
        m_bIsAvailable = true;
    }
    private void ServiceNotReady(string error)
    {
		Debug.Log("ServiceNotReady: " + error);
    }
    private void RequestAchievements(AGSRequestAchievementsResponse oResponse)
    {
        if (oResponse.IsError())
        {
            RequestAchievementsFailed(oResponse.error);
        }
        else
        {
            RequestAchievementsSucceeded(oResponse.achievements);
        }
    }
    /// <summary>
    /// Retries once, then stops until the next ServiceReady.
    /// </summary>
    private void RequestAchievementsFailed(string error)
    {
        Debug.Log("RequestAchievementsFailed: " + error);
        if (!m_bRetriedAchievements)
        {
            m_bRetriedAchievements = true;
            AGSAchievementsClient.RequestAchievements(0);
        }
    }
	/// <summary>
	/// Replaces the whole cache with the returned list.
	/// </summary>
	private void RequestAchievementsSucceeded(List<AGSAchievement> aoAchievements)
	{
		Debug.Log("RequestAchievementsSucceeded");
        m_aoAchievements = aoAchievements;
	}
    private void UpdateAchievement(AGSUpdateAchievementResponse oResponse)
    {
        if (oResponse.IsError())
        {
            UpdateAchievementFailed(oResponse.achievementId,oResponse.error);
        }
        else
        {
            UpdateAchievementSucceeded(oResponse.achievementId);
        }
    }
    private void UpdateAchievementSucceeded(string achievementId)
    {
        Debug.Log("UpdateAchievementSucceeded of achievement " + achievementId);
    }
    private void UpdateAchievementFailed(string achievementId, string error)
    {
        Debug.Log("UpdateAchievementFailed of achievement " + achievementId + ": " + error);
    }

    private void UpdateLeaderboard(AGSSubmitScoreResponse oResponse)
    {
        if (oResponse.IsError())
        {
            UpdateLeaderboardFailed(oResponse.leaderboardId, oResponse.error);
        }
        else
        {
            UpdateLeaderboardSucceeded(oResponse.leaderboardId);
        }
    }
    private void UpdateLeaderboardSucceeded(string leaderboardId)
    {
        Debug.Log("UpdateLeaderboardSucceeded of leaderboard " + leaderboardId);
    }
    private void UpdateLeaderboardFailed(string leaderboardId, string error)
    {
        Debug.Log("UpdateLeaderboardFailed of leaderboard " + leaderboardId + ": " + error);
    }

    /// <summary>
    /// True once the service has been ready at least once.
    /// </summary>
    public bool IsGameCircleAvailable
    {
        get { return m_bIsAvailable; }
    }
}
