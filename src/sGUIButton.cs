/*
 * Drives a sprite button through a three-state machine (ACTIVE, MOUSEOVER, MOUSEDOWN) that runs
 * from Update, but only while this button holds ray control. Ray control is granted through
 * ActivateRayControl and handed between buttons via sRoot. On Windows and OSX it casts a ray from
 * the GUI camera through the pointer each frame and keeps the frontmost hit button. That decides
 * whether to stay, pass control to that button, or give control back to sRoot. On touch devices,
 * gaining control fires enter and press at once, and the first touch's phase drives drag, exit and
 * release.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Awake and Update also run in the editor outside play mode; ControlAction still does nothing
/// there until ray control is granted.
/// </summary>
[ExecuteInEditMode]
[Serializable]
public class sGUIButton : sBaseComponents
{
    /// <summary>
    /// Timer that delays the message to sRoot by 0.5 seconds after a texture swap; it is added as a
    /// component in Awake only while the application is playing.
    /// </summary>
    [HideInInspector]
    TimerUtils m_oTimerUtils;

    /// <summary>
    /// Name of the last event handled, set by each UpdateOn method; ChangeWithAction switches on
    /// this exact string to pick the texture, so the two sets of literals must match.
    /// </summary>
    [HideInInspector]
    private string m_strButtonState = string.Empty;

    /// <summary>
    /// Current state of the per-frame machine in ControlAction; set to ACTIVE in Awake, in
    /// ResetButtonControl and whenever this button gives up ray control.
    /// </summary>
    [HideInInspector]
    public buttonState m_buttonState;
    /// <summary>
    /// ACTIVE is the resting state before enter has been handled; MOUSEOVER means the pointer is on
    /// the button and a press is awaited; MOUSEDOWN means pressed, waiting for drag, exit or
    /// release.
    /// </summary>
    public enum buttonState
    {
        ACTIVE,

        MOUSEOVER,

        MOUSEDOWN,
    }


    /// <summary>
    /// Pointer position recorded at the moment of a desktop press. MOUSEDOWN compares the current
    /// pointer with this spot, not with the previous frame. So once the pointer has moved away from
    /// it, every later frame with the button held runs the drag raycast.
    /// </summary>
    [HideInInspector]
    Vector3 m_v3TempPosDrag;

    /// <summary>
    /// True only while this button owns pointer handling; ControlAction does nothing while it is
    /// false. Set by ActivateRayControl, cleared when control passes to another button or back to
    /// sRoot.
    /// </summary>
    [HideInInspector]
    public bool m_bRayControl;

    /// <summary>
    /// Makes the touch-device entry burst in ControlAction run once per ownership; it is cleared
    /// each time control is given up and in ResetButtonControl.
    /// </summary>
    [HideInInspector]
    public bool m_bFirstTimeRayControl;

    [HideInInspector]
    public bool m_bHideActionsOnInspector;
    [HideInInspector]
    public bool m_bDeleteActions;

    /// <summary>
    /// Press event settings. When m_bOnMouseDown is set, the press sends its message to sRoot
    /// carrying m_oMouseDown, which Awake looks up by the name in m_strMouseDown. m_texMouseDown
    /// replaces the button texture, m_animMouseDown plays as a clip on this object's Animation
    /// component, and m_audioMouseDown plays as a one-shot. Each is skipped when null.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseDown;
    [HideInInspector]
    public int m_iFunction_OnMouseDown;
    [HideInInspector]
    public bool m_bWriteOnMouseDownScripts;
    [HideInInspector]
    public bool m_bOnMouseDown;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseDown;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseDown;
    [HideInInspector]
    public string m_strFunctionName_OnMouseDown;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseDown;
    [HideInInspector]
    public string m_strPrecParam_OnMouseDown;
    [HideInInspector]
    public string m_strCallGUI_OnMouseDown;
    [HideInInspector]
    public GameObject m_oMouseDown;
    [HideInInspector]
    public string m_strMouseDown;
    [HideInInspector]
    public Texture m_texMouseDown;
    [HideInInspector]
    public AnimationClip m_animMouseDown;
    [HideInInspector]
    public AudioClip m_audioMouseDown;

    /// <summary>
    /// Release event settings, laid out like the press group; used when the left button goes up
    /// during MOUSEDOWN on desktop, or when the first touch ends on a touch device.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseUp;
    [HideInInspector]
    public int m_iFunction_OnMouseUp;
    [HideInInspector]
    public bool m_bWriteOnMouseUpScripts;
    [HideInInspector]
    public bool m_bOnMouseUp;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseUp;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseUp;
    [HideInInspector]
    public string m_strFunctionName_OnMouseUp;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseUp;
    [HideInInspector]
    public string m_strPrecParam_OnMouseUp;
    [HideInInspector]
    public string m_strCallGUI_OnMouseUp;
    [HideInInspector]
    public GameObject m_oMouseUp;
    [HideInInspector]
    public string m_strMouseUp;
    [HideInInspector]
    public Texture m_texMouseUp;
    [HideInInspector]
    public AnimationClip m_animMouseUp;
    [HideInInspector]
    public AudioClip m_audioMouseUp;

    /// <summary>
    /// Enter settings: applied on the first frame a desktop button owns ray control, and on touch
    /// devices together with the press at the moment control is taken.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseEnter;
    [HideInInspector]
    public int m_iFunction_OnMouseEnter;
    [HideInInspector]
    public bool m_bWriteOnMouseEnterScripts;
    [HideInInspector]
    public bool m_bOnMouseEnter;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseEnter;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseEnter;
    [HideInInspector]
    public string m_strFunctionName_OnMouseEnter;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseEnter;
    [HideInInspector]
    public string m_strPrecParam_OnMouseEnter;
    [HideInInspector]
    public string m_strCallGUI_OnMouseEnter;
    [HideInInspector]
    public GameObject m_oMouseEnter;
    [HideInInspector]
    public string m_strMouseEnter;
    [HideInInspector]
    public Texture m_texMouseEnter;
    [HideInInspector]
    public AnimationClip m_animMouseEnter;
    [HideInInspector]
    public AudioClip m_audioMouseEnter;

    /// <summary>
    /// Hover settings: applied on every desktop frame in MOUSEOVER where this button is the
    /// frontmost hit, so the clip, sound and message can repeat many times during one visit.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseOver;
    [HideInInspector]
    public int m_iFunction_OnMouseOver;
    [HideInInspector]
    public bool m_bWriteOnMouseOverScripts;
    [HideInInspector]
    public bool m_bOnMouseOver;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseOver;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseOver;
    [HideInInspector]
    public string m_strFunctionName_OnMouseOver;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseOver;
    [HideInInspector]
    public string m_strPrecParam_OnMouseOver;
    [HideInInspector]
    public string m_strCallGUI_OnMouseOver;
    [HideInInspector]
    public GameObject m_oMouseOver;
    [HideInInspector]
    public string m_strMouseOver;
    [HideInInspector]
    public Texture m_texMouseOver;
    [HideInInspector]
    public AnimationClip m_animMouseOver;
    [HideInInspector]
    public AudioClip m_audioMouseOver;

    /// <summary>
    /// Exit-while-pressed settings: used when a held pointer or a moving touch ends up on no button
    /// or on another button in front. The button then loses control without any release event.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseExit;
    [HideInInspector]
    public int m_iFunction_OnMouseExit;
    [HideInInspector]
    public bool m_bWriteOnMouseExitScripts;
    [HideInInspector]
    public bool m_bOnMouseExit;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseExit;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseExit;
    [HideInInspector]
    public string m_strFunctionName_OnMouseExit;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseExit;
    [HideInInspector]
    public string m_strPrecParam_OnMouseExit;
    [HideInInspector]
    public string m_strCallGUI_OnMouseExit;
    [HideInInspector]
    public GameObject m_oMouseExit;
    [HideInInspector]
    public string m_strMouseExit;
    [HideInInspector]
    public Texture m_texMouseExit;
    [HideInInspector]
    public AnimationClip m_animMouseExit;
    [HideInInspector]
    public AudioClip m_audioMouseExit;

    /// <summary>
    /// Exit-from-hover settings: used in desktop MOUSEOVER when the pointer leaves for empty space
    /// or for another button in front, with no press in progress.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseExitFromOver;
    [HideInInspector]
    public int m_iFunction_OnMouseExitFromOver;
    [HideInInspector]
    public bool m_bWriteOnMouseExitFromOverScripts;
    [HideInInspector]
    public bool m_bOnMouseExitFromOver;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseExitFromOver;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseExitFromOver;
    [HideInInspector]
    public string m_strFunctionName_OnMouseExitFromOver;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseExitFromOver;
    [HideInInspector]
    public string m_strPrecParam_OnMouseExitFromOver;
    [HideInInspector]
    public string m_strCallGUI_OnMouseExitFromOver;
    [HideInInspector]
    public GameObject m_oMouseExitFromOver;
    [HideInInspector]
    public string m_strMouseExitFromOver;
    [HideInInspector]
    public Texture m_texMouseExitFromOver;
    [HideInInspector]
    public AnimationClip m_animMouseExitFromOver;
    [HideInInspector]
    public AudioClip m_audioMouseExitFromOver;

    /// <summary>
    /// Drag settings: used while pressed when the frontmost hit is still this button. On desktop
    /// that is when the pointer has moved from the press position; on touch devices, when the first
    /// touch is in the Moved phase.
    /// </summary>
    [HideInInspector]
    public int m_iBehaviour_OnMouseDrag;
    [HideInInspector]
    public int m_iFunction_OnMouseDrag;
    [HideInInspector]
    public bool m_bWriteOnMouseDragScripts;
    [HideInInspector]
    public bool m_bOnMouseDrag;
    [HideInInspector]
    public string m_strBehaviourName_OnMouseDrag;
    [HideInInspector]
    public string m_strPrecBehaviourName_OnMouseDrag;
    [HideInInspector]
    public string m_strFunctionName_OnMouseDrag;
    [HideInInspector]
    public string m_strPrecFunctionName_OnMouseDrag;
    [HideInInspector]
    public string m_strPrecParam_OnMouseDrag;
    [HideInInspector]
    public string m_strCallGUI_OnMouseDrag;
    [HideInInspector]
    public GameObject m_oMouseDrag;
    [HideInInspector]
    public string m_strMouseDrag;
    [HideInInspector]
    public Texture m_texMouseDrag;
    [HideInInspector]
    public AnimationClip m_animMouseDrag;
    [HideInInspector]
    public AudioClip m_audioMouseDrag;

    /// <summary>
    /// Starts without ownership in the ACTIVE state, then resolves each event's target GameObject
    /// from its stored name. Names left empty keep whatever object reference is already serialized.
    /// GameObject.Find returns null when no active object has that name, and that null is then the
    /// argument sent with the message.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        m_bRayControl = false;
        m_buttonState = buttonState.ACTIVE;

        // TimerUtils is added only in play mode, because ExecuteInEditMode also runs Awake in the
        // editor; every UpdateOn method whose event has a texture starts this timer.
        if (Application.isPlaying)
            m_oTimerUtils = gameObject.AddComponent<TimerUtils>();

        //find Game Objects from name 
        if (!m_strMouseDown.Equals(string.Empty))
            m_oMouseDown = GameObject.Find(m_strMouseDown);

        if (!m_strMouseUp.Equals(string.Empty))
            m_oMouseUp = GameObject.Find(m_strMouseUp);

        if (!m_strMouseDrag.Equals(string.Empty))
            m_oMouseDrag = GameObject.Find(m_strMouseDrag);

        if (!m_strMouseOver.Equals(string.Empty))
            m_oMouseOver = GameObject.Find(m_strMouseOver);

        if (!m_strMouseEnter.Equals(string.Empty))
            m_oMouseEnter = GameObject.Find(m_strMouseEnter);

        if (!m_strMouseExit.Equals(string.Empty))
            m_oMouseExit = GameObject.Find(m_strMouseExit);

        if (!m_strMouseExitFromOver.Equals(string.Empty))
            m_oMouseExitFromOver = GameObject.Find(m_strMouseExitFromOver);
    }

    /// <summary>
    /// Gives this button pointer ownership; the previous owner calls it during a handoff. State and
    /// first-time flag are not touched here, and buttons set ACTIVE on themselves when they give up
    /// control, so a handoff normally resumes from ACTIVE.
    /// </summary>
    public void ActivateRayControl()
    {
        m_bRayControl = true;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // Runs the state machine after the base update on every frame; ControlAction returns
        // without effect unless this button holds ray control.
        ControlAction();
    }

    /// <summary>
    /// Drops ownership and the first-time flag and returns to ACTIVE, then restores the texture
    /// held in mo_InitTexture when one is set. Unlike the exit paths, it does not set sRoot's
    /// ray-control flag.
    /// </summary>
    public void ResetButtonControl()
    {
        m_bRayControl = false;
        m_bFirstTimeRayControl = false;
        m_buttonState = buttonState.ACTIVE;

        if (mo_InitTexture != null)
            BaseTexture = mo_InitTexture;
    }

    /// <summary>
    /// Swaps in the texture set for the event named in m_strButtonState and refreshes the material.
    /// An event with no texture, or a name not listed, leaves the current texture in place.
    /// Example: UpdateOnMouseOver with m_texMouseOver null leaves the enter texture showing.
    /// </summary>
    void ChangeWithAction()
    {
        switch (m_strButtonState)
        {
            case "OnMouseDown":
                if (m_texMouseDown != null)
                {
                    BaseTexture = m_texMouseDown;

                    UpdateMaterial();
                }
                break;

            case "OnMouseUp":
                if (m_texMouseUp != null)
                {
                    BaseTexture = m_texMouseUp;

                    UpdateMaterial();
                }
                break;

            case "OnMouseEnter":
                if (m_texMouseEnter != null)
                {
                    BaseTexture = m_texMouseEnter;

                    UpdateMaterial();
                }
                break;

            case "OnMouseExit":
                if (m_texMouseExit != null)
                {
                    BaseTexture = m_texMouseExit;

                    UpdateMaterial();
                }
                break;

            case "OnMouseExitFromOver":
                if (m_texMouseExitFromOver != null)
                {
                    BaseTexture = m_texMouseExitFromOver;

                    UpdateMaterial();
                }
                break;

            case "OnMouseOver":
                if (m_texMouseOver != null)
                {
                    BaseTexture = m_texMouseOver;

                    UpdateMaterial();
                }
                break;

            case "OnMouseDrag":
                if (m_texMouseDrag != null)
                {
                    BaseTexture = m_texMouseDrag;

                    UpdateMaterial();
                }
                break;
        }
    }

    /// <summary>
    /// Desktop (Windows/OSX editors, players and web players): ACTIVE goes to MOUSEOVER on the
    /// first owned frame, MOUSEOVER to MOUSEDOWN on a left press, and MOUSEDOWN back to MOUSEOVER
    /// on release. Leaving the button from either of the last two states drops to ACTIVE and passes
    /// control on. Touch (Android, BlackBerry, iPhone): the block below jumps straight to
    /// MOUSEDOWN, where the first touch's phase drives drag, exit and release.
    /// </summary>
    void ControlAction()
    {
        if (m_bRayControl)
        {
            // Runs once per ownership; on desktop platforms the inner test fails, so this block
            // does nothing and m_bFirstTimeRayControl stays false.
            if (!m_bFirstTimeRayControl)
            {
                // A touch device has no hover, so taking control means a finger is already down.
                // Enter and press are fired together in that order, and the state goes straight to
                // MOUSEDOWN.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    m_bFirstTimeRayControl = true;

                    // Each event follows the same pattern. If there is a clip, an Animation
                    // component is added when missing and the clip is registered under its own
                    // name when absent. AnimationPlayIgnoreTimeScale.Play is then started with the
                    // event's UpdateOn method as its last argument. Without a clip, the UpdateOn
                    // method is called directly. The touch path never reads the m_bStandalone
                    // flags.
                    if (m_animMouseEnter != null)
                    {
                        if (GetComponent<Animation>() == null)
                            gameObject.AddComponent<Animation>();
                        if (GetComponent<Animation>().GetClip(m_animMouseEnter.name) == null)
                            GetComponent<Animation>().AddClip(m_animMouseEnter, m_animMouseEnter.name);
                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseEnter.name, true, UpdateOnMouseEnter));
                    }
                    else
                        UpdateOnMouseEnter();
                    
                    // The sound goes through the shared SoundManager as a one-shot, whether or not
                    // an animation was started.
                    if (m_audioMouseEnter != null)
                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseEnter);

                    // Press follows enter in the same frame; when both have clips, two Play
                    // coroutines are started on the same Animation component.
                    if (m_animMouseDown != null)
                    {
                        if (GetComponent<Animation>() == null)
                            gameObject.AddComponent<Animation>();
                        if (GetComponent<Animation>().GetClip(m_animMouseDown.name) == null)
                            GetComponent<Animation>().AddClip(m_animMouseDown, m_animMouseDown.name);
                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseDown.name, true, UpdateOnMouseDown));
                    }
                    else
                        UpdateOnMouseDown();
                    
                    if (m_audioMouseDown != null)
                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseDown);

                    // MOUSEDOWN is set directly, because the MOUSEOVER case below has no touch
                    // handling.
                    m_buttonState = buttonState.MOUSEDOWN;
                }
            }

            // The switch runs in the same frame as the block above, so on touch devices the
            // MOUSEDOWN case already reads the touch on the frame control was taken.
            switch (m_buttonState)
            {
                case buttonState.ACTIVE:

                    // Only desktop editors, players and web players leave ACTIVE here; on touch
                    // devices the block above has already set MOUSEDOWN by this point each time it
                    // runs.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
                    {
                        if (m_animMouseEnter != null)
                        {
                            // m_bStandaloneOnMouseEnter matters only in built Windows and OSX
                            // players. If it is false there, the clip and sound are skipped and
                            // UpdateOnMouseEnter runs at once. Editors and web players always take
                            // the animated path. Example: WindowsPlayer, flag false, clip set
                            // gives a texture swap and message but no clip or sound.
                            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseEnter : true))
                            {
                                if (GetComponent<Animation>() == null)
                                    gameObject.AddComponent<Animation>();
                                if (GetComponent<Animation>().GetClip(m_animMouseEnter.name) == null)
                                    GetComponent<Animation>().AddClip(m_animMouseEnter, m_animMouseEnter.name);
                                StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseEnter.name, true, UpdateOnMouseEnter));
                            }
                            else
                                UpdateOnMouseEnter();
                        }
                        else
                            UpdateOnMouseEnter();

                        if (m_audioMouseEnter != null)
                        {
                            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseEnter : true))
                                Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseEnter);
                        }

                        // Enter is handled once per ownership because the state moves on here;
                        // hover checking starts on the next frame.
                        m_buttonState = buttonState.MOUSEOVER;
                    }
                    break;

                case buttonState.MOUSEOVER:
                    // While hovering, a ray through the pointer decides each frame whether the
                    // pointer is on this button, on another button in front, or on no button at
                    // all.
                    if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
                    {
                        Vector3 tmpMousePos_Near, tmpMousePos_Far;
                        Vector3 tmpDirection;

                        // Projects the pointer onto the GUI camera's near and far clip planes; the
                        // ray runs from the near point toward the far one. RaycastAll returns
                        // every collider along it, in no promised order, so the loop below picks
                        // the front one itself.
                        tmpMousePos_Near = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, GUICamera.GetComponent<Camera>().nearClipPlane));
                        tmpMousePos_Far = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, GUICamera.GetComponent<Camera>().farClipPlane));

                        tmpDirection = tmpMousePos_Far - tmpMousePos_Near;

                        RaycastHit[] oArrayRayHit;
                        oArrayRayHit = Physics.RaycastAll(tmpMousePos_Near, tmpDirection);
                        
                        #region ORDER FRONT BUTTON
                        // Keeps the hit whose object has an sGUIButton and the smallest world z,
                        // treated as the one in front. Hits without the component are skipped, and
                        // on equal z the earlier hit wins. Example: buttons at z 5, 2, 2 in hit
                        // order give index 1. The index stays -1 when no button is hit.
                        int tmpCount = 0;
                        int tmpindexSpriteFrontInArray = -1;
                        for (tmpCount = 0; tmpCount < oArrayRayHit.Length; tmpCount++)
                        {
                            RaycastHit tmpRayHit = (RaycastHit)oArrayRayHit[tmpCount];
                            sGUIButton oTempGUIButton = (sGUIButton)tmpRayHit.collider.GetComponent("sGUIButton");
                            if (oTempGUIButton != null)
                            {
                                if (tmpindexSpriteFrontInArray != -1)
                                {
                                    if (oTempGUIButton.gameObject.transform.position.z >= oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.transform.position.z)
                                        continue;
                                }
                                tmpindexSpriteFrontInArray = tmpCount;
                            }
                        }
                        #endregion

                        //Mouse Exit Section
                        if (tmpindexSpriteFrontInArray == -1)
                        {
                            // The pointer is over no button: play the leave-from-hover event, hand
                            // control back by setting sRoot's flag, and reset this button to
                            // ACTIVE without ownership.
                            if (m_animMouseExitFromOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExitFromOver : true))
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseExitFromOver.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseExitFromOver, m_animMouseExitFromOver.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExitFromOver.name, true, UpdateOnMouseExitFromOver));
                                }
                                else
                                    UpdateOnMouseExitFromOver();
                            }
                            else
                                UpdateOnMouseExitFromOver();

                            if (m_audioMouseExitFromOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExitFromOver : true))
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExitFromOver);
                            }

                            // Clearing both flags and returning to ACTIVE lets a later
                            // ActivateRayControl on this button start again from a fresh enter.
                            m_bFirstTimeRayControl = false;
                            sRoot.m_bRayControl = true;
                            m_bRayControl = false;
                            m_buttonState = buttonState.ACTIVE;
                        }
                        else if (oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject == gameObject)
                        {
                            // The pointer is still on this button. The hover event runs again on
                            // every such frame, so its animation, sound, texture swap and message
                            // repeat while the pointer stays here.
                            if (m_animMouseOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseOver : true))
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseOver.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseOver, m_animMouseOver.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseOver.name, true, UpdateOnMouseOver));
                                }
                                else
                                    UpdateOnMouseOver();
                            }
                            else
                                UpdateOnMouseOver();

                            if (m_audioMouseOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseOver : true))
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseOver);
                            }
                        }
                        else
                        {
                            // Another button is in front. sRoot is told the new owner first. This
                            // button then plays its leave-from-hover event and clears its own
                            // flags and state. Only after that is the other button activated; it
                            // starts handling in its own Update.
                            sGUIButton tempGUIButton = oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.GetComponent("sGUIButton") as sGUIButton;
                            sRoot.UpdateWhoHasRayControl(tempGUIButton.gameObject);

                            if (m_animMouseExitFromOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExitFromOver : true))
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseExitFromOver.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseExitFromOver, m_animMouseExitFromOver.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExitFromOver.name, true, UpdateOnMouseExitFromOver));
                                }
                                else
                                    UpdateOnMouseExitFromOver();
                            }
                            else
                                UpdateOnMouseExitFromOver();

                            if (m_audioMouseExitFromOver != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExitFromOver : true))
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExitFromOver);
                            }

                            m_bFirstTimeRayControl = false;
                            m_bRayControl = false;
                            m_buttonState = buttonState.ACTIVE;
                            tempGUIButton.ActivateRayControl();
                        }

                        // The press is checked only while still owning, since an exit or handoff
                        // earlier in this frame has cleared m_bRayControl. GetMouseButton also
                        // counts a button that is already held, so entering a button with the left
                        // button down fires the press too.
                        if (m_bRayControl && (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0)))
                        {
                            if (m_animMouseDown != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseDown : true))
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseDown.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseDown, m_animMouseDown.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseDown.name, true, UpdateOnMouseDown));
                                }
                                else
                                    UpdateOnMouseDown();
                            }
                            else
                                UpdateOnMouseDown();
                            
                            if (m_audioMouseDown != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseDown : true))
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseDown);
                            }

                            // The press position becomes the reference that drag detection in
                            // MOUSEDOWN compares against.
                            m_v3TempPosDrag = Input.mousePosition;
                            m_buttonState = buttonState.MOUSEDOWN;

                        }
                    }
                    break;

                case buttonState.MOUSEDOWN:
                    if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
                    {
                        // Drag handling runs only while the left button stays held and the pointer
                        // differs from the press position. The same raycast and frontmost
                        // selection as in hover then choose between drag, exit and handoff.
                        if (Input.GetMouseButton(0) && m_v3TempPosDrag != Input.mousePosition)
                        {
                            Vector3 tmpMousePos_Near, tmpMousePos_Far;
                            Vector3 tmpDirection;

                            tmpMousePos_Near = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, GUICamera.GetComponent<Camera>().nearClipPlane));
                            tmpMousePos_Far = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, GUICamera.GetComponent<Camera>().farClipPlane));

                            tmpDirection = tmpMousePos_Far - tmpMousePos_Near;

                            RaycastHit[] oArrayRayHit;
                            oArrayRayHit = Physics.RaycastAll(tmpMousePos_Near, tmpDirection);

                            #region ORDER FRONT BUTTON
                            // Same frontmost selection as in the hover case: smallest z among hits
                            // that carry an sGUIButton.
                            int tmpCount = 0;
                            int tmpindexSpriteFrontInArray = -1;
                            for (tmpCount = 0; tmpCount < oArrayRayHit.Length; tmpCount++)
                            {
                                RaycastHit tmpRayHit = (RaycastHit)oArrayRayHit[tmpCount];
                                sGUIButton oTempGUIButton = (sGUIButton)tmpRayHit.collider.GetComponent("sGUIButton");
                                if (oTempGUIButton != null)
                                {
                                    if (tmpindexSpriteFrontInArray != -1)
                                    {
                                        if (oTempGUIButton.gameObject.transform.position.z >= oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.transform.position.z)
                                            continue;
                                    }
                                    tmpindexSpriteFrontInArray = tmpCount;
                                }
                            }
                            #endregion

                            //Mouse Exit Section
                            if (tmpindexSpriteFrontInArray == -1)
                            {
                                // Dragged off every button: the exit-while-pressed event plays,
                                // not the hover exit. Control returns to sRoot and the button
                                // resets to ACTIVE without a release event.
                                if (m_animMouseExit != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExit : true))
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseExit.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseExit, m_animMouseExit.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExit.name, true, UpdateOnMouseExit));
                                    }
                                    else
                                        UpdateOnMouseExit();
                                }
                                else
                                    UpdateOnMouseExit();

                                if (m_audioMouseExit != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExit : true))
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExit);
                                }

                                m_bFirstTimeRayControl = false;
                                sRoot.m_bRayControl = true;
                                m_bRayControl = false;
                                m_buttonState = buttonState.ACTIVE;
                            }
                            else if (oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject == gameObject)
                            {
                                // Still over this button: the drag event repeats on every frame
                                // that passes the movement test above.
                                if (m_animMouseDrag != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseDrag : true))
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseDrag.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseDrag, m_animMouseDrag.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseDrag.name, true, UpdateOnMouseDrag));
                                    }
                                    else
                                        UpdateOnMouseDrag();
                                }
                                else
                                    UpdateOnMouseDrag();

                                if (m_audioMouseDrag != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseDrag : true))
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseDrag);
                                }
                            }
                            else
                            {
                                // Dragged onto a button in front: same handoff order as in hover,
                                // but using the exit-while-pressed event.
                                sGUIButton tempGUIButton = oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.GetComponent("sGUIButton") as sGUIButton;
                                sRoot.UpdateWhoHasRayControl(tempGUIButton.gameObject);

                                if (m_animMouseExit != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExit : true))
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseExit.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseExit, m_animMouseExit.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExit.name, true, UpdateOnMouseExit));
                                    }
                                    else
                                        UpdateOnMouseExit();
                                }
                                else
                                    UpdateOnMouseExit();

                                if (m_audioMouseExit != null)
                                {
                                    if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseExit : true))
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExit);
                                }

                                m_bFirstTimeRayControl = false;
                                m_bRayControl = false;
                                m_buttonState = buttonState.ACTIVE;
                                tempGUIButton.ActivateRayControl();
                            }
                            // Leaves the switch after drag handling, so the release check below is
                            // skipped on any frame where a moved, held pointer was processed.
                            break;
                        }

                        // Release returns to MOUSEOVER and keeps ownership, so the next frame
                        // checks again what is under the pointer and a new press can follow.
                        if (Input.GetMouseButtonUp(0))
                        {
                            if (m_animMouseUp != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseUp : true))
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseUp.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseUp, m_animMouseUp.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseUp.name, true, UpdateOnMouseUp));
                                }
                                else
                                    UpdateOnMouseUp();
                            }
                            else
                                UpdateOnMouseUp();
                            
                            if (m_audioMouseUp != null)
                            {
                                if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer ? m_bStandaloneOnMouseUp : true))
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseUp);
                            }

                            m_buttonState = buttonState.MOUSEOVER;
                        }
                    }
                    else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.BlackBerryPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        // Only the first touch is read. Frames without touches, or where that
                        // touch is neither Moved nor Ended (for example Began or Stationary),
                        // change nothing.
                        if (Input.touchCount > 0)
                        {
                            if (Input.touches[0].phase == TouchPhase.Moved)
                            {
                                Vector3 tmpMousePos_Near, tmpMousePos_Far;
                                Vector3 tmpDirection;

                                // The ray is built from the first touch's position instead of the
                                // mouse, with the same near-to-far construction.
                                tmpMousePos_Near = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, GUICamera.GetComponent<Camera>().nearClipPlane));
                                tmpMousePos_Far = GUICamera.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, GUICamera.GetComponent<Camera>().farClipPlane));

                                tmpDirection = tmpMousePos_Far - tmpMousePos_Near;

                                RaycastHit[] oArrayRayHit;
                                oArrayRayHit = Physics.RaycastAll(tmpMousePos_Near, tmpDirection);

                                #region ORDER FRONT BUTTON
                                // Same frontmost selection as in the desktop cases.
                                int tmpCount = 0;
                                int tmpindexSpriteFrontInArray = -1;
                                for (tmpCount = 0; tmpCount < oArrayRayHit.Length; tmpCount++)
                                {
                                    RaycastHit tmpRayHit = (RaycastHit)oArrayRayHit[tmpCount];
                                    sGUIButton oTempGUIButton = (sGUIButton)tmpRayHit.collider.GetComponent("sGUIButton");
                                    if (oTempGUIButton != null)
                                    {
                                        if (tmpindexSpriteFrontInArray != -1)
                                        {
                                            if (oTempGUIButton.gameObject.transform.position.z >= oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.transform.position.z)
                                                continue;
                                        }
                                        tmpindexSpriteFrontInArray = tmpCount;
                                    }
                                }
                                #endregion

                                //Mouse Exit Section
                                if (tmpindexSpriteFrontInArray == -1)
                                {
                                    // Touch-path events always take the animated path when a clip
                                    // is set, because the m_bStandalone flags are not checked
                                    // here.
                                    if (m_animMouseExit != null)
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseExit.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseExit, m_animMouseExit.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExit.name, true, UpdateOnMouseExit));
                                    }
                                    else
                                        UpdateOnMouseExit();

                                    if (m_audioMouseExit != null)
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExit);

                                    m_bFirstTimeRayControl = false;
                                    sRoot.m_bRayControl = true;
                                    m_bRayControl = false;
                                    m_buttonState = buttonState.ACTIVE;
                                }
                                else if (oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject == gameObject)
                                {
                                    if (m_animMouseDrag != null)
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseDrag.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseDrag, m_animMouseDrag.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseDrag.name, true, UpdateOnMouseDrag));
                                    }
                                    else
                                        UpdateOnMouseDrag();

                                    if (m_audioMouseDrag != null)
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseDrag);
                                }
                                else
                                {
                                    // Touch handoff follows the desktop order: tell sRoot, play
                                    // the exit-while-pressed event, clear own state, then activate
                                    // the other button. On a touch device, its first-time block
                                    // will fire its own enter and press.
                                    sGUIButton tempGUIButton = oArrayRayHit[tmpindexSpriteFrontInArray].collider.gameObject.GetComponent("sGUIButton") as sGUIButton;
                                    sRoot.UpdateWhoHasRayControl(tempGUIButton.gameObject);

                                    if (m_animMouseExit != null)
                                    {
                                        if (GetComponent<Animation>() == null)
                                            gameObject.AddComponent<Animation>();
                                        if (GetComponent<Animation>().GetClip(m_animMouseExit.name) == null)
                                            GetComponent<Animation>().AddClip(m_animMouseExit, m_animMouseExit.name);
                                        StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseExit.name, true, UpdateOnMouseExit));
                                    }
                                    else
                                        UpdateOnMouseExit();

                                    if (m_audioMouseExit != null)
                                        Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseExit);

                                    m_bFirstTimeRayControl = false;
                                    m_bRayControl = false;
                                    m_buttonState = buttonState.ACTIVE;
                                    tempGUIButton.ActivateRayControl();
                                }
                            }
                            else if (Input.touches[0].phase == TouchPhase.Ended)
                            {
                                // Lifting the finger fires the release event. Unlike the desktop
                                // path, it then gives up control and returns it to sRoot at once,
                                // since there is no pointer left to hover.
                                if (m_animMouseUp != null)
                                {
                                    if (GetComponent<Animation>() == null)
                                        gameObject.AddComponent<Animation>();
                                    if (GetComponent<Animation>().GetClip(m_animMouseUp.name) == null)
                                        GetComponent<Animation>().AddClip(m_animMouseUp, m_animMouseUp.name);
                                    StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), m_animMouseUp.name, true, UpdateOnMouseUp));
                                }
                                else
                                    UpdateOnMouseUp();

                                if (m_audioMouseUp != null)
                                    Singleton<SoundManager>.Instance.PlaySoundOneShot(m_audioMouseUp);

                                m_bFirstTimeRayControl = false;
                                sRoot.m_bRayControl = true;
                                m_bRayControl = false;
                                m_buttonState = buttonState.ACTIVE;
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// All seven UpdateOn methods share this shape: record the event name, swap the texture through
    /// ChangeWithAction, then send the sRoot message. With a texture the message goes through
    /// TimerUtils.Start after 0.5 seconds, so the swapped texture is on screen for that time first;
    /// without one it is sent at once.
    /// </summary>
    void UpdateOnMouseDown()
    {
        m_strButtonState = "OnMouseDown";
        ChangeWithAction();

        if (m_texMouseDown != null)
            m_oTimerUtils.Start(0.5f, onMouseDown, true);
        else
            onMouseDown();
    }

    /// <summary>
    /// Sends sRoot a message named after this GameObject plus the event suffix, carrying
    /// m_oMouseDown. Example: a button named Play sends Play_OnMouseDown. Nothing is sent while
    /// m_bOnMouseDown is false, and DontRequireReceiver avoids an error when no receiver handles
    /// that name.
    /// </summary>
    void onMouseDown()
    {
        if (m_bOnMouseDown)
            sRoot.SendMessage(name + "_OnMouseDown", m_oMouseDown, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Release handler, reached on desktop when the left button goes up in MOUSEDOWN and on touch
    /// when the first touch ends.
    /// </summary>
    void UpdateOnMouseUp()
    {
        m_strButtonState = "OnMouseUp";
        ChangeWithAction();

        if (m_texMouseUp != null)
            m_oTimerUtils.Start(0.5f, onMouseUp, true);
        else
            onMouseUp();
    }

    /// <summary>
    /// Sends the name plus _OnMouseUp with m_oMouseUp, only when m_bOnMouseUp is set.
    /// </summary>
    void onMouseUp()
    {
        if (m_bOnMouseUp)
            sRoot.SendMessage(name + "_OnMouseUp", m_oMouseUp, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Enter handler, reached once per ownership on desktop from ACTIVE, and on touch together with
    /// the press.
    /// </summary>
    void UpdateOnMouseEnter()
    {
        m_strButtonState = "OnMouseEnter";
        ChangeWithAction();

        if (m_texMouseEnter != null)
            m_oTimerUtils.Start(0.5f, onMouseEnter, true);
        else
            onMouseEnter();
    }

    /// <summary>
    /// Sends the name plus _OnMouseEnter with m_oMouseEnter, only when m_bOnMouseEnter is set.
    /// </summary>
    void onMouseEnter()
    {
        if (m_bOnMouseEnter)
            sRoot.SendMessage(name + "_OnMouseEnter", m_oMouseEnter, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Hover handler; it can run on every frame the pointer rests on the button. Each run swaps the
    /// texture again and, with a texture set, calls TimerUtils.Start once more.
    /// </summary>
    void UpdateOnMouseOver()
    {
        m_strButtonState = "OnMouseOver";
        ChangeWithAction();

        if (m_texMouseOver != null)
            m_oTimerUtils.Start(0.5f, onMouseOver, true);
        else
            onMouseOver();
    }

    /// <summary>
    /// Sends the name plus _OnMouseOver with m_oMouseOver, only when m_bOnMouseOver is set.
    /// </summary>
    void onMouseOver()
    {
        if (m_bOnMouseOver)
            sRoot.SendMessage(name + "_OnMouseOver", m_oMouseOver, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Handler for leaving while pressed, reached from a desktop drag or a moving touch that ends
    /// on no button or on another button.
    /// </summary>
    void UpdateOnMouseExit()
    {
        m_strButtonState = "OnMouseExit";
        ChangeWithAction();

        if (m_texMouseExit != null)
            m_oTimerUtils.Start(0.5f, onMouseExit, true);
        else
            onMouseExit();
     }

    /// <summary>
    /// Sends the name plus _OnMouseExit with m_oMouseExit, only when m_bOnMouseExit is set.
    /// </summary>
    void onMouseExit()
    {
        if (m_bOnMouseExit)
            sRoot.SendMessage(name + "_OnMouseExit", m_oMouseExit, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Handler for leaving while only hovering on desktop, whether to empty space or to another
    /// button in front.
    /// </summary>
    void UpdateOnMouseExitFromOver()
    {
        m_strButtonState = "OnMouseExitFromOver";
        ChangeWithAction();

        if (m_texMouseExitFromOver != null)
            m_oTimerUtils.Start(0.5f, onMouseExitFromOver, true);
        else
            onMouseExitFromOver();
    }

    /// <summary>
    /// Sends the name plus _OnMouseExitFromOver with m_oMouseExitFromOver, only when
    /// m_bOnMouseExitFromOver is set.
    /// </summary>
    void onMouseExitFromOver()
    {
        if (m_bOnMouseExitFromOver)
            sRoot.SendMessage(name + "_OnMouseExitFromOver", m_oMouseExitFromOver, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Drag handler, reached on each qualifying moved frame while pressed over this button.
    /// </summary>
    void UpdateOnMouseDrag()
    {
        m_strButtonState = "OnMouseDrag";
        ChangeWithAction();

        if (m_texMouseDrag != null)
            m_oTimerUtils.Start(0.5f, onMouseDrag, true);
        else
            onMouseDrag();
    }

    /// <summary>
    /// Sends the name plus _OnMouseDrag with m_oMouseDrag, only when m_bOnMouseDrag is set.
    /// </summary>
    void onMouseDrag()
    {
        if (m_bOnMouseDrag)
            sRoot.SendMessage(name + "_OnMouseDrag", m_oMouseDrag, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Per-event switches read only when running as a built Windows or OSX player. False there
    /// skips that event's clip and sound and calls its UpdateOn method directly. They default to
    /// true, so built players behave like the editor unless cleared.
    /// </summary>
    [HideInInspector]
    public bool m_bStandaloneOnMouseDown = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseUp = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseEnter = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseOver = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseExit = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseExitFromOver = true;
    [HideInInspector]
    public bool m_bStandaloneOnMouseDrag = true;

    /// <summary>
    /// Coroutine that waits one second of scaled game time through WaitForSeconds and then finishes
    /// with no other effect.
    /// </summary>
    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds (1f);
    }

    public void DestroyMe()
    {
    }
}
