using UnityEngine;

//-----------------------------------------------------------------
// Menu Slice Manager class
//	manages the horizontal movement of the menu slices
//	this class is only created for the menues that need it
//-----------------------------------------------------------------

public class WikiMenuSliceManager : MenuSliceManager
	
{
	public override void Start()
	{
		base.Start();
		
		// Set after base.Start(), so these replace any angles it assigned; the range runs from -45
		// to 205.
		m_fStartingAngle = 0 - 45.0f;
		m_fMinAngle = 0 - 45.0f;
		m_fMaXAngle =  160.0f + 45.0f;
        // Throws if no object named Pfb_GUICamera exists.
        m_oGUICamera = GameObject.Find("Pfb_GUICamera").GetComponent<Camera>();
		
	}
}
