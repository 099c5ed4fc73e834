/*
 * Lays active slots out in a row centred on x = 0, using the prefab's y and z.
 * CalculateInitialSlotValues measures the slot width once at Start from the sGUIButton vertices.
 * SetupSlotGUI then finds the first slot's centre from that width, the slot count and the gap, and
 * PositionAndActiveSlot steps right by width plus gap.
 */
using UnityEngine;


public class HorizontalDynamicSlotGUI<T> : BaseDynamicSlotGUI<T> where T: ElementBaseGUI
{
	[SerializeField] protected float m_fXDistanceBetweenSlots;

	protected float m_fXInitSlot;	
	protected float m_fWidth;
	protected float m_fSlotDistance;

	//
	// PROTECTED METHODS
	//
	#region PROTECTED METHODS
	protected override void SetupSlotGUI()
	{
		float fGap = m_fWidth * m_iSlotNumber + m_fXDistanceBetweenSlots * (m_iSlotNumber - 1);
		
		// For example, width 2, 3 slots and gap 1 give a row 8 wide; the first centre is -4 + 1 =
		// -3, and with a step of 3 the slots sit at -3, 0 and 3.
		m_fXInitSlot = -(fGap / 2.0f) + (m_fWidth / 2.0f);
		
		base.SetupSlotGUI();
	}

	protected override void PositionAndActiveSlot()
	{
		float fXPos = m_fXInitSlot;
		float fYPos = m_oSlotGUI_Prefab.transform.position.y;
		float fZPos = m_oSlotGUI_Prefab.transform.position.z;

		Vector3 v3GUISlotPos = new Vector3(fXPos, fYPos, fZPos);

		m_av3SlotPos = new Vector3[m_iSlotNumber];
		
		for(int i = 0; i < m_iSlotNumber; i++)
		{						
			m_aoSlotPool[i].gameObject.SetActive(true);
			
			Vector3 v3PosWithOffset = v3GUISlotPos;
			
			if(i != 0)
				v3PosWithOffset.x += m_fSlotDistance * i;
			
			m_av3SlotPos[i] = v3PosWithOffset;
			
			m_aoSlotPool[i].transform.position = m_av3SlotPos[i];
			
			SetupSlot(i);
		}
	}

	protected override void CalculateInitialSlotValues()
    {
        sGUIButton oSlot = m_oSlotGUI_Prefab.gameObject.GetComponent<sGUIButton>();
        Vector3[] av3Vertices;

        // The drawn vertices are used when there are any; otherwise the base vertices are used.
        if (oSlot.m_aVertsDraw.Length != 0)
        {
            av3Vertices = oSlot.m_aVertsDraw;
        }
        else
        {
            av3Vertices = oSlot.m_aVertices;
        }

		Vector3 v3TopPos = m_oSlotGUI_Prefab.transform.TransformPoint(av3Vertices[0]);
		Vector3 v3BotPos = m_oSlotGUI_Prefab.transform.TransformPoint(av3Vertices[1]);

		// The width is the x distance between vertices 0 and 1 after converting them to world
		// space, so the prefab's scale is included.
		m_fWidth = Mathf.Abs(v3TopPos.x - v3BotPos.x);
		m_fSlotDistance = m_fWidth + m_fXDistanceBetweenSlots;
	}
	#endregion
}
