// Drag-to-scroll: while enabled, a touch or mouse drag moves this transform up and down (the credits slider).
using UnityEngine;

public class Swipe : MonoBehaviour
{
    private const string m_ksGUICameraTag = "GUICamera";

    private bool m_bEnable;
    /// <summary>
    /// True only when the pointer was pressed on the previous enabled frame, so a press's first
    /// frame just records the pointer and moves nothing.
    /// </summary>
    private bool m_bDragging;
    private Vector3 m_v3LastPointerPos;
    private Vector3 m_v3StartPos;

    public bool IsEnable
    {
        get { return m_bEnable; }
    }

    void Awake()
    {
        m_v3StartPos = transform.position;
    }

    // bReset puts the transform back where it started, as when the screen is shown again
    public void Enable(bool bReset)
    {
        if (bReset)
            transform.position = m_v3StartPos;
        m_bEnable = true;
        m_bDragging = false;
    }

    public void Disable()
    {
        m_bEnable = false;
        m_bDragging = false;
    }

    void Update()
    {
        if (!m_bEnable)
            return;

        bool bPressed;
        Vector3 v3PointerPos;
        // The first touch wins over the mouse; a touch that has Ended or was Canceled counts as
        // released.
        if (Input.touchCount > 0)
        {
            bPressed = Input.touches[0].phase != TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled;
            v3PointerPos = new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f);
        }
        else
        {
            bPressed = Input.GetMouseButton(0);
            v3PointerPos = Input.mousePosition;
        }

        if (bPressed && m_bDragging)
        {
            GameObject oCameraObject = GameObject.FindWithTag(m_ksGUICameraTag);
            Camera oCamera = oCameraObject != null ? oCameraObject.GetComponent<Camera>() : Camera.main;
            // Both pointer positions are put at the transform's screen depth, so their world
            // difference is how far the drag moved at that distance: pointer y 100 then 160
            // pixels, mapping to world y 1.0 and 1.6, raises the transform by 0.6, and x and z
            // stay as they were.
            float fDepth = oCamera.WorldToScreenPoint(transform.position).z;

            Vector3 v3Delta = oCamera.ScreenToWorldPoint(new Vector3(v3PointerPos.x, v3PointerPos.y, fDepth)) - oCamera.ScreenToWorldPoint(new Vector3(m_v3LastPointerPos.x, m_v3LastPointerPos.y, fDepth));
            transform.position = new Vector3(transform.position.x, transform.position.y + v3Delta.y, transform.position.z);
        }

        m_bDragging = bPressed;
        m_v3LastPointerPos = v3PointerPos;
    }
}
