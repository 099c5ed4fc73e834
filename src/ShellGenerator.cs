/*
 * An enemy that walks its path and, at chosen path elements, stops to play a generate animation
 * and spawn sub-enemies taken from a rotating list of vomit groups, then resumes the path it had
 * reached. Awake installs a GeneratorEnemyMovement in place of the base movement and loads the
 * groups for this enemy type. Spawn resets the state and starts an end timer whose callback
 * switches the movement to usual path finding, which ends generation. Control runs
 * EnteredInPathElement → AnimGeneration → StartGeneration (on anim finished) → Update calling
 * GenerateEnemies per random interval → FinishGeneration once no next sub-enemy is left →
 * ContinueThroughNewCustomPath.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The class of ShellGenerator.
/// </summary>
public class ShellGenerator : BaseEnemy 
{
	private const string m_ksGenerateAnim = "Generate";

	[SerializeField]
	private float m_fMinTimeGenerateRange;

	[SerializeField]
	private float m_fMaxTimeGenerateRange;

	[SerializeField]
	private int m_iMinSkipVomits;

	[SerializeField]
	private int m_iMaxSkipVomits = 2;

	[SerializeField]
	private float m_fTimeForTheEnd;

	/// <summary>
	/// Replaced in Awake by the groups for m_eEnemyType; m_iIndexGenerator selects one group per
	/// generation and cycles through them.
	/// </summary>
	private List<EnemyManager.Vomit> m_aoVomits = new List<EnemyManager.Vomit>();
	private int m_iWave;
	private float m_fActualVomitSETime;
	private int m_iIndexGenerator;
	private bool m_bGenerateAfterAnim;
	private bool m_bIsGenerating;
	private TimerUtils m_oEndTimer;
	private TimerUtils m_oSFXTimer;
	private EnemyManager.SubEnemy m_oNextSubEnemy;
	private float m_oRandomVSETime;
	private bool m_bFirstTimeEnterInPath = true;
	private GeneratorEnemyMovement m_oGeneratorEnemyMovement;
	private GameObject[] m_aoNextPathToFollow;
	private PathElement m_oNextPathElement;
	/// <summary>
	/// Number of path elements to pass without generating; set randomly in StartGeneration and
	/// decremented on every EnteredInPathElement call.
	/// </summary>
	private int m_iSkipVomits = 0;

	[SerializeField]
	private AudioClip m_oGenerateStart;

	[SerializeField]
	private AudioClip m_oGenerateEnd;

	/// <summary>
	/// -1 means no generator poof effect is being tracked.
	/// </summary>
	private int m_iSFXID = -1;

	public override void Awake ()
	{
		base.Awake ();

		// The base movement component is destroyed and m_oEnemyMovement is pointed at the
		// generator movement, so base code driving m_oEnemyMovement uses the new one.
		Destroy( m_oEnemyMovement );

		m_oGeneratorEnemyMovement = m_oMovementLogicObj.AddComponent<GeneratorEnemyMovement>();
		m_oEnemyMovement = m_oGeneratorEnemyMovement;

		m_aoVomits = EnemyManager.Instance.GetVomits( (int)m_eEnemyType );

		m_oEndTimer = this.gameObject.AddComponent<TimerUtils>();

		m_oSFXTimer = this.gameObject.AddComponent<TimerUtils>();
	}

	public override void Update ()
	{
		base.Update();

		if(m_bIsActive && !m_bPaused && !m_bDead)
		{
			if(m_bGenerateAfterAnim)
			{
				if(m_oNextSubEnemy != null)
				{
					m_fActualVomitSETime += Time.deltaTime;
					
					// Subtracting the interval keeps the overshoot: with an interval of 1.2 and
					// 1.25 accumulated, 0.05 carries into the next interval, which is re-rolled in
					// GenerateEnemies.
					if(m_fActualVomitSETime >= m_oRandomVSETime)
					{
						m_fActualVomitSETime -= m_oRandomVSETime;
						GenerateEnemies();
					}
				}
				else
				{
					// A null next sub-enemy means the current group is exhausted.
					FinishGeneration();
				}
			}
		}
	}

	/// <summary>
	/// Also holds still while m_bIsGenerating, so the enemy stands from AnimGeneration until
	/// FinishGeneration.
	/// </summary>
	protected override void UpdateMovement()
	{
		// Enemy is active
		if (m_bIsActive && 
		    !m_bShakedByCentrifuge && !m_bDead &&
		    !m_bPaused && !m_bIsGenerating &&
		    !m_bStopMovementByProjectile &&
		    !m_bStopMovementByPowerUp)
		{
			m_oEnemyMovement.MoveEnemy();
		}
	}

	public override void EnteredInPathElement(GameObject[] aoPathToFollow, PathElement oPathElement)
	{
		// Trace from Spawn: skip is 0, so generation starts and the decrement below leaves -1.
		// StartGeneration then overwrites it with 0 or 1. With 1, the next element is passed and
		// skip drops to 0, and the one after generates.
		if(!m_oGeneratorEnemyMovement.bUsualFindNewPath && m_iSkipVomits == 0)
		{
			m_aoNextPathToFollow = aoPathToFollow;
			m_oNextPathElement = oPathElement;

			AnimGeneration();
		}
		else if(!m_oGeneratorEnemyMovement.bUsualFindNewPath && m_iSkipVomits != 0)
		{
			// Skipping: the stored path is resumed at once instead of generating.
			m_aoNextPathToFollow = aoPathToFollow;
			m_oNextPathElement = oPathElement;
			
			ContinueThroughNewCustomPath();
		}
		else if(m_bFirstTimeEnterInPath)
		{
			BaseEnemyMovement.MovementState movement = new BaseEnemyMovement.MovementState();

			movement.m_oPathElement = CirclesManager.Instance.GetCircle(1).CloserPathElement(this.gameObject);
			movement.m_aoPathToFollow = movement.m_oPathElement.GetPathType();

			m_aoNextPathToFollow = null;
			m_oNextPathElement = null;

			m_bFirstTimeEnterInPath = false;

			m_oGeneratorEnemyMovement.UseNormalCheck = true;
			base.EnteredInPathElement(movement.m_aoPathToFollow, movement. m_oPathElement);
		}
		else if(m_oGeneratorEnemyMovement.bUsualFindNewPath)
		{
			base.EnteredInPathElement(aoPathToFollow, oPathElement);
		}

		// Runs after every branch, including the one that started generation.
		m_iSkipVomits--;
	}

	/// <summary>
	/// End timer callback. It switches to usual path finding and re-arms the first-entry branch so
	/// the next path element re-targets circle 1.
	/// </summary>
	private void DontGenerateAnymore()
	{
		m_oGeneratorEnemyMovement.bUsualFindNewPath = true;
		m_bFirstTimeEnterInPath = true;
		m_oGeneratorEnemyMovement.NullMyPathElement();
	}

	private void AnimGeneration()
	{
		m_bIsGenerating = true;
		m_sLastAnimPlayed = m_oAnimationManager.GetCurrentAnimName();
		m_oAnimationManager.PlayAnimation(m_ksGenerateAnim);
		// StartGeneration unsubscribes itself, so each animation end starts generation only once.
		m_oAnimationManager.OnAnimFinished += StartGeneration;
		// The poof effect starts one second into the animation through m_oSFXTimer, so Pause and
		// DiscardAllTimers also cover it.
		m_oSFXTimer.Start( 1, StartGenerationSFX, true );
	}

	protected override void DiscardAllTimers()
	{
		base.DiscardAllTimers();
		m_oEndTimer.Discard();
		m_oSFXTimer.Discard();
	}
	
	public override void Pause (bool bIsForCircleRotation)
	{
		if(!m_bIsActive) return;

		if(!m_bPaused)
		{
			base.Pause( bIsForCircleRotation );
			m_oEndTimer.Pause();
			m_oSFXTimer.Pause();

			if(!bIsForCircleRotation && m_iSFXID != -1)
			{
				SFXManager.Instance.Pause( SFXEnum.ENE_GENERATOR_POOF, m_iSFXID );
			}
		}
	}

	public override void UnPause (bool bIsForCircleRotation)
	{
		if(!m_bIsActive) return;

		if(m_bPaused)
		{
			base.UnPause( bIsForCircleRotation );
			m_oEndTimer.UnPause();
			m_oSFXTimer.UnPause();

			if(!bIsForCircleRotation && m_iSFXID != -1)
			{
				SFXManager.Instance.Unpause( SFXEnum.ENE_GENERATOR_POOF, m_iSFXID );
			}
		}
	}

	protected override void StopAllSFX()
	{
		base.StopAllSFX();
		
		if( m_iSFXID != -1 )
		{
			SFXManager.Instance.Stop( SFXEnum.ENE_GENERATOR_POOF, m_iSFXID, true );
			m_iSFXID = -1;
		}
	}
	
	protected override bool AreSFXFinished()
	{
		if( m_iSFXID != -1 && !SFXManager.Instance.IsAlive( SFXEnum.ENE_GENERATOR_POOF, m_iSFXID ) )
		{
			m_iSFXID = -1;
		}
		
		return ( base.AreSFXFinished() && m_iSFXID == -1 );
	}

	private void StartGeneration()
	{
		m_oAnimationManager.OnAnimFinished -= StartGeneration;

		m_aoVomits[m_iIndexGenerator].ResetVomit();

		// The integer overload of Random.Range excludes the maximum, so with 0 and 2 the result is
		// 0 or 1.
		m_iSkipVomits = Random.Range(m_iMinSkipVomits, m_iMaxSkipVomits);

		m_oNextSubEnemy = m_aoVomits[ m_iIndexGenerator ].GetRandomVomitEnemy();
		m_oRandomVSETime = Random.Range( m_fMinTimeGenerateRange, m_fMaxTimeGenerateRange );
		m_bGenerateAfterAnim = true;
		SoundManager.Instance.PlaySoundOneShot( m_oGenerateStart );
	}
	
	private void StartGenerationSFX()
	{
		if(m_oAnimationManager.IsFlippedCurrentAnimation())
		{
			// When the current animation is flipped, the effect is played with the
			// flipXLocalPosition option.
			m_iSFXID = SFXManager.Instance.Play( SFXEnum.ENE_GENERATOR_POOF, gameObject.transform.position, SFXManager.Hash( "flipXLocalPosition", true ), true);
		}
		else
		{
			m_iSFXID = SFXManager.Instance.Play( SFXEnum.ENE_GENERATOR_POOF, gameObject.transform.position, true);
		}
	}

	private void GenerateEnemies()
	{
		BaseEnemyMovement.MovementState movementOut;
		movementOut = new BaseEnemyMovement.MovementState();
		movementOut.m_oPathElement = CirclesManager.Instance.GetCircle(1).CloserPathElement(this.gameObject);
		movementOut.m_aoPathToFollow = movementOut.m_oPathElement.GetPathType();
		movementOut.m_iNextPointToReach = 0;
		// Sub-enemies other than these four types are parented to circle 1's transform.
		if(m_oNextSubEnemy.m_iID != (int)ExternalEnemyXMLManager.ExternalEnemyType.METEXTERMINATOR && m_oNextSubEnemy.m_iID != (int)ExternalEnemyXMLManager.ExternalEnemyType.CENTRIFUGETURRETAIMSTEP && m_oNextSubEnemy.m_iID != (int)ExternalEnemyXMLManager.ExternalEnemyType.PARIDLESHOOTER && m_oNextSubEnemy.m_iID != (int)ExternalEnemyXMLManager.ExternalEnemyType.GENERATORTURRETAIMSTEP)
		{
			movementOut.m_trParent = CirclesManager.Instance.GetCircle(1).transform;
		}
		movementOut.m_v3Pos = this.gameObject.transform.position;
		EnemyManager.Instance.SpawnEnemyOnPoint( movementOut, m_oNextSubEnemy.m_iID, m_oNextSubEnemy.m_sStage, m_iWave );
		// The next sub-enemy and delay are drawn right after each spawn, so Update's null check
		// decides when the group ends.
		m_oNextSubEnemy = m_aoVomits[m_iIndexGenerator].GetRandomVomitEnemy();
		m_oRandomVSETime = Random.Range( m_fMinTimeGenerateRange, m_fMaxTimeGenerateRange );
	}

	private void FinishGeneration()
	{
		m_bGenerateAfterAnim = false;
		m_bIsGenerating = false;

		m_iIndexGenerator ++;
		// Wraps to 0 after the last group.
		if(m_iIndexGenerator > (m_aoVomits.Count-1))
		{
			m_iIndexGenerator = 0;
		}
		m_fActualVomitSETime = 0;

		// Restores the animation saved in AnimGeneration before resuming the stored path.
		m_oAnimationManager.PlayAnimation(m_sLastAnimPlayed);
		ContinueThroughNewCustomPath();

		SFXManager.Instance.Stop( SFXEnum.ENE_GENERATOR_POOF, m_iSFXID, true );
		m_iSFXID = -1;
	}

	private void ContinueThroughNewCustomPath()
	{
		if(m_aoNextPathToFollow != null && m_oNextPathElement != null)
		{
			base.EnteredInPathElement(m_aoNextPathToFollow, m_oNextPathElement);

			// Detaches the enemy from any parent once the stored path is resumed.
			this.gameObject.transform.parent = null;

			m_aoNextPathToFollow = null;
			m_oNextPathElement = null;
		}
	}

	public override void Spawn (GameObject[] aoPathToFollow, string sStage, int iWave)
	{
		// Spawning an already active generator does nothing.
		if(!m_bIsActive)
		{
			base.Spawn( aoPathToFollow, sStage, iWave );
			m_bGenerateAfterAnim = false;
			m_bIsGenerating = false;
			m_iWave = iWave;
			m_fActualVomitSETime = 0;
			m_iIndexGenerator = 0;
			m_iSkipVomits = 0;
			m_oGeneratorEnemyMovement.bUsualFindNewPath = false;
			m_oGeneratorEnemyMovement.UseNormalCheck = false;
			
			m_oEndTimer.Start( m_fTimeForTheEnd, DontGenerateAnymore, true );
		}
	}
}
