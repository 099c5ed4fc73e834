/*
 * Base class for menus that lay out a pool of cloned slot widgets. On Start it clones the prefab
 * m_iSlotPoolNumber times, lets the subclass measure the slot, and hides the canvas. Show then
 * switches the canvas on, deactivates every slot, and has the subclass position and activate the
 * first m_iSlotNumber slots. SetupSlot passes each active slot its entry from m_aiSlotAvailable.
 */
using UnityEngine;

public class BaseDynamicSlotGUI<T> : MonoBehaviour where T : ElementBaseGUI
{
	[SerializeField] protected T m_oSlotGUI_Prefab;
	[SerializeField] protected sGUICanvas m_oSlotGUI_Canvas;

	protected T[] m_aoSlotPool;
	/// <summary>
	/// Read once by CreatePool in Start; subclasses must set it before that, or the pool stays
	/// empty.
	/// </summary>
	protected int m_iSlotPoolNumber = 0;
	
	protected int[] m_aiSlotAvailable;
	/// <summary>
	/// Number of slots to show; it must not exceed the pool size or m_aiSlotAvailable's length,
	/// since both are indexed up to it.
	/// </summary>
	protected int m_iSlotNumber = 0;

	protected Vector3[] m_av3SlotPos;

	protected virtual void Start ()
	{
		// The pool must exist before Hide and before any Show, since both paths index it.
		CreatePool();
		CalculateInitialSlotValues();
		Hide();
	}

	//
	// PUBLIC METHODS
	//
	#region PUBLIC METHODS
	public virtual void Show()
	{
		m_oSlotGUI_Canvas.gameObject.SetActive(true);

		// Deactivating the whole pool first means slots left over from a larger previous layout
		// stay hidden.
		InitializeSlotGUI();
		SetupSlotGUI();
	}

	public virtual void Hide ()
	{
		m_oSlotGUI_Canvas.gameObject.SetActive(false);
	}
	
	public bool IsActive()
	{
		return m_oSlotGUI_Canvas.gameObject.activeInHierarchy;	
	}
	#endregion

	//
	// PROTECTED METHODS
	//
	#region PROTECTED METHODS
	protected virtual void SetupSlotGUI()
	{
		PositionAndActiveSlot();
	}

	protected virtual void PositionAndActiveSlot(){ }

	protected virtual void SetupSlot(int i)
	{
		m_aoSlotPool[i].Setup (m_aiSlotAvailable[i]);
	}

	protected virtual void InitializeSlotGUI()
	{
		foreach (var slot in m_aoSlotPool) 
		{
			slot.gameObject.SetActive(false);
		}
	}

	protected virtual void CalculateInitialSlotValues(){ }

	#region POOL
	private void CreatePool()
	{
		m_aoSlotPool = new T[m_iSlotPoolNumber];
		for(int i = 0; i < m_iSlotPoolNumber; i++)
		{
			GameObject instance = Instantiate(m_oSlotGUI_Prefab.gameObject) as GameObject;
			instance.name = m_oSlotGUI_Prefab.name;
			// Clones become siblings of the prefab, so they share its parent's transform.
			instance.transform.parent = m_oSlotGUI_Prefab.transform.parent;

			m_aoSlotPool[i] = instance.GetComponent<T>();
		}

		// The prefab only serves as a template and is hidden once the clones exist.
		m_oSlotGUI_Prefab.gameObject.SetActive(false);
	}

	protected int IndexFromPool(GameObject obj)
	{
		int iToReturn = -1;
		// Stops at the first match; returns -1 when the object is not one of the pooled slots.
		for(int i = 0; i < m_aoSlotPool.Length && iToReturn == -1; i++)
		{
			if(m_aoSlotPool[i].gameObject == obj)
			{
				iToReturn = i;
			}
		}
		return iToReturn;
	}
	#endregion
	#endregion

}
