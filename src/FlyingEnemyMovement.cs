/*
 * Re-aims only at the last path point; for any earlier point this method leaves the current
 * direction unchanged.
 */
using UnityEngine;

public class FlyingEnemyMovement : BaseEnemyMovement {
		

	public override void RecomputeDirection(){
        if (m_oEnemy.IsActive() && m_iNextPointToReach == m_aoPathToFollow.Length - 1) {
			v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
			m_v3Start = m_oEnemy.transform.position;
			m_vDirection = v3Target - v3Start;
			
			m_vStartPosition = m_oEnemy.transform.position;
			
			m_fTotalDistanceToCover = Vector3.Distance(v3Start, v3Target);
			// Travel time is distance over speed; for example, 10 units at speed 2 gives 5.
			m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
			m_fTimeElapsed = 0;
			m_vDirection.Normalize();
		}	
	}
	
}
