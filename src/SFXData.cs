using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////////
/// \class SFXData
/// \brief Holds vital information for SFX that will be used as an emitter.
/////////////////////////////////////////////////////////////////////////////////////////////////////
public class SFXData : MonoBehaviour {

	public delegate void SFXEvent();
	public delegate void SFXEventWithValue(SFXEnum eType, ref int iIndex);

	/// \brief Indicates the type of this emitter, useful for the Manager to know the pool it
	/// belongs to.
	[SerializeField]
	private SFXEnum m_eEmitterType;

	/// \brief Number of elements that will be contained by the pool. Use this carefully,
	/// each copy of your SFX emitters will be active and consuming CPU resources.
	[SerializeField]
	private int m_iEmitterCount;

	/// \brief Reference to ParticleSystem attached.
	private ParticleSystem m_oPS;

	/// \brief Reference to ParticleEmitter attached.
	private ParticleEmitter m_oPE;
	
	/// \brief Keeps the original local position, when this emitter is requested in a pool, we move it to that position.
	private Vector3 m_v3InitPos;
	
	/// \brief Keeps the original local rotation, when this emitter is requested in a pool, we move it to that rotation.
	private Quaternion m_qInitRot;
	
	/// \brief Keeps the index within the pool of this emitter
	private int m_iIndexPool;

	/// \brief Useful to register for events from external objects
	public event SFXEventWithValue EffectFinishedWithValue;
	public event SFXEvent EffectFinished;

	/// \brief Take main references of the object attached to.
	void Awake() {
		// Either component may be missing. Update checks each for null, and with neither one the
		// emitter never deactivates itself.
		m_oPS = gameObject.GetComponent<ParticleSystem>();
		m_oPE = gameObject.GetComponent<ParticleEmitter>();
		// Captured in Awake, before any pool reparenting, so Deactivate can put the emitter back
		// in this same local pose under SFXManager.
		m_v3InitPos = gameObject.transform.localPosition;
		m_qInitRot = gameObject.transform.localRotation;
	}

	/// \brief Returns the EmitterType attached, used in pool creation.
	public SFXEnum EmitterType { get { return m_eEmitterType; } }

	/// \brief Returns the number of elements needed for this pool.
	public int EmitterCount { get { return m_iEmitterCount; } }

	/// \brief When created, set a number that identifies it within the matching pool.
	public int IndexPool { 
		set{ m_iIndexPool = value; }
	}
	
	/// \brief Check if it is done playing the particle to deactivate it.
	void Update() {
		// Triggers on the first frame the system has no live particles, or the legacy emitter has
		// stopped emitting.
		if((m_oPS != null && !m_oPS.IsAlive()) || (m_oPE != null && !m_oPE.emit))
			Deactivate();
	}

	/// \brief Deactivate this emitter, resetting local position and rotation.
	/// \brief Set as a child of SFXManager, we'll laterly can reposition it, and play again.
	public void Deactivate() {
		// Events fire before reparenting and deactivation, so handlers still see the emitter where
		// it played. The index goes by ref, so a handler can overwrite it.
		if (EffectFinishedWithValue != null) {
			EffectFinishedWithValue( m_eEmitterType, ref m_iIndexPool );
		}
		if (EffectFinished != null) {
			EffectFinished();
		}
		gameObject.transform.parent = Singleton<SFXManager>.Instance.transform;
		gameObject.transform.localPosition = m_v3InitPos;
		gameObject.transform.localRotation = m_qInitRot;
		// This is the last step. Once the emitter is inactive, Update stops running until the pool
		// activates it again.
		gameObject.SetActive(false);
	}
}
