// Ends a GUI touch that a native popup or an advice has cut short: the button holding the ray goes back to rest and each sGUIRoot takes the ray back.
using UnityEngine;

public static class MessageUtils
{
	public static void ResetGUITouch()
	{
		foreach (sGUIRoot oRoot in Object.FindObjectsOfType(typeof(sGUIRoot)))
		{
			sGUIButton oButton = oRoot.m_oButtonHitByRay != null ? oRoot.m_oButtonHitByRay.GetComponent<sGUIButton>() : null;
			// Only a root that lost ray control has its hit button reset. Every root then gets
			// control back.
			if (!oRoot.m_bRayControl && oButton != null)
				oButton.ResetButtonControl();
			oRoot.m_bRayControl = true;
		}
	}
}
