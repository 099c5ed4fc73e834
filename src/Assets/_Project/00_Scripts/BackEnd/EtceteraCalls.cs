// Native dialogs and the in-app browser: a web page opens with Application.OpenURL. There is no store page to rate the app on
// here, so the review request shows nothing, as on a phone without one.
using UnityEngine;

public class EtceteraCalls : Singleton<EtceteraCalls>
{
	public void ShowWebPage(string sUrl, bool bShowControls)
	{
		Application.OpenURL(sUrl);
	}

	public void SetReviewButtons(string sRemindMeLater, string sDontAskAgain, string sRateIt)
	{
	}

	public void AskForReview(string sTitle, string sMessage)
	{
	}
}
