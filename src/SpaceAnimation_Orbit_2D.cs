/*
 * Planar version of SpaceAnimation_Orbit. It offsets the center only in x and y, and orbits about
 * the z axis, so the object stays at its starting z. It pauses and resumes on GameManager events,
 * and keeps its local rotation fixed.
 */
using UnityEngine;

public class SpaceAnimation_Orbit_2D : MonoBehaviour
{
	[SerializeField]
	protected float m_fMinOrbitRadius = 0.5f;
	[SerializeField]
	protected float m_fMaxOrbitRadius = 5.0f;
	[SerializeField]
	protected float m_fMinOrbitSpeed = 0.005f;
	[SerializeField]
	protected float m_fMaxOrbitSpeed = 0.1f;
	
	protected Vector3 m_vOrbitCenter = Vector3.zero;
	protected Vector3 m_vOrbitUp = Vector3.up;
	
	protected float m_fSpeed = 0.0f;
	
	protected bool m_bPaused = false;
	
	private Quaternion m_qRotationToKeep;
	
	
	
	protected virtual void Start()
	{
		float randRadius = Random.Range(m_fMinOrbitRadius, m_fMaxOrbitRadius);
		m_fSpeed = Random.Range(m_fMinOrbitSpeed, m_fMaxOrbitSpeed);
		
		// Offset is at most randRadius from the start position, in x and y only; z keeps the
		// object's own value.
		Vector2 random2DVector = randRadius * Random.insideUnitCircle;
		m_vOrbitCenter = transform.position;
		m_vOrbitCenter.x += random2DVector.x;
		m_vOrbitCenter.y += random2DVector.y;
		// An axis along z keeps the orbit in the x-y plane; the minus sign sets the direction of
		// travel.
		m_vOrbitUp = -Vector3.forward;
		
		m_qRotationToKeep = transform.localRotation;
	}
	
	protected virtual void OnEnable()
	{
		GameManager.Instance.OnPause			+= OnPause;
		GameManager.Instance.OnTacticalPause	+= OnPause;
		
		GameManager.Instance.OnUnpause			+= OnResume;
		GameManager.Instance.OnTacticalUnpause	+= OnResume;
	}
	
	protected virtual void OnDisable()
	{
		if (GameManager.IsAvailable)
		{
			GameManager.Instance.OnPause			-= OnPause;
			GameManager.Instance.OnTacticalPause	-= OnPause;
			
			GameManager.Instance.OnUnpause			-= OnResume;
			GameManager.Instance.OnTacticalUnpause	-= OnResume;
		}
	}
	
	protected virtual void Update()
	{
		if (m_bPaused)
			return;
		
		// RotateAround takes degrees, so speed is in degrees per second, e.g. 0.1 gives 1 degree
		// every 10 seconds.
		transform.RotateAround(m_vOrbitCenter, m_vOrbitUp, (m_fSpeed * Time.deltaTime));
		
		// Restores the rotation that RotateAround changes, so the sprite keeps its facing while it
		// circles.
		transform.localRotation = m_qRotationToKeep;
	}
	
	protected virtual void OnPause()
	{
		m_bPaused = true;
	}
	
	protected virtual void OnResume()
	{
		m_bPaused = false;
	}
}
