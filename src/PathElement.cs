/*
 * Holds a normal and an alternative sequence of path objects. It hands them out in alternation and
 * finds which sequence holds a given point, and at what index.
 */
using UnityEngine;

public class PathElement : MonoBehaviour {
    public GameObject[] m_aoPathObj;
    public GameObject[] m_aoPathObj_Alternative;

    /// <summary>
    /// Starts true, so the first GetPathType call returns the normal path and each call then flips
    /// it: normal, alternative, normal. An empty alternative array makes every call return the
    /// normal path.
    /// </summary>
    private bool m_bIsOnNormalPath = true;
	
    public GameObject[] GetPathType()
    {
        if (m_bIsOnNormalPath || m_aoPathObj_Alternative.Length == 0)
        {
            m_bIsOnNormalPath = false;
            return m_aoPathObj;
        }

        m_bIsOnNormalPath = true;
        return m_aoPathObj_Alternative;
    }

    public GameObject[] GetPathFromPoint(GameObject oPoint)
    {
        for (int i = 0; i < m_aoPathObj.Length; i++)
        {
            if (m_aoPathObj[i] == oPoint)
            {
                return m_aoPathObj;
            }
        }

        if (m_aoPathObj_Alternative != null)
        {
            for (int i = 0; i < m_aoPathObj_Alternative.Length; i++)
            {
                if (m_aoPathObj_Alternative[i] == oPoint)
                {
                    return m_aoPathObj_Alternative;
                }
            }
        }

        return null;
    }

    public int GetIndexOfPathFromPoint(GameObject oPoint)
    {
        for (int i = 0; i < m_aoPathObj.Length; i++)
        {
            if (m_aoPathObj[i] == oPoint)
            {
                return i;
            }
        }

        if (m_aoPathObj_Alternative != null)
        {
            for (int i = 0; i < m_aoPathObj_Alternative.Length; i++)
            {
                if (m_aoPathObj_Alternative[i] == oPoint)
                {
                    return i;
                }
            }
        }

        // Reached when the point is in neither array.
        return 0;
    }
}
