// Stand-in for the Facebook SDK: Init answers at once, nobody is ever logged in, Login/API/Feed call back with an FBResult whose Error says why.
using System.Collections.Generic;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public readonly string Text, Error;

	public FBResult(string sText, string sError)
	{
		Text = sText;
		Error = sError;
	}
}

public static class FB
{
	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return ""; } }
	public static string AccessToken { get { return ""; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Fail(callback, "Login failed: no Facebook account on this phone");
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		Fail(callback, "Not logged in");
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource,
		string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
	{
		Fail(callback, "Not logged in");
	}

	/// <summary>
	/// The callback runs before Login, API or Feed returns, unlike the Facebook SDK, which answers
	/// later; code placed after these calls runs after its callback here.
	/// </summary>
	static void Fail(FacebookDelegate oCallback, string sError)
	{
		if (oCallback != null)
			oCallback(new FBResult(null, sError));
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return global::MiniJSON.Decode(json, true);
		}
	}
}
