// The root of an sGUI: on a touch or click it casts a ray from its GUI camera and gives ray control to the button hit, if the front-most collider on its GUI is one.
// Its buttons send their "<ButtonName>_OnMouseDown/Up/..." messages to this GameObject, where the Actions_* components get them.
using UnityEngine;

public class sGUIRoot : MonoBehaviour
{
    private const string m_ksGUICameraTag = "GUICamera";

    [SerializeField]
    private Camera m_oGUICamera;

    [HideInInspector]
    public bool m_bRayControl = true;

    [HideInInspector]
    public GameObject m_oButtonHitByRay;

    public Camera GUICamera
    {
        get
        {
            // Looked up once and kept. Camera.main is the fallback when no object has the tag, and
            // it can be null, which is why Update checks for it.
            if (m_oGUICamera == null)
            {
                GameObject oCamera = GameObject.FindWithTag(m_ksGUICameraTag);
                m_oGUICamera = oCamera != null ? oCamera.GetComponent<Camera>() : Camera.main;
            }
            return m_oGUICamera;
        }
    }

    public void UpdateWhoHasRayControl(GameObject oButton)
    {
        m_oButtonHitByRay = oButton;
    }

    void Update()
    {
        // Only the first touch counts, and only on the frame it begins. A mouse press counts on
        // the frame button 0 goes down.
        bool bTouchBegan = Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began;
        if (!bTouchBegan && !Input.GetMouseButtonDown(0))
            return;

        // A new press while a button still has the ray: that button missed its release (it was hidden before it)
        if (!m_bRayControl)
        {
            sGUIButton oHolder = m_oButtonHitByRay != null ? m_oButtonHitByRay.GetComponent<sGUIButton>() : null;
            // Only a holder of this root is reset; another root's button is left alone.
            if (oHolder != null && oHolder.sRoot == this)
                oHolder.ResetButtonControl();
            m_bRayControl = true;
        }

        if (GUICamera == null)
            return;

        Vector3 v3ScreenPos = bTouchBegan ? new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f) : Input.mousePosition;
        Ray oRay = GUICamera.ScreenPointToRay(v3ScreenPos);
        // Only colliders on this root's layer are hit. RaycastAll returns hits in no set order,
        // hence the distance scan below.
        RaycastHit[] aoHits = Physics.RaycastAll(oRay.origin, oRay.direction, Mathf.Infinity, 1 << gameObject.layer);

        // The front-most collider on the GUI takes the tap: a card's backing in front of the buttons behind it keeps them from it
        Collider oFront = null;
        float fFront = Mathf.Infinity;
        foreach (RaycastHit oHit in aoHits)
        {
            sGUIButton oButton = oHit.collider.GetComponent<sGUIButton>();
            // Disabled buttons are passed over so one behind them can take the tap. Colliders
            // without a button still count and block.
            if ((oButton == null || oButton.enabled) && oHit.distance < fFront)
            {
                oFront = oHit.collider;
                fFront = oHit.distance;
            }
        }
        sGUIButton oFrontButton = oFront != null ? oFront.GetComponent<sGUIButton>() : null;

        // A button of another root in front of ours is that root's to handle
        if (oFrontButton == null || oFrontButton.sRoot != this)
            return;

        // The ray stays held until the next press clears it above.
        m_bRayControl = false;
        UpdateWhoHasRayControl(oFrontButton.gameObject);
        oFrontButton.ActivateRayControl();
    }
}
