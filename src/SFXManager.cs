using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/////////////////////////////////////////////////////////////////////////////////////////////////////
/// \class SFXManager
/// \brief Manage all managed graphic effects in this scene using object pools.
/// \brief Note that this is a scene singleton, your SFX GameObjects MUST be tagged as SFX in order to be collected on SFXManager Start().
/// \brief More importantly, each SFX MUST have attached SFXData, this will ensure to let the manager know what type it is to know to what
/// \brief pool it belongs to.
/////////////////////////////////////////////////////////////////////////////////////////////////////
public class SFXManager : Singleton<SFXManager> {
	// Dictionary of SFXPools, each SFXPool pool contains particle emitters and systems. Each one of them is accesed by type.
	private Dictionary<SFXEnum, SFXPool> m_dPools;
	
	/// \brief Collect SFX managed by this manager and store them in a SFXPool.
	void Start () {
		
		//Clear up just in case
		if(m_dPools != null) {
			m_dPools.Clear();
		}
		
		m_dPools = new Dictionary<SFXEnum, SFXPool>();
		// FindGameObjectsWithTag returns only active objects, so inactive SFX templates are not
		// pooled.
		GameObject[] list = GameObject.FindGameObjectsWithTag("SFX");
		
		//Iterate through founded SFX and store them on a SFXPool based on the type of the SFX.
		foreach (var obj in list) {
			// Objects without SFXData are logged and left out of any pool.
			SFXData emitter = obj.GetComponent<SFXData>();
			if(emitter != null) {
				SFXEnum type = emitter.EmitterType;
				// EmitterCount on the template sets how many instances the pool gets.
				int poolSize = emitter.EmitterCount;
				// Create one pool for each SFX object in the scene
				CreateSFXPool(obj, type, poolSize);
			}
			else {
				Debug.LogWarning("SFXManager - Start(). Cannot find SFXData inside: " + obj.name);
			}
		}
	}
	
	/// \brief Plays a SFX on an specific position.
	///
	/// \param SFXEnum eType Type of SFX to play.
	/// \param Vector3 vPos Position in world-space where the SFX will be played.
	/// \param Transform oParent parent to attach our SFX inmediately after playing it.
	/// \param bool bLoop Whether to loop the SFX or not.
	public int Play(SFXEnum eType, Vector3 vPos, Transform oParent, bool bLoop) {
		// m_dPools is built in Start, so calls before then throw on the null dictionary. Returns
		// -1 when the type has no pool; otherwise an index for the per-element calls below.
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].Play(vPos, oParent, null, bLoop);
		} else {
			Debug.LogWarning("SFXManager - Play(). No pool available for " + eType);
			return -1;
		}
	}
	
	/// \brief Plays a SFX on an specific position.
	///
	/// \param SFXEnum eType Type of SFX to play.
	/// \param Vector3 vPos Position in world-space where the SFX will be played.
	/// \param bool bLoop Whether to loop the SFX or not.
	public int Play(SFXEnum eType, Vector3 vPos, bool bLoop = false) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].Play(vPos, null, null, bLoop);
		} else {
			Debug.LogWarning("SFXManager - Play(). No pool available for " + eType);
			return -1;
		}
	}

	/// \brief Plays a SFX on an specific position.
	///
	/// \param SFXEnum eType Type of SFX to play.
	/// \param bool bLoop Whether to loop the SFX or not.
	/// \param Vector3 vPos Position in world-space where the SFX will be played.
	/// \param Hashtable oHash Variables you can modify per SFX basis. So far only ParticleSystems can be modified.
	public int Play(SFXEnum eType, Vector3 vPos, Hashtable oHash, bool bLoop) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].Play(vPos, null, oHash, bLoop);
		} else {
			Debug.LogWarning("SFXManager - Play(). No pool available for " + eType);
			return -1;
		}
	}

	/// \brief Plays a SFX on an specific position.
	///
	/// \param SFXEnum eType Type of SFX to play.
	/// \param Vector3 vPos Position in world-space where the SFX will be played.
	/// \param Transform oParent parent to attach our SFX inmediately after playing it.
	/// \param Hashtable oHash Variables you can modify per SFX basis. So far only ParticleSystems can be modified.
	/// \param bool bLoop Whether to loop the SFX or not.
	public int Play(SFXEnum eType, Vector3 vPos, Transform oParent, Hashtable oHash, bool bLoop) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].Play(vPos, oParent, oHash, bLoop);
		} else {
			Debug.LogWarning("SFXManager - Play(). No pool available for " + eType);
			return -1;
		}
	}
	
	/// \brief Plays a SFX on an specific position.
	///
	/// \param SFXEnum eType Type of SFX to play.
	/// \param bool bLoop Whether to loop the SFX or not.
	public int Play(SFXEnum eType, bool bLoop) {
		// Plays at the manager's own position.
		return Play(eType, gameObject.transform.position, bLoop);
	}

	/// \brief Wrapper function to simulate a linkedlist structure. You do not need to call this method directly.
	/// \brief Useful for SFX modification.
	public static Hashtable Hash(params object[] args) {
		// Keys and values alternate: Hash("a", 1, "b", 2) gives two entries, read at i = 0 and 2.
		Hashtable hashTable = new Hashtable(args.Length/2);

		// An odd count returns null instead of a partial table.
		if (args.Length %2 != 0) {
			Debug.LogError("SFXManager Error: Hash requires an even number of arguments!");
			return null;
		} else{
			for(int i = 0; i < args.Length-1; i+= 2){
				hashTable.Add(args[i], args[i+1]);
			}
		}
		return hashTable;
	}
	
	/// \brief Indicates if the SFX is playing. It may report false positives.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iElement particular SFX to ask for.
	public bool IsPlaying(SFXEnum eType, int iElement) {
		// Unknown types return false without a warning, unlike Stop or Pause.
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].IsPlaying(iElement);
		} 
		return false;
	}
	
	/// \brief Indicates if the SFX is alive. It may report false positives.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iElement particular SFX to ask for.
	public bool IsAlive(SFXEnum eType, int iElement) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].IsAlive(iElement);
		} 
		return false;
	}
	
	/// \brief Stops the SFX. It will slowly stop the SFX, waiting that every single particle is dead. Save it with the DestroyWhenFinished script.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iElement particular SFX to ask for.
	/// \param bool bNow frozen stop. do not want to wait until that all particles are dead.
	public void Stop(SFXEnum eType, int iElement, bool bNow = false) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].Stop(iElement, bNow);
		} else {
			Debug.LogWarning("SFXManager - Stop(). No pool available for " + eType);
		}
	}
	
	/// \brief Pauses the SFX. It will remain its state where it was so you could resume it afterwards.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iElement particular SFX to ask for.
	public void Pause(SFXEnum eType, int iElement) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].Pause(iElement);
		} else {
			Debug.LogWarning("SFXManager - Stop(). No pool available for " + eType);
		}
	}
	
	/// \brief Unpauses the SFX. It will return to its previous state.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iElement particular SFX to ask for.
	public void Unpause(SFXEnum eType, int iElement) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].Unpause(iElement);
		} else {
			Debug.LogWarning("SFXManager - Unpause(). No pool available for " + eType);
		}
	}
	
	/// \brief Pauses all SFX of that type. It will remain its state where it was so you could resume it afterwards.
	///
	/// \param SFXEnum eType Type of all SFX to ask for.
	public void PauseAll(SFXEnum eType) {
		// Children are included by default.
		PauseAll(eType, true);
	}

	/// \brief Pauses all SFX of that type. It will remain its state where it was so you could resume it afterwards.
	///
	/// \param SFXEnum eType Type of all SFX to ask for.
	/// \param bool bWithChildren Whether to consider children or not.
	public void PauseAll(SFXEnum eType, bool bWithChildren) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].PauseAll(bWithChildren);
		} else {
			Debug.LogWarning("SFXManager - Pause(). No pool available for " + eType);
		}
	}

	/// \brief Unpauses all SFX of that type.It will return to its previous state.
	///
	/// \param SFXEnum eType Type of all SFX to ask for.
	public void UnpauseAll(SFXEnum eType) {
		UnpauseAll(eType, true);
	}

	/// \brief Unpauses all SFX of that type.It will return to its previous state.
	///
	/// \param SFXEnum eType Type of all SFX to ask for.
	/// \param bool bWithChildren Whether to consider children or not.
	public void UnpauseAll(SFXEnum eType, bool bWithChildren) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].UnpauseAll(bWithChildren);
		} else {
			Debug.LogWarning("SFXManager - Unpause(). No pool available for " + eType);
		}
	}

	/// \brief Stops all SFX of that type. It will slowly stop the SFX, waiting that every single particle is dead. Save it with the DestroyWhenFinished script.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	public void StopAll(SFXEnum eType) {
		// Stops gradually by default, letting live particles finish.
		StopAll(eType, false);
	}
	
	/// \brief Stops all SFX of that type. It will slowly stop the SFX, waiting that every single particle is dead. Save it with the DestroyWhenFinished script.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param bool bNow frozen stop. do not want to wait until that all particles are dead.
	public void StopAll(SFXEnum eType, bool bNow) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].StopAll(bNow);
		} else {
			Debug.LogWarning("SFXManager - Stop(). No pool available for " + eType);
		}
	}

	/// \brief Registers callback when particle system made by the manager is completed playing
	/// \brief Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void RegisterFXFinish(SFXEnum eType, int iIndex, SFXData.SFXEvent actEffectFinished) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].RegisterFXFinish(eType, iIndex, actEffectFinished);
		} else {
			Debug.LogWarning("SFXManager - RegisterFX(). No pool available for " + eType);
		}
	}

	/// \brief Deregisters callback when particle system made by the manager is completed playing
	/// \brief Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void DeregisterFXFinish(SFXEnum eType, int iIndex, SFXData.SFXEvent actEffectFinished) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].DeregisterFXFinish(eType, iIndex, actEffectFinished);
		} else {
			Debug.LogWarning("SFXManager - DeregisterFX(). No pool available for " + eType);
		}
	}

	/// \brief Registers callback when particle system made by the manager is completed playing and
	/// \brief it passes the index of the particle system as a parameter. Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void RegisterFXFinish(SFXEnum eType, ref int iIndex, SFXData.SFXEventWithValue actEffectFinished) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].RegisterFXFinish(eType, ref iIndex, actEffectFinished);
		} else {
			Debug.LogWarning("SFXManager - RegisterFX(). No pool available for " + eType);
		}
	}

	/// \brief Deregisters callback when particle system made by the manager is completed playing and
	/// \brief it passes the index of the particle system as a parameter. Made for particle systems only.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param actEffectFinished Function to be called back when particle system was played.
	public void DeregisterFXFinish(SFXEnum eType, ref int iIndex, SFXData.SFXEventWithValue actEffectFinished) {
		if (m_dPools.ContainsKey(eType)) {
			m_dPools[eType].DeregisterFXFinish(eType, ref iIndex, actEffectFinished);
		} else {
			Debug.LogWarning("SFXManager - DeregisterFX(). No pool available for " + eType);
		}
	}
	
	/// \brief Returns the array of GameObject that belongs to a SFX type pool.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	public GameObject[] GetAllSFX(SFXEnum eType) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].GetAllSFX();
		} else {
			Debug.LogWarning("SFXManager - GetAllSFX(). No pool available for " + eType);
			// Null when the type has no pool; callers must check.
			return null;
		}
	}
	
	/// \brief Returns the GameObject that belongs to a SFX type pool.
	///
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iIndex Index of the SFX to play.
	public GameObject GetSFX(SFXEnum eType, int iIndex) {
		if (m_dPools.ContainsKey(eType)) {
			return m_dPools[eType].GetSFX(iIndex);
		} else {
			Debug.LogWarning("SFXManager - GetSFX(). No pool available for " + eType);
			return null;
		}
	}
	
	/// \brief Create a SFXPool.
	///
	/// \param GameObject oReference Game object to clone
	/// \param SFXEnum eType Type of SFX to ask for.
	/// \param int iPoolSize How many elements the pool will have.
	private void CreateSFXPool(GameObject oReference, SFXEnum eType, int iPoolSize) {
		// Only the first object of each type becomes a pool; which one is first depends on the
		// order FindGameObjectsWithTag returns.
		if(!m_dPools.ContainsKey(eType)) {
			m_dPools.Add(eType, new SFXPool(oReference, iPoolSize, false));
		} else {
			Debug.LogWarning("SFXManager - CreateSFXPool(). Trying to create again a pool for " + eType);
		}
	}
}
