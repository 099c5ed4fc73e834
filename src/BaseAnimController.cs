/*
 * Drives a legacy Animation component through alternating rest delays and play periods of random
 * length. Awake collects the clip names and makes sure a TimerUtils exists. Start fires OnPlay at
 * once. OnPlay schedules OnStop after a random play time and starts the PlayRandom coroutine, and
 * OnStop schedules the next OnPlay after a random delay. GameManager pause events freeze the timer
 * and the speed of the current clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAnimController : MonoBehaviour
{
	[SerializeField] protected bool				m_bEnable			= false;

	[SerializeField] protected float			m_fMinDelay			= 7;
	[SerializeField] protected float			m_fMaxDelay			= 15;

	[SerializeField] protected float			m_fMinPlayTime		= 6;
	[SerializeField] protected float			m_fMaxPlayTime		= 15;

	[SerializeField] protected bool				m_bUseIdle			= false;
	[SerializeField] protected AnimationClip	m_kIdleAnimClip		= null;
	

	protected const int mc_iMaxLoop = 4;
	protected string[] m_asClipNames;

	protected TimerUtils m_kMoveTimer;
	protected bool m_bPlayTime;

	protected string m_sCurrentClip;

	protected virtual void Awake()
	{
		if ( m_bEnable )
		{
			if ( GetComponent<Animation>() != null )
			{
				m_kMoveTimer = gameObject.GetComponent<TimerUtils>();
				if ( m_kMoveTimer == null )
				{
					m_kMoveTimer = gameObject.AddComponent<TimerUtils>();
				}

				// Array sized by GetClipCount and filled in enumeration order of the animation
				// states.
				m_asClipNames = new string[GetComponent<Animation>().GetClipCount()];
				int iIndex = 0;
				foreach ( AnimationState kAnimationState in GetComponent<Animation>() )
				{
					m_asClipNames[iIndex] = kAnimationState.name;
					++iIndex;
				}

				// Add idle clip if needed
				if ( m_bUseIdle && m_kIdleAnimClip != null )
				{
					// Added after m_asClipNames is filled, so GetRandomClip never returns the idle
					// clip.
					GetComponent<Animation>().AddClip( m_kIdleAnimClip, m_kIdleAnimClip.name );
				}
			}
			else
			{
				// With no Animation component the controller turns itself off, so Start schedules
				// nothing.
				m_bEnable = false;
			}
		}

		m_bPlayTime = false;
	}

	protected virtual void Start()
	{
		if ( m_bEnable )
		{
			// Both bounds are 0, so StartTimer calls OnPlay immediately instead of waiting.
			StartTimer( 0 , 0 , OnPlay );
		}
	}

	protected virtual void OnEnable()
	{
		GameManager.Instance.OnPause			+= OnPause;
		GameManager.Instance.OnTacticalPause	+= OnPause;
		
		GameManager.Instance.OnUnpause			+= OnResume;
		GameManager.Instance.OnTacticalUnpause	+= OnResume;
	}
	
	protected virtual void OnDisable()
	{
		if ( GameManager.IsAvailable )
		{
			GameManager.Instance.OnPause			-= OnPause;
			GameManager.Instance.OnTacticalPause	-= OnPause;
			
			GameManager.Instance.OnUnpause			-= OnResume;
			GameManager.Instance.OnTacticalUnpause	-= OnResume;
		}
	}

	protected virtual void OnPlay()
	{
		StartPlayTimer();

		m_bPlayTime = true;		
		GetComponent<Animation>().wrapMode = WrapMode.Default;

		StartCoroutine(PlayRandom());
	}

	IEnumerator PlayRandom()
	{
		m_sCurrentClip = GetRandomClip();

		int iLoop = 0;

		while (m_bPlayTime)
		{
			// While the timer is paused, the coroutine polls every 0.5 s without playing a clip or
			// counting a loop.
			if (m_kMoveTimer.IsPaused == true)
			{
			    yield return new WaitForSeconds(0.5f);
			}
			else
			{
				// iLoop is never reset, so once four plays are done a new random clip is picked
				// before every later play.
				if ( iLoop >= mc_iMaxLoop )
				{
					m_sCurrentClip = GetRandomClip();
				}

				GetComponent<Animation>().Play(m_sCurrentClip);
				// Waits the clip's full length; this does not change when OnPause sets the state
				// speed to 0.
				yield return new WaitForSeconds(GetComponent<Animation>().GetClip(m_sCurrentClip).length);
				iLoop++;
			}
		    
		}

		// With an idle clip, OnStop has already started it, so the animation is left playing.
		if ( !m_bUseIdle || m_kIdleAnimClip == null )
		{
			GetComponent<Animation>().Stop();
		}
	}

	protected virtual void OnStop()
	{
		m_bPlayTime = false;

		// Clearing m_bPlayTime lets PlayRandom exit after its current wait, and the delay timer
		// then schedules the next OnPlay.
		StartDelayTimer();

		if ( m_bUseIdle && m_kIdleAnimClip != null )
		{
			GetComponent<Animation>().wrapMode = WrapMode.Loop;
			GetComponent<Animation>().Play( m_kIdleAnimClip.name );

			m_sCurrentClip = m_kIdleAnimClip.name;
		}
	}

	protected virtual void OnPause()
	{
		if ( m_kMoveTimer == null || GetComponent<Animation>() == null )
		{
			return;
		}

		m_kMoveTimer.Pause();

		if ( GetComponent<Animation>().isPlaying )
		{
			// Speed 0 freezes the clip on its current frame instead of stopping it, so OnResume
			// can continue from there.
			GetComponent<Animation>()[m_sCurrentClip].speed = 0;
		}
	}

	protected virtual void OnResume()
	{
		if ( m_kMoveTimer == null || GetComponent<Animation>() == null )
		{
			return;
		}

		m_kMoveTimer.UnPause();

		if ( GetComponent<Animation>().isPlaying )
		{
			GetComponent<Animation>()[m_sCurrentClip].speed = 1;
		}
	}

	protected void StartDelayTimer()
	{
		StartTimer( m_fMinDelay , m_fMaxDelay , OnPlay );
	}

	protected void StartPlayTimer()
	{
		StartTimer( m_fMinPlayTime , m_fMaxPlayTime , OnStop );
	}

	private void StartTimer( float fMin , float fMax, System.Action callback)
	{
		// fMax of 0 means "no delay": the callback runs at once. Otherwise a float is drawn in
		// [fMin, fMax], e.g. 7 to 15 seconds for the rest delay.
		if ( fMax != 0 )
		{
			float fDelay = Random.Range( fMin , fMax );
			m_kMoveTimer.Start( fDelay , callback );
		}
		else
		{
			callback();
		}
	}

	protected string GetRandomClip()
	{
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length -
		// 1.
		return m_asClipNames[Random.Range( 0 , m_asClipNames.Length )];
	}

	public bool IsEnabled
	{
		get
		{
			return m_bEnable;
		}
	}

}
