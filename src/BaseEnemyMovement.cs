/*
 * Moves an enemy along an array of waypoint GameObjects and hands it over to new path elements
 * grouped under Circle objects. The component sits on a child of the enemy and moves the parent
 * BaseEnemy, keeping the gap between the two unchanged. An InitialSetup overload sets the current
 * segment, and MoveEnemy is then called once per step. Each call interpolates along the segment
 * using elapsed time scaled by four multipliers, advances to the next waypoint or calls
 * FindNewPath after the last one, and updates the facing and animation. GetDistanceFromCenter
 * reports the remaining route length to the player base, with optional penalties based on the
 * enemy's circle.
 */
using UnityEngine;
using System;

public class BaseEnemyMovement : MonoBehaviour {

	private const float m_kfMaxZigZagOffset = 0.1f; //Distance in x axis to move while rotating the enemy
	private const float m_kfDistanceFromPlayer = 0.4f; //We consider the enemy hit the center if he is <= than 0.4f
	private const float m_fDirectionDegreeForFrontBack = 0.1f; //Direction for the front/back animation
	private const float m_fZigZagChangeDirectionTime = 0.5f; //Change direction time
	/// <summary>
	/// Set in Awake from the parent object; every position write in this class goes to this enemy's
	/// transform, not to this component's own transform.
	/// </summary>
	protected BaseEnemy	m_oEnemy; 
	protected GameObject[] m_aoPathToFollow; //Table of gameObject that contains the path to follow
	/// <summary>
	/// Index of the waypoint being approached. After the last waypoint it can equal the array
	/// length until a new path is set.
	/// </summary>
	protected int 	m_iNextPointToReach;
	/// <summary>
	/// Segment length divided by m_fSpeed; m_fTimeElapsed divided by this gives the fraction of the
	/// segment covered.
	/// </summary>
	protected float	m_fTimeToReachPoint;
	/// <summary>
	/// Origin of the linear interpolation in ComputePath. In RecomputeDirection it can differ from
	/// m_v3Start.
	/// </summary>
	protected Vector3 m_vStartPosition; 
	protected float	m_fTimeElapsed;
	protected float	m_fTotalDistanceToCover;
	protected Vector3 m_vDirection;
	protected PathElement m_oMyPathElement;
	private bool m_bGoingRight;
	private bool m_bGoingUp;
	private bool m_bGoingUpOrDown;
	private bool m_bUseUpDownAnim;
	protected Vector3	m_v3Target;
	protected Vector3	m_v3Start;
	/// <summary>
	/// The slow-down factor divides the frame time, while the ice, freeze and leader factors
	/// multiply it; all start at 1.
	/// </summary>
	private float m_fSpeedSlowDownMultiplayer = 1.0f;
	private float m_fIceSlowDownMultiplayer = 1.0f;
	private float m_fFreezeControlMultiplier = 1.0f;
	private float m_fLeaderSpeedMultiplier = 1.0f;
	private bool m_bIceSkatingSlowDown;
	protected float m_fSpeed = 1.0f; 

	//Variables for zig zag
	private Vector3 m_v3Offset = Vector3.zero;
	/// <summary>
	/// When false, the setters never draw an offset, so targets stay exactly on the waypoints.
	/// </summary>
	protected bool m_bUseOffset = true;
	private float m_fMaxOffset = 0.05f;
	/// <summary>
	/// Snapshot taken by GetMovementState; the path array field refers to the same array, not a
	/// copy.
	/// </summary>
	public struct MovementState
	{
		public Transform m_trParent;
		public Vector3 m_v3Pos;
		public int m_iNextPointToReach;
		public PathElement m_oPathElement;
		public GameObject[] m_aoPathToFollow;
	}

	public virtual void Start()
	{
		// Replaces the 0.05 default with the level's maximum offset, which the v3Target and
		// v3Start setters then use.
		m_fMaxOffset = EnemyManager.Instance.GetMaxOffsetOnLevel();
	}
	public virtual void Awake()
	{
		// Requires this object to have a parent that carries a BaseEnemy component.
		m_oEnemy = gameObject.transform.parent.gameObject.GetComponent<BaseEnemy>();
	}
	
	public void InitialSetup(GameObject[] aoPathToFollow, float fSpeed)
	{
		m_aoPathToFollow = aoPathToFollow;
		ResetRotation();
		m_oMyPathElement = null;
		m_fSpeed = fSpeed;
		m_iNextPointToReach = 1;
		m_fSpeedSlowDownMultiplayer = 1.0f;
		m_fIceSlowDownMultiplayer = 1.0f;
		m_fFreezeControlMultiplier = 1.0f;
		m_fLeaderSpeedMultiplier = 1.0f;
		// Clearing the offset makes the v3Target setter on the next line draw a fresh random
		// offset. m_v3Start is then written directly, so the start point has no offset.
		m_v3Offset = Vector3.zero;
		v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
		m_v3Start = m_aoPathToFollow[0].transform.position;
		// This offset between the enemy root and this child is kept, so the child, not the root,
		// lands on the start point.
		Vector3 v3Diff = m_oEnemy.transform.position - gameObject.transform.position; 
		m_oEnemy.transform.position = v3Start + v3Diff;
		m_vStartPosition = v3Start;
		m_fTotalDistanceToCover = Vector3.Distance(v3Start, v3Target);
		m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
		m_vDirection = v3Target - v3Start;
		m_vDirection.Normalize();
		m_fTimeElapsed = 0;
		// An x of exactly 0, as on a vertical segment, counts as facing right.
		if(m_vDirection.x >= 0)
		{
			m_bGoingRight = true;
		}
		else
		{
			m_bGoingRight = false;
		}
		m_oEnemy.Flip(!m_bGoingRight);
	}
	
	public void InitialSetup(Vector3 v3InitPos, Transform trParent, int iNextStep, PathElement newPath)
	{
		m_oMyPathElement = newPath;
		Vector3 v3Diff = m_oEnemy.transform.position - gameObject.transform.position; 
		m_oEnemy.transform.position = v3InitPos + v3Diff;
		m_oEnemy.transform.parent = trParent;
		// An index past the last waypoint is clamped to the previous one and the direction is
		// reversed below. Example: with 5 waypoints and iNextStep 5, the target is index 4.
		if(iNextStep > m_aoPathToFollow.Length-1)
		{
			m_iNextPointToReach = iNextStep-1;
		}
		else
		{
			m_iNextPointToReach = iNextStep;
		}
		m_v3Offset = Vector3.zero;
		v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
		// Read after the move above, so it is this child's new position.
		m_vStartPosition = transform.position;
		m_fTotalDistanceToCover = Vector3.Distance(transform.position, v3Target);
		m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
		m_vDirection = v3Target - transform.position;
		m_vDirection.Normalize();
		if(iNextStep > m_aoPathToFollow.Length-1)
		{
			m_vDirection = -m_vDirection;	
		}
		if(m_vDirection.x >= 0)
		{
			m_bGoingRight = true;
		}
		else
		{
			m_bGoingRight = false;
		}
		m_oEnemy.Flip(!m_bGoingRight);
	}
	
	private void ComputeTextureRotation()
	{
		// Uses up/down animation only when it is enabled and the direction is almost vertical (|y|
		// at least 0.9). For a normalized 2D direction that also means |x| is at most 0.1.
		// Example: (0.05, 0.99) gives up.
		if(m_bUseUpDownAnim && ((Mathf.Abs(m_vDirection.x) <= m_fDirectionDegreeForFrontBack) || (Mathf.Abs(m_vDirection.x) >= 1.0f - m_fDirectionDegreeForFrontBack)) && (Mathf.Abs(m_vDirection.y) >= 1.0f - m_fDirectionDegreeForFrontBack))
		{
			if(m_vDirection.y > 0)
			{
				m_bGoingUp = true;
				m_bGoingUpOrDown = true;
				m_oEnemy.Flip(false);
				m_oEnemy.GoUp(m_bGoingUp);
			}
			else if(m_vDirection.y <0)
			{
				m_bGoingUp = false;
				m_bGoingUpOrDown = true;
				m_oEnemy.Flip(false);
				m_oEnemy.GoUp(m_bGoingUp);
			}
		}
		else if((!m_bGoingRight || m_bGoingUpOrDown) && (m_vDirection.x >= 0))
		{
			m_bGoingRight = true;
			if(m_bGoingUpOrDown)
			{
				m_bGoingUpOrDown = false;
				m_oEnemy.BackToWalk();
			}
			m_oEnemy.Flip(!m_bGoingRight);
		}
		else if((m_bGoingRight || m_bGoingUpOrDown) && (m_vDirection.x <0))
		{
			m_bGoingRight = false;
			if(m_bGoingUpOrDown)
			{
				m_bGoingUpOrDown = false;
				m_oEnemy.BackToWalk();
			}
			m_oEnemy.Flip(!m_bGoingRight);				
		}
	}
	
	public void CheckNewPathElement(GameObject[] aoPathToFollow, PathElement oPathElement)
	{
		Circle oNewCircle = GetParentCircle(oPathElement.gameObject);
		Circle oCircle = null;
		// An enemy that already has a parent ignores the same element, a missing circle, or a new
		// circle with a higher index than its current one. An unparented enemy always switches.
		if(m_oEnemy.transform.parent != null)
		{
			if(m_oMyPathElement != null)
			{
				oCircle = GetParentCircle(m_oMyPathElement.gameObject);
			}
			if((m_oMyPathElement == oPathElement) || (oCircle == null) || (oNewCircle == null) || (oNewCircle.m_iCircleIndex > oCircle.m_iCircleIndex))
			{
				return;
			}
		}
		m_aoPathToFollow = aoPathToFollow;
		ResetRotation();
		// The new path starts from the current position toward its first waypoint. The existing
		// random offset is kept, because it is not reset here.
		m_iNextPointToReach = 0;
		m_v3Start = transform.position;
		v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
		m_fTimeElapsed = 0;
		m_oMyPathElement = oPathElement;
		m_vStartPosition = m_v3Start;
		m_fTotalDistanceToCover = Vector3.Distance(v3Target, v3Start);
		m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
		m_vDirection = v3Target - v3Start;
		m_vDirection.Normalize();
		// Reparents the enemy under the element's parent, so later GetParentCircle calls find the
		// new circle.
		m_oEnemy.transform.parent = oPathElement.transform.parent;
	}
	
	private void ResetRotation()
	{
		for(int i=0; i<m_aoPathToFollow.Length; i++)
		{
			if(m_aoPathToFollow[i]!=null)
			{
				m_aoPathToFollow[i].transform.rotation = Quaternion.identity;
			}
		}
	}
	
	public void MoveEnemy() //next movement
	{
		ComputePath();
		ComputeTextureRotation();
	}
		
	public float GetDistanceFromCenter()
	{
		return GetDistanceFromCenter(false, TowerXMLManager.eTowerType.BASE);
	}
	
	public float GetDistanceFromCenter(bool bAddDistanceForParent, TowerXMLManager.eTowerType eTowerType)
	{
		float fDist = 0;
		// Remaining route: distance to the target, plus each remaining segment, plus the last
		// waypoint to the player base. Example: 1 to the target, plus segments of 2 and 3, plus 4
		// to the base gives 10.
		if((m_aoPathToFollow != null) && (m_iNextPointToReach < m_aoPathToFollow.Length))
		{
			Vector3 v3ExactPosition = transform.position;
			// Copies the target's y, so height difference is not counted in the first leg.
			v3ExactPosition.y = v3Target.y;
			fDist += Vector3.Distance(v3ExactPosition, v3Target);
			for(int i = m_iNextPointToReach; i+1<m_aoPathToFollow.Length;i++)
			{
				fDist += Vector3.Distance(m_aoPathToFollow[i].transform.position, m_aoPathToFollow[i+1].transform.position);
			}
			fDist += Vector3.Distance(m_aoPathToFollow[m_aoPathToFollow.Length-1].transform.position, PlayerBase.Instance.gameObject.transform.position);
		}
		else
		{
			Vector3 v3ExactPosition = transform.position;
			v3ExactPosition.y = PlayerBase.Instance.gameObject.transform.position.y;
			fDist += Vector3.Distance(v3ExactPosition, PlayerBase.Instance.gameObject.transform.position);
		
		}
		// For non-missile towers, enemies in circle index 2 get +50 and those without a circle or
		// element get +100, which pushes them back in distance order.
		if(bAddDistanceForParent && (eTowerType != TowerXMLManager.eTowerType.MISSILE)) // Missile prio the distance over the circle
		{
			if(m_oMyPathElement != null)
			{
				Circle oCircle = GetParentCircle(m_oMyPathElement.gameObject);
				if(oCircle != null)
				{
					if(oCircle.m_iCircleIndex == 2) //The path elements are inside the eight using them in the distance calculation
					{
						fDist += 50.0f; 
					}
				}
				else // If there is no circle, add an even bigger distance
				{
					fDist += 100.0f; 
				}
			}
			else // If there is no circle for the path element, add an even bigger distance
			{
				fDist += 100.0f; 
			}
		}
		return fDist;
	}
	
	public void SetLeaderSpeedMultiplier(float fSpeedMult)
	{
		m_fLeaderSpeedMultiplier = fSpeedMult;
	}
	
	public void SetFreezeControlMultiplier(float fSpeedMult)
	{
		m_fFreezeControlMultiplier = fSpeedMult;
	}
	
	public float GetMovementSpeed()
	{
		return m_fSpeed;
	}
	
	protected virtual bool CheckNewPoint(float fPosRatio)
	{
		// A middle waypoint is passed when the ratio reaches 1. The final waypoint is passed once
		// the enemy is at least as close to the base as that waypoint is.
		return((m_iNextPointToReach != m_aoPathToFollow.Length-1) && (fPosRatio >= 1)) || 
			  ((m_iNextPointToReach == m_aoPathToFollow.Length-1) && (Vector3.Distance(gameObject.transform.position, PlayerBase.Instance.transform.position) <= Vector3.Distance(m_aoPathToFollow[m_iNextPointToReach].transform.position, PlayerBase.Instance.transform.position)));
	}
	
	private void ComputePath()
	{
		// Evaluated left to right as (deltaTime / slowdown) * ice * freeze * leader. Example: 0.02
		// / 2 * 0.5 * 1 * 1 = 0.005.
		float fTimePassed = Time.deltaTime / m_fSpeedSlowDownMultiplayer * m_fIceSlowDownMultiplayer * m_fFreezeControlMultiplier * m_fLeaderSpeedMultiplier;
		m_fTimeElapsed += fTimePassed;
		float fPosRatio = m_fTimeElapsed / m_fTimeToReachPoint;
		// Not clamped, so on the final segment a ratio above 1 carries the enemy past the waypoint
		// along the same direction.
		Vector3 v3NewPosition = m_vStartPosition + m_vDirection * (fPosRatio * m_fTotalDistanceToCover);	
		Vector3 v3Player = PlayerBase.Instance.transform.position;
		// Matching z limits the 0.4 hit test to x and y. A hit skips all movement for this step.
		v3Player.z = transform.position.z;
		if(Vector3.Distance(transform.position, v3Player) <= m_kfDistanceFromPlayer)
		{
			m_oEnemy.EnemyHitCenter();
		}
		else
		{
			bool bChangeDir = CheckNewPoint(fPosRatio);
			if(bChangeDir)
			{
				m_iNextPointToReach++;
				if(m_iNextPointToReach < m_aoPathToFollow.Length)
				{
					// m_v3Start is assigned directly because v3Target already includes the offset;
					// going through the setter would add it twice.
					m_v3Start = v3Target;
					v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
					// Carries the overshoot time into the new segment. The enemy is not moved on
					// the step that switches segments.
					m_fTimeElapsed -= m_fTimeToReachPoint;
					m_fTotalDistanceToCover = Vector3.Distance(v3Start, v3Target);
					m_vStartPosition = v3Start;
					m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
					m_vDirection = v3Target - v3Start;
					m_vDirection.Normalize();
				}
				else
				{
					// FindNewPath may switch the path through the enemy. The position is still set
					// from the old segment's extrapolation.
					FindNewPath();
					Vector3 v3Diff = m_oEnemy.transform.position - gameObject.transform.position; 
					m_oEnemy.transform.position = v3NewPosition + v3Diff;
				}
			}
			else
			{
				Vector3 v3Diff = m_oEnemy.transform.position - gameObject.transform.position; 
				m_oEnemy.transform.position = v3NewPosition + v3Diff;
			}
		}
	}
	
	protected virtual void FindNewPath()
	{
		// An enemy with no element joins the nearest element of circle 1, or of circle 0 if circle
		// 1 is missing. An enemy whose circle index is above 1 joins circle 0. Otherwise nothing
		// changes and it keeps moving past the end.
		if(m_oMyPathElement == null)
		{
			Circle oCircle = CirclesManager.Instance.GetCircle(1);
			if(oCircle == null)
			{
				oCircle = CirclesManager.Instance.GetCircle(0);
			}
			PathElement oPath = oCircle.CloserPathElement(gameObject);
			m_oEnemy.EnteredInPathElement(oPath.GetPathType(), oPath);
		}
		else if((m_oEnemy.transform.parent != null) && (GetParentCircle(m_oEnemy.gameObject).m_iCircleIndex > 1))
		{
			Circle oCircle = CirclesManager.Instance.GetCircle(0);
			PathElement oPath = oCircle.CloserPathElement(gameObject);
			m_oEnemy.EnteredInPathElement(oPath.GetPathType(), oPath);
		}
	}
	
	public void SetSpeedSlowDownMult(float fSlowDownFactor)
	{
		m_fSpeedSlowDownMultiplayer = fSlowDownFactor;
	}
	
	public MovementState GetMovementState()
	{
		MovementState oMovementState = new MovementState();
		oMovementState.m_trParent = m_oEnemy.transform.parent;
		oMovementState.m_v3Pos = this.transform.position;
		oMovementState.m_iNextPointToReach = m_iNextPointToReach;
		oMovementState.m_oPathElement = m_oMyPathElement;
		oMovementState.m_aoPathToFollow = m_aoPathToFollow;
		return oMovementState;
	}
	
	public void ActivateIceSkatingSlowDown(float fIceSlowDownMult)
	{
		m_bIceSkatingSlowDown = true;
		m_fIceSlowDownMultiplayer = fIceSlowDownMult;
	}

	/// <summary>
	/// Reports the ice slow-down flag set by the activate and deactivate methods.
	/// </summary>
	public bool IsZigZagActive()
	{
		return m_bIceSkatingSlowDown;
	}
	
	public void DeactivateIceSkatingSlowDown()
	{
		m_bIceSkatingSlowDown = false;
		m_fIceSlowDownMultiplayer = 1.0f;
	}

	public virtual void RecomputeDirection()
	{
		if(m_oEnemy.IsActive())
		{
			// Rebuilds the current segment from the present position and restarts its timing. This
			// applies only while the enemy is active.
			if((m_iNextPointToReach < m_aoPathToFollow.Length - 1) && (m_iNextPointToReach >= 0))
			{
				v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
				m_vStartPosition = m_v3Start = transform.position;
				m_fTotalDistanceToCover = Vector3.Distance(transform.position, v3Target);
				m_vDirection = v3Target - m_vStartPosition;
				m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
				m_fTimeElapsed = 0;
			}
			else if((m_aoPathToFollow.Length >=2) && ((m_iNextPointToReach == m_aoPathToFollow.Length - 1) && (m_iNextPointToReach >= 0)))
			{
				v3Target = m_aoPathToFollow[m_aoPathToFollow.Length-1].transform.position;
				v3Start = m_aoPathToFollow[m_aoPathToFollow.Length-2].transform.position;
				m_vDirection = v3Target - v3Start;
				m_vStartPosition = transform.position;
				m_fTotalDistanceToCover = Vector3.Distance(transform.position, v3Target);
				m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
				m_fTimeElapsed = 0;
			}
			else if(m_aoPathToFollow.Length == 1)
			{
				v3Target = PlayerBase.Instance.gameObject.transform.position;
				m_v3Start = transform.position;
				m_vDirection = v3Target - m_v3Start;
				m_vStartPosition = transform.position;
				m_fTotalDistanceToCover = Vector3.Distance(m_v3Start, v3Target);
				m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
				m_fTimeElapsed = 0;
			}
			m_vDirection.Normalize();			
		}
	}
	
	/// <summary>
	/// The offset is drawn once while it is zero, with each of x and y in [-m_fMaxOffset,
	/// m_fMaxOffset]. After that, every target shares it until an InitialSetup clears it.
	/// </summary>
	protected Vector3 v3Target
	{
		set
		{
			if((m_v3Offset == Vector3.zero) && m_bUseOffset)
			{
				m_v3Offset.x = UnityEngine.Random.Range(-m_fMaxOffset, m_fMaxOffset);
				m_v3Offset.y = UnityEngine.Random.Range(-m_fMaxOffset, m_fMaxOffset);
			}
			m_v3Target = value + m_v3Offset;
		}
		get
		{
			return m_v3Target;	
		}
	}
	
	public Vector3 vDirection
	{
		get
		{
			return m_vDirection;
		}
	}
	
	/// <summary>
	/// Shares the same lazily drawn offset as v3Target.
	/// </summary>
	protected Vector3 v3Start
	{
		set
		{
			if((m_v3Offset == Vector3.zero) && m_bUseOffset)
			{
				m_v3Offset.x = UnityEngine.Random.Range(-m_fMaxOffset, m_fMaxOffset);
				m_v3Offset.y = UnityEngine.Random.Range(-m_fMaxOffset, m_fMaxOffset);
			}
			m_v3Start = value + m_v3Offset;
		}
		get
		{
			return m_v3Start;	
		}
	}
	
	public bool UseUpDownAnim
	{
		set
		{
			m_bUseUpDownAnim = value;
		}
	}
	
	public Circle GetParentCircle(GameObject oGameObject)
	{
		// Starts at the parent, so a Circle on the object itself is never returned. It gives the
		// nearest ancestor Circle, or null.
		for(Transform oParent = oGameObject.transform.parent; oParent != null; oParent = oParent.transform.parent)
		{
			Circle oCircle = oParent.gameObject.GetComponent<Circle>();
			if(oCircle != null)
			{
				return oCircle;
			}
		}
		return null;
	}
}
