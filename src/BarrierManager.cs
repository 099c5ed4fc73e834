/*
 * Keeps a pool of barrier objects under this manager. CreatePool loads one prefab type from
 * Resources and instantiates a fixed number of hidden copies parented here. GetNewBarrier returns
 * the first pooled barrier whose type matches and which reports itself inactive, or null when none
 * is free.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarrierManager : MonoBehaviour
{
    //-------------------------------------------------------------------------------
    public enum eBarrierType
    {
        LASER = 0,
        ICE,
		
		COUNT
    }

	[SerializeField]
	int						m_iBarrierPoolNum;
	[SerializeField]
    string[]                m_asBarrier_Prefab;
	
	List<BaseBarrier>		m_aoBarrierPool = new List<BaseBarrier>();

	//-------------------------------------------------------------------------------
	public void CreatePool( eBarrierType eType )
	{		
		// The enum value indexes m_asBarrier_Prefab, so that array needs one prefab name per
		// eBarrierType entry below COUNT.
		GameObject goBarrierPrefab = Resources.Load("Towers/" + m_asBarrier_Prefab[(int)eType]) as GameObject;
		
		for ( int iC = 0; iC < m_iBarrierPoolNum; ++iC )
		{
			GameObject goNewBarrier = UnityEngine.Object.Instantiate(goBarrierPrefab) as GameObject;
			goNewBarrier.transform.parent = transform;

			BaseBarrier barrier = goNewBarrier.GetComponent<BaseBarrier>();
			m_aoBarrierPool.Add(barrier);
			
			goNewBarrier.SetActive( false );
		}
	}

	//-------------------------------------------------------------------------------
	public BaseBarrier GetNewBarrier( int iType )
	{
		for ( int iC = 0; iC < m_aoBarrierPool.Count; ++iC )
		{
			if ( m_aoBarrierPool[iC].GetBarrierType().Equals((eBarrierType)iType) && !m_aoBarrierPool[iC].IsActive() )
			{
				return m_aoBarrierPool[iC];
			}
		}
		
		return null;
	}
}
