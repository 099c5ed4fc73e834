/*
 * Posts game events to Facebook through the Facebook Unity SDK, using static state shared by every
 * call. The achievement, tower and world publish calls each store what to post, set one request
 * flag, and ask the Graph API for the user's permissions. FBPermissionResponse then runs the
 * matching internal publisher, but only when publish_actions is granted. Each publisher clears its
 * flag and posts an Open Graph action whose object is a URL built from a prefix plus name values.
 * Score posting skips the permission check and opens a feed dialog, logging in first when needed,
 * and every result ends in FBApiCallback, which only logs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class FacebookCalls
{
    /// <summary>
    /// Each publish call sets its own flag and clears the other two, so at most one request is
    /// pending and a newer call replaces an older one still waiting for the permissions reply.
    /// </summary>
    static bool s_bRequestAchievementPublish = false;
    static bool s_bRequestNewTowerPublish = false;
    static bool s_bRequestWorldFinishedPublish = false;
    /// <summary>
    /// Parameters of the pending request, read by the internal publishers only after the
    /// asynchronous permissions reply arrives.
    /// </summary>
    static AchievementType s_eAchievementType;
    static TowerXMLManager.eTowerType s_eTowerType;

    /// <summary>
    /// Level, world and score are kept here because InternalPostScore may run later from the login
    /// callback rather than straight from PostLevelScore.
    /// </summary>
    static int s_iLevel;
    static int s_iWorld;

    /// <summary>
    /// Graph API paths for the three Open Graph actions and for the permissions query.
    /// </summary>
    static private string sk_sEarnFBApi = "/me/sleepattack:earn";
    static private string sk_sGotFBApi = "/me/sleepattack:got";
    static private string sk_sCompletedFBApi = "/me/sleepattack:complete";
    static private string sk_sPermissionFBApi = "/me/permissions";

    /// <summary>
    /// Object URL prefix; values are appended as they are, so name "Fire" and description "Burn"
    /// yield the prefix followed by "name=Fire&amp;desc=Burn".
    /// </summary>
    static private string sk_sAchievementPublishURL = "http://www.studio-host.example/sleepattack/app/fb/Achievement.php?";
    static private string sk_sAchievementName = "name=";
    static private string sk_sAchievementDescription = "&desc=";

    static private string sk_sTowerPublishURL = "http://www.studio-host.example/sleepattack/app/fb/Tower.php?";
    static private string sk_sTowerName = "name=";
    static private string sk_sTowerID = "&ID=";

    static private string sk_sWorldPublishURL = "http://www.studio-host.example/sleepattack/app/fb/World.php?";
    static private string sk_sWorldName = "name=";

    /// <summary>
    /// InternalPublishWorldFinished posts nothing while s_sWorldName is still empty.
    /// </summary>
    static private string s_sWorldName = string.Empty;
    static private string s_sScore = string.Empty;

    /// <summary>
    /// Does nothing unless logged in; the post itself only happens later, from
    /// FBPermissionResponse.
    /// </summary>
    static public void PublishAchievement(AchievementType eAchievementType)
    {
        if (FB.IsLoggedIn)
        {
            s_eAchievementType = eAchievementType;
            s_bRequestAchievementPublish = true;
            s_bRequestNewTowerPublish = false;
            s_bRequestWorldFinishedPublish = false;

            FB.API(sk_sPermissionFBApi, Facebook.HttpMethod.GET, FBPermissionResponse);
        }
    }

    static public void PublishTower(TowerXMLManager.eTowerType eTower)
    {
        if (FB.IsLoggedIn)
        {
            s_eTowerType = eTower;
            s_bRequestNewTowerPublish = true;
            s_bRequestAchievementPublish = false;
            s_bRequestWorldFinishedPublish = false;

            FB.API(sk_sPermissionFBApi, Facebook.HttpMethod.GET, FBPermissionResponse);
        }
    }

    /// <summary>
    /// The world name is stored before the permissions request so InternalPublishWorldFinished can
    /// read it when the reply comes back.
    /// </summary>
    static public void PublishWorldFinished(string sWorldName)
    {
        if (FB.IsLoggedIn)
        {
            s_bRequestNewTowerPublish = false;
            s_bRequestAchievementPublish = false;
            s_bRequestWorldFinishedPublish = true;
            s_sWorldName = sWorldName;

            FB.API(sk_sPermissionFBApi, Facebook.HttpMethod.GET, FBPermissionResponse);
        }
    }

    /// <summary>
    /// Values are stored before the login check so they are available whether the post runs now or
    /// from LoginCallbackAndPostScore after a login asking for user_games_activity and
    /// publish_actions.
    /// </summary>
    static public void PostLevelScore(int iLevel, int iWorld,  string sScore)
    {
        s_iLevel = iLevel;
        s_iWorld = iWorld;
        s_sScore = sScore;      

        if (FB.IsLoggedIn)
        {
            InternalPostScore();
        }
        else
        {
            FB.Login("user_games_activity, publish_actions", LoginCallbackAndPostScore);
        }
    }

	/// <summary>
	/// Posts only when the login reported no error and left the user logged in; a cancelled login
	/// just logs and the score is not posted.
	/// </summary>
	static void LoginCallbackAndPostScore(FBResult result)
    {
		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (!FB.IsLoggedIn)
		{
			Debug.Log("Login cancelled by Player");
		}
        else
        {
            InternalPostScore();
        }
	}

    /// <summary>
    /// Fills the placeholders [1] score, [2] level and [3] world in the localized SHARE_SCORE text,
    /// e.g. "Scored [1] on level [2] of world [3]" with "1500", 4 and 2 gives "Scored 1500 on level
    /// 4 of world 2", then opens a feed post to the user's own wall.
    /// </summary>
    static private void InternalPostScore()
    {
        string sFacebookPost = Language.Get("SHARE_SCORE", GameManager.sk_sSOCIAL_SHEET);
        sFacebookPost = sFacebookPost.Replace("[1]", s_sScore);
        sFacebookPost = sFacebookPost.Replace("[2]", "" + s_iLevel);
        sFacebookPost = sFacebookPost.Replace("[3]", "" + s_iWorld);

        FB.Feed(
            toId: FB.UserId,
            link: "http://www.sleep-attack.example",
            linkName: "",
            linkCaption: "",
            linkDescription: sFacebookPost,
            picture: "http://www.studio-host.example/sleepattack/app/fb/img/FB_finish_level.png",
            mediaSource: "",
            actionName: "",
            actionLink: "",
            reference: "",
            properties: null,
            callback: FBApiCallback
            );
    }

    /// <summary>
    /// Reads the first entry of the reply's data array; only when its publish_actions value prints
    /// as "1" does the flagged publisher run, checked in the order achievement, tower, world.
    /// Otherwise nothing is posted and the flag stays set.
    /// </summary>
    static private void FBPermissionResponse(FBResult response)
    {
        var responseObject = Facebook.MiniJSON.Json.Deserialize(response.Text) as Dictionary<string, object>;
        var data = responseObject["data"] as List<object>;
        if (data != null && data.Count > 0)
        {
            var dict = data[0] as Dictionary<string, object>;
            object publish_actions;
            if (dict.TryGetValue("publish_actions", out publish_actions) && publish_actions.ToString() == "1")
            {
                if (s_bRequestAchievementPublish)
                {
                    InternalPublishAchievement();
                }
                else if (s_bRequestNewTowerPublish)
                {
                    InternalPublishNewTower();
                }
                else if (s_bRequestWorldFinishedPublish)
                {
                    InternalPublishWorldFinished();
                }
            }
        }
    }

    /// <summary>
    /// The flag is cleared before the name check, so an empty world name still uses up the request.
    /// </summary>
    static private void InternalPublishWorldFinished()
    {
        s_bRequestWorldFinishedPublish = false;
        if (s_sWorldName != string.Empty)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["world"] = sk_sWorldPublishURL + sk_sWorldName + s_sWorldName;
            dict["access_token"] = FB.AccessToken;
            FB.API(sk_sCompletedFBApi, Facebook.HttpMethod.POST, FBApiCallback, dict);
        }
    }

    /// <summary>
    /// Name and description come from PlayGameServicesAndroid for the stored type; both must be
    /// non-empty or nothing is posted, though the flag is already cleared.
    /// </summary>
    static private void InternalPublishAchievement()
    {
        s_bRequestAchievementPublish = false;
        string sAchievementName = string.Empty;
        string sAchievementDescription = string.Empty;
        sAchievementName = Singleton<PlayGameServicesAndroid>.Instance.GetNameAchievement(s_eAchievementType);
        sAchievementDescription = Singleton<PlayGameServicesAndroid>.Instance.GetDescriptionAchievement(s_eAchievementType);

        if (sAchievementName != string.Empty && sAchievementDescription != string.Empty)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["achievement"] = sk_sAchievementPublishURL + sk_sAchievementName + sAchievementName + sk_sAchievementDescription + sAchievementDescription;
            dict["access_token"] = FB.AccessToken;

            FB.API(sk_sEarnFBApi, Facebook.HttpMethod.POST, FBApiCallback, dict);
        }
    }

    static private void InternalPublishNewTower()
    {
        s_bRequestNewTowerPublish = false;
        string sTowerName = string.Empty;
        // The enum member name serves as the ID, while the display name is looked up by the enum's
        // integer value.
        string sTowerIDName = s_eTowerType.ToString();
        sTowerName = Singleton<TowerXMLManager>.Instance.GetName((int)s_eTowerType);

        if (sTowerName != string.Empty && sTowerIDName != string.Empty)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["tower"] = sk_sTowerPublishURL + sk_sTowerName + sTowerName + sk_sTowerID + sTowerIDName;
            dict["access_token"] = FB.AccessToken;
            Debug.Log("Tower URL = " + dict["tower"]);
            FB.API(sk_sGotFBApi, Facebook.HttpMethod.POST, FBApiCallback, dict);
        }
    }

    /// <summary>
    /// Shared result handler for feed and Graph posts; it only logs the error or success text.
    /// </summary>
    static private void FBApiCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error Response: " + result.Error + " Text = " + result.Text);
        }
        else
        {
            Debug.Log("Success Response:\n" + result.Text);
        }
    }
}
