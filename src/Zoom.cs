/*
 * Moves the main camera between its recorded start position and a limit object's position, either
 * instantly or by a linear iTween over m_fZoomTime. InitCameraPos must run first: it finds both
 * objects by name once and records their positions, which every other method reads. Before zooming
 * in, the limit is shifted by how far circle 0's new-monster spot lies from a fixed reference,
 * used as the target, then put back. OnZoomStarted fires when a tween starts, OnZoomFinished 0.33
 * later through a timer. The origin setters only record an enum for callers.
 */
using UnityEngine;

public class Zoom : MonoBehaviour
{
    public delegate void ZoomEvent();
    public event ZoomEvent OnZoomFinished;
    public event ZoomEvent OnZoomStarted;

    [SerializeField]
    private GameObject m_oPlayerBase;
    /// <summary>
    /// Found by name in InitCameraPos rather than serialized; null until that call.
    /// </summary>
    private GameObject m_oCircleCamera;
    private GameObject m_oCircleCameraLimit;
    [SerializeField]
    private float m_fZoomTime;

    private TimerUtils m_oTimer;

    private Vector3 m_v3OriginalCircleCameraPos;
    private Vector3 m_v3OriginalCircleCameraLimitPos;
    private Vector3 m_v3BasicMonsterPos;

    private ZoomOrigins m_eZoomOrigin;

    public void Start()
    {
        m_oTimer = gameObject.AddComponent<TimerUtils>();
    }

    public void InitCameraPos()
    {
        // Fixed reference spot that CalculateOffset measures the new-monster position against.
        m_v3BasicMonsterPos = new Vector3(-0.006695151F, 1.454683F, -3.708026F);
        // The null check makes the lookup and the recorded originals happen once, so later calls
        // never overwrite them with moved positions.
        if(m_oCircleCamera == null)
        {
            m_oCircleCamera = GameObject.Find("Main Camera");
            m_oCircleCameraLimit = GameObject.Find("MainCameraLimit");
            m_v3OriginalCircleCameraPos = m_oCircleCamera.transform.position;
            m_v3OriginalCircleCameraLimitPos = m_oCircleCameraLimit.transform.position;
        }
    }

    public void CalculateOffset()
    {
        if (Singleton<CirclesManager>.Instance.GetCircle(0) != null &&
            Singleton<CirclesManager>.Instance.GetCircle(0).m_oNewMonsterPos != null)
        {
            // If the new-monster spot lies 2 units along x from the reference, v3 is (2,0,0) and
            // the limit moves 2 units along its own local x, Translate's default space.
            Vector3 v3 = Singleton<CirclesManager>.Instance.GetCircle(0).m_oNewMonsterPos.transform.position - m_v3BasicMonsterPos;
            m_oCircleCameraLimit.transform.Translate(v3);
        }
    }

    public void RestoreZoomValues()
    {
        m_oCircleCameraLimit.transform.position = m_v3OriginalCircleCameraLimitPos;
    }

    public void InstantZoomIn()
    {
        CalculateOffset();
        // Stops any running tween so it cannot keep writing the camera after the jump.
        iTween.Stop(gameObject);
        m_oCircleCamera.transform.position = m_oCircleCameraLimit.transform.position;
        // The limit is reset right after being read, so offsets never stack across calls.
        RestoreZoomValues();
    }

    public void ZoomIn()
    {
        CalculateOffset();
        iTween.Stop(gameObject);

        iTween.ValueTo(gameObject, 
            iTween.Hash( "from", m_oCircleCamera.transform.position, "to", m_oCircleCameraLimit.transform.position, "time", m_fZoomTime, "easetype", iTween.EaseType.linear,
                "onstart", "ZoomStarted", "onstarttarget", gameObject, "onupdate", "UpdateCircleZoom", "onupdatetarget", gameObject, "oncomplete", "ZoomFinished", "oncompletetarget", gameObject));
        
        // The target went into the hash as a Vector3 value, so resetting the limit here does not
        // move the tween's end point.
        RestoreZoomValues();
    }

    private void ZoomStarted()
    {
        if (OnZoomStarted != null)
            OnZoomStarted();
    }

    private void ZoomFinished()
    {
        // Discarding first makes repeated completions restart the 0.33 delay instead of firing
        // twice.
        m_oTimer.Discard();
        m_oTimer.Start(0.33f, InternalZoomFinished);
    }

    private void InternalZoomFinished()
    {
        if (OnZoomFinished != null)
            OnZoomFinished();
    }

    public void ZoomOut()
    {
        // Zooming out skips CalculateOffset and heads back to the camera position saved by
        // InitCameraPos.
        iTween.Stop(gameObject);
        
        iTween.ValueTo(gameObject, 
                       iTween.Hash( "from", m_oCircleCamera.transform.position, "to", m_v3OriginalCircleCameraPos, "time", m_fZoomTime, "easetype", iTween.EaseType.linear,
                                    "onstart", "ZoomStarted", "onstarttarget", gameObject, "onupdate", "UpdateCircleZoom", "onupdatetarget", gameObject, "oncomplete", "ZoomFinished", "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this each frame with the interpolated position.
    /// </summary>
    private void UpdateCircleZoom(Vector3 v3Value)
    {
        m_oCircleCamera.transform.position = v3Value;
    }

    public void SetZoomFromPause()
    {
        m_eZoomOrigin = ZoomOrigins.FROM_PAUSE;
    }

    public void SetZoomFromMatch()
    {
        m_eZoomOrigin = ZoomOrigins.FROM_MATCH;
    }

    public void SetZoomFromStartMenu()
    {
        m_eZoomOrigin = ZoomOrigins.FROM_START_MENU;
    }

    public ZoomOrigins ZoomOrigin
    {
        get
        {
            return m_eZoomOrigin;
        }
    }

    public float ZoomTime
    {
        get
        {
            return m_fZoomTime;
        }
    }

}
