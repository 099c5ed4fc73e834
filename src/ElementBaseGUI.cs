/*
 * Base component for pooled GUI slot elements. Setup stores the integer type handed over by the
 * slot containers, GetElementType returns it, and subclasses override the empty virtual hooks.
 */
using UnityEngine;

public class ElementBaseGUI : MonoBehaviour
{
	[SerializeField] protected sGUIImage m_oElementImage;

	protected int m_iType;

	protected bool m_bRegisteredEvents = false;

	//
	// PUBLIC METHODS
	//
	#region PUBLIC METHODS
	public virtual void Setup( int iType )
	{
		m_iType = iType;	
	}

	#region Getters / Setters
	public int GetElementType()
	{
		return m_iType;
	}
	#endregion

	#endregion

	//
	// PROTECTED METHODS
	//
	#region PROTECTED METHODS
	protected virtual void InitialSetup(){ }
	#endregion

	//
	// MONOBEHAVIOUR CALLS
	//
	#region MONOBEHAVIOUR CALLS
	protected virtual void OnDisable()
	{
	}

	protected virtual void OnApplicationQuit()
	{
	}
	#endregion
}
