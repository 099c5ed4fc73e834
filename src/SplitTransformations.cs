/*
 * A scene-wide table of where split enemies land. Each Split entry pairs an enemy type with two
 * circle indices, a path element index in each circle and the name of a point object. GetSplit
 * hands out the first unused entry for a type and marks it used, so each entry serves one split
 * until ResetSplits clears the flags when GameManager raises OnMatchStarted. GetPathElement
 * resolves the circles and path elements through CirclesManager, and GetPoinOnPath goes on to find
 * the named point objects.
 */
using UnityEngine;

public class SplitTransformations : MonoBehaviour
{
    [System.Serializable]
    public class Split
    {
        [SerializeField] EnemyManager.eEnemyType m_eSplitType;        

        /// <summary>
        /// Parallel two-element arrays: index 0 is the first child's landing data, index 1 the
        /// second's.
        /// </summary>
        [SerializeField] public int[] m_aoNextSplitEnemies_Circle = new int[2];
        [SerializeField] public int[] m_aoNextSplitEnemies_PathElement = new int[2];
        [SerializeField] public string[] m_aoNextSplitEnemies_PointOnPath = new string[2];
        
        /// <summary>
        /// Set by GetSplit and cleared only by ResetSplits.
        /// </summary>
        bool m_bUsed;

        public void SetUsed(bool bUsed)
        {
            m_bUsed = bUsed;
        }

        public bool CheckSplitType(EnemyManager.eEnemyType eType)
        {
            return (m_eSplitType == eType);
        }

        public GameObject[] GetPoinOnPath()
        {
            Circle[] circles = new Circle[2];
            circles[0] = Singleton<CirclesManager>.Instance.GetCircle(m_aoNextSplitEnemies_Circle[0]);
            circles[1] = Singleton<CirclesManager>.Instance.GetCircle(m_aoNextSplitEnemies_Circle[1]);

            PathElement[] pathElement = new PathElement[2];
            pathElement[0] = circles[0].GetPathElement(m_aoNextSplitEnemies_PathElement[0]);
            pathElement[1] = circles[1].GetPathElement(m_aoNextSplitEnemies_PathElement[1]);           

            GameObject[] pointOnPath = new GameObject[2];

            for (int i = 0; i < pointOnPath.Length; ++i)
            {
                bool bFound = false;
                // Searches the path element's children for an exact name match and stops at the
                // first.
                for (int j = 0; j < pathElement[i].transform.childCount && bFound == false; ++j)
                {
                    if (pathElement[i].transform.GetChild(j).gameObject.name.Equals(m_aoNextSplitEnemies_PointOnPath[i]))
                    {
                        pointOnPath[i] = pathElement[i].transform.GetChild(j).gameObject;
                        bFound = true;
                    }
                }
                //no childs, the point must me searched at the same level
                if (pathElement[i].transform.childCount == 0)
                {
                    // Siblings are searched under the path element's parent, again taking the
                    // first match.
                    GameObject parent = pathElement[i].transform.parent.gameObject;
                    for (int j = 0; j < parent.transform.childCount && bFound == false; ++j)
                    {
                        if (parent.transform.GetChild(j).gameObject.name.Equals(m_aoNextSplitEnemies_PointOnPath[i]))
                        {
                            pointOnPath[i] = parent.transform.GetChild(j).gameObject;
                            bFound = true;
                        }
                    }
                }
            }

            // Logs but still returns the array, which may hold null entries.
            if (pointOnPath[0] == null || pointOnPath[1] == null)
            {
                Debug.LogError ("GetPoinOnPath Path object not found!! ");
            }

            return pointOnPath;
         }

        public PathElement[] GetPathElement()
        {
            Circle[] circles = new Circle[2];
            circles[0] = Singleton<CirclesManager>.Instance.GetCircle(m_aoNextSplitEnemies_Circle[0]);
            circles[1] = Singleton<CirclesManager>.Instance.GetCircle(m_aoNextSplitEnemies_Circle[1]);

            PathElement[] pathElement = new PathElement[2];
            pathElement[0] = circles[0].GetPathElement(m_aoNextSplitEnemies_PathElement[0]);
            pathElement[1] = circles[1].GetPathElement(m_aoNextSplitEnemies_PathElement[1]);

            return pathElement; 
        }

        public bool bUsed
        {
            get { return m_bUsed; }
        }
    }

    [SerializeField] Split[] m_aoSplit;

    void OnEnable()
    {
        // Subscribes while enabled; OnDisable unsubscribes only if GameManager is still available.
        GameManager.Instance.OnMatchStarted += ResetSplits;
    }

    void OnDisable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnMatchStarted -= ResetSplits;
        }
    }

    void ResetSplits()
    {
        for (int i = 0; i < m_aoSplit.Length; ++i)
        {
            m_aoSplit[i].SetUsed(false);
        }
    }

    public Split GetSplit(EnemyManager.eEnemyType eType)
    {
        for (int i = 0; i < m_aoSplit.Length; ++i)
        {
            // The first matching unused entry wins; null comes back when none is configured or all
            // are used.
            if (m_aoSplit[i].CheckSplitType(eType) == true && m_aoSplit[i].bUsed == false)
            {
                m_aoSplit[i].SetUsed(true);

                return m_aoSplit[i];
            }
        }
        return null;
    }
}
