using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class that manages ParasolStep.
/// The Sphere of this enemy, check the distance to the missiles and open an umbrella when it's stop.
/// </summary>
public class ParasolStep : BaseEnemy 
{
	/// <summary>
	/// Umbrella states.
	/// </summary>
	private enum eUmbrellaState
	{
		/// <summary>
		/// NOUMBRELLA moves to OPEN when a missile is close, then to LOOP while missiles stay
		/// close, then to CLOSE, then back to NOUMBRELLA after the close animation.
		/// </summary>
		NOUMBRELLA = 0,
		UMBRELLAOPEN,
		UMBRELLALOOP,
		UMBRELLACLOSE,

		COUNT
	}

	/// <summary>
	/// Const string of the Umbrella open animation
	/// </summary>
	private const string m_ksUmbrellaOpenAnim = "UmbrellaOpen";

	/// <summary>
	/// Const string of the Umbrella open loop animation
	/// </summary>
	private const string m_ksUmbrellaLoopAnim = "UmbrellaLoop";
	
	/// <summary>
	/// Const string of the Umbrella close animation
	/// </summary>
	private const string m_ksUmbrellaCloseAnim = "UmbrellaClose";

	/// <summary>
	/// Sound of the umbrella when is pop.
	/// </summary>
	[SerializeField]
	private AudioClip m_sndParasolUmbrellaSound;

	/// <summary>
	/// Current state
	/// </summary>
	private eUmbrellaState m_eUmbrellaState = eUmbrellaState.NOUMBRELLA;	
	/// <summary>
	/// Restored after the umbrella closes.
	/// </summary>
	private string m_sLastAnimBeforeOpenUmbrella;

	/// <summary>
	/// Missile check arrival distance, when a missile distance is minor than this one open the umbrella.
	/// </summary>
	[SerializeField]
	private float m_fCheckMissileArrivalDistance = 5;

	/// <summary>
	/// The active missile towers.
	/// </summary>
	private List<BaseTower> m_aoActiveMissileTowers = new List<BaseTower>();

	/// <summary>
	/// Raises the disable event.
	/// Unsubscribe the events for the towers.
	/// </summary>
	private void OnDisable()
	{
		// Removing a handler that is not subscribed does nothing, so OnDisable, OnApplicationQuit
		// and Die may all unsubscribe.
		if(TowerManager.IsAvailable)
		{
			TowerManager.Instance.OnTowerBuilt -= this.TowerBuilt;
			TowerManager.Instance.OnTowerDeleted -= this.TowerDeleted;
		}
	}
	
	/// <summary>
	/// Raises the application quit event.
	/// Unsubscribe the events for the towers.
	/// </summary>
	private void OnApplicationQuit()
	{
		if(TowerManager.IsAvailable)
		{
			TowerManager.Instance.OnTowerBuilt -= this.TowerBuilt;
			TowerManager.Instance.OnTowerDeleted -= this.TowerDeleted;
		}
	}
	
	/// <summary>
	/// Update the enemy.
	/// </summary>
	public override void Update()
	{
		if(m_bIsActive && !m_bShakedByCentrifuge && !m_bDead && !m_bPaused )
		{
			// When is stop and there are missiles can be arriving, open the umbrella, oterwise close the umbrella.
			if(m_eUmbrellaState == eUmbrellaState.NOUMBRELLA)
			{
				// Update only starts the machine from NOUMBRELLA. Animation events drive the later
				// states.
				CheckMissileArrival();
			}
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Spawn the enemy in a specific path.
	/// </summary>
	/// <param name="aoPathToFollow">Ao path to follow.</param>
	public override void Spawn(GameObject[] aoPathToFollow, string sStage, int iWave)
	{
		base.Spawn( aoPathToFollow, sStage, iWave );

		// Subscribe the tower events.
		TowerManager.Instance.OnTowerBuilt += TowerBuilt;
		TowerManager.Instance.OnTowerDeleted += TowerDeleted;

		m_eUmbrellaState = eUmbrellaState.NOUMBRELLA;	

		// Get all the actives missile towers.
		m_aoActiveMissileTowers.Clear();
		// This list is kept current afterwards by TowerBuilt and TowerDeleted.
		m_aoActiveMissileTowers = TowerManager.Instance.GetActiveTowers((int)TowerXMLManager.eTowerType.MISSILE);
	}
	
	/// <summary>
	/// Dies the enemy, depend if is with dead animation or not.
	/// </summary>
	/// <param name="bWithDeadAnimation">Parameter to play the dead animation or not.</param>
	protected override void Die( bool bWithDeadAnimation )
	{
		// Remove the tower events.
		TowerManager.Instance.OnTowerBuilt -= TowerBuilt;
		TowerManager.Instance.OnTowerDeleted -= TowerDeleted;

		// Call the base method
		base.Die( bWithDeadAnimation );
	}
	
	/// <summary>
	/// UnPause circle rotation.
	/// Override of the base method.
	/// </summary>
	public override void UnPauseCircleRotation()
	{
		// Call the base method
		base.UnPauseCircleRotation();
		
		// After a pause, the open or close decision is made again from the loop state.
		if(m_eUmbrellaState != eUmbrellaState.NOUMBRELLA)
		{
			this.UmbrellaLoop();
		}
	}

	public override void HideMe()
	{
		// Dropped here so a hidden enemy holds no towers.
		m_aoActiveMissileTowers.Clear();
		base.HideMe();
	}

	/// <summary>
	/// Updates the movement.
	/// </summary>
	protected override void UpdateMovement()
	{
		// Don't move if there are missiles close to the enemy.
		if(m_eUmbrellaState == eUmbrellaState.NOUMBRELLA)
		{
			// Call the base method.
			base.UpdateMovement();
		}
	}

	/// <summary>
	/// Determines whether this instance is missile projectile arriving.
	/// </summary>
	private bool IsMissileProjectileArriving()
	{
		bool bArriving = false;

		for(int iTower = 0; iTower < m_aoActiveMissileTowers.Count; iTower++)
		{
			List<Projectile> aoActiveProjectiles = m_aoActiveMissileTowers[iTower].GetActiveProjectiles();

			if(aoActiveProjectiles.Count > 0)
			{
				for(int iProjectile = 0; iProjectile < aoActiveProjectiles.Count; iProjectile++)
				{
					// World distance, 5 by default.
					if(Vector3.Distance(aoActiveProjectiles[iProjectile].gameObject.transform.position, this.gameObject.transform.position) <= m_fCheckMissileArrivalDistance)
					{
						bArriving = true;
						break;
					}
				}
			}
		}

		return bArriving;
	}
	
	/// <summary>
	/// Umbrellas the loop depends if there are missiles, if there aren't continue with the umbrella close.
	/// FSM.
	/// </summary>
	private void UmbrellaLoop()
	{
		// UmbrellaLoop is reached from the open's OnAnimFinished or the loop's OnAnimLoopFinished.
		// Removing both keeps exactly one handler.
		m_oAnimationManager.OnAnimFinished -= UmbrellaLoop;
		m_oAnimationManager.OnAnimLoopFinished -= UmbrellaLoop;

		if(this.IsMissileProjectileArriving())
		{
			m_eUmbrellaState = eUmbrellaState.UMBRELLALOOP;			
			m_oAnimationManager.PlayAnimation(m_ksUmbrellaLoopAnim);
			
			m_oAnimationManager.OnAnimLoopFinished += UmbrellaLoop;
		}
		else
		{
			m_eUmbrellaState = eUmbrellaState.UMBRELLACLOSE;			
			m_oAnimationManager.PlayAnimation(m_ksUmbrellaCloseAnim);
			
			// When the close animation ends, CheckMissileArrival runs in state CLOSE and restores
			// the earlier animation.
			m_oAnimationManager.OnAnimFinished += CheckMissileArrival;
		}
	}
	
	/// <summary>
	/// Checks the missile arrival depends if there are missiles.
	/// FSM.
	/// </summary>
	private void CheckMissileArrival()
	{
		// Removes itself so it runs once per close animation.
		m_oAnimationManager.OnAnimFinished -= CheckMissileArrival;
		
		// The state test matters because Update also calls this.
		if(m_eUmbrellaState == eUmbrellaState.NOUMBRELLA && this.IsMissileProjectileArriving())
		{
			m_eUmbrellaState = eUmbrellaState.UMBRELLAOPEN;
			
			// Not saved while the close animation is current, so the animation restored later is
			// never the close one.
			if(m_oAnimationManager.GetCurrentAnimName() != m_ksUmbrellaCloseAnim)
			{
				m_sLastAnimBeforeOpenUmbrella = m_oAnimationManager.GetCurrentAnimName();
			}

			m_oAnimationManager.PlayAnimation(m_ksUmbrellaOpenAnim);

			SoundManager.Instance.PlaySoundOneShot( m_sndParasolUmbrellaSound );

			m_oAnimationManager.OnAnimFinished += UmbrellaLoop;
		}
		else if(m_eUmbrellaState == eUmbrellaState.UMBRELLACLOSE)
		{
			if(m_oAnimationManager.GetCurrentAnimName() != m_sLastAnimBeforeOpenUmbrella)
			{
				m_oAnimationManager.PlayAnimation(m_sLastAnimBeforeOpenUmbrella);
			}

			m_eUmbrellaState = eUmbrellaState.NOUMBRELLA;
		}
	}
	
	/// <summary>
	/// Adds a tower.
	/// </summary>
	/// <param name="oTower">Tower.</param>
	private void TowerBuilt(BaseTower oTower)
	{
		// Contains prevents a second entry for a tower that is already listed.
		if(oTower.eTowerType == TowerXMLManager.eTowerType.MISSILE && !m_aoActiveMissileTowers.Contains(oTower))
		{
			m_aoActiveMissileTowers.Add(oTower);
		}
	}
	
	/// <summary>
	/// Deletes a tower.
	/// </summary>
	/// <param name="oTower">Tower.</param>
	private void TowerDeleted(BaseTower oTower)
	{
		if(oTower.eTowerType == TowerXMLManager.eTowerType.MISSILE && m_aoActiveMissileTowers.Contains(oTower))
		{
			m_aoActiveMissileTowers.Remove(oTower);
		}
	}
}
