using UnityEngine;

public class StartSubTowerMenu : HorizontalDynamicSlotGUI<SubTowerStartGUI>
{
	#region Attributes
	
	/// <summary>
	/// Nine slots need at most eight joints, one between each neighbouring pair.
	/// </summary>
	private const int m_kiMaxTowerSlot = 9;
	private const int m_kiMaxJoint = m_kiMaxTowerSlot-1;
	private int m_iMinSubTowerMenuPixelPos = 180;
	private const int m_kiOffsetPixelPos = 180;
	
	[SerializeField]
	private sGUIImage m_oJoint;
	[SerializeField]
	private sGUIImage m_oJointUp;
	[SerializeField]
	private sGUICanvas m_oMoveCanvas;
	
	[SerializeField]
	private GameObject m_oGUICamera;
	
	private GameObject[] m_aoJointPool;
	
	/// <summary>
	/// The index of the extra tower slot pool. It's the last selected extra tower slot in StartTowerMenu
	/// </summary>
	private int m_iIndexExtraPool;
	
	private StartMenu m_oStartMenu;
	private StartTowerMenu m_oStartTowerMenu;
	
	#endregion

	#region MonoBehaviour interface
	protected override void Start()
	{
		// This is set before base.Start runs.
		m_iSlotPoolNumber = m_kiMaxTowerSlot;
		m_oStartMenu = gameObject.GetComponent<StartMenu>();
		m_oStartTowerMenu = gameObject.GetComponent<StartTowerMenu>();
		CreateJointPool();
		base.Start();
	}
	#endregion
	
	#region Public methods
	public override void Show ()
	{
		// Show subscribes Hide and Hide removes it. Removal works because delegates are equal when
		// they share the same target and method. Calling Show twice without Hide subscribes twice.
		m_oStartMenu.OnHideStartMenu += new System.Action(Hide);
		
		// UpdateSubSlot is only valid after SetIndexExtraPool has been called since the last Show.
		m_iIndexExtraPool = -1;
		base.Show();
		// Joints must be placed before MoveSubTowerMenu, which reads their active state and
		// positions.
		ShowJoints();
		SetJointUpPosition();
		MoveSubTowerMenu();
	}
	
	public override void Hide ()
	{
		m_oStartMenu.OnHideStartMenu -= new System.Action(Hide);
		HideJoints();
		base.Hide();
	}
	
	public void SetIndexExtraPool(GameObject obj)
	{
		m_iIndexExtraPool = IndexFromPool(obj);
	}
	
	public void UpdateSubSlot(int iType)
	{
		m_aoSlotPool[m_iIndexExtraPool].Setup(iType);
	}
	#endregion
	
	#region Local methods
	
	private void ShowJoints()
	{
		// Joint i-1 sits midway between slots i-1 and i. For example, slots at x=0 and x=2 give a
		// joint at x=1. There must be no more than nine slot positions, or the joint index passes
		// the end of the pool.
		for(int i = 1; i < m_av3SlotPos.Length; ++i)
		{
			m_aoJointPool[i-1].SetActive(true);
			Vector3 jointPos = (m_av3SlotPos[i-1] + m_av3SlotPos[i])*0.5f;
			// A small z offset separates the joint from the slot depth.
			jointPos.z += 0.001f;
			m_aoJointPool[i-1].transform.position = jointPos;
		}
	}
	private void HideJoints()
	{
		// This undoes the canvas shift applied by MoveSubTowerMenu.
		m_oMoveCanvas.transform.localPosition = Vector3.zero;
		for(int i = 0; i < m_aoJointPool.Length; ++i)
		{
			m_aoJointPool[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets the joint up position, just above the selected extra slot menu
	/// </summary>
	private void SetJointUpPosition()
	{
		Vector3 posJointUp = m_oJointUp.transform.position;		
		posJointUp.x = m_oStartTowerMenu.GetLastExtraSlotPressed().transform.position.x;
		m_oJointUp.transform.position = posJointUp;
	}
	
	/// <summary>
	/// Creates the joint pool
	/// </summary>
	private void CreateJointPool()
	{
		m_aoJointPool = new GameObject[m_kiMaxJoint];
		for(int i = 0; i < m_kiMaxJoint; ++i)
		{
			GameObject joint = Instantiate(m_oJoint.gameObject) as GameObject;
			joint.name = m_oJoint.name;
			joint.transform.parent = m_oJoint.transform.parent;
			m_aoJointPool[i] = joint;
		}
		// The template is hidden after cloning, so only the clones are ever shown.
		m_oJoint.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shifts the canvas so that one joint lines up with the pressed slot. The joint chosen is the
	/// one nearest the pressed side that still keeps the menu inside the screen margin.
	/// </summary>
	private void MoveSubTowerMenu()
	{
		sGUICanvas thisCanvas = m_oMoveCanvas;
		GameObject lastExtraSlotPressed = m_oStartTowerMenu.GetLastExtraSlotPressed();
		float centerPositionX = lastExtraSlotPressed.transform.position.x;
		Vector3 moveCanvasOffset = Vector3.zero;
		int index = 0;
		
		// Margins are defined for a 1024-pixel-wide screen and scaled. On a 2048-pixel screen the
		// right limit is 2048 - 180*2 = 1688.
		float coefOffset = (float)Screen.width/1024f;

		// An exact x of 0 means the centre slot was pressed.
		if(centerPositionX == 0) return; // Selected last position (center), so no need to move the menu
		
		if(centerPositionX > 0) //SubMenu to place on the right
		{
			// We find nearest joint to the right border
			bool bFinished = false;
			GameObject rightMostJoint = null;
			
			int indexEnd = 0;
			
			// Finds the last active joint: either the final joint in the pool, or the one just
			// before the first inactive one.
			for(int i = 0; i < m_aoJointPool.Length && rightMostJoint == null; ++i)
			{
				if(i == m_aoJointPool.Length-1 && m_aoJointPool[i].activeInHierarchy)
				{
					indexEnd = i;//The last joint is not in the right region, so it's not necessary to calculate that for each i.
					rightMostJoint = m_aoJointPool[i]; // Last one is the nearest joint from the right
				}
				else if(i != 0 && !m_aoJointPool[i].activeInHierarchy)
				{
					indexEnd = i-1; // The first is in the right region, so it's necessary to calculate the joint upper.
					rightMostJoint = m_aoJointPool[i-1]; // Nearest in hierarchy from the right
				}
			}
			// Starting from joint 0, the loop steps right until the shifted menu fits the right
			// limit or no joints remain.
			while (!bFinished)
			{
				Vector3 diff = rightMostJoint.transform.position - m_aoJointPool[index].transform.position;
				Vector3 newPositionExtraMenu = lastExtraSlotPressed.transform.position;
				newPositionExtraMenu.x += diff.x;
				Vector3 PixelPos = m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(newPositionExtraMenu);
				if(PixelPos.x <= Screen.width - m_kiOffsetPixelPos * coefOffset)// Right limit
				{
					bFinished = true;
				}
				else if(index + 1 <= indexEnd)
				{
					index++;
				}
				else
				{
					bFinished = true;
				}
			}			
		}
		else if(centerPositionX < 0) // SubMenu to place on the left
		{
			bool bFinished = false;
			// On the left side, the search starts from the last active joint and steps down
			// towards joint 0.
			GameObject leftMostJoint = m_aoJointPool[0];
			index = -1;
			for(int i = m_aoJointPool.Length-1; i >= 0 && index == -1; i--)
			{
				if(m_aoJointPool[i].activeInHierarchy) 
				{
					index = i; // Nearest joint to the left
				}
			}
			if(index == -1) index = 0;
			while (!bFinished)
			{
				Vector3 diff = m_aoJointPool[index].transform.position - leftMostJoint.transform.position;
				Vector3 newPositionExtraMenu = lastExtraSlotPressed.transform.position;
				newPositionExtraMenu.x -= diff.x;
				Vector3 PixelPos = m_oGUICamera.GetComponent<Camera>().WorldToScreenPoint(newPositionExtraMenu);
				// The left limit is 180 reference pixels, scaled the same way.
				if(PixelPos.x >= m_iMinSubTowerMenuPixelPos*coefOffset)// left limit
				{
					bFinished = true;
				}
				else if(index - 1 > -1)
				{
					index--;
				}
				else
				{
					bFinished = true;
				}
			}
		}
		// index now names the joint to align under the pressed slot. It is 0 when neither branch
		// ran.
		moveCanvasOffset = lastExtraSlotPressed.transform.position - m_aoJointPool[index].transform.position;
		Vector3 newPosition = thisCanvas.transform.position;
		newPosition.x += moveCanvasOffset.x;
		m_oMoveCanvas.transform.position = newPosition;
	}
	
	protected override void SetupSlotGUI ()
	{
		System.Collections.Generic.List<int> availableTowers = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> availableList = LevelsManager.Instance.GetAvailableTowerList();	
				
		for(int i = 0; i < 9; ++i)
		{
			// Tower ids are 0 to 8. A tower is a candidate if it is not already available and its
			// state is BUY or NOTBUY.
			if(!availableList.Contains(i) && (TowerXMLManager.Instance.GetTowerState(i) == TowerXMLManager.eTowerState.BUY || TowerXMLManager.Instance.GetTowerState(i) == TowerXMLManager.eTowerState.NOTBUY))
			{
				if(!m_oStartTowerMenu.GetExtraTowers().Contains(i))
				{
					if(TowerXMLManager.Instance.GetTowerState(i) == TowerXMLManager.eTowerState.BUY || TowerXMLManager.Instance.GetTowerState(i) == TowerXMLManager.eTowerState.NOTBUY)
					{
						availableTowers.Add(i);// available and non selected are the posibilities for extra slot
					}					
				}
			}
		}
		
		m_aiSlotAvailable = new int[availableTowers.Count];
		// GetOrder must return distinct values from 0 to 8. For example, towers 2 and 5 with
		// orders 1 and 0 become [5, 2].
		int[] array = new int[9]; // to set the order of the towers avalilable and non selected
		for(int i = 0; i < array.Length; ++i)
		{
			array[i] = -1;
		}
		for(int i = 0; i < availableTowers.Count; ++i)
		{
			array[TowerXMLManager.Instance.GetOrder(availableTowers[i])] = availableTowers[i];
		}
		int[] definitiveArray = new int[availableTowers.Count];
		int count = 0;
		for(int i = 0; i < array.Length; ++ i)
		{
			if(array[i] != -1)
			{
				definitiveArray[count] = array[i];
				count++;
			}
		}
		
		for(int i = 0; i < m_aiSlotAvailable.Length; ++i)
		{
			if(i < definitiveArray.Length)
			{
				m_aiSlotAvailable[i] = definitiveArray[i];
			}
		}
		
		m_iSlotNumber = m_aiSlotAvailable.Length;
		
		base.SetupSlotGUI();
	}
	#endregion
}
