/*
 * Turns a circle in response to a mouse or finger drag around the screen centre, then eases it to
 * the nearest multiple of m_fSnapAngle. Its status goes from ACTIVE to TOUCHING on
 * StartTouchingCircle, to MOVING once the drag passes m_cfMinAngleForMove, then to SNAPPING or
 * straight back to ACTIVE on StopTouchingCircle, and SnapFinished closes the tween. Update tracks
 * the pointer only in TOUCHING or MOVING, so CirclesManager has to call the start and stop
 * methods. When the circle settles, GameManager is unpaused, with tutorial handling once
 * WarnWhenReach has armed it, and click sounds are throttled by both degrees moved and time.
 */
using UnityEngine;

public class Circle : MonoBehaviour
{
	public enum eCircleStatus
	{
		INACTIVE = 0,
		ACTIVE,
		TOUCHING,
		MOVING,
		SNAPPING,
		COUNT
	}
	
	/// <summary>
	/// Starts ACTIVE so the circle can be grabbed at once; StartTouchingCircle does nothing in any
	/// other status.
	/// </summary>
	private eCircleStatus m_eStatus = eCircleStatus.ACTIVE;
	
	/// <summary>
	/// Finger id driving the drag, or -1 when the mouse drives it.
	/// </summary>
	private int m_iCurrentTouchID = -1;

	/// <summary>
	/// Snap step in degrees; StopTouchingCircle truncates it to an int, so a fractional step loses
	/// its fraction there.
	/// </summary>
	public float m_fSnapAngle = 45;
	private const float m_kSpinTrashold = 1.0f;
	
	/// <summary>
	/// Pointer angle in degrees, measured around the screen centre, that a TOUCHING drag must reach
	/// before the circle starts turning.
	/// </summary>
	private const float m_cfMinAngleForMove = 5;
	
	/// <summary>
	/// Pointer position at drag start, normalised to 0..1 of the screen and shifted by -0.5 so the
	/// screen centre is the origin; it is replaced when MOVING begins.
	/// </summary>
	private Vector3 m_vStartMousePosition;
	/// <summary>
	/// Settled rotation in degrees, kept in 0..359 after a drag because StopTouchingCircle wraps
	/// it.
	/// </summary>
	private float m_fCurrentAngle = 0;

    /// <summary>
    /// One-based slot in the manager's circle array; RegisterCircle stores this circle at index
    /// m_iCircleIndex - 1.
    /// </summary>
    public int m_iCircleIndex;
    public GameObject m_oNewMonsterPos = null;

    /// <summary>
    /// Angle at drag start, compared with the settled angle to set m_bHasCircleRotationChanged.
    /// </summary>
    private float m_fInitialAngle = 0;
    /// <summary>
    /// Last rotation applied while MOVING; it is not wrapped, so it can go below 0 or past 360
    /// until the drag ends.
    /// </summary>
    private float m_fLastAngle;
    private float m_fActualSnapAngle;
    private float[] m_afAngleList;
    private float[] m_afTimeList;
    /// <summary>
    /// True when the last settle left the circle at a different angle than it had at drag start.
    /// </summary>
    private bool m_bHasCircleRotationChanged = false;
    private bool m_bRunningTutorial = false;

    [SerializeField] private AudioClip m_oCircleMovementSound;
    /// <summary>
    /// A click plays only after both this many degrees and m_fMinTimeBetweenSounds seconds have
    /// built up, so fast and slow drags are both throttled.
    /// </summary>
    [SerializeField] private float m_fDegreesBetweenSounds = 2.0f;
    [SerializeField] private float m_fMinTimeBetweenSounds = 0.1f;
    private float m_fDegreesMovedSinceLastSound = 0;
    private float m_fTimeElapsedSinceLastSound = 0;
    private AudioSource m_oCircleAudioSource = null;
    private SlotsManager m_oMySlotManager;

    public AudioClip m_oLevelMusic;
    public AudioClip m_oLevelFinalMusic;
    [SerializeField] private PathElement[] m_aoPathElements;

	/// <summary>
	/// Creates an AudioSource when none is attached so movement clicks can get their own pitch,
	/// then registers with CirclesManager, which needs m_iCircleIndex to be set already.
	/// </summary>
	void Start ()
	{
        m_afAngleList = new float[3];
        m_afTimeList = new float[3];
        m_oMySlotManager = gameObject.GetComponent<SlotsManager>();
        m_oCircleAudioSource = gameObject.GetComponent<AudioSource>();
        if( m_oCircleAudioSource == null )
        {
            gameObject.AddComponent<AudioSource>();
            m_oCircleAudioSource = gameObject.GetComponent<AudioSource>();
        }
		CirclesManager.Instance.RegisterCircle(this);
	}
	
	void Update ()
	{
		ComputeCircleStatus();
	}
	
	private void ComputeCircleStatus()
	{
		if( m_eStatus == eCircleStatus.TOUCHING || m_eStatus == eCircleStatus.MOVING )
		{
			ComputeTouchRotation();
		}
	}

    public bool IsRotating()
    {
        return m_eStatus == eCircleStatus.MOVING || m_eStatus == eCircleStatus.SNAPPING;
    }

    public bool HasCircleRotationChanged()
    {
        return m_bHasCircleRotationChanged;
    }

    /// <summary>
    /// Finds the tracked finger among the current touches; if it has lifted, this returns zero,
    /// which the callers turn into (-0.5, -0.5), the lower-left corner relative to the centre.
    /// </summary>
    private Vector2 GetTouchPosition()
    {
        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.touches[i].fingerId == m_iCurrentTouchID)
            {
                return Input.touches[i].position;
            }
        }

        return Vector2.zero;
    }
	
	/// <summary>
	/// Mouse overload: -1 makes the position come from Input.mousePosition.
	/// </summary>
	public bool StartTouchingCircle()
	{
		return StartTouchingCircle(-1);
	}
	/// <summary>
	/// Returns false and changes nothing unless the circle is ACTIVE, so a circle that is already
	/// held or still snapping can't be grabbed again.
	/// </summary>
	public bool StartTouchingCircle(int iTouchID)
	{
		if( m_eStatus == eCircleStatus.ACTIVE )
		{
			m_eStatus = eCircleStatus.TOUCHING;
			
			m_iCurrentTouchID = iTouchID;
			m_vStartMousePosition = Vector3.zero;
			if (m_iCurrentTouchID == -1)
			{
				m_vStartMousePosition.x = Input.mousePosition.x/Screen.width;
				m_vStartMousePosition.y = Input.mousePosition.y/Screen.height;
			}
			else
			{
				Vector2 touchPosition = GetTouchPosition();
				m_vStartMousePosition.x = touchPosition.x / Screen.width;
				m_vStartMousePosition.y = touchPosition.y / Screen.height;
			}
			// Shifting by 0.5 puts the origin at the screen centre, so Atan2 in
			// ComputeTouchRotation gives the pointer's angle around that centre.
			m_vStartMousePosition.x -= 0.5f;
			m_vStartMousePosition.y -= 0.5f;
			
			// Both start from the settled angle, so a release without movement restores it
			// unchanged.
			m_fInitialAngle = m_fLastAngle = m_fCurrentAngle;
			
			for (int i = 0; i < m_afAngleList.Length; ++i)
			{
				m_afAngleList[i] = 0;
				m_afTimeList[i] = 0;
			}
			
			return true;
		}
		else
			return false;
	}

    /// <summary>
    /// Returns the path element whose first path object is nearest to obj; element 0 seeds the
    /// minimum and ties keep the earlier element. An empty m_aoPathElements makes the final index
    /// throw.
    /// </summary>
    public PathElement CloserPathElement(GameObject obj)
    {
        float fMaxdistance = 0.0f;
        int minIndex = 0;
        for( int i = 0; i < m_aoPathElements.Length; ++i )
        {
            float fDistance = Vector3.Distance( obj.transform.position, m_aoPathElements[i].m_aoPathObj[0].transform.position );
            if( i == 0 )
            {
                fMaxdistance = fDistance;
                minIndex = 0;
            }
            else
            {
                if( fDistance < fMaxdistance )
                {
                    fMaxdistance = fDistance;
                    minIndex = i;
                }
            }
        }
        return m_aoPathElements[minIndex];
    }
	
	public void StopTouchingCircle()
	{
		if( m_eStatus == eCircleStatus.MOVING)
		{
			// Wraps the unwrapped drag angle into 0..359 after truncating it to an int; for
			// example, -100.7 becomes -100 % 360 = -100, then 260.
			m_fCurrentAngle = ((int)m_fLastAngle)%360;
			if( m_fCurrentAngle < 0 )
				m_fCurrentAngle = 360 + m_fCurrentAngle;
			
			// Rounds to the nearest snap step: with a step of 45 and an angle of 260, 260/45 = 5
			// gives 225, and the remainder 35 is at least 22.5, so the target becomes 270. An
			// angle of 20 snaps to 0.
			m_fActualSnapAngle = m_fSnapAngle*(((int)m_fCurrentAngle)/((int)m_fSnapAngle));
			if( m_fCurrentAngle-m_fActualSnapAngle >= m_fSnapAngle/2 )
				m_fActualSnapAngle += m_fSnapAngle;
			
			// An angle that is already aligned skips the tween and settles right away; otherwise a
			// 0.33 s linear tween that ignores time scale calls UpdateSnapRotation on each step
			// and SnapFinished at the end.
			if( m_fActualSnapAngle != m_fCurrentAngle )
			{
				iTween.ValueTo(gameObject, iTween.Hash( "from", m_fCurrentAngle, "to", m_fActualSnapAngle,
				                                       "time", 0.33f, "ignoretimescale", true, "easetype", iTween.EaseType.linear,
				                                       "onupdate", "UpdateSnapRotation", "onupdatetarget", gameObject,
				                                       "oncomplete", "SnapFinished", "oncompletetarget", gameObject ));

                m_eStatus = eCircleStatus.SNAPPING;
			}
			else
			{
				m_eStatus = eCircleStatus.ACTIVE;
					
				m_bHasCircleRotationChanged = !(m_fInitialAngle == m_fCurrentAngle);
				transform.localRotation = Quaternion.Euler(new Vector3(m_fCurrentAngle, 90, -90));

                // During the tutorial, only a settle at 270 or 180 ends it and notifies
                // CirclesManager; any other angle unpauses with true. Outside the tutorial, the
                // game is unpaused unless a tactical pause is on.
                if (m_bRunningTutorial)
                {
                    if (m_fCurrentAngle == 270 || m_fCurrentAngle == 180)
                    {
                        GameManager.Instance.UnpauseAfterCirlceRotation(false);
                        CirclesManager.Instance.TutorialRotationFinished();
                        m_bRunningTutorial = false;
                    }
                    else
                    {
                        GameManager.Instance.UnpauseAfterCirlceRotation(true);
                    }
                }
                else if (!GameManager.Instance.IsInTacticalPause())
                {
                    GameManager.Instance.UnpauseAfterCirlceRotation(false);
                }
			}
		}
		else
		{
			// The circle was released before the drag crossed the threshold, or this was called
			// while not held: it reverts to its start angle and counts as unchanged.
			m_bHasCircleRotationChanged = false;
			m_fCurrentAngle = m_fInitialAngle;
			m_eStatus = eCircleStatus.ACTIVE;
		}
	}
	
	/// <summary>
	/// iTween onupdate target; fDegree is the absolute tweened angle, and it is passed on to the
	/// sound throttle as well.
	/// </summary>
	private void UpdateSnapRotation( float fDegree )
	{
		transform.localRotation = Quaternion.Euler(new Vector3(fDegree, 90, -90));
        UpdateMoveSounds(fDegree);
	}

    /// <summary>
    /// Accumulates absolute degrees and unscaled time since the last click; with the defaults of 2
    /// and 0.1, a click needs both 2 degrees and 0.1 s. The pitch comes from CirclesManager's curve
    /// evaluated at the elapsed time, and both counters reset after each click.
    /// </summary>
    private void UpdateMoveSounds(float fDegree)
    {
        m_fDegreesMovedSinceLastSound += Mathf.Abs(fDegree);
        m_fTimeElapsedSinceLastSound += Time.unscaledDeltaTime;
        if (m_fDegreesMovedSinceLastSound >= m_fDegreesBetweenSounds && m_fTimeElapsedSinceLastSound >= m_fMinTimeBetweenSounds )
        {
            if (m_oCircleAudioSource == null) // it is not supposed to happen
                SoundManager.Instance.PlaySoundOneShot(m_oCircleMovementSound);
            else
            {
                float fPitch = CirclesManager.Instance.m_oMovementPitchCurve.Evaluate(m_fTimeElapsedSinceLastSound);
                m_oCircleAudioSource.pitch = fPitch;
                SoundManager.Instance.PlaySoundOneShot(m_oCircleAudioSource, m_oCircleMovementSound);
            }
            m_fDegreesMovedSinceLastSound = 0;
            m_fTimeElapsedSinceLastSound = 0;
        }
    }

    /// <summary>
    /// Moves the player base's grandparent onto m_oNewMonsterPos, reparents it under this circle
    /// and zeroes its local y so it sits in the circle's plane; this is skipped when no target is
    /// set or the base is already there.
    /// </summary>
    public void SetCenterPosition()
    {
        if (m_oNewMonsterPos != null && PlayerBase.Instance.transform.position != m_oNewMonsterPos.transform.position )
        {
            PlayerBase.Instance.transform.parent.parent.position = m_oNewMonsterPos.transform.position;
            PlayerBase.Instance.transform.parent.parent.parent = transform;
            Vector3 vNewMonsterPosition = PlayerBase.Instance.transform.parent.parent.localPosition;
            vNewMonsterPosition.y = 0;
            PlayerBase.Instance.transform.parent.parent.localPosition = vNewMonsterPosition;
        }
    }

    /// <summary>
    /// Puts the spin back to 0 without touching the status or m_fInitialAngle.
    /// </summary>
    public void ResetCircleRotation()
    {
        transform.localRotation = Quaternion.Euler(new Vector3(0, 90, -90));
        m_fLastAngle = 0;
	    m_fCurrentAngle = 0;
    }
	
	#region Snapping
	/// <summary>
	/// iTween oncomplete target: commits the snap target as the settled angle, runs the same
	/// tutorial and unpause handling as an aligned release, and leaves the circle ACTIVE whatever
	/// its status was.
	/// </summary>
	private void SnapFinished()
	{	
		m_fCurrentAngle = m_fActualSnapAngle;
		
		m_bHasCircleRotationChanged = !(m_fInitialAngle == m_fCurrentAngle);
		
		if( m_eStatus == eCircleStatus.MOVING || m_eStatus == eCircleStatus.SNAPPING )
		{
            m_eStatus = eCircleStatus.ACTIVE;

            if (m_bRunningTutorial)
            {
                if (m_fCurrentAngle == 270 || m_fCurrentAngle == 180)
                {
                    GameManager.Instance.UnpauseAfterCirlceRotation(false);
                    CirclesManager.Instance.TutorialRotationFinished();
                    m_bRunningTutorial = false;
                }
                else
                {
                    GameManager.Instance.UnpauseAfterCirlceRotation(true);
                }
            }
            else if (!GameManager.Instance.IsInTacticalPause())
            {
                GameManager.Instance.UnpauseAfterCirlceRotation(false);
            }
		}
		m_eStatus = eCircleStatus.ACTIVE;
	}
	#endregion Snapping
	
	#region Touch management
	/// <summary>
	/// Per-frame drag tracking. The angle difference is the start pointer angle minus the current
	/// one, so a pointer moving from straight right of centre (0°) to straight above it (90°) gives
	/// -90.
	/// </summary>
	void ComputeTouchRotation()
	{
		Vector3 cVect = Vector3.zero;
        if( m_iCurrentTouchID == -1 )
        {
		    cVect.x = Input.mousePosition.x/Screen.width;
		    cVect.y = Input.mousePosition.y/Screen.height;
        }
        else
        {
            Vector2 touchPosition = GetTouchPosition();
            cVect.x = touchPosition.x / Screen.width;
            cVect.y = touchPosition.y / Screen.height;
        }
		cVect.z = 0;
		
		cVect.x -= 0.5f;
		cVect.y -= 0.5f;
		float fAngle = Mathf.Atan2(cVect.y, cVect.x)*Mathf.Rad2Deg;
		float fInitialAngle = Mathf.Atan2(m_vStartMousePosition.y, m_vStartMousePosition.x)*Mathf.Rad2Deg;

		float fAngleDiff = fInitialAngle - fAngle;
		
		// While TOUCHING and with the level still running, crossing the threshold switches to
		// MOVING and resets the start point to the current pointer, so the rotation begins from
		// zero instead of jumping by the threshold; it also cancels slot touches and pauses the
		// game unless a tactical pause is already on.
		if( m_eStatus == eCircleStatus.TOUCHING && !GameManager.Instance.IsLevelEnded() )
		{
			if( Mathf.Abs(fAngleDiff) >= m_cfMinAngleForMove )
			{
				m_eStatus = eCircleStatus.MOVING;
                m_fDegreesMovedSinceLastSound = 0;
                m_fTimeElapsedSinceLastSound = 0;
				m_vStartMousePosition = cVect;
				fAngleDiff = 0;
                m_oMySlotManager.InvalidateTouchForMoving();
                if( !GameManager.Instance.IsInTacticalPause() )
				    GameManager.Instance.PauseForCircleRotation();
			}          
		}
		else if( m_eStatus == eCircleStatus.MOVING)
		{
			// The drag offset is added to the angle settled before this drag; only the first Euler
			// component changes.
			fAngleDiff = fAngleDiff + m_fCurrentAngle;

            transform.localRotation = Quaternion.Euler(new Vector3(fAngleDiff, 90, -90));
            
            // The change since the previous frame feeds the sound throttle before m_fLastAngle is
            // updated.
            UpdateMoveSounds(m_fLastAngle - fAngleDiff);
            m_fLastAngle = fAngleDiff;
		}
	}
	#endregion Touch management

    public void WarnWhenReach(int iDegree)
    {
        m_bRunningTutorial = true;
    }

    /// <summary>
    /// An index at or past the end falls back to element 0; a negative index is not handled.
    /// </summary>
    public PathElement GetPathElement(int iIndex)
    {
        if (iIndex < m_aoPathElements.Length)
        {
            return m_aoPathElements[iIndex];
        }

        return m_aoPathElements[0];
    }


}
