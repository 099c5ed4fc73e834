/*
 * Places active slots evenly along an arc. SetupSlotGUI works out the angle step, and
 * PositionAndActiveSlot computes each position around an origin at the canvas, shifted up by
 * m_fOffsetYCenter and given the prefab's depth. When a position animation is set, it receives the
 * positions and moves the slots there; otherwise each slot is placed directly.
 */
using UnityEngine;


public class CircularDynamicSlotGUI<T> : BaseDynamicSlotGUI<T> where T: ElementBaseGUI
{	
	[SerializeField] protected float m_fTotAngleAvailable;
	[SerializeField] protected float m_fOffsetAngle;
	[SerializeField] protected float m_fRadius;
	[SerializeField] protected float m_fOffsetYCenter;
	[SerializeField] protected AnimationGUIBehaviour m_oPositionAnimation;
	private float m_fAngleDivision;

	//
	// PROTECTED METHODS
	//
	#region PROTECTED METHODS
	protected override void SetupSlotGUI()
	{
		// The first and last slots sit on the ends of the arc; for example, 180 degrees with 5
		// slots gives steps of 45, and with an offset of 0 the slots sit at 0, 45, 90, 135 and 180
		// degrees. A single slot uses a divisor of 1.
		m_fAngleDivision = m_fTotAngleAvailable / (m_iSlotNumber == 1 ? m_iSlotNumber = 1 : m_iSlotNumber - 1);

		PositionAndActiveSlot();
	}

	protected override void PositionAndActiveSlot() 
	{
		Vector3 v3Origin = m_oSlotGUI_Canvas.transform.position;
		v3Origin.z = m_oSlotGUI_Prefab.transform.position.z;
		v3Origin.y += m_fOffsetYCenter;
		
		m_av3SlotPos = new Vector3[m_iSlotNumber];
		
		for(int i = 0; i < m_iSlotNumber; i++)
		{						
			Vector3 v3Pos = v3Origin;
			v3Pos.x += m_fRadius * Mathf.Cos(Mathf.Deg2Rad * (m_fAngleDivision * i + m_fOffsetAngle)); 
			v3Pos.y += m_fRadius * Mathf.Sin(Mathf.Deg2Rad * (m_fAngleDivision * i + m_fOffsetAngle));

			m_av3SlotPos[i] = v3Pos;
		}

		// The animation gets the whole position set before any slot is triggered.
		if(m_oPositionAnimation != null)
			m_oPositionAnimation.SetSlotsPosition(m_av3SlotPos);

		for(int i = 0; i < m_iSlotNumber; i++)
		{						
			m_aoSlotPool[i].gameObject.SetActive(true);
			
			if(m_oPositionAnimation != null)
			{
				m_oPositionAnimation.TriggerAnim(m_aoSlotPool[i].gameObject, m_av3SlotPos[i]);
			}
			else
			{
				m_aoSlotPool[i].transform.position = m_av3SlotPos[i];
			}

			SetupSlot(i);
		}
	}
	#endregion
}
