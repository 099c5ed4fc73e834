using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////////////////////////////////////////////////
// Class SFXPool
/////////////////////////////////////////////////////////////////////////////////////////////////////
public class SFXPool: Pool {

	#region PRIVATE ATTRIBUTES
	private ParticleEmitter[] m_aSFXEmitterPool;
	private ParticleSystem[] m_aSFXSystemPool;
	private SFXData[] m_aSFXDataPool;

	private bool m_bIsEmitterType;

	private Vector3 m_vEmitterOffset;
	private Vector3 m_vOrigEmitterOffset;
	private Vector3 m_v3EmitterLocalPos;
	#endregion

	#region CONSTRUCTOR - DESTRUCTOR
	public SFXPool( GameObject oToClone, int iSize, bool bSetActive )
		: base( oToClone, iSize, bSetActive ) {
		
		if( iSize > 0 ) {
			// Emitters and systems require a special way of handling
			ParticleEmitter emitter = oToClone.GetComponent<ParticleEmitter>();
			if(emitter != null) {
				m_aSFXEmitterPool = new ParticleEmitter[iSize];
				m_aSFXSystemPool = null;
				m_bIsEmitterType = true;
			} else {
				m_aSFXEmitterPool = null;
				m_aSFXSystemPool = new ParticleSystem[iSize];
				m_bIsEmitterType = false;
			}
			m_aSFXDataPool = new SFXData[iSize];

			for(int i = 0; i < iSize; ++i) {
				// Casting to the pool
				if(m_bIsEmitterType) {
					m_aSFXEmitterPool[i] = Elements[i].GetComponent<ParticleEmitter>();
					m_aSFXEmitterPool[i].emit = false;
				} else {
					m_aSFXSystemPool[i] = Elements[i].GetComponent<ParticleSystem>();
					m_aSFXSystemPool[i].Stop(true);
				}
				m_aSFXDataPool[i] = Elements[i].GetComponent<SFXData>();
				m_aSFXDataPool[i].IndexPool = i;
			}

			m_vEmitterOffset = m_vOrigEmitterOffset = new Vector3(oToClone.gameObject.transform.localPosition.x, oToClone.gameObject.transform.localPosition.y, oToClone.gameObject.transform.localPosition.z);
		}
	}
	#endregion

	#region PUBLIC INTERFACE
	// May modify the Particle System with the variables specified in the table. Of course only variables allow will be modified for an easy and fast handling.
	private void CheckHash(int iElem, Hashtable oHash) {
		if (!m_bIsEmitterType && oHash != null) {
			m_aSFXSystemPool[iElem].startSize = oHash["size"] != null ? (float)oHash["size"] : m_aSFXSystemPool[iElem].startSize;
			m_aSFXSystemPool[iElem].startLifetime = oHash["duration"] != null ? (float)oHash["duration"] : m_aSFXSystemPool[iElem].startLifetime;
			m_aSFXSystemPool[iElem].startRotation = oHash["rotation"] != null ? (float)oHash["rotation"] : m_aSFXSystemPool[iElem].startRotation;
			m_aSFXSystemPool[iElem].simulationSpace = (ParticleSystemSimulationSpace)(oHash["simulationSpace"] != null ? (int)oHash["simulationSpace"] : (int)m_aSFXSystemPool[iElem].simulationSpace);
			// Flip X if we'll have been asked
			if(oHash["flipXLocalPosition"] != null && (bool)oHash["flipXLocalPosition"]) {
				m_vEmitterOffset.x = -m_vOrigEmitterOffset.x;
			} else {
				m_vEmitterOffset.x = m_vOrigEmitterOffset.x;
			}
		} else {
			m_vEmitterOffset.x = m_vOrigEmitterOffset.x;
		}
	}
	
	public int Play(Vector3 vPos, Transform oParent, Hashtable oHash, bool bLoop) {
		int iElem = NextElementID;
		GameObject oNext = GetNextElement();
	    CheckHash(iElem, oHash);
		oNext.SetActive(true);
		oNext.transform.parent = null;
		oNext.transform.position = vPos + m_vEmitterOffset;
		oNext.transform.parent = oParent;
		if (m_bIsEmitterType) {
			m_aSFXEmitterPool[iElem].emit = true;
        } else {
			m_aSFXSystemPool[iElem].loop = bLoop;
			m_aSFXSystemPool[iElem].Play(true);
		}
		return iElem;
	}
	
	public int Play(Vector3 vPos, Transform oParent, bool bLoop) {
		return Play(vPos, oParent, null, bLoop);
	}

	public int Play(Vector3 vPos, bool bLoop) {
		return Play(vPos, null, bLoop);
	}

	public void Pause(int iElement) {
		Pause(iElement, true);
	}

	public void Pause(int iElement, bool bWithChildren) {
		if(iElement >= 0 && iElement < Size) {
			if(m_bIsEmitterType && m_aSFXEmitterPool[iElement].gameObject.activeInHierarchy) {
				m_aSFXEmitterPool[iElement].emit = false;
			} else if(!m_bIsEmitterType && m_aSFXSystemPool[iElement].gameObject.activeInHierarchy && m_aSFXSystemPool[iElement].isPlaying) {
				m_aSFXSystemPool[iElement].Pause(bWithChildren);
			}
		} else {
			Debug.LogWarning("SFXManager - SFXPool.Pause() - iElement OUT OF RANGE");
		}
	}
	
	public void Unpause(int iElement) {
		Unpause(iElement, true);
	}

	public void Unpause(int iElement, bool bWithChildren) {
		if(iElement >= 0 && iElement < Size) {
			if(m_bIsEmitterType && m_aSFXEmitterPool[iElement].gameObject.activeInHierarchy) {
				m_aSFXEmitterPool[iElement].emit = true;
			} else if(!m_bIsEmitterType && m_aSFXSystemPool[iElement].gameObject.activeInHierarchy && m_aSFXSystemPool[iElement].isPaused) {
				m_aSFXSystemPool[iElement].Play(bWithChildren);
			}
		} else {
			Debug.LogWarning("SFXManager - SFXPool.Stop() - iElement OUT OF RANGE");
		}
	}

	public void PauseAll() {
		PauseAll(true);
	}
	
	public void PauseAll(bool bWithChildren) {
		for(int i = 0; i  < Size; ++i) {
			Pause(i, bWithChildren);
		}
	}
	
	public void UnpauseAll() {
		UnpauseAll(true);
	}

	public void UnpauseAll(bool bWithChildren) {
		for(int i = 0; i < Size; ++i) {
			Unpause(i, bWithChildren);
		}
	}
	
	public void StopAll() {
		StopAll(false);
	}

	public void StopAll(bool bNow) {
		for(int i = 0; i < Size; ++i) {
			Stop(i, bNow);
		}
	}
	
	public bool IsPlaying(int iElement) {
		if(iElement >= 0 && iElement < Size) {
			return m_bIsEmitterType ? m_aSFXEmitterPool[iElement].emit : m_aSFXSystemPool[iElement].isPlaying;
		}
		return false;
	}
	
	public bool IsAlive(int iElement) {
		if(iElement >= 0 && iElement < Size) {
			return m_bIsEmitterType ? (m_aSFXEmitterPool[iElement].emit || m_aSFXEmitterPool[iElement].particleCount > 0) : m_aSFXSystemPool[iElement].IsAlive();
		}
		return false;
	}
	
	public void Stop(int iElement) {
		Stop(iElement, false);
	}

	public void Stop(int iElement, bool bNow) {
		if(iElement >= 0 && iElement < Size) {
			if (m_bIsEmitterType && m_aSFXEmitterPool[iElement].gameObject.activeInHierarchy) {
				m_aSFXEmitterPool[iElement].emit = false;
				if(bNow) {
					m_aSFXEmitterPool[iElement].gameObject.GetComponent<SFXData>().Deactivate();
				}
			} else if(!m_bIsEmitterType && m_aSFXSystemPool[iElement].gameObject.activeInHierarchy && m_aSFXSystemPool[iElement].IsAlive()) {
				m_aSFXSystemPool[iElement].Stop(true);
				if(bNow) {
					m_aSFXSystemPool[iElement].GetComponent<SFXData>().Deactivate();
				}
			}
		} else {
			Debug.LogWarning("SFXManager - SFXPool.Stop() - iElement OUT OF RANGE");
		}
	}

	/// \brief Registers callback when particle system made by the manager is completed playing
	/// \brief Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void RegisterFXFinish(SFXEnum eType, int iIndex, SFXData.SFXEvent actEffectFinished) {
		if (iIndex >= 0 && iIndex < Size) {
			m_aSFXDataPool[iIndex].EffectFinished += actEffectFinished;
		} 
	}
	
	/// \brief Deregisters callback when particle system made by the manager is completed playing
	/// \brief Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void DeregisterFXFinish(SFXEnum eType, int iIndex, SFXData.SFXEvent actEffectFinished) {
		if (iIndex >= 0 && iIndex < Size) {
			m_aSFXDataPool[iIndex].EffectFinished -= actEffectFinished;
		} 
	}
	
	/// \brief Registers callback when particle system made by the manager is completed playing and
	/// \brief it passes the index of the particle system as a parameter. Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void RegisterFXFinish(SFXEnum eType, ref int iIndex, SFXData.SFXEventWithValue actEffectFinished) {
		if (iIndex >= 0 && iIndex < Size) {
			m_aSFXDataPool[iIndex].EffectFinishedWithValue += actEffectFinished;
		} 
	}
	
	/// \brief Deregisters callback when particle system made by the manager is completed playing and
	/// \brief it passes the index of the particle system as a parameter. Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void DeregisterFXFinish(SFXEnum eType, ref int iIndex, SFXData.SFXEventWithValue actEffectFinished) {
		if (iIndex >= 0 && iIndex < Size) {
			m_aSFXDataPool[iIndex].EffectFinishedWithValue -= actEffectFinished;
		} 
	}

	public GameObject[] GetAllSFX() {
		GameObject[] oGos = new GameObject[Size];
		for(int i = 0; i < Size; ++i) {
			oGos[i] = m_aSFXDataPool[i].gameObject;
		}
		return oGos;
	}
	
	public GameObject GetSFX(int iIndex) {
		if (iIndex >= 0 && iIndex < Size) {
			return m_aSFXDataPool[iIndex].gameObject;
		}
		return null;
	}
	#endregion
}
