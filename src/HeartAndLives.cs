/*
 * Shows a floating heart-and-number popup for a change in lives. Init records the resting pose,
 * parent and rotation, then hides the object. PlayLoseLifeAnimation detaches the popup, fades it
 * in and moves it upward, then a wait timer leads into a delayed fade-out that reattaches and
 * hides it. While a popup is still collecting changes, later changes with the same sign are added
 * to its label and restart the wait. Every tween ignores the time scale, so popups also animate
 * while the game is paused.
 */
using UnityEngine;
using System;

public class HeartAndLives : MonoBehaviour
{
    [SerializeField]
    private float m_fFadeInTime = 0.5f;
    [SerializeField]
    private float m_fFadeOutTime = 0.6f;
    [SerializeField]
    private float m_fIconAndLabelTime = 1.0f;
    [SerializeField]
    private float m_fIconAndLabelMoveTime = 2.1f;
    [SerializeField]
    private float m_fYArrivePosIconAndLabelMove = 0.4f;
    [SerializeField]
    private float m_fBounceScale;
    [SerializeField]
    private float m_fBounceTime;
    [SerializeField]
    private float m_fWaitTillNextLostLifeTime;
    [SerializeField]
    private GameObject m_objImage;
    [SerializeField]
    private GameObject m_objLabel;

    private sGUILabel m_oLivesLabel;
    private TimerUtils m_oTimer;
    private Transform m_trParent;
    private Vector3 m_v3InitialPosHeartAndLives;
    private Quaternion m_oInitialRotation;
    /// <summary>
    /// True from the start of a popup until its fade-out begins. While true, new changes merge into
    /// the label instead of starting a new popup.
    /// </summary>
    private bool m_bLosingLives;

    private void Awake()
    {
        m_oLivesLabel = m_objLabel.GetComponent<sGUILabel>();
        m_oTimer = this.gameObject.AddComponent<TimerUtils>();        
    }

    /// <summary>
    /// Must run before the first PlayLoseLifeAnimation, because it records the local position,
    /// parent and rotation that each popup is reset to and reattached to.
    /// </summary>
    public void Init()
    {
        m_v3InitialPosHeartAndLives = this.gameObject.transform.localPosition;
        this.gameObject.transform.localScale = Vector3.one;
        m_trParent = this.gameObject.transform.parent;
        m_oInitialRotation = this.transform.rotation;
        this.gameObject.SetActive(false);
    }
    public void PlayLoseLifeAnimation(int iLives)
    {
        if (!m_bLosingLives)
        {
            // int.ToString already puts a minus on negatives, so only positives get an explicit
            // plus: 2 becomes "+2" and -1 stays "-1".
            m_oLivesLabel.text = iLives.ToString();
            if (iLives > 0)
            {
                m_oLivesLabel.text = "+" + m_oLivesLabel.text;
            }

            m_bLosingLives = true;

            this.transform.rotation = m_oInitialRotation;
            this.gameObject.transform.localPosition = m_v3InitialPosHeartAndLives;
            // Unparented so the rise happens in world space. The rise height is scaled by
            // lossyScale.y, read after unparenting, so it matches the popup's size.
            this.gameObject.transform.parent = null;

            Vector3 v3 = this.gameObject.transform.position;            
            v3.y += m_fYArrivePosIconAndLabelMove * this.transform.lossyScale.y;

            FadeHeartEffect(0);
                        
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f,
                "to", 1.0f,
                "time", m_fFadeInTime,
                "ignoretimescale", true,
                "easetype", iTween.EaseType.linear,
                "onupdate", "FadeHeartEffect",
                "oncomplete", "FadeInCompleted",
                "oncompletetarget", this.gameObject));

            iTween.MoveTo(this.gameObject, iTween.Hash("time", m_fIconAndLabelMoveTime, "ignoretimescale", true, "easetype", iTween.EaseType.linear, "position", v3));            
        }
        else
        {
            // Merges only when the signs agree. "+2" with 1 gives int.Parse("+2") + 1 = 3, shown
            // as "+3"; "-1" with -2 gives "-3". A gain arriving on a loss label, or the reverse,
            // is dropped.
            if (!m_oLivesLabel.text.Contains("+") || iLives >= 0)
            {
                if (!m_oLivesLabel.text.Contains("-") || iLives <= 0)
                {
                    // Update lives label
                    m_oLivesLabel.text = "" + (int.Parse(m_oLivesLabel.text) + iLives);
                    if (iLives > 0)
                    {
                        m_oLivesLabel.text = "+" + m_oLivesLabel.text;                        
                    }

                    // Restarting the wait keeps the popup up for another full wait after each
                    // merged change, and the label bounces to show it.
                    FadeInCompleted();
                    LifeBounceOut();
                }
            }
        }        
    }

    private void LifeBounceOut()
    {
        iTween.ValueTo(m_objLabel, iTween.Hash("from", 1.0f, "to", m_fBounceScale,
            "time", m_fBounceTime,
            "ignoretimescale", true,
            "onupdate", "LifeBounceUpdate",
            "onupdatetarget", this.gameObject,
            "oncomplete", "LifeBounceIn",
            "oncompletetarget", this.gameObject));
    }
    private void LifeBounceIn()
    {
        iTween.ValueTo(m_objLabel, iTween.Hash("from", m_fBounceScale, "to", 1.0f,
            "time", m_fBounceTime,
            "ignoretimescale", true,
            "onupdate", "LifeBounceUpdate",
            "onupdatetarget", this.gameObject));
    }
    private void LifeBounceUpdate(float fValue)
    {
        m_objLabel.transform.localScale = new Vector3(fValue, fValue, fValue);
    }

    private void FadeHeartEffect(float fAlpha)
    {
        // Renderer.material gives each renderer its own material instance, so only this popup's
        // image and label fade.
        Color oColor = m_objImage.GetComponent<Renderer>().material.color;
        oColor.a = fAlpha;
        m_objImage.GetComponent<Renderer>().material.color = oColor;
        
        oColor = m_objLabel.GetComponent<Renderer>().material.color;
        oColor.a = fAlpha;
        m_objLabel.GetComponent<Renderer>().material.color = oColor;
    }
    private void FadeInCompleted()
    {
        m_oTimer.Discard();
        m_oTimer.Start(m_fWaitTillNextLostLifeTime, StartFadeOut, true, true);
    }
    private void StartFadeOut()
    {
        // Cleared before fading, so a change that arrives during the fade gets a fresh pooled
        // popup. m_fIconAndLabelTime delays the start of the fade.
        m_bLosingLives = false;
        // Start to fade
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1f,
            "to", 0f,
            "time", m_fFadeOutTime,
            "ignoretimescale", true,
            "delay", m_fIconAndLabelTime,
            "onupdate", "FadeHeartEffect",
            "onupdatetarget", this.gameObject,
            "oncomplete", "FinishHeartAndLivesAnim",
            "oncompletetarget", this.gameObject));
    }
    private void FinishHeartAndLivesAnim()
    {
        // Reattached to its original parent and hidden, ready to be handed out again.
        this.gameObject.transform.parent = m_trParent;
        this.gameObject.SetActive(false);
    }
    public bool bLosingLives
    {
        get { return m_bLosingLives; }
    }
}
