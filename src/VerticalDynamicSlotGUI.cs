/*
 * Stacks active slots upward from a start position, using the prefab's x and z.
 * CalculateInitialSlotValues measures the slot height once at Start, and SetupSlotGUI centres the
 * column on y = 0. Each slot is placed one height plus gap above the previous one. Unlike the
 * other layouts, this one does not fill m_av3SlotPos.
 */
using UnityEngine;

public class VerticalDynamicSlotGUI<T> : BaseDynamicSlotGUI<T> where T: ElementBaseGUI
{
	[SerializeField] protected float m_fYDistanceBetweenSlots;

	protected float m_fYInitSlot;	
	protected float m_fHeigth;
	protected float m_fSlotDistance;

	//
	// PROTECTED METHODS
	//
	#region PROTECTED METHODS
	protected override void SetupSlotGUI()
	{
		float fGap = m_fHeigth * m_iSlotNumber + m_fYDistanceBetweenSlots * (m_iSlotNumber - 1);

		// For example, height 1, 4 slots and gap 0.5 give a column 5.5 tall; the first centre is
		// -2.75 + 0.5 = -2.25, and with a step of 1.5 the slots sit at -2.25, -0.75, 0.75 and
		// 2.25.
		m_fYInitSlot = -(fGap / 2) + (m_fHeigth / 2);

		base.SetupSlotGUI();
	}

	protected override void PositionAndActiveSlot()
	{
		float fXPos = m_oSlotGUI_Prefab.transform.position.x;
		float fYPos = m_fYInitSlot;
		float fZPos = m_oSlotGUI_Prefab.transform.position.z;

		Vector3 v3GUISlotPos = new Vector3(fXPos, fYPos, fZPos);

		for(int i = 0; i < m_iSlotNumber; i++)
		{						
			m_aoSlotPool[i].gameObject.SetActive(true);
			
			Vector3 v3PosWithOffset = v3GUISlotPos;
			
			if(i != 0)
				v3PosWithOffset.y += m_fSlotDistance * i;

			m_aoSlotPool[i].transform.position = v3PosWithOffset;
			
			SetupSlot(i);
		}
	}

	protected override void CalculateInitialSlotValues()
	{
        sGUIButton oSlot = m_oSlotGUI_Prefab.gameObject.GetComponent<sGUIButton>();
        Vector3[] av3Vertices;

        if (oSlot.m_aVertsDraw.Length != 0)
        {
            av3Vertices = oSlot.m_aVertsDraw;
        }
        else
        {
            av3Vertices = oSlot.m_aVertices;
        }

		Vector3 v3TopLeftTransformPos = m_oSlotGUI_Prefab.transform.TransformPoint(av3Vertices[0]);
		Vector3 v3BotLeftTransformPos = m_oSlotGUI_Prefab.transform.TransformPoint(av3Vertices[2]);

		// The height is the world-space y distance between vertices 0 and 2, taken from the drawn
		// vertices when there are any.
		m_fHeigth = Mathf.Abs(v3BotLeftTransformPos.y - v3TopLeftTransformPos.y);
		m_fSlotDistance = m_fHeigth + m_fYDistanceBetweenSlots;
	}
	#endregion
}
