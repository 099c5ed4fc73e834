/*
 * Kills, one after another, every enemy that was active at launch, after a short opening sound.
 * Launch snapshots the enemy list, plays the player base animation and first sound, and arms a
 * timer. When that timer fires, PlayCloudPowerUp plays the second sound and starts
 * KillAllTheEnemies, which kills one enemy and re-arms its own timer until the snapshot is
 * exhausted. Start derives the power-up duration so it covers the delay plus the whole kill
 * sequence.
 */
using UnityEngine;


public class FireRainPowerUp : BasePowerUp {
    // **************************************Fire Rain PowerUp variables **************************************
    [SerializeField]
    private float m_fTotTimeForEnemiesKill;

    [SerializeField]
    private float m_fCloudSFXDelay = 0.66f;
    // **************************************Fire Rain PowerUp variables **************************************

    // **************************************Kill the enemy variables **************************************
    private TimerUtils m_oTimerForKill;

    /// <summary>
    /// Two separate timers: one for the delayed cloud sound and one that chains the kills.
    /// </summary>
    private TimerUtils m_oTimerForPUSFX;
    /// <summary>
    /// Snapshot taken at launch; enemies that appear later are not part of the sequence.
    /// </summary>
    private BaseEnemy[] m_aoActualActiveEnemies;
    private float m_fTimeForEachEnemyKill;

    [SerializeField]
    private GameObject m_oFartFXPosition;
    // **************************************Kill the enemy variables **************************************

    // **************************************SFX variables **************************************
    private int m_iSFXFartIndex = -1;
    private int m_iSFXCloudIndex = -1;
    /// <summary>
    /// Position in the snapshot; it is reset to -1 on launch because KillAllTheEnemies increments
    /// before use.
    /// </summary>
    private int m_iKillIndex = -1;
    // **************************************SFX variables **************************************

    protected override void Start()
    {
        base.Start();

        m_oTimerForKill = gameObject.AddComponent<TimerUtils>();
        m_oTimerForPUSFX = gameObject.AddComponent<TimerUtils>();

        // Overrides the inherited duration; for example, 2 s of kills plus the 0.66 s delay gives
        // 2.66 s.
        m_fPowerUpDuration = m_fTotTimeForEnemiesKill + m_fCloudSFXDelay;
    }

    /// <summary>
    /// Launch the PowerUp... kill the enemies!
    /// </summary>
    public override void Launch()
    {
        if (!m_bIsActive)
        {
            m_iKillIndex = -1;
            m_aoActualActiveEnemies = (EnemyManager.Instance.GetActiveEnemies().ToArray()).Clone() as BaseEnemy[];
            // Example: 2 s spread over 4 enemies gives 0.5 s, so kills land at 0, 0.5, 1.0 and 1.5
            // s after the cloud sound. An empty snapshot gives 0, and no kill runs.
            m_fTimeForEachEnemyKill = (m_aoActualActiveEnemies.Length == 0) ? 0 : m_fTotTimeForEnemiesKill / m_aoActualActiveEnemies.Length;

            PlayerBase.Instance.FartAnimation();

            m_iSFXFartIndex = SFXManager.Instance.Play(SFXEnum.PU_TOXIC_FART, m_oFartFXPosition.transform.position, PlayerBase.Instance.gameObject.transform, false);

            m_oTimerForPUSFX.Start(m_fCloudSFXDelay, PlayCloudPowerUp, true, false);

            base.Launch();
        }
    }

    /// <summary>
    /// Pause the PowerUp
    /// </summary>
    protected override void Pause()
    {
        if (m_bIsActive)
        {
            base.Pause();

            // Pause acts on the kill timer and the two sound handles only.
            if (m_oTimerForKill.IsRunning)
            {
                m_oTimerForKill.Pause();
            }

            if (m_iSFXFartIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_TOXIC_FART, m_iSFXFartIndex);
            }

            if (m_iSFXCloudIndex != -1)
            {
                SFXManager.Instance.Pause(SFXEnum.PU_TOXIC_CLOUD, m_iSFXCloudIndex);
            }
        }
    }
    /// <summary>
    /// Unpause the PowerUp
    /// </summary>
    protected override void UnPause()
    {
        if (m_bIsActive)
        {
            base.UnPause();

            if (m_oTimerForKill.IsPaused)
            {
                m_oTimerForKill.UnPause();
            }

            if (m_iSFXFartIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_TOXIC_FART, m_iSFXFartIndex);
            }

            if (m_iSFXCloudIndex != -1)
            {
                SFXManager.Instance.Unpause(SFXEnum.PU_TOXIC_CLOUD, m_iSFXCloudIndex);
            }
        }
    }

    /// <summary>
    /// Stop the PowerUp
    /// </summary>
    protected override void StopPowerUp()
    {
        // m_oTimer is the inherited timer; each running timer is discarded so that no callback
        // fires after the stop, including a pending PlayCloudPowerUp.
        if (m_oTimer.IsRunning)
        {
            m_oTimer.Discard();
        }

        if (m_oTimerForKill.IsRunning)
        {
            m_oTimerForKill.Discard();
        }

        if (m_oTimerForPUSFX.IsRunning)
        {
            m_oTimerForPUSFX.Discard();
        }
       
        if (m_iSFXFartIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_TOXIC_FART, m_iSFXFartIndex, true);
            // Reset to -1 so that later pause calls skip the released handle.
            m_iSFXFartIndex = -1;
        }

        if (m_iSFXCloudIndex != -1)
        {
            SFXManager.Instance.Stop(SFXEnum.PU_TOXIC_CLOUD, m_iSFXCloudIndex, true);
            m_iSFXCloudIndex = -1;
        }
        
        base.StopPowerUp();
    }

    private void PlayCloudPowerUp()
    {
        m_iSFXCloudIndex = SFXManager.Instance.Play(SFXEnum.PU_TOXIC_CLOUD, PlayerBase.Instance.transform.position, false);

        // The first kill happens together with the cloud sound; the rest follow on the kill timer.
        KillAllTheEnemies();
    }


	#region kill the enemy!!!

	private void KillAllTheEnemies()
    {
        m_iKillIndex++;
        // The timer-driven chain ends here once every snapshot entry has been hit.
        if (m_iKillIndex < m_aoActualActiveEnemies.Length)
        {
            BaseEnemy oBaseEnemy = m_aoActualActiveEnemies[m_iKillIndex];
            float fDamageForKilling = 1000f;
            // A fixed 1000 damage is dealt to each enemy in the snapshot.
            oBaseEnemy.EnemyHitForDamage(fDamageForKilling, true, true, TowerXMLManager.eTowerType.BASE, true);

            // Re-arms the same timer with this method as its callback, which forms the chain.
            m_oTimerForKill.Start(m_fTimeForEachEnemyKill, KillAllTheEnemies, true, false);
        }
    }
	#endregion

}
