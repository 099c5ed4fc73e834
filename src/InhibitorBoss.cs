/*
 * A boss that walks its path and, between walks, disables one of the player's tower types for a
 * set time. Spawn reads the tower types the store offers, then a cyclic list of delays drives a
 * timer into CheckStartInhibitAnim; if none of those towers is built, Update polls each frame
 * until one is. StartInhibitAnim picks a type, halts movement and plays the Inhibit animation,
 * whose end calls Inhibit to apply the effect, resume walking and schedule the next round. Each
 * effect index is -1 while no effect of that kind is live.
 */
using UnityEngine;
using System.Collections.Generic;

public class InhibitorBoss : BaseEnemy {
    private const string m_ksInhibitAnim = "Inhibit";

    //Inhibitor Bosses will be children of Circle
    private const int m_ciCircleLayer = 512;

    [SerializeField]
    private float m_fTimeInhibition;

    /// <summary>
    /// Delays before each inhibition, used in order and wrapped around. Spawn and Inhibit read the
    /// current entry, and an entry of 0 checks at once without the timer.
    /// </summary>
    private List<float> m_afTimesBeforeInhibition = new List<float>();

    private List<int> m_aiAvailableTowers = new List<int>();
    /// <summary>
    /// Pool for the current cycle: a pick leaves it and joins m_aiNoMoreChoosable, which refills
    /// the pool once it is empty.
    /// </summary>
    private List<int> m_aiChooseTowers = new List<int>();
    private List<int> m_aiNoMoreChoosable = new List<int>();

    [SerializeField]
    private AudioClip[] ma_sndEnemyInhibit;
    private RandomUtils m_oRndUtilsInhibitSounds;

    private int m_iIndexTimeBeforeInhibition;

    /// <summary>
    /// Stays -1 until the first inhibition, which turns off the no-repeat rule in StartInhibitAnim.
    /// </summary>
    private int m_iLastTowerInhibited;
    private int m_iTowerInhibited;

    private string m_sLastAnimBeforeInhibition;

    /// <summary>
    /// True from the start of the Inhibit animation until Inhibit runs; UpdateMovement keeps the
    /// boss still meanwhile.
    /// </summary>
    private bool m_bIsInhibiting;
    /// <summary>
    /// Set when a check found no listed tower built, so Update polls until one is.
    /// </summary>
    private bool m_bCheckStartInhibit;

    private TimerUtils m_oBetweenInhibitTimer;


    /// <summary>
    /// Each effect index is -1 while no such effect is live; every pause, stop and flip checks this
    /// first.
    /// </summary>
    private int m_iSFXWalkFire = -1;
    private int m_iSFXInhibitFire = -1;

    private int m_iSFXDeathElectric = -1;


    // Use this for initialization
    public override void Awake() {
        base.Awake ();


        m_afTimesBeforeInhibition = Singleton<EnemyManager>.Instance.GetTimesBeforeInhibition();

        // One timer component serves every wait between inhibitions.
        m_oBetweenInhibitTimer = gameObject.AddComponent<TimerUtils>();

        m_oRndUtilsInhibitSounds = new RandomUtils();
        m_oRndUtilsInhibitSounds.SetRandomArray(ma_sndEnemyInhibit.Length);
    }
		

    protected override void UpdateMovement() {
        if (m_bIsActive && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused && !m_bIsInhibiting
            && !m_bStopMovementByProjectile && !m_bStopMovementByPowerUp) {
            m_oEnemyMovement.MoveEnemy();
        }
    }


    public override void Update() {
        base.Update();

        // Clearing the flag before StartInhibitAnim means the polling starts only one inhibition.
        if (m_bIsActive && m_bCheckStartInhibit && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused
            && !m_bStopMovementByProjectile && !m_bStopMovementByPowerUp
            && Singleton<TowerManager>.Instance.IsAtLeastOneOfTheseTypesOfTowersBuilt(m_aiAvailableTowers)) {
            m_bCheckStartInhibit = false;
            StartInhibitAnim();
        }
    }


    private void FlipSFX(int iSFXIndex, SFXEnum eSFX) {
        if (iSFXIndex != -1) {
            // Mirrors the effect: the local x position and the y and z Euler angles change sign,
            // so a second call restores the placement.
            GameObject goSFX = Singleton<SFXManager>.Instance.GetSFX(eSFX, iSFXIndex);

            Vector3 v3Position = goSFX.transform.localPosition;
            v3Position.x = -v3Position.x;
            Quaternion oRotation = goSFX.transform.localRotation;
            oRotation = Quaternion.Euler(oRotation.eulerAngles.x, -oRotation.eulerAngles.y, -oRotation.eulerAngles.z);

            goSFX.transform.localPosition = v3Position;
            goSFX.transform.localRotation = oRotation;
        }
    }


    protected override void Die(bool bWithDeadAnimation) {
        //Inhibitor Bosses behave differently. When Inhibitor Bosses die, they search for the closest circle layer and stick to it so
        //that it seems as if it were falling from the lower circle layers.
        RaycastHit[] hits;
        Vector3 rayPosition = gameObject.transform.position;
        // The ray starts 0.1 toward negative z and runs along the boss's back direction with no
        // length limit.
        rayPosition.z -= 0.1f;

        hits = Physics.RaycastAll(rayPosition, -gameObject.transform.forward, float.PositiveInfinity, m_ciCircleLayer);

        float fClosestToZero = 0;
        Circle oClosestCircle = null;
        // Keeps the hit circle with the smallest world z. The first circle found seeds the
        // comparison, so the starting 0 never wins alone; for example, circles at z 5 and 2 give
        // the one at 2. If no circle is hit, the parent stays unchanged.
        for (int i = 0; i < hits.Length; ++i) {
            RaycastHit hit = hits[i];
            Circle oCircle = (Circle)hit.collider.GetComponent("Circle");

            if (oCircle != null) {
                float fActualZ = oCircle.transform.position.z;
                if ((oClosestCircle == null) || (fActualZ < fClosestToZero)) {
                    fClosestToZero = fActualZ;
                    oClosestCircle = oCircle;
                }
            }
        }


        if (oClosestCircle != null) {
            gameObject.transform.parent = oClosestCircle.transform;
        }

        base.Die(bWithDeadAnimation);

        // The finish callback resets the index, so Pause and StopAllSFX skip the effect once it
        // ends.
        if (bWithDeadAnimation) {
            m_iSFXDeathElectric = Singleton<SFXManager>.Instance.Play(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, this.gameObject.transform.position, this.gameObject.transform, false);
            Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric, RestoreIndexSFXDeathElectric);
        }
    }


    public override void Flip(bool bFlipped) {
        // Only the walking fire is mirrored on a flip, and only while the walk animation plays.
        if (m_oAnimationManager.GetCurrentAnimName().Equals(mk_sWalkAnim))
            FlipSFX(m_iSFXWalkFire, SFXEnum.INHIBITORBOSS_WALKFIRE);

        base.Flip(bFlipped);
    }


    public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave) {
        base.Spawn(aoPathToFollow, sStage, iWave);

        // The ids are copied into both the available list and the pool. Spawn only appends, so
        // HideMe empties these lists before the next spawn.
        int[] aiAvailableTowers = Singleton<StoreManager>.Instance.m_oTowerStore.GetAvailableTowers().ToArray();

        m_iSFXWalkFire = Singleton<SFXManager>.Instance.Play(SFXEnum.INHIBITORBOSS_WALKFIRE, this.gameObject.transform.position, this.gameObject.transform, true);
        if (!m_bGoingRight)
            FlipSFX(m_iSFXWalkFire, SFXEnum.INHIBITORBOSS_WALKFIRE);


        for (int i = 0; i < aiAvailableTowers.Length; ++i) {
            m_aiAvailableTowers.Add(aiAvailableTowers[i]);
            m_aiChooseTowers.Add(aiAvailableTowers[i]);
        }

        m_bCheckStartInhibit = false;
        m_bIsInhibiting = false;

        m_iIndexTimeBeforeInhibition = 0;
        // Index 0 is read below, so the delay list needs at least one entry.
        m_iLastTowerInhibited = -1;

        if (m_afTimesBeforeInhibition[m_iIndexTimeBeforeInhibition] != 0)
            m_oBetweenInhibitTimer.Start(m_afTimesBeforeInhibition[m_iIndexTimeBeforeInhibition],
                                         CheckStartInhibitAnim, true);
        else
            CheckStartInhibitAnim();
    }

    public override void HideMe() {
        base.HideMe();

        m_aiChooseTowers.Clear();
        m_aiNoMoreChoosable.Clear();
        m_aiAvailableTowers.Clear();
    }


    public override void EnemyHitCenter() {
        base.EnemyHitCenter();

        if (m_bHit) {
            //Stick the falling enemy on the middle circle layer so that the falling effect is nicer
            gameObject.transform.parent = Singleton<CirclesManager>.Instance.GetCircle(0).transform;
        }
    }


    /// <summary>
    /// Picks the tower type, then starts the Inhibit animation. Picking runs in cycles: each pick
    /// leaves m_aiChooseTowers for m_aiNoMoreChoosable, and an empty pool is refilled from the
    /// picks. A random pick is rejected when that type is not built or repeats the last one;
    /// rejected types wait in aiTowersNotAvailable and return to the pool afterwards. For example,
    /// with types A, B, C, last A and pool B, C, picking a built B leaves a pool of C.
    /// </summary>
    private void StartInhibitAnim() {
        //Avoid selecting the same tower twice in a row, in case there are two towers still available
        bool bTowerSelected = false;
        List<int> aiTowersNotAvailable = new List<int>();
        // Set only when even the refilled pool is empty.
        bool bAllowRepeat = false;

        while (!bTowerSelected) {
            bool bAssigned = false;
            if (m_aiChooseTowers.Count == 0) {
                int[] aiTowersFromLastCycle = m_aiNoMoreChoosable.ToArray();
                for (int i = 0; i < aiTowersFromLastCycle.Length; ++i) {
                    m_aiChooseTowers.Add(aiTowersFromLastCycle[i]);
                }

                m_aiNoMoreChoosable.Clear();

                //If there is only one available tower for the inhibitor boss, force this tower to be inhibited
                if (m_aiChooseTowers.Count == 1) {
                    // A single candidate is taken without the built or repeat check.
                    m_iTowerInhibited = m_aiChooseTowers[0];
                    bAssigned = true;
                }

                //Another speciality in the code in case there are only two towers available for the boss
                //and the last inhibited was one of that towers
                else if ((m_aiChooseTowers.Count == 2) && (m_iLastTowerInhibited != -1)) {
                    // With two candidates and a known last type, the other one is taken without
                    // the built check; if neither is the last, the pick stays random.
                    if (m_aiChooseTowers[0] == m_iLastTowerInhibited) {
                        m_iTowerInhibited = m_aiChooseTowers[1];
                        bAssigned = true;
                    }
                    else if (m_aiChooseTowers[1] == m_iLastTowerInhibited) {
                        m_iTowerInhibited = m_aiChooseTowers[0];
                        bAssigned = true;
                    }
                }

                //Every candidate was discarded: put them back and allow repeating the last inhibited tower
                if (m_aiChooseTowers.Count == 0) {
                    m_aiChooseTowers.AddRange(aiTowersNotAvailable);
                    aiTowersNotAvailable.Clear();
                    bAllowRepeat = true;
                }
            }
			
            bTowerSelected = true;

            if (!bAssigned) {
                // Random.Range with int bounds excludes the upper bound, so any pool index can be
                // drawn.
                m_iTowerInhibited = m_aiChooseTowers[Random.Range(0, m_aiChooseTowers.Count)];

                if ((!Singleton<TowerManager>.Instance.IsATowerBuilt(m_iTowerInhibited)) ||
                    (!bAllowRepeat && (m_iLastTowerInhibited != -1) && (m_iLastTowerInhibited == m_iTowerInhibited))) {
                    aiTowersNotAvailable.Add(m_iTowerInhibited);
                    bTowerSelected = false;
                }
            }

            // Removed whether accepted or rejected, so each pass has fewer candidates; rejected
            // ones are restored after the loop.
            m_aiChooseTowers.Remove(m_iTowerInhibited);
        }

        m_aiNoMoreChoosable.Add(m_iTowerInhibited);

        if (aiTowersNotAvailable.Count > 0) {
            for (int i = 0; i < aiTowersNotAvailable.Count; ++i) {
                m_aiChooseTowers.Add(aiTowersNotAvailable[i]);
            }
        }

        // If this pick emptied the pool, the next cycle is prepared now.
        if (m_aiChooseTowers.Count == 0) {
            int[] aiTowersFromLastCycle = m_aiNoMoreChoosable.ToArray();
            for (int i = 0; i < aiTowersFromLastCycle.Length; ++i) {
                m_aiChooseTowers.Add(aiTowersFromLastCycle[i]);
            }

            m_aiNoMoreChoosable.Clear();
        }

        m_bIsInhibiting = true;

        if (m_iSFXWalkFire != -1) {
            // The index is cleared so pause and finish checks ignore it until Inhibit restarts the
            // walk fire.
            Singleton<SFXManager>.Instance.Stop(SFXEnum.INHIBITORBOSS_WALKFIRE, m_iSFXWalkFire, false);
            m_iSFXWalkFire = -1;
        }
        m_iSFXInhibitFire = Singleton<SFXManager>.Instance.Play(SFXEnum.INHIBITORBOSS_INHIBITFIRE, this.gameObject.transform.position, this.gameObject.transform, false);
        Singleton<SFXManager>.Instance.RegisterFXFinish(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire, RestoreIndexSFXInhibitFire);
        if (!m_bGoingRight)
            FlipSFX(m_iSFXInhibitFire, SFXEnum.INHIBITORBOSS_INHIBITFIRE);

        m_sLastAnimBeforeInhibition = m_oAnimationManager.GetCurrentAnimName();

        m_oAnimationManager.PlayAnimation(m_ksInhibitAnim);
        // Inhibit unsubscribes itself, so it runs once per Inhibit animation.
        m_oAnimationManager.OnAnimFinished += Inhibit;
    }


    private void RestoreIndexSFXInhibitFire() {
        Singleton<SFXManager>.Instance.DeregisterFXFinish(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire, RestoreIndexSFXInhibitFire);
        m_iSFXInhibitFire = -1;
    }

    private void RestoreIndexSFXDeathElectric() {
        Singleton<SFXManager>.Instance.DeregisterFXFinish(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric, RestoreIndexSFXDeathElectric);
        m_iSFXDeathElectric = -1;
    }


    /// <summary>
    /// Reached from the timer, or directly for a delay of 0; with no listed tower built, Update
    /// takes over via m_bCheckStartInhibit.
    /// </summary>
    private void CheckStartInhibitAnim() {
        if (Singleton<TowerManager>.Instance.IsAtLeastOneOfTheseTypesOfTowersBuilt(m_aiAvailableTowers))
            StartInhibitAnim();
        else
            m_bCheckStartInhibit = true;
    }

    private void Inhibit() {
        m_oAnimationManager.OnAnimFinished -= Inhibit;

        // Recorded before the next StartInhibitAnim so the no-repeat rule sees it.
        m_iLastTowerInhibited = m_iTowerInhibited;
        Singleton<TowerManager>.Instance.InhibitTower(m_iTowerInhibited, m_fTimeInhibition);

        m_bIsInhibiting = false;

        // For example, with delays 5, 0 and 3: after spawn the wait is 5, then the next check is
        // immediate, then 3, then 5 again.
        ++m_iIndexTimeBeforeInhibition;
        if (m_iIndexTimeBeforeInhibition == m_afTimesBeforeInhibition.Count) {
            m_iIndexTimeBeforeInhibition = 0;
        }

        m_oAnimationManager.PlayAnimation(m_sLastAnimBeforeInhibition);

        m_iSFXWalkFire = Singleton<SFXManager>.Instance.Play(SFXEnum.INHIBITORBOSS_WALKFIRE, this.gameObject.transform.position, this.gameObject.transform, true);

        int iRandomSound = m_oRndUtilsInhibitSounds.GetNextRandom();
        Singleton<SoundManager>.Instance.PlaySoundOneShot(ma_sndEnemyInhibit[iRandomSound]);

        if (!m_bGoingRight)
            FlipSFX(m_iSFXWalkFire, SFXEnum.INHIBITORBOSS_WALKFIRE);

        if (m_afTimesBeforeInhibition[m_iIndexTimeBeforeInhibition] != 0)
            m_oBetweenInhibitTimer.Start(m_afTimesBeforeInhibition[m_iIndexTimeBeforeInhibition],
                                         CheckStartInhibitAnim, true);
        else
            CheckStartInhibitAnim();
    }


    public override void EnteredInPathElement(GameObject[] aoPathToFollow, PathElement oPathElement) {
        //Override function from component so that it does not try to go to the next path node
    }


    protected override void DiscardAllTimers() {
        base.DiscardAllTimers();
        m_oBetweenInhibitTimer.Discard();
    }

    /// <summary>
    /// Ignored for an inactive or already paused boss, so repeated calls do not pause twice; it
    /// pauses the inhibition timer and each live effect.
    /// </summary>
    public override void Pause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;

		if(!m_bPaused){
            base.Pause(bIsForCircleRotation);
            m_oBetweenInhibitTimer.Pause();

            if (m_iSFXWalkFire != -1) {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.INHIBITORBOSS_WALKFIRE, m_iSFXWalkFire);
            }
            if (m_iSFXInhibitFire != -1) {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire);
            }
            if (m_iSFXDeathElectric != -1) {
                Singleton<SFXManager>.Instance.Pause(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric);
            }
		}
	}
	
    public override void UnPause(bool bIsForCircleRotation) {
        if (!m_bIsActive)
			return;

		if(m_bPaused){
            base.UnPause(bIsForCircleRotation);
            m_oBetweenInhibitTimer.UnPause();

            if (m_iSFXWalkFire != -1) {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.INHIBITORBOSS_WALKFIRE, m_iSFXWalkFire);
            }
            if (m_iSFXInhibitFire != -1) {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire);
            }
            if (m_iSFXDeathElectric != -1) {
                Singleton<SFXManager>.Instance.Unpause(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric);
            }
		}
	}


    /// <summary>
    /// Each live effect is stopped and its index reset to -1.
    /// </summary>
    protected override void StopAllSFX() {
        base.StopAllSFX();

        if (m_iSFXWalkFire != -1) {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.INHIBITORBOSS_WALKFIRE, m_iSFXWalkFire, true);
            m_iSFXWalkFire = -1;
        }

        if (m_iSFXInhibitFire != -1) {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire, true);
            m_iSFXInhibitFire = -1;
        }

        if (m_iSFXDeathElectric != -1) {
            Singleton<SFXManager>.Instance.Stop(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric, true);
            m_iSFXDeathElectric = -1;
        }
    }


    protected override bool AreSFXFinished() {
        // Clears the indices of effects the SFXManager no longer reports alive; the result is true
        // only when all three are gone and the base is finished.
        if ((m_iSFXWalkFire != -1) && (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.INHIBITORBOSS_WALKFIRE, m_iSFXWalkFire))) {
            m_iSFXWalkFire = -1;
        }

        if ((m_iSFXInhibitFire != -1) && (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.INHIBITORBOSS_INHIBITFIRE, m_iSFXInhibitFire))) {
            m_iSFXInhibitFire = -1;
        }

        if ((m_iSFXDeathElectric != -1) && (!Singleton<SFXManager>.Instance.IsAlive(SFXEnum.INHIBITORBOSS_DEATHELECTRIC, m_iSFXDeathElectric))) {
            m_iSFXDeathElectric = -1;
        }

        return (m_iSFXWalkFire == -1) && (m_iSFXInhibitFire == -1) && (m_iSFXDeathElectric == -1) && base.AreSFXFinished();
    }
}
