using UnityEngine;

//-----------------------------------------------------------------
// Menu Slice Manager class
//	manages the horizontal movement of the menu slices
//	this class is only created for the menues that need it
//-----------------------------------------------------------------
public class MenuSliceManager : MonoBehaviour

{	//consts
	/// <summary>
	/// Rotates this transform about Z as the first touch drags sideways. Inside the angle limits it
	/// follows the finger. Past a limit it resists, then tweens back on release. A fast release
	/// spins it on with friction.
	/// </summary>
	protected const float mk_fBackToValidPositionSpeed = 45.0f;

	/// <summary>
	/// Degrees per full screen width, since touch X is normalized to 0..1. A whole-width drag turns
	/// 100 degrees.
	/// </summary>
	protected const float mk_fNormalMoveAngleRatio = 100.0f;
	protected const float mk_fMinMoveAngleRatio = 0.0f;
	/// <summary>
	/// At 15 degrees past a limit the drag ratio reaches 0. The same value is the minimum release
	/// speed, in degrees per second, that starts a spin.
	/// </summary>
	protected const float mk_fMaxDistanceForMinAngleRatio = 15.0f;
	protected const float mk_fMinMovement = 0.01f;

	/// <summary>
	/// Layer mask for layer 13 only. Only colliders on it start a drag.
	/// </summary>
	protected const int m_ciSliceManagerLayer = 1 << 13;

	protected const float mk_fMaxSpinFriction = 50.0f;
	protected const float mk_fMinSpinFriction = 20.0f;
	protected const float mk_fMaxSpeed = 10.0f;
	protected const float mk_fMinSpeed = 2.0f;
	

	public delegate void MenuSliceEvent();
	public static string m_ksWheelDegrees = "WeelDegrees";

	// Events
	public event MenuSliceEvent OnStartMovingSlices;
	public event MenuSliceEvent OnStopMovingSlices;

	//serialized by prefab

	[SerializeField] protected UnityEngine.Camera m_oGUICamera;						//render camera for GUI

    [SerializeField] protected AudioClip m_sndCircleRotation;
    [SerializeField] protected AudioClip m_sndCircleBounce;
    [SerializeField] protected float m_fDegreesBetweenSounds = 5.0f;
    [SerializeField] protected float m_fMinTimeBetweenSounds = 0.33f;

	protected float m_fMinAngle = 15.0f;							//min angle for this circle
	protected float m_fMaXAngle = 175.0f;							//max angle for this circle
	
	//internal variables
	protected float m_fStartingAngle;								//current starting angle when touching
	protected float m_fCurrentAngle;								//current circle angle
	protected float m_fLastAngle;									//circle angle in last update

	protected int m_iTouchFingerID = -1;							//finger ID touching the screen
	
	protected bool m_bToiuching;									//are we touching the screen
	protected bool m_bActive;										//is the circle active
	protected bool m_bMoving;										//is the finger moving
	protected bool m_bSpinning;										//is the slice still moving
	
	protected float m_fStarting_X;									//X position when the movement starts

	protected float m_fDegreeElapsedSinceLastSound;
	protected float m_fTimeElapsedSinceLastSound;
	
	protected float m_fCurrentMoveAngleRatio;

	protected bool m_bMustBackToValidAngle;
	protected bool m_bGoingBackToValidAngle;
	
	protected float m_fTotalMoveTime;
	protected float[] m_afMoveList;									//list for last movements
	protected float[] m_afTimeList;									//list for last movement times
	protected int m_iCurrentTouchIndex;
	
	protected float m_fTotalDistance;
	protected float m_fSpinSpeed;


	// Use this for initialization
	public virtual void Start () 
	{	m_afMoveList = new float[3];
		m_afTimeList = new float[3];
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{	if (m_bActive)
		{
			ComputeInteraction();
		}
	}
	
	
	public virtual void Activate(bool bResetStartingAngle)
	{	m_bActive = true;
	
		m_bToiuching = false;
		m_bSpinning = false;
		
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_fStartingAngle));
	}

	
	public virtual void Deactivate()
	{	m_bActive = false;

		m_bSpinning = false;
        
        iTween.Stop(this.gameObject);
	}

	public float CurrentAngle
	{
		get { return m_fCurrentAngle; }
	}

	private void ComputeInteraction()
	{	if (!m_bToiuching)
		{	//check if we are touching the circle
			if (Input.touchCount > 0)
			{
				// Only the first touch can start a drag.
				m_iTouchFingerID = Input.touches[0].fingerId;
				CheckTouchSlice(Input.touches[0].position);
			}
		}
		else
		{	//check the interaction
			if (m_bSpinning)
			{
				ComputeSpinning();
			}
			else
			{
				ComputeMovement();
			}
		}
	}

	private void UpdateSpinningSpeed()
	{
		//calculates the friction for this speed
		float fSpeedRatio = (Mathf.Abs(m_fSpinSpeed) - mk_fMinSpeed) / (mk_fMaxSpeed - mk_fMinSpeed);
		float fFriction = mk_fMinSpinFriction + (mk_fMaxSpinFriction - mk_fMinSpinFriction) * fSpeedRatio;
		
		//speed up
		if (m_fSpinSpeed < 0)
		{
			m_fSpinSpeed += fFriction * Time.unscaledDeltaTime;
			if (m_fSpinSpeed >= 0)
			{
				m_bSpinning = false;
			}
		}
		//speed down
		else
		{
			m_fSpinSpeed -= fFriction * Time.unscaledDeltaTime;
			if (m_fSpinSpeed <= 0)
			{
				m_bSpinning = false;
			}
		}
	}

	private void UpdateSpinningAngle()
	{
		m_fLastAngle = m_fCurrentAngle;
		
		m_fCurrentAngle += m_fSpinSpeed * Time.unscaledDeltaTime;
		
		//too much
		if (m_fCurrentAngle < m_fMinAngle)
		{	m_fCurrentAngle = m_fMinAngle;
			// Bounces off the limit reversed and halved, so 40 becomes -20.
			m_fSpinSpeed = -m_fSpinSpeed / 2.0f;
            Singleton<SoundManager>.Instance.PlaySoundOneShot(this.m_sndCircleBounce);
		}
		else if (m_fCurrentAngle > m_fMaXAngle)
		{	m_fCurrentAngle = m_fMaXAngle;
			m_fSpinSpeed = -m_fSpinSpeed / 2.0f;
            Singleton<SoundManager>.Instance.PlaySoundOneShot(this.m_sndCircleBounce);
		}
		
		m_fDegreeElapsedSinceLastSound += Mathf.Abs(m_fLastAngle - m_fCurrentAngle);
		m_fTimeElapsedSinceLastSound += Time.unscaledDeltaTime;
		
		// The rotation sound needs both 5 degrees and 0.33 s since the last one.
		if (m_fDegreeElapsedSinceLastSound >= m_fDegreesBetweenSounds && m_fTimeElapsedSinceLastSound >= m_fMinTimeBetweenSounds)
		{	
            Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndCircleRotation);
			m_fDegreeElapsedSinceLastSound = 0.0f;
			m_fTimeElapsedSinceLastSound = 0.0f;
		}
		
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_fCurrentAngle));
	}

	private void ComputeSpinning()
	{	
		//check if we are still touching the circle, in that case, the spin is over
		if (Input.touchCount > 0)
		{	m_iTouchFingerID = Input.touches[0].fingerId;
			CheckTouchSlice(Input.touches[0].position);
			
			if (!m_bSpinning)
			{
				m_fStartingAngle = m_fCurrentAngle;
				if (OnStopMovingSlices != null)
				{
					OnStopMovingSlices();
				}
				return;
			}
		}
		
		UpdateSpinningSpeed();
		
		if (m_bSpinning)
		{
			UpdateSpinningAngle();
		}
		else
		{	m_bToiuching = false;
			
			m_fStartingAngle = m_fCurrentAngle;
			
			if (OnStopMovingSlices != null)
			{	
				OnStopMovingSlices();
			}
		}
	}

	private void ComputeMovement()
	{
		if (!IsTouchIDValid())
		{
			if (m_bMoving)
			{
				MovingFinished();
			}
			else
			{	m_bToiuching = false;
				
				m_fStartingAngle = m_fCurrentAngle;
				
				if (OnStopMovingSlices != null)
				{	
					OnStopMovingSlices();
				}
			}
			
			m_iTouchFingerID = -1;
		}
		else
		{	//start moving
			if (!m_bMoving)
			{
				float fX = GetMouseXPosition();
				
				// A drag starts only once the finger has moved 1% of the screen width from the
				// press, so a tap does not turn the circle.
				if (Mathf.Abs(fX - m_fStarting_X) >= mk_fMinMovement)
				{
					StartMove();
				}                                                
			}
			//update move
			else
			{	//movement
				// ExecuteTouchMove must run before CheckSpeed, which records this frame's angle
				// change.
				ExecuteTouchMove();
				
				//check speed
				CheckSpeed();
			}
		}
	}

	private bool IsTouchIDValid()
	{	//search for current touch
		int iIndex = -1;
		for (int i = 0; i < Input.touchCount && iIndex == -1; ++i)
		{
			if (m_iTouchFingerID == Input.touches[i].fingerId)
			{	iIndex = i;
			}
		}
		
		return (iIndex != -1);
	}

	private float GetMouseXPosition()
	{	//search for current touch
		int iIndex = -1;
		for (int i = 0; i < Input.touchCount && iIndex == -1; ++i)
		{
			if (m_iTouchFingerID == Input.touches[i].fingerId)
			{	iIndex = i;
			}
		}
		
		if (iIndex == -1)
		{
			// Returns 0 when the finger is gone. Callers check IsTouchIDValid earlier in the same
			// frame.
			return 0;
		}
		
		float fPos = Input.touches[iIndex].position.x / Screen.width;
		
		return fPos;
	}
	
	/// <summary>
	/// Called by iTween by name, as are BackToValidAngleFinished and its onupdate and oncomplete
	/// strings, so renaming breaks the tween.
	/// </summary>
	private void UpdateBackToValidAngle(float fAngle)
	{	
		m_fCurrentAngle = fAngle;
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_fCurrentAngle));
	}
	
	private void BackToValidAngleFinished()
	{	//setup for next starting angle
		m_bGoingBackToValidAngle = false;
		m_fStartingAngle = m_fCurrentAngle;
		m_bToiuching = false;
		
		if (OnStopMovingSlices != null)
		{	
			OnStopMovingSlices();
		}
	}
	
	private void MovingFinished()
	{	
		// Degrees per second over the last 3 frames. A release before any move frame gives 0/0,
		// which is NaN; that fails the spin test and ends the drag.
		float fMoveSpeedPerSecond = m_fTotalDistance / m_fTotalMoveTime;
		
		//check if we need to go back to valid positions
		if (m_bMustBackToValidAngle)
		{	
			m_bGoingBackToValidAngle = true;
			m_bToiuching = false;

			float fFinalAngle = (m_fCurrentAngle < m_fMinAngle) ? m_fMinAngle : m_fMaXAngle;
			
			// For example, 5 degrees with a limit of 15 takes 10/45, about 0.22 s.
			float fDuration = Mathf.Abs(m_fCurrentAngle - fFinalAngle) / mk_fBackToValidPositionSpeed;
			
			// ignoretimescale matches the unscaled time used elsewhere, so this also runs while
			// time is paused.
			iTween.ValueTo
			(gameObject, iTween.Hash("from", m_fCurrentAngle, "to", fFinalAngle, "time", fDuration, "ignoretimescale", true, 
					"easetype", iTween.EaseType.easeOutQuad,
					"onupdate", "UpdateBackToValidAngle", "onupdatetarget", gameObject,
					"oncomplete", "BackToValidAngleFinished", "oncompletetarget", gameObject)
			);
		}
		//check if it has enough speed
		else if (Mathf.Abs(fMoveSpeedPerSecond) > mk_fMaxDistanceForMinAngleRatio)
		{
			// The spin keeps the drag's sign and speed.
			m_fSpinSpeed = fMoveSpeedPerSecond;
			m_bSpinning = true;
		}
		//already finished
		else 
		{
			m_fStartingAngle = m_fCurrentAngle;
			m_bToiuching = false;
			
			if (OnStopMovingSlices != null)
			{	
				OnStopMovingSlices();
			}
		}
	}

	private void UpdateMoveAngleRatio()
	{
		float fDistanceToExtremeAngle = 0;
		
		//check by which side I have to compute
		m_bMustBackToValidAngle = false;
		if (m_fCurrentAngle < m_fMinAngle)
		{	
			// Past a limit the ratio fades: 0 degrees over gives 100, 7.5 gives 50, 15 or more
			// gives 0.
			fDistanceToExtremeAngle = Mathf.Abs(m_fCurrentAngle - m_fMinAngle) / mk_fMaxDistanceForMinAngleRatio;
			m_bMustBackToValidAngle = true;
		}
		else if (m_fCurrentAngle > m_fMaXAngle)
		{	
			fDistanceToExtremeAngle = Mathf.Abs(m_fCurrentAngle - m_fMaXAngle) / mk_fMaxDistanceForMinAngleRatio;
			m_bMustBackToValidAngle = true;
		}
		
		//currently out of valid angles
		if (fDistanceToExtremeAngle > 1)
		{
			m_fCurrentMoveAngleRatio = mk_fMinMoveAngleRatio;
		}
		//compute ratio for move
		else
		{
			//update current angle ratio
			m_fCurrentMoveAngleRatio = Mathf.Lerp(mk_fNormalMoveAngleRatio, mk_fMinMoveAngleRatio, fDistanceToExtremeAngle);
		}
	}
	
	private void ExecuteTouchMove()
	{	//update ratio
		UpdateMoveAngleRatio();
		
		float fX = GetMouseXPosition();
		
		m_fLastAngle = m_fCurrentAngle;
		// Moving the finger right lowers the angle. Going from 0.5 to 0.3 at ratio 100 adds 20
		// degrees.
		m_fCurrentAngle = m_fStartingAngle + (m_fStarting_X - fX) * m_fCurrentMoveAngleRatio;
		
		//starting X is only valid for the normal touch move
		if (m_fCurrentMoveAngleRatio != mk_fNormalMoveAngleRatio)
		{	m_fStarting_X = fX;
			m_fStartingAngle = m_fCurrentAngle;
		}
		
		m_fDegreeElapsedSinceLastSound += Mathf.Abs(m_fLastAngle - m_fCurrentAngle);
		m_fTimeElapsedSinceLastSound += Time.unscaledDeltaTime;
		
		if (m_fDegreeElapsedSinceLastSound >= m_fDegreesBetweenSounds && m_fTimeElapsedSinceLastSound >= m_fMinTimeBetweenSounds)
		{	
            Singleton<SoundManager>.Instance.PlaySoundOneShot(m_sndCircleRotation);
			m_fDegreeElapsedSinceLastSound = 0.0f;
			m_fTimeElapsedSinceLastSound = 0.0f;
		}
		
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, m_fCurrentAngle));
	}
	
	private void StartMove()
	{
		m_bMoving = true;
		// The start is reset here, so the 1% threshold slide does not turn the circle.
		m_fStarting_X = GetMouseXPosition();
		
		m_fDegreeElapsedSinceLastSound = 0.0f;
		m_fTimeElapsedSinceLastSound = 0.0f;
		
		if (OnStartMovingSlices != null)
		{	OnStartMovingSlices();
		}
		
		//setup movement
		m_iCurrentTouchIndex = 0;
		m_fTotalDistance = 0.0f;
		m_fTotalMoveTime = 0.0f;
		UpdateMoveAngleRatio();
		for (int i = 0; i < m_afMoveList.Length; ++i)
		{	m_afMoveList[i] = 0.0f;
			m_afTimeList[i] = 0.0f;
		}
	}
	
	private void CheckSpeed()
	{	//remove
		// Subtracts the oldest entry before overwriting it, so the totals always cover the last 3
		// frames.
		m_fTotalDistance -= m_afMoveList[m_iCurrentTouchIndex];
        m_afMoveList[m_iCurrentTouchIndex] = (m_fCurrentAngle - m_fLastAngle);
		m_fTotalDistance += m_afMoveList[m_iCurrentTouchIndex];
		
		m_fTotalMoveTime -= m_afTimeList[m_iCurrentTouchIndex];
        m_afTimeList[m_iCurrentTouchIndex] = Time.unscaledDeltaTime;
		m_fTotalMoveTime += m_afTimeList[m_iCurrentTouchIndex];
		
		//set next position
		m_iCurrentTouchIndex = (m_iCurrentTouchIndex + 1) % m_afMoveList.Length;
	}
	
	private void CheckTouchSlice(Vector3 v3Pos)
	{	//parse mouse position, NOTE, we need an up vector for the mouse, in screen space to be able to pick the 3d object
		Vector3 v3Direction1 = m_oGUICamera.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, m_oGUICamera.nearClipPlane));
		Vector3 v3Direction2 = m_oGUICamera.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, m_oGUICamera.farClipPlane));
		Vector3 v3Direction = v3Direction2 - v3Direction1;
		
		//check if there's not another object with a priority higher than this one
		RaycastHit HitInfo;
		if (Physics.Raycast(v3Direction1, v3Direction, out HitInfo, Mathf.Infinity, m_ciSliceManagerLayer))
		{
			m_bToiuching = true;
			
			m_bMoving = false;
			m_bSpinning = false;
			
			// A touch during the tween back stops it and takes the current angle as the new start.
			if (m_bGoingBackToValidAngle)
			{
                iTween.Stop(this.gameObject);
				
				m_bGoingBackToValidAngle = false;
				
				m_fStartingAngle = m_fCurrentAngle;
			}
			
			// Normalized the same way as GetMouseXPosition.
			m_fStarting_X = v3Pos.x / Screen.width;
		}
	}
}
