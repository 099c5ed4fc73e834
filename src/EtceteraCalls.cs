// Native dialogs and the in-app browser: a web page opens with Application.OpenURL. The review request is the phone's own dialog:
// a plain stand-in that logs its title, message and buttons (there is no store page to rate the app on here).
using UnityEngine;

/// <summary>
/// Page and review calls share this one instance.
/// </summary>
public class EtceteraCalls : Singleton<EtceteraCalls>
{
	public void ShowWebPage(string sUrl, bool bShowControls)
	{
		Application.OpenURL(sUrl);
	}

	/// <summary>
	/// Until SetReviewButtons runs, AskForReview logs an empty "[]" after the message.
	/// </summary>
	private string[] m_asReviewButtons = new string[0];

	public void SetReviewButtons(string sRemindMeLater, string sDontAskAgain, string sRateIt)
	{
		// Kept in this order and logged in the same order.
		m_asReviewButtons = new[] { sRemindMeLater, sDontAskAgain, sRateIt };
	}

	public void AskForReview(string sTitle, string sMessage)
	{
		Debug.Log("AskForReview: " + sTitle + " - " + sMessage + " [" + string.Join("] [", m_asReviewButtons) + "]");
	}
}
