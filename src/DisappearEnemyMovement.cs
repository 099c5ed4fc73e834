using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Movement that only changes course when CalculateNextPos places it on a ghost path.
/// </summary>
public class DisappearEnemyMovement : BaseEnemyMovement
{
	#region defaultMethods
	public override void Start ()
	{
		base.Start();
		m_bUseOffset = false;
	}
	#endregion
	
	#region virtualMethods
	/// <summary>
	/// Left empty so the direction set by CalculateNextPos is kept.
	/// </summary>
	public override void RecomputeDirection()
	{}
	
	#endregion

	/// <summary>
	/// Hay que encontrar el prox punto: Han puesto un punto en la Store que queda más cerca de la Store de lo que esta esta desde su posicion actual, y habria que ver la caja donde esta a que distancia queda ese aro de la store, calcular con un regla de 3 cual seria la distancia a la que tendria que estar, y luego soltarlo en el prox punto a esa distancia extra.
	///En el caso de el ultimo punto no habria necesidad de rallarse más, puesto que tiene que aparecer delante de la torre, por lo que se puede cazar las coordenadas de la ultima posicion, y
	/// situar el enemigo ahi. Luego lo que haría falta es calcular la orientacion para que mire hacia la Store.
	/// </summary>
	public void CalculateNextPos(List<EnemyManager.Appear> aoAppears, int iIndex, float fDistancePenalty)
	{
	    // Target path distance from the player base.
	    float fDistance = fDistancePenalty + GetDistanceFromCenter();
        m_oMyPathElement = EnemyManager.Instance.GetGhostPathElement(aoAppears[iIndex].m_iPoint);

        float fDistPlayerBasePoint = Vector3.Distance(m_oMyPathElement.m_aoPathObj[m_oMyPathElement.m_aoPathObj.Length - 1].transform.position, PlayerBase.Instance.gameObject.transform.position);

        float timeRatio = 0f;

        int point = -1;

        if (fDistPlayerBasePoint > fDistance)
        {
            point = m_oMyPathElement.m_aoPathObj.Length;
            timeRatio = 1 - fDistance / fDistPlayerBasePoint;
        }
	    else
        {
            // Walks back from the last point, summing segment lengths until the sum passes
            // fDistance. With the last point 2 from the base, a segment of 4 and a target of 3,
            // the ratio is 1 - (3-2)/(6-2) = 0.75, one unit before point i.
            for (int i = m_oMyPathElement.m_aoPathObj.Length - 1; i > 0; i--)
            {
                float tempDist = fDistPlayerBasePoint;
                fDistPlayerBasePoint += Vector3.Distance(m_oMyPathElement.m_aoPathObj[i - 1].transform.position, m_oMyPathElement.m_aoPathObj[i].transform.position);
                if (fDistPlayerBasePoint > fDistance)
                {
                    point = i;
                    timeRatio = 1 - (fDistance - tempDist) / (fDistPlayerBasePoint - tempDist);
                    // Ends the loop.
                    i = 0;
                }
            }
        }

        // The target is farther than the whole path, so the enemy starts at its first point.
        if (point == -1)
        {
            timeRatio = 0f;
            point = 0;
        }

	    m_iNextPointToReach = point;
		m_aoPathToFollow = m_oMyPathElement.GetPathType();

        if (m_iNextPointToReach == 0)
        {
            m_fTimeElapsed = 0f;
            m_iNextPointToReach = 1;


            // Needs at least two path points.
            v3Target = m_aoPathToFollow[1].transform.position;
            v3Start = m_aoPathToFollow[0].transform.position;
            m_fTotalDistanceToCover = Vector3.Distance(v3Start, v3Target);
            m_vStartPosition = v3Start;
            m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
            m_vDirection = v3Target - v3Start;

            // Keeps the enemy's offset from this movement object.
            Vector3 v3Dif = m_oEnemy.transform.position - base.gameObject.transform.position;

            m_oEnemy.transform.position = v3Start + v3Dif;
        }
        else if (m_iNextPointToReach < m_aoPathToFollow.Length)
        {
            v3Target = m_aoPathToFollow[m_iNextPointToReach].transform.position;
            v3Start = m_aoPathToFollow[m_iNextPointToReach - 1].transform.position;
            m_fTotalDistanceToCover = Vector3.Distance(v3Start, v3Target);
            m_fTimeToReachPoint = m_fTotalDistanceToCover / m_fSpeed;
            // Elapsed time matches the ratio, so the segment continues from its middle.
            m_fTimeElapsed = timeRatio * m_fTimeToReachPoint;
            m_vDirection = v3Target - v3Start;

            Vector3 v3Dif = m_oEnemy.transform.position - base.gameObject.transform.position;

            m_oEnemy.transform.position = Vector3.Lerp(v3Start, v3Target, timeRatio) + v3Dif;

            m_vStartPosition = v3Start;
        }
	    else
        {
            v3Target = m_aoPathToFollow[m_aoPathToFollow.Length - 1].transform.position;
            v3Start = m_aoPathToFollow[m_aoPathToFollow.Length - 2].transform.position;

            // Past the end, the enemy is parked on the last point with the segment counted as
            // done.
            m_fTimeToReachPoint = 0f;
            m_fTimeElapsed = 1;
            m_vDirection = v3Target - v3Start;

            Vector3 v3Dif = m_oEnemy.transform.position - base.gameObject.transform.position;

            m_oEnemy.transform.position = v3Target + v3Dif;

            m_vStartPosition = v3Target;
        }
        m_vDirection.Normalize();
	}
}
