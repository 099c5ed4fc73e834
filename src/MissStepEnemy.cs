using UnityEngine;

/// <summary>
/// 	Class that manages MissStepEnemy.
/// 	On die gives a life to user.
/// </summary>
public class MissStepEnemy : BaseEnemy 
{
	/// <summary>
	/// Const variable that indicates the time of the dead animation. (Seconds)
	/// </summary>
	private const float m_fDeathTime = 1f;
	
	/// <summary>
	/// The clip of sound for one up when the enemy is dead and brings one life to the user.
	/// Custom inspector variable.
	/// </summary>
	[SerializeField]
	private AudioClip m_sndOneUpSound;

	/// <summary>
	/// Handle of the hearts effect, or -1 when none is playing. StopAllSFX and AreSFXFinished set
	/// it back to -1.
	/// </summary>
	private int m_iHeartSFXid;
	/// <summary>
	/// If is killed parameter.
	/// </summary>
	private bool m_bIsKilled;

	/// <summary>
	/// Timer that changes the state of the enemy. (Dead state).
	/// </summary>
	private TimerUtils m_oDeathTimer = null;

	/// <summary>
	/// Start this instance.
	/// Initializes all the variables.
	/// </summary>
	private void Start()
	{
		m_oDeathTimer = this.gameObject.AddComponent<TimerUtils>();
		m_iHeartSFXid = -1;
	}
	
	/// <summary>
	/// Update of the enemy
	/// </summary>
	public override void Update ()
	{	
		base.Update();
	}

	/// <summary>
	/// Play the sound for the enemy death.
	/// </summary>
	protected override void PlayRedHitEffect()
	{
		// The red hit effect plays only after the enemy has been killed. Hits taken while it is
		// still alive show nothing.
		if(m_bIsKilled)
		{
			base.PlayRedHitEffect();
		}
	}

	/// <summary>
	/// Spawn the enemy in a specific path
	/// </summary>
	/// <param name="aoPathToFollow">Ao path to follow.</param>
	public override void Spawn( GameObject[] aoPathToFollow, string sStage, int iWave )
	{
		base.Spawn( aoPathToFollow, sStage, iWave );

		// Cleared on every spawn so that an instance spawned again starts out alive.
		m_bIsKilled = false;
	}
	
	/// <summary>
	/// Decreases the player life.
	/// </summary>
	protected override void DecreasePlayerLife()
	{
		// Once killed, this takes the normal life loss. While alive, reaching this call gives the
		// player a life instead: hearts over the player, the one-up sound and MissStepHitCenter.
		if(m_bIsKilled)
		{
			base.DecreasePlayerLife();
		}
		else
		{
			Vector3 v3SFXPos = PlayerBase.Instance.transform.position;
			// Hearts appear 0.5 units above the player's position and follow the player's
			// transform.
			v3SFXPos.y = v3SFXPos.y + 0.5f;
			m_iHeartSFXid = SFXManager.Instance.Play( SFXEnum.MISSTEP_HEARTS, v3SFXPos, PlayerBase.Instance.transform, false );
			SoundManager.Instance.PlaySoundOneShot( m_sndOneUpSound );

			GameManager.Instance.MissStepHitCenter();
		}
	}

	/// <summary>
	/// Dies the enemy with animation, depends on the parameter.
	/// Changes the state of the enemy.
	/// </summary>
	/// <param name="bWithDeadAnimation">Parameter to play the dead animation.</param>
	protected override void Die( bool bWithDeadAnimation )
	{
		base.Die( bWithDeadAnimation );

		// The enemy is killed
		m_bIsKilled = true;

		// Init the timer to change the state of the enemy.
		m_oDeathTimer.Start( m_fDeathTime, this.EnemyHitCenter, true );
	}
	
	/// <summary>
	/// Pause the specified bIsForCircleRotation.
	/// </summary>
	/// <param name="bIsForCircleRotation">Parameter to pause only the circle.</param>
	public override void Pause( bool bIsForCircleRotation )
	{
		if(!m_bIsActive) return;

		if(!m_bPaused)
		{
			base.Pause( bIsForCircleRotation );
			// The hearts effect is paused only on a full pause, not on a pause for circle rotation
			// only.
			if(m_iHeartSFXid != -1 && !bIsForCircleRotation)
			{
				SFXManager.Instance.Pause( SFXEnum.MISSTEP_HEARTS, m_iHeartSFXid );
			}
		}
	}

	/// <summary>
	/// Unpauses the specified bIsForCircleRotation.
	/// </summary>
	/// <param name="bIsForCircleRotation">Parameter to unpause only the circle.</param>
	public override void UnPause( bool bIsForCircleRotation )
	{
		if(!m_bIsActive) return;

		if(m_bPaused)
		{
			// Enemy unPause.
			base.UnPause( bIsForCircleRotation );
			if(m_iHeartSFXid != -1 && !bIsForCircleRotation)
			{
				SFXManager.Instance.Unpause( SFXEnum.MISSTEP_HEARTS, m_iHeartSFXid );
			}
		}
	}
	
	protected override void StopAllSFX()
	{
		base.StopAllSFX();
		if( m_iHeartSFXid != -1 )
		{
			SFXManager.Instance.Stop( SFXEnum.MISSTEP_HEARTS, m_iHeartSFXid, true );
			m_iHeartSFXid = -1;
		}
	}
	
	protected override bool AreSFXFinished()
	{
		if( m_iHeartSFXid != -1 )
		{
			if(!SFXManager.Instance.IsAlive(SFXEnum.MISSTEP_HEARTS, m_iHeartSFXid))
			{
				m_iHeartSFXid = -1;
			}
		}
		
		// True only when the hearts effect is gone and the base effects are finished too.
		return ( m_iHeartSFXid == -1 && base.AreSFXFinished() );
	}
}
