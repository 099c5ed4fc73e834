/*
 * A singleton that keeps, for each level, the array of Circle components and turns pointer input
 * into StartTouchingCircle and StopTouchingCircle calls. Circles add themselves through
 * RegisterCircle, which uses the level index set by LoadCirclesForSelectedLevel. On each Update,
 * while the match is active and neither paused nor blocked for interface, it first releases
 * circles whose finger or mouse button has lifted; then, if any circle is free, it raycasts the
 * new touch or click against layer 9 to grab one. GameManager events drive pause, reset and match
 * end.
 */
using UnityEngine;
using System.Collections.Generic;

public class CirclesManager : Singleton<CirclesManager>
{
    /// <summary>
    /// During the tutorial only circle 0 can be grabbed, and it is armed with m_iRotationToReach
    /// through WarnWhenReach.
    /// </summary>
    private const int m_iCircleToRotateOnTutorial = 0;
    private const int m_iRotationToReach = -90;
    /// <summary>
    /// Layer mask with only layer 9 set; the raycasts ignore every other layer.
    /// </summary>
    private const int m_ciCircleLayer = 1 << 9;

    [System.Serializable]
    public class LevelCircles
    {
        /// <summary>
        /// Indexed by Circle.m_iCircleIndex - 1 and filled at runtime by RegisterCircle.
        /// </summary>
        public Circle[] m_ascpCircles;
        public TextAsset m_oLevelXML;
    }
	
	protected static string m_sName = "CirclesManager";

	public LevelCircles[] m_aoLevelCircles;
	public AnimationCurve m_oMovementPitchCurve;
	
	private int m_iTotNumOfCircles = 0;
	private int m_iCurrentLevel = 0;
	
	private bool m_bIsActive = false;
    private bool m_bIsPaused = false;

    /// <summary>
    /// Set in Start for mobile platforms; it chooses between finger tracking and the left mouse
    /// button.
    /// </summary>
    private bool m_bUseMultiTouch = false;
    /// <summary>
    /// Parallel lists: entry i of the finger list is the finger holding the circle at entry i here.
    /// Mouse mode fills only this list and uses its first entry.
    /// </summary>
    private List<int> m_aiActiveCircles = new List<int>();
    private List<int> m_aiCircleTouchFingerID = new List<int>();
    /// <summary>
    /// Set by DiscardTouch and cleared by RestoreTouch; it blocks input alongside m_bIsPaused.
    /// </summary>
    private bool m_bPausedForInterface = false;

    private bool m_bRunCircleTutorial = false;

    public delegate void TutorialCircle();
    public event TutorialCircle OnRotationTutorialFinished;

    void Start()
    {
        m_bUseMultiTouch = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.BlackBerryPlayer || Application.platform == RuntimePlatform.IPhonePlayer);
    }

	void Update ()
	{
		// Releases are checked before grabs so that a circle freed this frame counts as free;
		// grabs are skipped when every circle is already held.
		if( !m_bIsActive || m_bIsPaused || m_bPausedForInterface )
			return;

        CheckStopTouch();

		if( m_aiActiveCircles.Count < m_iTotNumOfCircles )
			CheckTouchOnCircle();
	}

    /// <summary>
    /// These subscriptions are undone in OnDisable, which unsubscribes only while GameManager
    /// reports it is available.
    /// </summary>
    void OnEnable()
    {
        GameManager.Instance.OnMatchFinished += MatchFinished;
        GameManager.Instance.OnRestartMatch += ResetCircles;
        GameManager.Instance.OnPause += Pause;
        GameManager.Instance.OnUnpause += UnPause;
    }

    protected override void OnDisable()
    {
        if (GameManager.IsAvailable)
        {
            GameManager.Instance.OnMatchFinished -= MatchFinished;
            GameManager.Instance.OnRestartMatch -= ResetCircles;
            GameManager.Instance.OnPause -= Pause;
            GameManager.Instance.OnUnpause -= UnPause;
        }

        base.OnDisable();
    }

    protected override void OnDestroy()
    {
        // Runs only in play mode, so the circle arrays set up in the editor are not cleared
        // outside play.
        if (Application.isPlaying)
        {
            for (int k = 0; k < m_aoLevelCircles.Length; ++k)
            {
                for (int i = 0; i < m_aoLevelCircles[k].m_ascpCircles.Length; ++i)
                {
                    m_aoLevelCircles[k].m_ascpCircles[i] = null;
                }
 
                m_aoLevelCircles[k].m_ascpCircles = null;
            }
        }

        base.OnDestroy();
    }
	
	public void Pause()
	{
        m_bIsPaused = true;
	}
	
	public void UnPause()
	{
        m_bIsPaused = false;
	}

	/// <summary>
	/// Reads the circle count and level index from LevelsManager; m_iCurrentLevel must be set this
	/// way before circles register. When slot 0 already holds circles, the current level's slot is
	/// pointed at that same array.
	/// </summary>
	public void LoadCirclesForSelectedLevel()
	{
        m_iTotNumOfCircles = LevelsManager.Instance.GetLevelNumOfCircles();
        m_iCurrentLevel = LevelsManager.Instance.GetCurrentLevel();

        if( m_aoLevelCircles[0].m_ascpCircles != null)
        {
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles = m_aoLevelCircles[0].m_ascpCircles;
        }
	}
    
    /// <summary>
    /// m_iCircleIndex is one-based, and the array is sized to the largest index seen. For example,
    /// with a length-1 array, registering index 2 creates a length-2 array, copies only element 0
    /// across and stores the new circle at 1; if the first registration is index 2, slot 0 is left
    /// empty.
    /// </summary>
    public void RegisterCircle( Circle oCircle )
    {
        if (m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles == null)
        {
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles = new Circle[oCircle.m_iCircleIndex];
        }
        else if (m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length < oCircle.m_iCircleIndex )
        {
            Circle circleFromLevel0 = m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[0];
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles = new Circle[oCircle.m_iCircleIndex];
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[0] = circleFromLevel0;
        }

        int iIndex = oCircle.m_iCircleIndex - 1;

        // The old parent is kept so it can be destroyed once this circle, now moved under the
        // manager, was its last child.
        Transform parentTransform = oCircle.gameObject.transform.parent;
        oCircle.gameObject.transform.parent = this.transform;

        m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iIndex] = oCircle;
        // Centring the player base and activating the slot manager both need the circle to be
        // stored first; the slot manager gets the zero-based index.
        m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iIndex].SetCenterPosition();

        SlotsManager oSlotMananger = m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iIndex].gameObject.GetComponent<SlotsManager>();
        oSlotMananger.ActivateSlotsManager(iIndex);
       
        if (parentTransform.childCount == 0)
        {
            Object.Destroy(parentTransform.gameObject);
        }
    }

    /// <summary>
    /// An index past the end returns null; a negative index is not handled.
    /// </summary>
    public Circle GetCircle( int fIndex )
    {
        if( fIndex < m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length )
            return m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[fIndex];
        
        return null;
    }
	
	public int GetNumOfCircles()
	{
		return m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length;
	}

    public void StartMatch()
    {
        m_bIsActive = true;
        m_bIsPaused = false;
        m_bPausedForInterface = false;
    }
	
	/// <summary>
	/// Stops input and forgets which circles and fingers were held, without releasing the circles
	/// themselves.
	/// </summary>
	public void MatchFinished()
	{
		m_bIsActive = false;
        m_aiActiveCircles.Clear();
        m_aiCircleTouchFingerID.Clear();
	}
	
	/// <summary>
	/// Zeroes each circle's spin and then releases it through StopTouchingCircle; every slot of the
	/// current level's array must hold a circle.
	/// </summary>
	public void ResetCircles()
	{   
		for( int i = 0; i < m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length; ++i )
		{
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[i].ResetCircleRotation();
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[i].StopTouchingCircle();
		}
	}

    public TextAsset GetLevelXML( int iLevel )
    {
        if (iLevel < m_aoLevelCircles.Length)
        {
            return m_aoLevelCircles[iLevel].m_oLevelXML;
        }

        return null;
    }

    /// <summary>
    /// Clears the same flag as MatchFinished but keeps the held-circle lists.
    /// </summary>
    public void PauseForTutorial()
    {
        m_bIsActive = false;
    }

    public void TutorialPauseFinished()
    {
        m_bIsActive = true;
    }

    /// <summary>
    /// Releases every held circle and blocks input until RestoreTouch; both lists are cleared so no
    /// stale finger ids remain.
    /// </summary>
    public void DiscardTouch()
    {
        for (int i = 0; i < m_aiActiveCircles.Count; i++)
        {
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[m_aiActiveCircles[i]].StopTouchingCircle();
        }

        m_aiActiveCircles.Clear();
        m_aiCircleTouchFingerID.Clear();
        m_bPausedForInterface = true;
    }

    public void RestoreTouch()
    {
        m_bPausedForInterface = false;
    }

    public void StartTutorial()
    {
        m_bRunCircleTutorial = true;
    }

    public void StopTutorial()
    {
        m_bRunCircleTutorial = false;
    }

    /// <summary>
    /// Raised by a Circle when the tutorial rotation settles at a target angle; nothing happens
    /// when no handler is attached.
    /// </summary>
    public void TutorialRotationFinished()
    {
        if (OnRotationTutorialFinished != null)
        {
            OnRotationTutorialFinished();
        }
    }

    /// <summary>
    /// Only circles 0 and 1 are consulted.
    /// </summary>
    public bool HasCircleRotationChanged()
    {
        return (GetCircle(0) != null && GetCircle(0).HasCircleRotationChanged()) || (GetCircle(1) != null && GetCircle(1).HasCircleRotationChanged());
    }

    public bool HasCircleRotationChanged(int iCircleIndex)
    {
        return (GetCircle(iCircleIndex) != null && GetCircle(iCircleIndex).HasCircleRotationChanged());
    }

    public bool HasCircleRotationChanged( Circle oCircle )
    {
        return oCircle.HasCircleRotationChanged();
    }

	#region Touch management
    /// <summary>
    /// In touch mode, any tracked finger missing from Input.touches releases its circle and drops
    /// its pair of list entries. In mouse mode, releasing the left button releases the first active
    /// circle and clears the list.
    /// </summary>
    public void CheckStopTouch()
    {
        if (m_bUseMultiTouch && m_aiActiveCircles.Count > 0)
        {
            List<int> aiCircleTouchFingerID = m_aiCircleTouchFingerID;

            for (int c = 0; c < m_aiCircleTouchFingerID.Count; c++)
            {
                int iFingerFound = -1;
                for (int i = 0; i < Input.touchCount && iFingerFound == -1; ++i)
                {
                    if (Input.touches[i].fingerId == m_aiCircleTouchFingerID[c])
                    {
                        iFingerFound = c;
                    }
                }

                if (iFingerFound == -1)
                {
                    aiCircleTouchFingerID.Remove(m_aiCircleTouchFingerID[c]);
                    m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[m_aiActiveCircles[c]].StopTouchingCircle();
                    m_aiActiveCircles.Remove(m_aiActiveCircles[c]);
                }
            }

            m_aiCircleTouchFingerID = aiCircleTouchFingerID;
        }
        else if (Input.GetKeyUp("mouse 0") && m_aiActiveCircles.Count > 0)
        {
            m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[m_aiActiveCircles[0]].StopTouchingCircle();
            m_aiActiveCircles.Clear();
        }

    }

    /// <summary>
    /// Returns true as soon as any circle of the current level is MOVING or SNAPPING.
    /// </summary>
    public bool IsAnyCircleRotating()
    {
        for (int kI = 0; kI < m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length; ++kI)
        {
            if (m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[kI].IsRotating())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs only when there are more touches than held circles; of the untracked touches, the last
    /// one in Input.touches is tried, so at most one new grab happens per frame.
    /// </summary>
    void CheckMultiTouch()
    {
        if (Input.touchCount > m_aiActiveCircles.Count)
        {
            int iFingerToCheck = -1;
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (!m_aiCircleTouchFingerID.Contains(Input.touches[i].fingerId))
                {
                    iFingerToCheck = i;
                }
            }

            if (iFingerToCheck != -1)
            {
                Vector3 v3FingerPos = new Vector3(Input.touches[iFingerToCheck].position.x, Input.touches[iFingerToCheck].position.y, 0);
                int iTouchedCircle = GetTouchedCircle(v3FingerPos);

                if (iTouchedCircle != -1)
                {
                    // The index must be within this level's circle count and not already held;
                    // StartTouchingCircle can still refuse, for example while the circle is
                    // snapping.
                    if (iTouchedCircle < m_iTotNumOfCircles && !m_aiActiveCircles.Contains(iTouchedCircle))
                    {
                        if (!m_bRunCircleTutorial || iTouchedCircle == m_iCircleToRotateOnTutorial)
                        {
                            if (m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iTouchedCircle].StartTouchingCircle(Input.touches[iFingerToCheck].fingerId))
                            {
                                m_aiActiveCircles.Add(iTouchedCircle);
                                m_aiCircleTouchFingerID.Add(Input.touches[iFingerToCheck].fingerId);

                                if (m_bRunCircleTutorial)
                                {
                                    m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iTouchedCircle].WarnWhenReach(m_iRotationToReach);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mouse mode grabs only on the frame the left button goes down; the same index and tutorial
    /// checks apply, but no finger id is stored.
    /// </summary>
    void CheckTouchOnCircle()
    {
        if (m_bUseMultiTouch)
        {
            CheckMultiTouch();
        }
        else
        {
            if (Input.GetKeyDown("mouse 0")) 
            {
                int iTouchedCircle = GetTouchedCircle(Input.mousePosition);

                if (iTouchedCircle < m_iTotNumOfCircles && iTouchedCircle != -1)
                {
                    if (!m_bRunCircleTutorial || iTouchedCircle == m_iCircleToRotateOnTutorial)
                    {
                        if (m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iTouchedCircle].StartTouchingCircle())
                        {
                            m_aiActiveCircles.Add(iTouchedCircle);

                            if (m_bRunCircleTutorial)
                            {
                                m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[iTouchedCircle].WarnWhenReach(m_iRotationToReach);
                            }
                        }
                    }

                }
            }
        }
    }
        
    /// <summary>
    /// Builds a ray from the near-plane point to the far-plane point under the screen position and
    /// casts it up to 100 units on layer 9. Among hits that carry a Circle, the one whose transform
    /// is nearest the camera wins, not the nearest hit point; its index in the current level's
    /// array is returned, or -1 when nothing matches.
    /// </summary>
    int GetTouchedCircle(Vector3 v3Pos)
    {
        Vector3 nearPlanePos = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.nearClipPlane));
        Vector3 farPlanePos = Camera.main.ScreenToWorldPoint(new Vector3(v3Pos.x, v3Pos.y, Camera.main.farClipPlane));

        Vector3 direction = farPlanePos - nearPlanePos;

        RaycastHit[] hits = Physics.RaycastAll(nearPlanePos, direction, 100, m_ciCircleLayer);

        float fDistance = 0;
        Circle oDetectedCircle = null;
        for (int i = 0; i < hits.Length; ++i)
        {
            RaycastHit hit = hits[i];
            Circle oCircle = hit.collider.GetComponent("Circle") as Circle;

            if (oCircle != null)
            {
                float fTempDistance = Vector3.Distance(oCircle.transform.position, Camera.main.transform.position);
                if (oDetectedCircle == null || fTempDistance < fDistance)
                {
                    fDistance = fTempDistance;
                    oDetectedCircle = oCircle;
                }
            }
        }

        if (oDetectedCircle != null)
        {
            for (int i = 0; i < m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles.Length; ++i)
            {
                if (oDetectedCircle == m_aoLevelCircles[m_iCurrentLevel].m_ascpCircles[i])
                    return i;
            }
        }

        return -1;
    }
	#endregion Touch management
}
