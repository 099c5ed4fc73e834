using UnityEngine;
using System;

public class SpecialElement : MonoBehaviour
{
	const float m_kfOutSpeedMult = 5.0f;
	const string m_ksMove		= "Move";
	const string m_ksSquash		= "Squash";

	//*******************************************************************************
	// CONSTS
	//*******************************************************************************
	private const float m_kfLimitForHide	= 4.3f;					///< It will be outside the camera, so we hide the element.
	
	//*******************************************************************************
	// ATTRIBUTES
	//*******************************************************************************
	public SEManager.SEType		m_eType;
	bool				m_bIsActive;			///< The element could be inactive but in the scene (for example the element is paused but visible)
	int					m_iSign;				///< Controlls if the element is going left or right (1 right, -1 left)
	float				m_fSpeed;				///< Horizontal speed
	Vector3				m_v3OrigPos;			///< Parent global position (Camera game world)
	Vector3				m_v3ActualPos;			///< Global position at any time
	bool				m_bIsTapped;			///< Has the element been tapped (to handle multi-tap)
	bool				m_bPause;
	
    AnimationManager    m_oAnimManager;
	
	/// <summary>
	/// Must run before Spawn, because m_oAnimManager and m_v3OrigPos are only set here.
	/// </summary>
	public void Initialize()
	{
		m_oAnimManager = gameObject.GetComponent<AnimationManager>();
		m_v3OrigPos = transform.position;
		transform.localPosition = Vector2.zero;
	}
	
	//*******************************************************************************
	// METHODS
	//*******************************************************************************
	//------------------------------------------------------
	void Update()
	{
		if ( m_bIsActive && !m_bPause)
		{
			m_v3ActualPos.x += m_fSpeed * m_iSign * Time.deltaTime;
			transform.position = m_v3ActualPos;

			// The element is only hidden once it passes the limit on the side it is heading
			// towards.
			if ( (m_iSign == 1 && m_v3ActualPos.x > m_kfLimitForHide)
				|| (m_iSign == -1 && m_v3ActualPos.x < -m_kfLimitForHide) )
			{
                StopAndHide();
			}
		}
	}
	
	//------------------------------------------------------
	/// Sets the Special Element in it initial position and state
	public void Spawn(float fSpeed, float fMinLimitPercHeigth, float fMaxLimitPercHeigth )
	{
		float fMinHeigth = CalculateLimitFromPercent( fMinLimitPercHeigth );
		float fMaxHeigth = CalculateLimitFromPercent( fMaxLimitPercHeigth );

		m_oAnimManager.UnPauseAnim();
		m_oAnimManager.PlayAnimation(m_ksMove, true); // Needed to unpause animation after a tactical pause happened before a level ended
		
		// Half the time the element starts at the mirrored x (left side) and moves right.
		// Otherwise it starts at the original x and moves left.
		if (UnityEngine.Random.value <= 0.5f)
		{
			m_v3ActualPos = new Vector3(-m_v3OrigPos.x, UnityEngine.Random.Range(fMinHeigth, fMaxHeigth), m_v3OrigPos.z);
			m_iSign = 1;
			
			m_oAnimManager.FlipAnim(true);
		}
		else
		{
			m_v3ActualPos = new Vector3(m_v3OrigPos.x, UnityEngine.Random.Range(fMinHeigth, fMaxHeigth), m_v3OrigPos.z);
			m_iSign = -1;
			
			m_oAnimManager.FlipAnim(false);
		}
		
		transform.position = m_v3ActualPos;
		// Detached so that later movement of the former parent does not carry the element along
		// while it crosses the screen.
		transform.parent = null;
		m_fSpeed = fSpeed;
		m_bIsActive = true;
		m_bIsTapped = false;
		m_bPause = false;
	}

	//-------------------------------------------------------------------------------
	public void StopAndHide()
	{
		AnimationFinished();
		m_v3ActualPos = m_v3OrigPos;
		m_bIsActive = false;
		transform.localPosition = Vector2.zero;
		gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------
	float CalculateLimitFromPercent( float fPercent )
	{
		Vector3 v3Position = Camera.main.WorldToScreenPoint(m_v3OrigPos);
		// The percentage is measured from the top of the screen. With Screen.height 1000, 0.25
		// gives screen y 750, and 1.0 gives the bottom edge.
		v3Position.y = Screen.height - fPercent * Screen.height;
		v3Position = Camera.main.ScreenToWorldPoint(v3Position);
		return v3Position.y;
	}
	
	//------------------------------------------------------
	/// Called when the animation is finisehd for ONESHOT settings
	void AnimationFinished()
	{
		Singleton<SEManager>.Instance.RemoveSpecialElementsFromActive(this);
		m_oAnimManager.StopAnimation();
		m_bIsActive = false;
	}

	
	//------------------------------------------------------
	public void UnderTouch()
	{
		// Further taps are ignored until the next Spawn clears the flag.
		if ( m_bIsTapped ) return;
		m_bIsTapped = true;
	  
		m_oAnimManager.PlayAnimation( m_ksSquash );
		// This stops movement in Update while the squash plays, and m_bIsActive stays true.
		m_bPause = true;
	}
	
	//------------------------------------------------------
	public void RemovedTouch()
	{
		m_oAnimManager.PlayAnimation(m_ksMove, m_kfOutSpeedMult);
		// This compounds on every call. Two calls without a Spawn in between give 25 times the
		// spawn speed.
		m_fSpeed *= m_kfOutSpeedMult;
		m_bIsActive = true;
		m_bPause = false;

	}
	
	//-------------------------------------------------
	public void Pause()
	{
		// Calls on an inactive element do nothing.
		if ( m_bIsActive )
		{
			// During the special-element tutorial only movement stops. The animation keeps
			// playing.
			if ( InGameTutorial.Instance.State != InGameTutorial.eTutorialState.SPECIAL_ELEMENT)
			{
				m_oAnimManager.PauseAnim();
			}
			m_bPause = true;
		}
	}
	
	//-------------------------------------------------
	public void UnPause()
	{
		if ( m_bIsActive )
		{
			if ( InGameTutorial.Instance.State != InGameTutorial.eTutorialState.SPECIAL_ELEMENT)
			{
				m_oAnimManager.UnPauseAnim();
			}
			m_bPause = false;
		}
	}

    public bool bIsTapped { get { return m_bIsTapped; } }
	public bool bIsActive { get { return m_bIsActive; } }
}
