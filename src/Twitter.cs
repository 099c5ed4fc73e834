// Twitter sharing, as on a phone with no Twitter account: nobody is logged in, a login does not succeed and nothing is tweeted.
using UnityEngine;

public class Twitter : Singleton<Twitter>
{
	public bool IsLogged()
	{
		return false;
	}

	public void Login()
	{
		// Only logs, so IsLogged stays false and sharing never gets a session.
		Debug.Log("Twitter - login failed: no account");
	}

	public void ShowTweetComposer(string sMessage)
	{
	}

	public void TweetAchievement(AchievementType eAchievementType)
	{
	}
}
