using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Enemy that burrows when a tower comes within m_fDestroyDistance of m_oAttackDistance. It stops,
/// takes no damage, destroys every tower in range, then resurfaces and resumes its previous
/// animation.
/// </summary>
public class DestroyerBoss : BaseEnemy
{
	#region members
	private const string m_ksMoleDownAnim 		= "MoleDown";	//Animation to play when start destroying, the enemy get down in the earth hole and skip towers
	private const string m_ksMoleUpAnim 		= "MoleUp";		//Animation to play when ends to destroy, the enemy get up and continues moving

	[SerializeField] private float m_fDestroyDistance 	= 0.5f;		//Distance to start destroy towers
	[SerializeField] private float m_fWaitBeforeDestroy = 0.5f;		//Waiting time before start destroying to throw the animation
	[SerializeField] private float m_fWaitAfterDestroy 	= 0.5f;		//Time to wait for, after destroy the towers before push the enemy

	private List<BaseTower> m_aoActiveTowers 			= new List<BaseTower>();
	private List<BaseTower> m_aoTowersToDestroy 		= new List<BaseTower>();
	private List<int> m_aiAvailableTowers 				= new List<int>();		//Info: lista de torres disponibles actualmente (para saber cuales tengo que mirar para destruir)
	private float m_fCurrentRotation;
	private bool m_bIsDestroying;												//True if the enemy destroying towers
	private string m_sLastAnimBeforeDestroy;
	private TimerUtils m_oDestroyerTimer;

	[SerializeField] private bool m_bDebugAttackDistance;						//Hack for unity fields
	[SerializeField] private GameObject m_oAttackDistance;						//Debug for attack distance, only to see where starts attack
	[SerializeField] private AudioClip m_sndEnemyDestroyTower;					//On enemy destroy Tower sound
	private const float mk_fRotationSpeed = 36f;

	private int m_iSFXWalk = -1;		//Sounds ID for pause en unpause when its neccesary
	private int m_iSFXMoleUp = -1;
	private int m_iSFXMoleDown = -1;
	private int m_iSFXCoverBase = -1;
	private int m_iSFXShake = -1;
	#endregion

	#region defaultMethods
	public override void Awake ()
	{
		base.Awake ();
		// One timer serves both waits of the destroy sequence, so every Start on it is preceded by
		// Discard.
		m_oDestroyerTimer = this.gameObject.AddComponent<TimerUtils>(); 
		// The marker stays hidden unless m_bDebugAttackDistance is set, but its position is still
		// the point tower distances are measured from.
		m_oAttackDistance.gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		// Keeps m_aoActiveTowers in step with towers built or removed after Spawn.
		TowerManager.Instance.OnTowerBuilt += TowerBuilt;
		TowerManager.Instance.OnTowerDeleted += TowerDeleted;
	}

	void OnDisable()
	{
		if (TowerManager.IsAvailable)
		{
			TowerManager.Instance.OnTowerBuilt 	-= TowerBuilt;
			TowerManager.Instance.OnTowerDeleted -= TowerDeleted;
		}
	}
	/// <summary>
	/// Unsubscribing again after OnDisable does nothing, since removing a handler that is not
	/// attached has no effect.
	/// </summary>
	void OnApplicationQuit()
	{
		if (TowerManager.IsAvailable)
		{
			TowerManager.Instance.OnTowerBuilt 	-= TowerBuilt;
			TowerManager.Instance.OnTowerDeleted -= TowerDeleted;
		}
	}

	public override void Update ()
	{
		if (m_bIsActive && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused && !m_bStopMovementByProjectile && !m_bStopMovementByPowerUp && !m_bStoppedByBehavior)
		{
			// Skipped while a sequence runs so a second one cannot start; m_bIsDestroying is only
			// cleared in FinishDestroying.
			if(!m_bIsDestroying) CheckTowersToDestroy();
			// At 36 degrees per second the marker turns once every 10 seconds. The x and y of its
			// rotation are kept and only z spins.
			m_fCurrentRotation += mk_fRotationSpeed * Time.deltaTime;
			Quaternion newRotation = Quaternion.Euler(m_oAttackDistance.transform.localRotation.eulerAngles.x, m_oAttackDistance.transform.localRotation.eulerAngles.y, m_fCurrentRotation);
			m_oAttackDistance.transform.localRotation = newRotation;		
		}
		base.Update();
	}
	#endregion

	#region virtualMethods
	public override void EnemyHitForDamage(float fDemange, bool bIgnoreBarrier, bool bIgnoreDamageMult, TowerXMLManager.eTowerType eTowerType)
	{
		// The boss is underground while destroying, so hits are ignored.
		if(!m_bIsDestroying) 
			base.EnemyHitForDamage(fDemange, bIgnoreBarrier, bIgnoreDamageMult, eTowerType);
	}

	public override void EnemyHitForContinuosDamage(float fDamage)
	{
		if(!m_bIsDestroying)
			base.EnemyHitForContinuosDamage(fDamage);
	}

	public override void Spawn (GameObject[] aoPathToFollow, string sStage, int iWave)
	{
		base.Spawn(aoPathToFollow, sStage, iWave);
		m_bIsDestroying = false;
		// Tower types are read once per spawn; towers built later arrive through TowerBuilt.
		m_aiAvailableTowers = StoreManager.Instance.m_oTowerStore.GetAvailableTowers();			//Guardamos las torres que hay disponibles en la tienda
		m_iSFXWalk 	= SFXManager.Instance.Play(SFXEnum.DESTROYERBOSS_WALK, 		this.gameObject.transform.position, this.gameObject.transform, true);
		for (int i = 0; i < m_aiAvailableTowers.Count; i++)
		{
			// Entries are appended without the duplicate check that TowerBuilt makes.
			if(m_aoActiveTowers.Count == 0)	m_aoActiveTowers = TowerManager.Instance.GetActiveTowers(m_aiAvailableTowers[i]);  //Guardamos todas las torres que haya en juego por nosotros y las de los demás
			else m_aoActiveTowers.AddRange( TowerManager.Instance.GetActiveTowers(m_aiAvailableTowers[i]) );
		}
		
		if(m_bDebugAttackDistance)
		{
			// Dividing by the boss's x scale cancels that scale for a child marker. Distance 0.5
			// and scale 2 give a local scale of 0.5 and a world scale of 1.0, twice the destroy
			// distance.
			float fScaleImage = 2*m_fDestroyDistance/ this.gameObject.transform.localScale.x;
			m_oAttackDistance.transform.localScale = new Vector3(fScaleImage, fScaleImage, fScaleImage);
			m_oAttackDistance.gameObject.SetActive(true);
		}
	}
	
	public override void Pause(bool bIsForCircleRotation)
	{
		if (!m_bIsActive)
			return;
		
		if (!m_bPaused)
		{
			base.Pause(bIsForCircleRotation);
			
			if(m_oDestroyerTimer.IsRunning)
				m_oDestroyerTimer.Pause();
			
			// Walk and cover-base sounds keep playing when the pause is for circle rotation.
			if (m_iSFXWalk != -1)		
			{	
				if(!bIsForCircleRotation)
					SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk);
			}
			// MoleDown is only paused when there is no MoleUp id, and UnPause keeps the same
			// order.
			if(m_iSFXMoleUp != -1)		
				SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_MOLEUP, m_iSFXMoleUp);
			else if(m_iSFXMoleDown != -1)	
				SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_MOLEDOWN, m_iSFXMoleDown);
			if (m_iSFXCoverBase != -1)	
			{	
				if(!bIsForCircleRotation)
					SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase);
			}
			if(m_iSFXShake != -1)		
				SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_SHAKE, m_iSFXShake);
			
		}
	}
	
	public override void UnPause(bool bIsForCircleRotation)
	{
		if (!m_bIsActive) return;
		
		if (m_bPaused)
		{
			base.UnPause(bIsForCircleRotation);	
			
			if(m_oDestroyerTimer.IsRunning)
				m_oDestroyerTimer.UnPause();
			
			// Walk stays paused during a destroy sequence and is resumed by FinishDestroying.
			if (m_iSFXWalk != -1)		
				if(!bIsForCircleRotation && !m_bIsDestroying)
					SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk);
			if(m_iSFXMoleUp != -1)			
				SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_MOLEUP, m_iSFXMoleUp);
			else if(m_iSFXMoleDown != -1)	
				SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_MOLEDOWN, m_iSFXMoleDown);
			if (m_iSFXCoverBase != -1)	
				if(!bIsForCircleRotation)
					SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase);
			if(m_iSFXShake != -1)		
				SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_SHAKE, m_iSFXShake);
		}			
	}
	#endregion

//Nos encargamos de parar los SFX ya que se pausaran por setTimeScale (para cada caso especial hacemos un stop debido a que estos tienen validacion fisica)
	protected override void StopAllSFX()
	{
		base.StopAllSFX();
		// Each id is reset to -1 after stopping, so Pause, UnPause and AreSFXFinished skip sounds
		// that no longer exist.
		if (m_iSFXWalk != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk);
			m_iSFXWalk = -1;
		}
		if (m_iSFXMoleUp != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_MOLEUP, m_iSFXMoleUp);
			m_iSFXMoleUp = -1;
		}
		if (m_iSFXMoleDown != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_MOLEDOWN, m_iSFXMoleDown);
			m_iSFXMoleDown = -1;
		}
		if (m_iSFXCoverBase != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase);
			m_iSFXCoverBase = -1;
		}
		if (m_iSFXShake != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_SHAKE, m_iSFXShake);
			m_iSFXShake = -1;
		}
	}

	/// <summary>
	/// Se comprueba que los SFX hayan acabado de reproducirse correctamente da error si reviven
	/// </summary>
	protected override bool AreSFXFinished()
	{
		// Ids of ended sounds are cleared. The result is true only when all five ids are -1 and
		// the base also reports finished.
		if(m_iSFXWalk != -1 && !SFXManager.Instance.IsAlive(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk))									
			m_iSFXWalk = -1;
		
		if(m_iSFXMoleDown != -1 && !SFXManager.Instance.IsAlive(SFXEnum.DESTROYERBOSS_MOLEDOWN, m_iSFXMoleDown))
			m_iSFXMoleDown = -1;
		
		if(m_iSFXMoleUp != -1 && !SFXManager.Instance.IsAlive(SFXEnum.DESTROYERBOSS_MOLEUP, m_iSFXMoleUp))
			m_iSFXMoleUp = -1;
		
		if(m_iSFXCoverBase != -1 && !SFXManager.Instance.IsAlive(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase))
			m_iSFXCoverBase = -1;
			
		if(m_iSFXShake != -1 && !SFXManager.Instance.IsAlive(SFXEnum.DESTROYERBOSS_SHAKE, m_iSFXShake))
			m_iSFXShake = -1;

		return (m_iSFXWalk == -1 && m_iSFXMoleUp == -1 && m_iSFXMoleDown == -1 && m_iSFXCoverBase == -1 && m_iSFXShake == -1) && base.AreSFXFinished();
	}
	#region CheckTowersToDestroy
	/// <summary>
	/// Check all the active towers for towers in range, if there is a tower in range it starts to DestroyTowers
	/// </summary>
	private void ActiveTowersInRange()
	{
		// The flag ends true only if at least one tower is in range, with the exact distance
		// counting. With no active towers it stays false and m_aoTowersToDestroy is left as it is.
		m_bIsDestroying = false;
		if (m_aoActiveTowers.Count > 0)
		{
			if(m_aoTowersToDestroy.Count > 0) m_aoTowersToDestroy.Clear();         
			for (int i = 0; i < m_aoActiveTowers.Count; i++)
			{
				// Distance is measured from the marker, not from the boss's own position.
				if(Vector3.Distance(m_aoActiveTowers[i].gameObject.transform.position, m_oAttackDistance.transform.position) <= m_fDestroyDistance)
				{
					m_bIsDestroying = true; 			//Nos indica que tenemos que destruir
					m_aoTowersToDestroy.Add(m_aoActiveTowers[i]);
				}
			}
		}
	}

	private void CheckTowersToDestroy()
	{
		// This starts the sequence: MoleDown animation, m_fWaitBeforeDestroy, DestroyTowers,
		// m_fWaitAfterDestroy, MoleUp animation, then FinishDestroying. With the defaults, the two
		// waits add 1 second to the two animations.
		ActiveTowersInRange();
		if (m_bIsDestroying)
		{
			if(m_iSFXWalk != -1)		SFXManager.Instance.Pause(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk);	//Pausamos
			m_iSFXMoleDown 	= SFXManager.Instance.Play(SFXEnum.DESTROYERBOSS_MOLEDOWN, 	this.gameObject.transform.position, this.gameObject.transform, false);
			// Read before MoleDown replaces it, so FinishDestroying can restore it.
			m_sLastAnimBeforeDestroy = m_oAnimationManager.GetCurrentAnimName();			//Guardamos la ultima para volver a ejecutarla al destruir las torres 
			m_oAnimationManager.PlayAnimation(m_ksMoleDownAnim);					  		//Mientras estamos destruyendo las torres
			m_oAnimationManager.OnAnimFinished += AfterWaitBeforeDestroy;
		}
	}
	
	/// <summary>
	/// EvenBinding: After the animation ends we wait for Available time, for play animation
	/// </summary>
	private void AfterWaitBeforeDestroy()
	{
		// Unsubscribed first so later animation ends do not restart the wait.
		m_oAnimationManager.OnAnimFinished -= AfterWaitBeforeDestroy;
		m_oDestroyerTimer.Discard();
		m_oDestroyerTimer.Start(m_fWaitBeforeDestroy, DestroyTowers);
	}
	
	/// <summary>
	/// After the wait time (after the waits of the animation) it destroy the towers
	/// </summary>
	private void DestroyTowers()
	{
		for (int i = 0; i < m_aoTowersToDestroy.Count; i++)
		{
			// Towers removed through TowerDeleted during the wait are skipped.
			if(m_aoActiveTowers.Contains(m_aoTowersToDestroy[i]))
				m_aoTowersToDestroy[i].Destroy();
		}
		m_aoTowersToDestroy.Clear();
		m_oDestroyerTimer.Discard();
		m_oDestroyerTimer.Start(m_fWaitAfterDestroy, MoleUp);
		SoundManager.Instance.PlaySoundOneShot(m_sndEnemyDestroyTower);
	}
	
	/// <summary>
	/// Este metodo mueve arriba el enemigo despues de las animaciones. Una vez hecho coge el último estado del enemigo y vuelve a ponerlo.
	/// </summary>
	private void MoleUp()
	{
		m_iSFXMoleUp	= SFXManager.Instance.Play(SFXEnum.DESTROYERBOSS_MOLEUP, 	this.gameObject.transform.position, this.gameObject.transform, false);
		m_oAnimationManager.PlayAnimation(m_ksMoleUpAnim);
		m_oAnimationManager.OnAnimFinished += FinishDestroying;
	}

	private void FinishDestroying()
	{
		// Unsubscribed at once, so this runs once per sequence.
		m_oAnimationManager.OnAnimFinished -= FinishDestroying;
		if (m_iSFXCoverBase != -1)
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase);	//Paramos
			m_iSFXCoverBase = -1;
		}
		// Resumes the walk sound paused in CheckTowersToDestroy.
		if(m_iSFXWalk != -1)		SFXManager.Instance.Unpause(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk);						//Volvemos a andar
		m_oAnimationManager.PlayAnimation(m_sLastAnimBeforeDestroy);		//Despues de acabas las animaciones volvemos a reproducir la ultima animacion que haya ejecutado.
		// Cleared last, so damage, movement and tower checks return only after the earlier
		// animation is back.
		m_bIsDestroying = false;
	}
	#endregion
	#region auxiliarListTowersManager
	protected override void DiscardAllTimers()
	{
		base.DiscardAllTimers();
		// Drops any pending DestroyTowers or MoleUp callback.
		m_oDestroyerTimer.Discard();	
	}
	
	public override void HideMe()
	{
		base.HideMe();
		// Emptied so the next Spawn builds the list afresh instead of appending to old towers.
		m_aoActiveTowers.Clear();
		m_aoTowersToDestroy.Clear();
	}
	
	protected override void UpdateMovement ()
	{
		if(!m_bIsDestroying)
			base.UpdateMovement();
	}
	
	private void TowerBuilt(BaseTower oTower)
	{	
		if(!m_aoActiveTowers.Contains(oTower))
			m_aoActiveTowers.Add(oTower);
	}
	
	private void TowerDeleted(BaseTower oTower)
	{
		if(m_aoActiveTowers.Contains(oTower))
			m_aoActiveTowers.Remove(oTower);
	}
	#endregion
	#region powerUps
	/// <summary>
	/// Paramos sus actuales SFX
	/// </summary>
	private void StopActualSFXAndPlayShakeSFX()
	{
		// Only the walk and cover-base sounds are stopped and their ids cleared; no shake sound is
		// started here.
		if (m_iSFXWalk != -1)		
		{
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_WALK, m_iSFXWalk, false);
			m_iSFXWalk = -1;
		}
		if (m_iSFXCoverBase != -1)	
		{	
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_COVERBASE, m_iSFXCoverBase);
			m_iSFXCoverBase = -1;
		}
	}


	/// <summary>
	/// Stop the current shake sfx and resumes the actual sounds for the walk
	/// </summary>
	private void StopShakeSFXAndPlayActualSFX()
	{
		if(m_iSFXShake != -1)		
		{
			SFXManager.Instance.Stop(SFXEnum.DESTROYERBOSS_SHAKE, m_iSFXShake, false);
			m_iSFXShake = -1;
		}
		
		// The walk id was cleared when it was stopped, so a new looping sound is played instead of
		// an unpause.
		if (m_oAnimationManager != null && !m_bDead)
		{
			m_iSFXWalk = SFXManager.Instance.Play(SFXEnum.DESTROYERBOSS_WALK, this.gameObject.transform.position, this.gameObject.transform, true);
		}
	}
	
	public override void ShakeByCentrifuge()
	{
		base.ShakeByCentrifuge();
		// Runs only when the base call actually left the boss shaking.
		if(m_bShakedByCentrifuge)
		{
			StopActualSFXAndPlayShakeSFX();
		}
	}
	
	public override void StopShakeByCentrifuge()
	{
		base.StopShakeByCentrifuge();
		StopShakeSFXAndPlayActualSFX();
	}
	
	public override void ActivateIceSkatingSlowDown(float fIceSlowDownMult)
	{
		base.ActivateIceSkatingSlowDown(fIceSlowDownMult);
		if(mk_sShakeAnim == m_oAnimationManager.GetCurrentAnimName())
		{
			StopActualSFXAndPlayShakeSFX();
		}
	}
	
	public override void DeactivateIceSkatingSlowDown()
	{
		base.DeactivateIceSkatingSlowDown();
		if(mk_sShakeAnim != m_oAnimationManager.GetCurrentAnimName())
		{
			StopShakeSFXAndPlayActualSFX();
		}
	}

	public override void PauseCircleRotation()
	{
		if (!m_bIsActive) return;
		// Junto con el pause de enemigo, paramos animaciones, movimiento y la cola de particulas.
		Pause(true);
		if (m_oAnimationManager != null && !m_bDead)
		{
			// Mole animations are paused rather than replaced by the shake, so the destroy
			// sequence keeps its animations.
			if(IsMyCircleRotating() && mk_sShakeAnim != m_oAnimationManager.GetCurrentAnimName() && m_oAnimationManager.GetCurrentAnimName() != m_ksMoleDownAnim && m_oAnimationManager.GetCurrentAnimName() != m_ksMoleUpAnim)
			{
				// Restored in UnPauseCircleRotation.
				m_sLastAnimPlayed	= m_oAnimationManager.GetCurrentAnimName();
				m_oAnimationManager.PlayAnimation(mk_sShakeAnim);
				StopActualSFXAndPlayShakeSFX();
			}
			else
			{
				m_oAnimationManager.PauseAnim ();
			}
		}
	}
	
	public override void UnPauseCircleRotation()
	{
		if (!m_bIsActive) return;
		// Reactivamos animacion y movimiento del enemigo y la cola de particulas.
		UnPause(true);
		if (m_oAnimationManager != null && !m_bDead)
		{
			if (m_oAnimationManager.GetCurrentAnimName() == mk_sShakeAnim)	//Se esta ejecutando la de shake, como soy el destroyer no tengo que timar el sfx del shake sino el de andar
			{
				// Restores the animation saved in PauseCircleRotation and restarts the walk sound
				// stopped there.
				m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed, true);
				StopShakeSFXAndPlayActualSFX();
			}
			else
				m_oAnimationManager.UnPauseAnim ();
		}
	}
	#endregion
}
