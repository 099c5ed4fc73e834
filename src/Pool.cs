// A fixed set of clones of one object, under the same parent, handed out in turn (round robin) by GetNextElement.
using UnityEngine;

public class Pool
{
	private GameObject[]	m_aoElements;
	private int				m_iNextElementID	= 0;

	protected GameObject[] Elements { get { return m_aoElements; } }
	public int Size { get { return m_aoElements.Length; } }
	public int NextElementID { get { return m_iNextElementID; } }

	public Pool(GameObject oToClone, int iSize, bool bSetActive = false)
	{
		m_aoElements = new GameObject[iSize];
		for (int i = 0; i < iSize; ++i)
		{
			m_aoElements[i] = GameObject.Instantiate(oToClone) as GameObject;
			// Each clone gets the source's parent, so clones sit beside the original.
			m_aoElements[i].transform.parent = oToClone.transform.parent;
			m_aoElements[i].SetActive(bSetActive);
		}
	}

	public GameObject GetNextElement()
	{
		GameObject oElement = m_aoElements[m_iNextElementID];
		// Wraps round after the last element: size 3 gives 0, 1, 2, 0. An element is handed out
		// again even if it is still in use.
		m_iNextElementID = (m_iNextElementID + 1) % m_aoElements.Length;
		return oElement;
	}
}
