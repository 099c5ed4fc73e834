/*
 * Collects every AnimationElement on its GameObject into a name-keyed table and plays one of them
 * at a time as the current animation. Initialize runs on demand from Start or the first play call:
 * it initializes each element and registers it under its m_sAnimName, with a sequential index used
 * for random picks. A play request stops the previous element, starts the new one and reapplies
 * the stored flip state and UVs. Elements call back AnimationLoopFinished and AnimationFinished,
 * which raise the events and, in random mode, start the next random animation. Elements read Speed
 * each frame to scale their frame timing.
 */
using System;
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class AnimationManager : MonoBehaviour 
{
    #region INSTANCE VARIABLES
    /// <summary>
    /// Animation started as soon as an element with this name registers.
    /// </summary>
    [SerializeField]
    private string m_sAutoPlayAnim = string.Empty;
    /// <summary>
    /// Plays a random animation at Start and again after each finished one.
    /// </summary>
    [SerializeField]
    private bool m_bPlayRandomly = false;
    /// <summary>
    /// Inverts every flip request and the flip query.
    /// </summary>
    [SerializeField]
    private bool m_bInvertFlip = false;

    /// <summary>
    /// Flip state after the inversion has been applied.
    /// </summary>
    private bool m_bFlipped = false;

    Dictionary<string, AnimationElement> m_aoAnimations = new Dictionary<string, AnimationElement>();
    /// <summary>
    /// Maps 0 to Count-1, in registration order, to names; the random picker's result is used as a
    /// key here.
    /// </summary>
    Dictionary<int, string> m_aoAnimationNames = new Dictionary<int, string>();
    /// <summary>
    /// SetRandomArray is given the number of registered names in Initialize.
    /// </summary>
    protected RandomUtils m_oRndUtils = new RandomUtils();
    AnimationElement m_oCurrentAnimation;
    /// <summary>
    /// Multiplier read by AnimationElement.UpdateFrames through Speed and used in GetAnimDuration.
    /// </summary>
    float m_fSpeed = 1.0f;
    string m_sCurrentAnim = string.Empty;
    readonly Vector2[] m_kav2DefaultUV = { new Vector2(1, 1), new Vector2(0, 1), new Vector2(1, 0), new Vector2(0, 0) };
    /// <summary>
    /// Last UV set passed to FlipAnim, reapplied whenever a new animation becomes current.
    /// </summary>
    Vector2[] m_av2UV;

    bool m_bRegistered=false;


    #endregion
    #region DELEGATES
    public delegate void AnimationManagerEvent();
    public event AnimationManagerEvent OnAnimFinished;
    public event AnimationManagerEvent OnAnimLoopFinished;
    #endregion
    #region MAIN METHODS
    /// <summary>
    /// Initializes only if no play call did so earlier; the default UVs are set here as well.
    /// </summary>
    void Start()
    { 
        if (m_bRegistered==false)
        {
            Initialize();
            m_av2UV = m_kav2DefaultUV;
        }

        if (m_bPlayRandomly)
            PlayRandomAnimation();
    }
    
    /// <summary>
    /// Stops and forgets the current element but keeps m_sCurrentAnim, so a later unforced
    /// PlayAnimation with the same name is ignored.
    /// </summary>
    public void StopAnimation()
    {
        if (m_oCurrentAnimation != null)
        {
            m_oCurrentAnimation.Stop();
            m_oCurrentAnimation = null;
        }
    }

    public void PauseAnim()
    {
        if (m_oCurrentAnimation != null)
            m_oCurrentAnimation.Pause();
    }

    public void UnPauseAnim()
    {
        if (m_oCurrentAnimation != null)
            m_oCurrentAnimation.UnPause();
    }
    public void FlipAnim(bool bFlip)
    {
        FlipAnim(bFlip, m_kav2DefaultUV);
    }
    /// <summary>
    /// The requested state is inverted when m_bInvertFlip is set: FlipAnim(true) then stores false.
    /// The element is flipped only when the state changes, while the UVs and the state are stored
    /// even with no current animation and are applied at the next play.
    /// </summary>
    public void FlipAnim(bool bFlip, Vector2[] v2UV)
    {
            m_av2UV = v2UV;
            if (m_oCurrentAnimation != null)
            {
                if (m_bFlipped != (m_bInvertFlip ? !bFlip : bFlip))
                {
                    m_oCurrentAnimation.Flip(m_bInvertFlip ? !bFlip : bFlip, v2UV);
                }
            }

            m_bFlipped = m_bInvertFlip ? !bFlip : bFlip;
    }
    /// <summary>
    /// Undoes the inversion, so the result matches the last bFlip passed in.
    /// </summary>
    public bool IsFlippedCurrentAnimation()
    {
        return (m_bInvertFlip ? !m_bFlipped:m_bFlipped);
    }
    #endregion
    #region MANAGING
    /// <summary>
    /// A duplicate name keeps the first element registered, but the autoplay check still runs.
    /// </summary>
    public void RegisterAnim(string sAnimName, AnimationElement oAnimation)
    {
        if (m_aoAnimations.ContainsKey(sAnimName) == false)
        {
            m_aoAnimationNames.Add(m_aoAnimationNames.Count, sAnimName);
            m_aoAnimations.Add(sAnimName, oAnimation);
        }
        if (m_sAutoPlayAnim != string.Empty && m_sAutoPlayAnim == sAnimName)
            PlayAnimation(m_sAutoPlayAnim);
    }

    /// <summary>
    /// Makes the named element current and shows its pose frame without starting playback; if it
    /// has no pose frame, nothing is drawn.
    /// </summary>
    public void PlayAnimationOnPoseFrame(string sAnimName)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            if (m_oCurrentAnimation != null)
                m_oCurrentAnimation.Stop();
            
            m_aoAnimations[sAnimName].GoToPoseFrame();
            m_oCurrentAnimation = m_aoAnimations[sAnimName];
            m_sCurrentAnim = sAnimName;
            m_oCurrentAnimation.Flip(m_bFlipped, m_av2UV);
        }
    }
    
    /// <summary>
    /// Like PlayAnimationOnPoseFrame, except the given frame also becomes the element's pose frame.
    /// </summary>
    public void PlayAnimOnFrame(string sAnimName, int iFrame)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            if (m_oCurrentAnimation != null)
                m_oCurrentAnimation.Stop();
            
            m_aoAnimations[sAnimName].GoToFrame(iFrame);
            m_oCurrentAnimation = m_aoAnimations[sAnimName];
            m_sCurrentAnim = sAnimName;
            m_oCurrentAnimation.Flip(m_bFlipped, m_av2UV);
        }
    }

    /// <summary>
    /// Each element is initialized before it is registered, because registering may autoplay it,
    /// and Play needs the lists and UVs that Initialize creates. Nothing happens if the table
    /// already holds elements.
    /// </summary>
    private void Initialize()
    {
        if (m_aoAnimations.Count == 0)
        {
            AnimationElement[] av3Animation = gameObject.GetComponents<AnimationElement>();
            foreach (AnimationElement oAnimElement in av3Animation)
            {
                oAnimElement.Initialize();
                RegisterAnim(oAnimElement.m_sAnimName, oAnimElement);
            }
            m_bRegistered = true;
            m_oRndUtils.SetRandomArray(m_aoAnimationNames.Count);
        }
    }
    #endregion
    #region ANIM CONTROL
    public void AnimationLoopFinished()
    {
        if (OnAnimLoopFinished != null)
            OnAnimLoopFinished();
    }

    /// <summary>
    /// The event fires first; in random mode the next animation starts right after.
    /// </summary>
    public void AnimationFinished()
    {
        if (OnAnimFinished != null)
            OnAnimFinished();
        if (m_bPlayRandomly)
            PlayRandomAnimation();
    }

    /// <summary>
    /// Forced, so the same animation can be picked and restarted.
    /// </summary>
    public void PlayRandomAnimation()
    {
        if (m_bRegistered == false)
        {
            Initialize();
            m_av2UV = m_kav2DefaultUV;
        }
        int iRandomAnim = m_oRndUtils.GetNextRandom();

        PlayAnimation(m_aoAnimationNames[iRandomAnim], true);
    }

    public void PlayAnimation(string sAnimName)
    {
        PlayAnimation(sAnimName, false);
    }

    /// <summary>
    /// Unknown names log a warning. A name equal to the current one is ignored unless forced; when
    /// forced, the same element is stopped and then restarted by Play.
    /// </summary>
    public void PlayAnimation(string sAnimName, bool bForceAnim)
    {
        if (m_bRegistered == false)
            Initialize();
        
        if (m_aoAnimations.ContainsKey(sAnimName) && (m_sCurrentAnim != sAnimName || bForceAnim == true))
        {
            if (m_oCurrentAnimation != null)
            {
                if (m_oCurrentAnimation != m_aoAnimations[sAnimName] || bForceAnim)
                    m_oCurrentAnimation.Stop();
            }
            
            m_aoAnimations[sAnimName].Play();
            m_oCurrentAnimation = m_aoAnimations[sAnimName];
            m_sCurrentAnim = sAnimName;
            m_oCurrentAnimation.Flip(m_bFlipped, m_av2UV);
        }
        else
        {
            if (m_aoAnimations.ContainsKey(sAnimName) == false)
                Debug.LogWarning("No animation with this name " + sAnimName);
        }
    }

    /// <summary>
    /// The speed stays set after this call until SetSpeed or ResetSpeed changes it.
    /// </summary>
    public void PlayAnimation(string sAnimName, float fSpeed)
    {
        m_fSpeed = fSpeed;
        PlayAnimation(sAnimName);
    }

    public bool IsPlayingAnimation(string sAnimName)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            return m_aoAnimations[sAnimName].IsPlaying();
        }

        return false;
    }

    /// <summary>
    /// Unknown names return 0.
    /// </summary>
    public int GetFirstFrame(string sAnimName)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            return m_aoAnimations[sAnimName].m_iFirstFrameIndex;
        }

        return 0;
    }

    public float GetFPS(string sAnimName)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            return m_aoAnimations[sAnimName].GetFPS();
        }

        return 0.0f;
    }

    public int GetLastFrame(string sAnimName)
    {
        if (m_aoAnimations.ContainsKey(sAnimName))
        {
            return m_aoAnimations[sAnimName].m_iLastFrameIndex;
        }

        return 0;
    }

    /// <summary>
    /// resets the speed of the current anim to 1.0f.
    /// </summary>
    public void ResetSpeed()
    {
        m_fSpeed = 1.0f;
    }

    public void SetSpeed(float fSpeed)
    {
        m_fSpeed = fSpeed;
    }

    public bool HaveDifferentSpeed()
    {
        return (m_fSpeed != 1.0f);
    }

    public bool HasAnimation(string sAnimName)
    {
        return m_aoAnimations.ContainsKey(sAnimName);
    }

    public float GetAnimDuration()
    {
        return GetAnimDuration(this.m_sCurrentAnim);
    }

    /// <summary>
    /// Computed as (last frame + 1) / FPS × speed, so last 9 at 15 FPS and speed 1 gives 10/15 ≈
    /// 0.667 s. Frames are counted from 0 whatever the first index, and an unknown or empty name
    /// gives 0.
    /// </summary>
    public float GetAnimDuration(string sAnimName)
    {
        return m_aoAnimations.ContainsKey(sAnimName) ? 1.0f / m_aoAnimations[sAnimName].GetFPS() * (this.GetLastFrame(sAnimName) + 1) * m_fSpeed : 0.0f;
    }

    public string GetCurrentAnimName()
    {
        return m_sCurrentAnim;
    }
    #endregion
    #region GETTERS
    public float Speed
    {
        get
        {
            return m_fSpeed;
        }
    }
    #endregion
}
