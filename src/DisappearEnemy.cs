/*
 * A vanishing enemy that runs on a timed cycle: it fades out, waits, and fades back in further
 * along a path picked from EnemyManager's appear list. It also vanishes briefly when its life
 * falls past configured thresholds. One timer, m_oAppearTimer, chains the cycle: Spawn schedules
 * Disappear, Disappear schedules Appear, Appear schedules ResumeEnemy, and ResumeEnemy schedules
 * the next Disappear. m_bIsDisappearing marks the hidden window, when damage checks and stop hits
 * are skipped. Awake swaps in a DisappearEnemyMovement component, which places the enemy on each
 * reappearance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisappearEnemy : BaseEnemy
{
	#region members
	const string 	m_ksAppearAnim		    = "Appear";				// Animacion de "materializacion" antes de desaparecer

	[SerializeField] private AudioClip 		m_oDisappearNormalAudioEffect;		//Efecto de sonido cuando desaparece por tiempo
	[SerializeField] private AudioClip 		m_oDisappearDamageAudioEffect;		//Efecto de sonido cuando desaparece por daño
	[SerializeField] private AudioClip 		m_oAppearAudioEffect;				//Efecto de sonido cuando aparece

	/// <summary>
	/// Each entry's m_fTime is how long the enemy stays visible, and its m_iPoint picks the path
	/// element that Appear uses; m_iIndexAppear walks this list and wraps around.
	/// </summary>
	private List<EnemyManager.Appear>       m_aoAppears = new List<EnemyManager.Appear>();
	private TimerUtils                      m_oAppearTimer;
	private int                             m_iIndexAppear;
	private DisappearEnemyMovement          m_oDisEnemyMovement;
	/// <summary>
	/// Life thresholds used in order through m_iNextDamageBack. With [80, 40], a drop from 100 to
	/// 75 meets 75 &lt;= 80 and triggers one StopForDamage; the next check is against 40.
	/// </summary>
	private List<int>				        m_aoDamageBackLife;
	private int                             m_iNextDamageBack;
	/// <summary>
	/// Added to the distance in CalculateNextPos, and reset to zero after each Appear.
	/// </summary>
	private float                           m_fDistancePenalty;
	/// <summary>
	/// Holds the timer value saved at a damage stop. ResumeEnemy subtracts it from m_fTime, so with
	/// m_fTime 5 and 2 saved, the next Disappear fires after 3.
	/// </summary>
	private float                           m_fTempAppearTimer;
	private bool                            m_bIsDisappearing;

	private int m_iSFXDisappear 	= -1;
	private int m_iSFXAppear 		= -1;
	#endregion
	
	#region defaultMethods

	public override void Awake () 
	{
		base.Awake();
		// Replaces the base movement component and points m_oEnemyMovement at the new one, so the
		// base class drives DisappearEnemyMovement.
		GameObject.Destroy(m_oEnemyMovement);
		m_oDisEnemyMovement = m_oMovementLogicObj.AddComponent<DisappearEnemyMovement>();
		m_oEnemyMovement = m_oDisEnemyMovement;
		m_oAppearTimer = gameObject.AddComponent<TimerUtils>();
	}

	public override void Update()
	{
		// Update de BaseEnemy hace el control de estados del enemigo
		base.Update();
		// Runs after base.Update, so the state flags checked here are this frame's values.
		if(m_bIsActive && !m_bDead && !m_bStopMovementByPowerUp && !m_bStoppedByProjectile && !m_bIsDisappearing)
		{
			// Controlamos que haya recibido dano para establecer nuevo destino
			if(m_iNextDamageBack < m_aoDamageBackLife.Count && m_fCurrentEnemyLife <= m_aoDamageBackLife[m_iNextDamageBack])
			{
				StopForDamage();
				m_iNextDamageBack++;
			}
		}
	}
	#endregion

	#region virtualMethods

	public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave)
	{
	    // A second Spawn on an already active enemy is ignored.
	    if(!m_bIsActive)
        {
            base.Spawn(aoPathToFollow, sStage, iWave);

            m_aoAppears = EnemyManager.Instance.GetAppears((int)m_eEnemyType);
            m_aoDamageBackLife = EnemyManager.Instance.GetGhostDamageBack();

	        // The cycle timer starts only for an enemy with no parent transform;
	        // EnteredInPathElement clears the parent later.
	        if (this.transform.parent == null)
            {
	            m_iIndexAppear = 0;
	            m_oAppearTimer.Start(m_aoAppears[m_iIndexAppear].m_fTime, Disappear);
            }
	        m_iNextDamageBack = 0;
	        m_fTempAppearTimer = 0f;
	        m_bIsDisappearing = false;
	        m_oRedLifeBar.SetActive(true);
	        m_oGreenLifeBar.SetActive(true);
        }
    }

	public override void EnemyHitForStop(float fStopDuration, float fTimeToReachNormalSpeed, bool bStopByPowerUp)
	{
        if (m_bIsDisappearing || !m_bIsActive || m_bDead)
            return;
        // Pauses the visible countdown while the enemy is stopped; FinishBackToNormalSpeed resumes
        // it.
        m_oAppearTimer.Pause();
	    base.EnemyHitForStop(fStopDuration, fTimeToReachNormalSpeed, bStopByPowerUp);
	}

	protected override void FinishBackToNormalSpeed()
	{
		base.FinishBackToNormalSpeed();
		m_oAppearTimer.UnPause();
	}

	public override void EnteredInPathElement(GameObject[] aoPathToFollow, PathElement oPathElement)
	{
		base.EnteredInPathElement(aoPathToFollow, oPathElement);
		this.transform.parent = null;
	}

    private void StopForDamage()
	{
		// Discards the cycle timer after saving its value, so ResumeEnemy, called when the appear
		// animation ends, can restart the countdown from where it was.
		m_bIsDisappearing = true;
	    m_oRedLifeBar.SetActive(false);
	    m_oGreenLifeBar.SetActive(false);
        m_oAnimationManager.PlayAnimation(m_ksAppearAnim, true);
        m_fTempAppearTimer = m_oAppearTimer.GetActualTime();
        m_oAppearTimer.Discard();
        m_oAnimationManager.OnAnimFinished += ResumeEnemy;
	    SoundManager.Instance.PlaySoundOneShot(m_oDisappearDamageAudioEffect);
		// Setting this flag keeps the base class from moving the enemy until ResumeEnemy clears
		// it.
		m_bStoppedByBehavior = true;
	}

    private void Disappear()
	{
		// Cleared so the ResumeEnemy that follows Appear gives the next entry its full m_fTime.
		m_fTempAppearTimer = 0f;
		m_bIsDisappearing = true;
		iTween.FadeTo(m_oRenderer.gameObject, 0f, 0.4f);

		m_iSFXDisappear = SFXManager.Instance.Play(SFXEnum.ENE_DISAPPEAR, gameObject.transform.position, gameObject.transform.parent, false);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.ENE_DISAPPEAR, ref m_iSFXDisappear, DeregisterSFX);

		m_oAppearTimer.Start(EnemyManager.Instance.DelayTimeForAppear, Appear);
		// Advanced before Appear runs, so the enemy reappears at the next entry. With three
		// entries, index 2 wraps to 0.
		m_iIndexAppear++;
		if(m_iIndexAppear > m_aoAppears.Count-1)
		    m_iIndexAppear = 0;
		SoundManager.Instance.PlaySoundOneShot(m_oDisappearNormalAudioEffect);
	}


	private void Appear()
	{
	    m_oDisEnemyMovement.CalculateNextPos(m_aoAppears, m_iIndexAppear, m_fDistancePenalty);
		iTween.FadeTo(m_oRenderer.gameObject, 1f, 0.4f);
	    SoundManager.Instance.PlaySoundOneShot(m_oAppearAudioEffect);
		m_iSFXAppear = SFXManager.Instance.Play(SFXEnum.ENE_DISAPPEAR, gameObject.transform.position, gameObject.transform, false);
        SFXManager.Instance.RegisterFXFinish(SFXEnum.ENE_DISAPPEAR, ref m_iSFXAppear, DeregisterSFX);
        // Matches the 0.4 s fade-in, so walking resumes once the enemy is fully visible.
        m_oAppearTimer.Start(0.4f, ResumeEnemy);
	    m_fDistancePenalty = 0f;
	}


	private void ResumeEnemy()
	{
		// Unsubscribes here so later animation ends don't call ResumeEnemy again; this is harmless
		// when the call came from the timer.
		m_oAnimationManager.OnAnimFinished -= ResumeEnemy;
		m_oAnimationManager.PlayAnimation(mk_sWalkAnim, true);
		m_bIsDisappearing = false;
		m_oAppearTimer.Start(m_aoAppears[m_iIndexAppear].m_fTime - m_fTempAppearTimer, Disappear);
	    m_oRedLifeBar.SetActive(true);
	    m_oGreenLifeBar.SetActive(true);
		m_bStoppedByBehavior = false;
	}

	public override void Pause(bool bIsForCircleRotation)
	{
		if (!m_bIsActive)
			return;
		
		if (!m_bPaused)
		{
			base.Pause(bIsForCircleRotation);
			m_oAppearTimer.Pause();
	
			// Appear and disappear sounds keep playing during a circle-rotation pause.
			if(!bIsForCircleRotation)
			{
				if(m_iSFXAppear != -1)		SFXManager.Instance.Pause(SFXEnum.ENE_DISAPPEAR, m_iSFXAppear);
				if(m_iSFXDisappear != -1)	SFXManager.Instance.Pause(SFXEnum.ENE_DISAPPEAR, m_iSFXDisappear);
			}
		}
	}
	
	public override void UnPause(bool bIsForCircleRotation)
	{
		if (!m_bIsActive)
			return;
		
		if (m_bPaused)
		{
			base.UnPause(bIsForCircleRotation);	
			m_oAppearTimer.UnPause();

			if(!bIsForCircleRotation)
			{
				if(m_iSFXAppear != -1)		SFXManager.Instance.Unpause(SFXEnum.ENE_DISAPPEAR, m_iSFXAppear);
				if(m_iSFXDisappear != -1)	SFXManager.Instance.Unpause(SFXEnum.ENE_DISAPPEAR, m_iSFXDisappear);
			}
		} 	
	}

    protected override void StopAllSFX()
    {
        base.StopAllSFX();

        if (m_iSFXAppear != -1)     
		{
			SFXManager.Instance.Stop(SFXEnum.ENE_DISAPPEAR, m_iSFXAppear);
			m_iSFXAppear = -1;
		}
        if (m_iSFXDisappear != -1)	
		{
			SFXManager.Instance.Stop(SFXEnum.ENE_DISAPPEAR, m_iSFXDisappear);
			m_iSFXDisappear = -1;
		}
    }

    protected override void DiscardAllTimers()
    {
        base.DiscardAllTimers();
        m_oAppearTimer.Discard();
    }

    /// <summary>
    /// Comprobar que los sfx ya han acabado
    /// </summary>
    protected override bool AreSFXFinished()
    {
        // Nos aseguramos que una vez ha acabado el SFX ponemos el ID a -1
        if(m_iSFXAppear != -1 && !SFXManager.Instance.IsAlive(SFXEnum.ENE_DISAPPEAR, m_iSFXAppear))
            m_iSFXAppear = -1;
        if(m_iSFXDisappear != -1 && !SFXManager.Instance.IsAlive(SFXEnum.ENE_DISAPPEAR, m_iSFXDisappear))
            m_iSFXDisappear = -1;
        // Reports finished only when both sound IDs have been cleared and the base class is
        // finished too.
        return base.AreSFXFinished() && m_iSFXDisappear == -1 && m_iSFXAppear == -1;
    }
	#endregion
}
