/*
 * Moves a GUI object to a target position with iTween, either straight there or along a path built
 * from an array of slot positions. It can also fade the object in near the start of the move or
 * out near the end. TriggerAnim stores the target and picks a path mode. CreateAnimation finds
 * which slot equals the target, fills m_av3Path with an optional start point, a run of slots and
 * an optional final point, then hands the path to iTween. When fading is on, IsToFade starts the
 * move instead and registers CheckFade and FadeFinished, which read m_iIndex, m_av3Path and
 * m_v3NewPos as left by the latest CreateAnimation.
 */
using UnityEngine;

public class AnimationGUIBehaviour : MonoBehaviour
{
    /// <summary>
    /// Name carried in each callback's FadeParams; callbacks carrying a different name are ignored
    /// by this instance.
    /// </summary>
    [SerializeField] private string m_sAnimationGUIName;
    [SerializeField] private PositioningAnimation m_ePositioningAnimation;
	[SerializeField] private iTween.EaseType m_eEasyType;
	[SerializeField] private float m_fTime;
	[SerializeField] private bool m_bFadeAtStartAnim;
	/// <summary>
	/// Distance over which the start fade rises from alpha 0 to 1.
	/// </summary>
	[SerializeField] private float m_fDistanceFromStart;
	[SerializeField] private bool m_bFadeAtEndAnim;
	/// <summary>
	/// Distance from the path end within which alpha falls toward 0.
	/// </summary>
	[SerializeField] private float m_fDistanceFromEnd;
	/// <summary>
	/// Used as the first path point in the FROM_STARTPOSITION modes, so it must be assigned for
	/// those.
	/// </summary>
	[SerializeField] private GameObject m_oStartPosition;
	/// <summary>
	/// Optional; when set, it is appended as the last path point in every slot-based mode.
	/// </summary>
	[SerializeField] private GameObject m_oFinalPosition;



	/// <summary>
	/// Pairs the tweened object with this instance's name so CheckFade and FadeFinished can tell
	/// their own tweens apart.
	/// </summary>
	private class FadeParams
	{
		public string sAnimationGUIName;
		public GameObject obj;
		public FadeParams(string sAnim, GameObject objInit)
		{
            sAnimationGUIName = sAnim;
			obj = objInit;
		}
	}
    
	/// <summary>
	/// Slot whose position equals m_v3NewPos, or -1 when the target is not a slot; FindIndex
	/// recomputes it on each CreateAnimation.
	/// </summary>
	private int m_iIndex = -1;
	private Vector3[] m_av3SlotsPosition;
	/// <summary>
	/// Path built by the latest slot-based CreateAnimation; CheckFade reads its last point as the
	/// end-fade target.
	/// </summary>
	private Vector3[] m_av3Path;
	private Vector3 m_v3NewPos;
    /// <summary>
    /// Object position when the start fade began; CheckFade measures the distance travelled from
    /// here.
    /// </summary>
    private Vector3 m_v3InitPosForStartFade;   

    /// <summary>
    /// Slot-based modes index this array, so it must be set before TriggerAnim uses one of them.
    /// </summary>
    public void SetSlotsPosition(Vector3[] av3SlotsPosition)
    {
        m_av3SlotsPosition = av3SlotsPosition;
    }
    
	/// <summary>
	/// Dispatches on the configured mode; only the first-slot mode activates the object first, and
	/// NO_ANIMATION or an unhandled mode snaps it to v3NewPos without a tween.
	/// </summary>
	public void TriggerAnim(GameObject obj, Vector3 v3NewPos)
	{
        m_v3NewPos = v3NewPos;
        switch( m_ePositioningAnimation )
        {
            // Path: start position, then slots from the last one down to the target slot.
            case PositioningAnimation.FROM_STARTPOSITION_TO_LAST_SLOT_THROUGH_PREVIOUS_SLOTS_TO_NEWPOSITION:
            {
                CreateAnimation(obj, true, -1);
            }
            break;
            case PositioningAnimation.FROM_STARTPOSITION_TO_FIRST_SLOT_THROUGH_FOLLOWING_SLOTS_TO_NEWPOSITION:
            {
                obj.SetActive(true);
                // Path: start position, then slots from 0 up to the target slot.
                CreateAnimation(obj, true, 1, true);
            }
            break;
            case PositioningAnimation.FROM_SLOT_POSITION_THROUGH_FOLLOWING_SLOTS_TO_FINALPOSITION:
            {
                // Path: target slot, then the following slots, then the final position if set.
                CreateAnimation(obj, false, 1);
            }
            break;
            case PositioningAnimation.FROM_SLOT_POSITION_THROUGH_PREVIOUS_SLOTS_TO_FINALPOSITION:
            {
                // Path: target slot, then earlier slots down to slot 0, then the final position if
                // set.
                CreateAnimation(obj, false, -1, false, true);
            }
            break;
            case PositioningAnimation.NO_ANIMATION:
            {
                obj.transform.position = v3NewPos;
            }
            break;
            default:
            {
                obj.transform.position = v3NewPos;
                Debug.Log("The animation " + m_ePositioningAnimation + " is not implemented yet!");
            }
            break;
        }	
	}

    private void FindIndex()
	{
		// Reset first so a miss leaves -1; the loop stops at the first match, so duplicate slots
		// resolve to the lowest index.
		m_iIndex = -1;
		// find the index
		for(int i = 0; i < m_av3SlotsPosition.Length && m_iIndex == -1; i++)
		{
			if(m_av3SlotsPosition[i] == m_v3NewPos)
			{
				m_iIndex = i;
			}
		}
	}

    private void Fade(GameObject obj, float fAlpha)
    {
        Fade(obj, fAlpha, false);
    }
    
	/// <summary>
	/// Sets alpha on obj and all its descendants. An object with an sGUILabel gets the label color
	/// changed, other renderers get their material color changed, and objects without a Renderer
	/// are only recursed through. Children use the two-argument overload, so bDeactivate
	/// deactivates only the root.
	/// </summary>
	private void Fade(GameObject obj, float fAlpha, bool bDeactivate)
    {
        if(obj.GetComponent<Renderer>() != null)
        {
            if(obj.GetComponent<sGUILabel>() == null)
            {
                Color c = obj.GetComponent<Renderer>().material.color;
                c.a = fAlpha;
                obj.GetComponent<Renderer>().material.color = c;
            }
            else
            {
                sGUILabel oLabel = obj.GetComponent<sGUILabel>();
                Color c = oLabel.color;
                c.a = fAlpha;
                oLabel.color = c;
            }
        }

        if(obj.transform.childCount != 0)
        {
            for(int i = 0; i<obj.transform.childCount; ++i)
            {
                Fade(obj.transform.GetChild(i).gameObject, fAlpha);
            }
        }

        if(bDeactivate)
            obj.SetActive(false);
	}

    private void CheckFade(FadeParams oFadeParams)
	{
		// iTween delivers callbacks by method name to this GameObject, so another
		// AnimationGUIBehaviour on it would receive them too; the name check drops those.
		if(!m_sAnimationGUIName.Equals(oFadeParams.sAnimationGUIName)) return;

        if(m_bFadeAtEndAnim)
		{
			if(m_iIndex == -1)
			{
				// Alpha is the distance to the target divided by m_fDistanceFromEnd and is applied
				// only within that distance; e.g. 0.5 away with a distance of 2 gives 0.25,
				// reaching 0 on arrival.
				float fAlpha = Vector3.Distance(oFadeParams.obj.transform.position, m_v3NewPos) / m_fDistanceFromEnd;
                if(fAlpha <= 1)
                    Fade(oFadeParams.obj, fAlpha);
			}
			else
			{
				// Slot-based moves end at the last path point, which is the final position when
				// one is set.
				float fAlpha = Vector3.Distance(oFadeParams.obj.transform.position, m_av3Path[m_av3Path.Length - 1]) / m_fDistanceFromEnd;
                if(fAlpha <= 1)
                    Fade(oFadeParams.obj, fAlpha);
			}
		}
		if(m_bFadeAtStartAnim)
        {
            // Alpha grows with the distance travelled and is capped at 1; e.g. 0.3 travelled with
            // a distance of 1.5 gives 0.2. It is applied after the end fade, so it wins when both
            // are enabled.
            float fAlpha = Vector3.Distance(oFadeParams.obj.transform.position, m_v3InitPosForStartFade) / m_fDistanceFromStart;
            if(fAlpha >= 0)
            {
                if(fAlpha > 1)
                    fAlpha = 1;

                Fade(oFadeParams.obj, fAlpha);
            }
        }
    }

    private void FadeFinished(FadeParams oFadeParams)
    {
        // Restores full alpha and then deactivates the root object once an end-fade tween
        // completes.
        if(m_bFadeAtEndAnim && m_sAnimationGUIName.Equals(oFadeParams.sAnimationGUIName))
            Fade(oFadeParams.obj, 1.0f, true);
    }

	/// <summary>
	/// Returns false without doing anything when no fade is configured, so the caller runs a plain
	/// MoveTo. Otherwise it sets the starting alpha, starts the move with the fade callbacks and
	/// returns true. When both fades are on, alpha 0 wins because it is set last.
	/// </summary>
	private bool IsToFade(GameObject obj)
	{
		if(m_bFadeAtEndAnim || m_bFadeAtStartAnim)
		{
			if(m_bFadeAtEndAnim)
			{
				Fade(obj, 1.0f);
			}
			if(m_bFadeAtStartAnim)
			{	
                m_v3InitPosForStartFade = obj.transform.position;
                Fade(obj, 0.0f);
			}
			if(m_iIndex == -1)
            {      
				// The target is not a slot, so the object moves straight to m_v3NewPos.
				iTween.MoveTo(obj, iTween.Hash("time", m_fTime, "ignoretimescale", true, "easetype", m_eEasyType, "position", m_v3NewPos, "onupdate", "CheckFade", "onupdatetarget", gameObject, "onupdateparams", new FadeParams(m_sAnimationGUIName, obj), "oncomplete", "FadeFinished", "oncompletetarget", gameObject, "oncompleteparams", new FadeParams(m_sAnimationGUIName, obj)));
            }
			else
			{
				iTween.MoveTo(obj, iTween.Hash("time", m_fTime, "ignoretimescale", true, "easetype", m_eEasyType, "path", m_av3Path, "onupdate", "CheckFade", "onupdatetarget", gameObject, "onupdateparams", new FadeParams(m_sAnimationGUIName, obj), "oncomplete", "FadeFinished", "oncompletetarget", gameObject, "oncompleteparams", new FadeParams(m_sAnimationGUIName, obj)));
            }


            return true;
		}

        return false;
	}

    /// <summary>
    /// These overloads fill in defaults: not from the start position, forward order, and neither
    /// slot flag set.
    /// </summary>
    private void CreateAnimation(GameObject obj)
    {
        CreateAnimation(obj, false, 1, false, false);
    }

    private void CreateAnimation(GameObject obj, bool bFromStartPosition)
    {
        CreateAnimation(obj, bFromStartPosition, 1, false, false);
    }

    private void CreateAnimation(GameObject obj, bool bFromStartPosition, int iSign)
    {
        CreateAnimation(obj, bFromStartPosition, iSign, false, false);
    }

    private void CreateAnimation(GameObject obj, bool bFromStartPosition, int iSign, bool bToFirstSlot)
    {
        CreateAnimation(obj, bFromStartPosition, iSign, bToFirstSlot, false);
    }

    /// <summary>
    /// bFromStartPosition puts the start position first. iSign 1 walks the slots forward, from slot
    /// 0 to the target when bToFirstSlot is set and from the target to the end otherwise. Any other
    /// iSign walks from the target down to slot 0 when bSlotPos is set, and from the last slot down
    /// to the target otherwise.
    /// </summary>
    private void CreateAnimation(GameObject obj, bool bFromStartPosition, int iSign, bool bToFirstSlot, bool bSlotPos)
    {
        FindIndex();
		if(m_iIndex == -1)
        {
			if(!IsToFade(obj))
			{
				iTween.MoveTo(obj, iTween.Hash("time", m_fTime, "ignoretimescale", true, "easetype", m_eEasyType, "position", m_v3NewPos));
			}
		}
		else
        {
			// Size is the optional start point, plus the run of slots, plus the optional final
			// point. With 5 slots, target index 2 and a final position, the from-start first-slot
			// mode gives 2+2+1 = 5 (start, slots 0..2, final). The from-start backward mode gives
			// 2+(5-1-2)+1 = 5 (start, slots 4, 3, 2, final).
			int iSize = bFromStartPosition ? 2 : 1;
            int iValue = bToFirstSlot ? m_iIndex : bSlotPos ? m_iIndex : (m_av3SlotsPosition.Length - 1 - m_iIndex);
			iSize += ((iValue) + ((m_oFinalPosition != null) ? 1 : 0));
           
			m_av3Path = new Vector3[iSize];
			if(bFromStartPosition)
            {
				Vector3 newStartPosition = m_oStartPosition.transform.position;
                // The z component is raised by this fixed amount; the final position gets the same
                // shift.
                newStartPosition.z += 0.003001f;

				// The object jumps to the start point before the tween begins.
				obj.transform.position = newStartPosition;

				m_av3Path[0] = newStartPosition;
            }
            if(iSign == 1)
            {
                if(bToFirstSlot)
                {
					for(int i = 0; i <= m_iIndex; i++)
					{
						m_av3Path[i+(bFromStartPosition ? 1 : 0)] = m_av3SlotsPosition[i];
					}
                }
                else
                {
					for(int i = m_iIndex; i < m_av3SlotsPosition.Length; i++)
					{
						// The offset puts slot m_iIndex at path index 0, or at index 1 after the
						// start point.
						m_av3Path[i-(bFromStartPosition ? m_iIndex-1 : m_iIndex)] = m_av3SlotsPosition[i];
					}
                }
            }
            else if(bSlotPos)
            {
                for(int i = m_iIndex; i >= 0; i--)
                {
					// The target slot comes first and slot 0 last; e.g. index 2 without a start
					// point gives slots 2, 1, 0.
					m_av3Path[bFromStartPosition ? m_iIndex-(i-1) : m_iIndex - i] = m_av3SlotsPosition[i];
                }
            }
			else
			{
				for(int i = m_av3SlotsPosition.Length - 1; i > m_iIndex-1; i--)
				{
					// From the start point, slot Length-1 lands at path index 1 and the target
					// slot comes last; e.g. 5 slots and index 2 give path 1..3 = slots 4, 3, 2.
					m_av3Path[bFromStartPosition ? m_av3SlotsPosition.Length - 1 - (i-1) : m_av3SlotsPosition.Length - 1 - i] = m_av3SlotsPosition[i];
				}
			}
			if(m_oFinalPosition != null)
            {
				Vector3 finalPosition = m_oFinalPosition.transform.position;
                finalPosition.z += 0.003001f;

				// In the slot-start modes path[0] is the target slot, so the object is placed
				// there before moving.
				obj.transform.position = m_av3Path[0];  //every object that has to go to the final position comes from startPoition
 
				m_av3Path[m_av3Path.Length-1] = finalPosition;
            }
			
            if(!IsToFade(obj))
            {
                iTween.MoveTo(obj, iTween.Hash("time", m_fTime, "ignoretimescale", true, "easetype", m_eEasyType, "path", m_av3Path));
            }
        }
    }

    /// <summary>
    /// Read-only access to the tween duration and easing used by every move here.
    /// </summary>
    public float fTime
    {
        get { return m_fTime; }
    }

    public iTween.EaseType eEaseType
    {
        get { return m_eEasyType; }
    }
}
