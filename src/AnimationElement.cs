/*
 * Drives one named texture animation on its GameObject's renderer. It either rotates or pans each
 * material's UVs through a "_Rotation" matrix, or steps through frames of a sprite sheet, an image
 * sequence or a TPSpriteEx. An AnimationManager on the same object calls Initialize, then Play,
 * Stop, Pause, GoToFrame and Flip. Update advances only while the element is active and not
 * paused. Frame animations switch between a stepping phase (UpdateFrames) and a wait between loops
 * (UpdateLoopsDelay), chosen by m_bLoopStarted, and every frame change is drawn by GoToNextFrame.
 * Frame timing is scaled by the manager's Speed, and loop ends and finishes are reported back to
 * the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationElement : MonoBehaviour
{
   
    public enum TextureAnimType
    {
        Rotation = 0,
        Pan,
        Frames,
        RotateAndPan
    };

    /// <summary>
    /// Only consulted when the anim type is Frames: Sprite moves the offset and scale of one sheet
    /// texture, ImageSequence swaps whole textures, and TPSprite hands the frame index to
    /// m_oTPSprite.
    /// </summary>
    public enum AnimationTechnique
    {
        Sprite = 0,
        ImageSequence,
        TPSprite
    };

    public enum LoopType
    {
        NoLoop = 0,
        Loop,
        PingPong
    };
    /// <summary>
    /// Frames per second; Initialize turns it into m_fTimeBetweenFrames, so 15 gives about 0.0667 s
    /// per frame.
    /// </summary>
    [HideInInspector]
    public float m_fFPS = 15.0f;

    /// <summary>
    /// Key under which AnimationManager registers this element.
    /// </summary>
    public string m_sAnimName;
    public TextureAnimType me_AnimType;
    /// <summary>
    /// When true, frame, loop-wait and pan timers use Time.unscaledDeltaTime and keep running at a
    /// time scale of 0; Rotation and RotateAndPan read Time.time and are not affected by this flag.
    /// </summary>
    public bool m_bIgnoreTimeScale;
    [HideInInspector]
    public AnimationTechnique me_AnimTech;
    
    [HideInInspector]
    public Texture m_oSpriteTexture;
    /// <summary>
    /// Resource name; the suffix from Quality.GetQualitySuffix is appended before loading.
    /// </summary>
    [HideInInspector]
    public string m_sSpriteTextureName;
    /// <summary>
    /// Image sequence textures, loaded in Awake one per entry of m_asAnimTexturesName; the current
    /// frame index selects the entry.
    /// </summary>
    [HideInInspector]
    public Texture[] m_aoAnimTextures;
    [HideInInspector]
    public string[] m_asAnimTexturesName;
    
    /// <summary>
    /// Per-material rotation speed in degrees per second, multiplied by Time.time to get the angle.
    /// </summary>
    [HideInInspector]
    public float[] m_afRotationSpeed;
    /// <summary>
    /// Initialize overwrites this with the texture centre (0.5, 0.5).
    /// </summary>
    [HideInInspector]
    public Vector2 m_vPivot;
    
    /// <summary>
    /// Per-material pan speed in UV units per second; for Pan, the x component also sets the length
    /// of one pass, 1/x seconds.
    /// </summary>
    [HideInInspector]
    public Vector2[] m_avTranslationSpeed;
    /// <summary>
    /// Per-material UV translation that Reset applies before panning starts.
    /// </summary>
    [HideInInspector]
    public Vector2[] m_avTranslationStartPoint;
    /// <summary>
    /// Per-material wait in seconds before each pan pass; an empty array means no wait.
    /// </summary>
    [HideInInspector]
    public float[] m_afTranslationTimeBetweenLoop;
    
    [HideInInspector]
    public int m_iNumOfRowForFrames;
    [HideInInspector]
    public int m_iNumOfColForFrames;
    /// <summary>
    /// Frame range: Sprite and TPSprite end after m_iLastFrameIndex, while ImageSequence ends at
    /// the end of m_aoAnimTextures.
    /// </summary>
    [HideInInspector]
    public int m_iFirstFrameIndex;
    [HideInInspector]
    public int m_iLastFrameIndex;

    /// <summary>
    /// UpdateFrames and UpdatePan restart only for Loop; any other value stops at the end, and
    /// UpdateLoopsDelay waits only when the value is not NoLoop.
    /// </summary>
    [HideInInspector]
    public LoopType m_eLoopType;

    #warning Just to control that the animation is not finished when we start the anim
    /// <summary>
    /// -1 means no pose frame, which makes GoToPoseFrame do nothing; otherwise a finished
    /// non-looping run rests on this frame.
    /// </summary>
    [HideInInspector]
    public int m_iPoseFrame = -1;

    /// <summary>
    /// Number of materials, from index 0, that Rotation, Pan and RotateAndPan touch; the
    /// per-material arrays must have at least that many entries, and Initialize sizes the pan lists
    /// from it.
    /// </summary>
    [HideInInspector]
    public int m_iNumOfMaterialToAnim;
    /// <summary>
    /// Random wait range in seconds between Loop repetitions; when the maximum is 0 or less, Loop
    /// wraps straight to the first frame.
    /// </summary>
    [HideInInspector]
    public float m_fMinTimeBetweenLoops = 0.8f; //Only for random timebetween loop
    [HideInInspector]
    public float m_fMaxTimeBetweenLoops = 2.0f;

    [HideInInspector]
    public TPSpriteEx m_oTPSprite;

    /// <summary>
    /// Reset then picks a start index with the integer Random.Range, where the maximum is
    /// exclusive: first 0 and last 5 give 0 to 4.
    /// </summary>
    public bool m_bFirstFrameRandom;
    /// <summary>
    /// When set, Flip leaves the UVs as they are.
    /// </summary>
    public bool m_bIgnoreFlipping;
    public bool m_bInitWithPoseFrame;

    /// <summary>
    /// When non-zero, Reset and GoToPoseFrame set localScale to this value.
    /// </summary>
    public Vector3 m_v3ScaleRespectOriginal;
    /// <summary>
    /// If set, Initialize puts this mesh on the MeshFilter before capturing its UVs.
    /// </summary>
    public Mesh m_oBaseMesh;
    AnimationManager m_oAnimManager;
    private int m_iCurrentAnimFrame;
    /// <summary>
    /// Time accumulated since the last frame step, already multiplied by the manager's speed.
    /// </summary>
    private float m_fTimeSinceLastFrame;
    private float m_fTimeSinceLastLoop;
    private float m_fTimeBetweenFrames;
    /// <summary>
    /// True while frames are stepping, false while waiting between loops.
    /// </summary>
    private bool m_bLoopStarted;
    private bool m_bPaused;
    /// <summary>
    /// One entry per animated material, created in Initialize; Reset and UpdatePan index these
    /// lists, so Initialize must run first.
    /// </summary>
    private List<float> m_afTimeElapsedBetweenLoops = new List<float>();
    private List<float> m_afPanElapsedTime = new List<float>();
    private float m_fTimeBetweenLoops;
    /// <summary>
    /// Update does nothing until Reset sets this; Stop, GoToFrameCoord and the end of a non-looping
    /// run clear it.
    /// </summary>
    private bool m_bAnimTextureActive;
    private bool m_bFlipped;

    /// <summary>
    /// Scale captured in Initialize and restored on objects whose name contains "_Mesh".
    /// </summary>
    private Vector3 m_v3OrigScale;

    /// <summary>
    /// Mesh UVs captured in Initialize that Flip(false) puts back.
    /// </summary>
    private Vector2[] m_avOriginalUV;

    #region GETTER
    public bool Flipped
    {
        get
        {
            return m_bFlipped;
        }
    }
    #endregion

    /// <summary>
    /// Loading in Awake makes the textures available before this object's Start callbacks run.
    /// </summary>
    void Awake()
    {
        LoadTextureFromResources();
    }

    /// <summary>
    /// Caches the manager and renderer used by the update methods; Reset fetches the renderer
    /// again, so Play also works if it comes before this Start.
    /// </summary>
    void Start()
    {
        m_oAnimManager = gameObject.GetComponent<AnimationManager>();
        m_oMeshrenderer = GetComponent<Renderer>();

        if (m_bInitWithPoseFrame)
            GoToPoseFrame();
    }

    Renderer m_oMeshrenderer;
    void Update()
    {
        if (m_bAnimTextureActive && m_bPaused == false)
            UpdateTextureAnim();
    }

    /// <summary>
    /// Drops the texture references held by this component.
    /// </summary>
    public void OnDestroy()
    {
        m_oSpriteTexture = null;
        for (int i = 0; i < m_aoAnimTextures.Length; i++) {
            m_aoAnimTextures[i] = null;
        }
        m_aoAnimTextures=null;
    }

    #region LOADER
    /// <summary>
    /// For Sprite, loads only when a name is set and the current texture is missing or has a
    /// different name, so a texture already named name plus suffix is kept. For ImageSequence,
    /// every texture is loaded again into a new array.
    /// </summary>
    private void LoadTextureFromResources()
    {
        if (me_AnimType == TextureAnimType.Frames && me_AnimTech == AnimationTechnique.Sprite)
        {
            //By Default the AnimationTechnique is sprite

            if (m_sSpriteTextureName != string.Empty && (m_oSpriteTexture == null || m_oSpriteTexture.name != (m_sSpriteTextureName + Quality.GetQualitySuffix())))
            {
                m_oSpriteTexture = Resources.Load(m_sSpriteTextureName + Quality.GetQualitySuffix()) as Texture;
            }
        }
        else
        {                                                                     
            if (me_AnimType == TextureAnimType.Frames && me_AnimTech == AnimationTechnique.ImageSequence && (m_asAnimTexturesName.Length>0))
            {//Animation built on image sequences
                m_aoAnimTextures = new Texture[m_asAnimTexturesName.Length];
                for (int iTexture = 0; iTexture < m_asAnimTexturesName.Length; ++iTexture)
                {
                    m_aoAnimTextures[iTexture] = Resources.Load(m_asAnimTexturesName[iTexture] + Quality.GetQualitySuffix()) as Texture;
                }
            }
        }
    }
    #endregion

    #region CORE ANIM METHOD
    /// <summary>
    /// For Frames, m_bLoopStarted chooses between counting down the wait between loops and stepping
    /// frames.
    /// </summary>
    private void UpdateTextureAnim()
    {
        switch (me_AnimType)
        {

            case TextureAnimType.Rotation:
                UpdateRotation();
                break;
            case TextureAnimType.Pan:
                UpdatePan();
                break;
            case TextureAnimType.Frames:
                if (m_bLoopStarted == false) //loop paused.
                {
                   UpdateLoopsDelay();
                }
                else
                {
                    UpdateFrames();
                }
                break;
            case TextureAnimType.RotateAndPan:
                RotateAndPan();
                break;
        }
    }


    public float GetFPS()
    {
        return m_fFPS;
    }

    /// <summary>
    /// Must run before Reset or Play, because it creates the per-material lists and captures the
    /// UVs; it also draws the first random wait between loops.
    /// </summary>
    public void Initialize()
    {
        //Make a first calcul
        m_fTimeBetweenLoops = Random.Range(m_fMinTimeBetweenLoops, m_fMaxTimeBetweenLoops);

        m_vPivot = new Vector2(0.5f, 0.5f);
        
        m_v3OrigScale = transform.localScale;

        for (int i = 0; i < m_iNumOfMaterialToAnim; ++i)
        {
            m_afTimeElapsedBetweenLoops.Add(0.0f);
            m_afPanElapsedTime.Add(0.0f);
        }

        m_fTimeBetweenFrames = 1.0f / m_fFPS;

        // Reading MeshFilter.mesh gives this object its own mesh instance, so later UV edits in
        // Flip affect only this object.
        MeshFilter oMesh = (MeshFilter)GetComponent("MeshFilter");
        if (m_oBaseMesh != null)
            oMesh.mesh = m_oBaseMesh;
        m_avOriginalUV = oMesh.mesh.uv;
    }

    /// <summary>
    /// Restarts from scratch: restores the scale, arms the flags and timers, puts the sprite
    /// texture back, picks the start frame, resets pan matrices, then draws the frame.
    /// </summary>
    public void Reset()
    {
        m_oMeshrenderer = GetComponent<Renderer>();

        m_fTimeBetweenLoops = Random.Range(m_fMinTimeBetweenLoops, m_fMaxTimeBetweenLoops);
        // The "_Mesh" restore runs first, and a non-zero m_v3ScaleRespectOriginal then overrides
        // it.
        if (name.Contains("_Mesh") && transform.localScale!=m_v3OrigScale)
        {
            transform.localScale = m_v3OrigScale;
        }
        if (m_v3ScaleRespectOriginal != Vector3.zero) {
            transform.localScale = m_v3ScaleRespectOriginal;
        }
        m_bAnimTextureActive = true;
        m_bLoopStarted = true;
        m_fTimeSinceLastLoop = 0.0f;
        m_fTimeSinceLastFrame = 0.0f;
        m_bPaused = false;

        // Other elements on the same object share this renderer and set its first material, so the
        // sheet texture is put back on each restart.
        if (me_AnimType == TextureAnimType.Frames && me_AnimTech == AnimationTechnique.Sprite)
        {
            m_oMeshrenderer.materials[0].mainTexture = m_oSpriteTexture;
        }

        if (m_bFirstFrameRandom)
            m_iCurrentAnimFrame = Random.Range(m_iFirstFrameIndex, m_iLastFrameIndex);
        else
            m_iCurrentAnimFrame = m_iFirstFrameIndex;

        if (me_AnimType == TextureAnimType.Pan)
        {
            for (int iMat = 0; iMat < m_oMeshrenderer.materials.Length && iMat < m_iNumOfMaterialToAnim; ++iMat)
            {
                m_afPanElapsedTime[iMat] = 0.0f;
                m_afTimeElapsedBetweenLoops[iMat] = 0;
                
                //Rotation
                Quaternion q = Quaternion.Euler(0, 0, 0);
                
                //The rotation is set first, then scale and translation and they are all stored in the Rotation matrix. Except here, the rotation and scaling are the same
                Matrix4x4 m = Matrix4x4.TRS((Vector3)m_avTranslationStartPoint[iMat], q, Vector3.one);
                // Places each panned material back at its start point, with no rotation and unit
                // scale.
                m_oMeshrenderer.materials[iMat].SetMatrix("_Rotation", m);
            }
        }

        // Draws the start frame at once instead of after the first frame interval.
        GoToNextFrame();
    }

    public void Play()
    {
        Reset();
    }

    /// <summary>
    /// Only clears the active flag, so Update stops and the last drawn frame or matrix stays on
    /// screen.
    /// </summary>
    public void Stop()
    {
        #warning: Be careful to this !! : the animation will no more be played !
        m_bAnimTextureActive = false;
    }

    public bool IsPlaying()
    {
        return (m_bAnimTextureActive);
    }

    /// <summary>
    /// All timers are kept and Update skips until UnPause.
    /// </summary>
    public void Pause()
    {
        m_bPaused = true;
    }

    public void UnPause()
    {
        m_bPaused = false;
    }

    /// <summary>
    /// The frame is stored as the pose frame, so a non-looping run will also rest on it later; the
    /// active flag is left alone, so a running animation continues from there.
    /// </summary>
    public void GoToFrame(int iFrameToShow)
    {
        m_iPoseFrame = iFrameToShow;
        GoToPoseFrame();
    }

    /// <summary>
    /// Shows the pose frame with the same scale and sprite texture restore as Reset, but does not
    /// start playback.
    /// </summary>
    public void GoToPoseFrame()
    {
        if (m_iPoseFrame != -1)
        {
            if (name.Contains("_Mesh") && transform.localScale != m_v3OrigScale)
            {
                transform.localScale = m_v3OrigScale;
            }
            if (m_v3ScaleRespectOriginal != Vector3.zero) {
                transform.localScale = m_v3ScaleRespectOriginal;
            }

            if (me_AnimType == TextureAnimType.Frames && me_AnimTech == AnimationTechnique.Sprite)
            {
                m_oMeshrenderer.materials[0].mainTexture = m_oSpriteTexture;
            }
        
            m_iCurrentAnimFrame = m_iPoseFrame;
            GoToNextFrame();
        }
    }

    /// <summary>
    /// Halts stepping and places the first material's "_Rotation" translation at the given UV
    /// coordinates.
    /// </summary>
    public void GoToFrameCoord(Vector2 vFrameCoord)
    {
        m_bLoopStarted = false;
        m_bAnimTextureActive=false;
        //Rotation
        Quaternion q = Quaternion.Euler(0, 0, 0);
        
        //The rotation is set first, then scale and translation and they are all stored in the Rotation matrix. Except here, the rotation and scaling are the same
        Matrix4x4 m = Matrix4x4.TRS((Vector3)vFrameCoord, q, Vector3.one);
        m_oMeshrenderer.materials[0].SetMatrix("_Rotation", m);
    }


    /// <summary>
    /// true applies the given UVs to the mesh or to the TPSprite; false restores the UVs captured
    /// in Initialize, or passes null to the TPSprite.
    /// </summary>
    public void Flip(bool bFlip, Vector2[] v2UV)
    {
        if (m_bIgnoreFlipping == false)
        {
            MeshFilter oMesh = (MeshFilter)GetComponent("MeshFilter");
            if (bFlip)
            {
                Vector2[] v2InvUV = v2UV;
                if (me_AnimTech == AnimationTechnique.TPSprite)
                {
                    m_oTPSprite.UseUV(v2InvUV);
                }
                else
                {
                    oMesh.mesh.uv = v2InvUV;
                }
            }
            else
            {
                if (me_AnimTech == AnimationTechnique.TPSprite)
                {
                    m_oTPSprite.UseUV(null);
                }
                else
                {
                    oMesh.mesh.uv = m_avOriginalUV;
                }
            }
        }
    }
    #endregion
    #region UPDATE LOOP DELAY
    /// <summary>
    /// Waiting phase between loops; with NoLoop it never resumes. Example: with a 1.2 s wait, the
    /// first Update at or past 1.2 s restarts at the first frame and draws it. The wait timer
    /// itself is reset at the end of the previous loop in UpdateFrames.
    /// </summary>
    private void UpdateLoopsDelay()
    {
        if (m_eLoopType!=LoopType.NoLoop)
        {
           m_fTimeSinceLastLoop += m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            
           if (m_fTimeSinceLastLoop>=m_fTimeBetweenLoops)
           {
                m_bLoopStarted = true;
                m_iCurrentAnimFrame = m_iFirstFrameIndex;
                m_fTimeSinceLastFrame = 0.0f;
                GoToNextFrame();
           }
            
        }
    }
    #endregion
    #region UPDATE FRAMES
    private void UpdateFrames()
    {
        // Example: at 15 FPS and speed 2, a frame interval of about 0.0667 s is reached after
        // about 0.033 s of real time. At most one frame advances per Update, and any excess time
        // is dropped.
        m_fTimeSinceLastFrame += (m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime) * m_oAnimManager.Speed;
            
        if (m_fTimeSinceLastFrame >= m_fTimeBetweenFrames)
        {
            m_fTimeSinceLastFrame = 0;
            m_iCurrentAnimFrame++;
                
            // Example: for a sheet with first 0 and last 7, reaching index 8 ends the run; an
            // image sequence of 8 textures ends at index 8 as well.
            if(((me_AnimTech == AnimationTechnique.Sprite || me_AnimTech == AnimationTechnique.TPSprite) && m_iCurrentAnimFrame > m_iLastFrameIndex)||
               me_AnimTech == AnimationTechnique.ImageSequence && m_iCurrentAnimFrame >= m_aoAnimTextures.Length)
            {
                m_fTimeSinceLastLoop = 0;
                // For Loop with a positive maximum wait, it steps back to the last frame, draws a
                // new wait and enters the waiting phase; with no wait, it wraps to the first
                // frame. Either way the manager hears of the loop end.
                if (m_eLoopType == LoopType.Loop)
                {
                    if (m_fMaxTimeBetweenLoops > 0.0f)
                    {
                        m_fTimeBetweenLoops = Random.Range(m_fMinTimeBetweenLoops, m_fMaxTimeBetweenLoops);
                        m_iCurrentAnimFrame--;
                        m_bLoopStarted = false;
                    }
                    else
                        m_iCurrentAnimFrame = m_iFirstFrameIndex;
                    
                    m_oAnimManager.AnimationLoopFinished();
                }
                else
                {
                    ////////////////////////////////////////Just to control that the animation is not finished when we start the anim
                        if (m_iPoseFrame != -1)
                        {
                            // A finished non-looping run rests on the pose frame if one is set,
                            // and otherwise steps back to its last frame.
                            m_iCurrentAnimFrame = m_iPoseFrame;
                        }
                        else
                            m_iCurrentAnimFrame--;
                    ////////////////////////////////////////
                        
                    m_bAnimTextureActive = false;
                    // The active flag is cleared before this call, so Update stops; in random mode
                    // the manager may start another animation from inside this call.
                    m_oAnimManager.AnimationFinished();
                }

            }

            // Draws the current index; GoToNextFrame does not advance it.
            GoToNextFrame();
        }
    }


    /// <summary>
    /// Draws m_iCurrentAnimFrame and only does so for Frames.
    /// </summary>
    private void GoToNextFrame()
    {
        if (me_AnimType == TextureAnimType.Frames)
        {
            if (me_AnimTech == AnimationTechnique.Sprite)
            {
                // Frames run left to right and top to bottom, with rows counted from the top of
                // the texture. Example: 4 columns, 2 rows, frame 5 gives row 2, column 1, offset
                // (0.25, 0.0) and scale (0.25, 0.5); frame 2 gives offset (0.5, 0.5).
                int iCurrentRow = ((int)(m_iCurrentAnimFrame / m_iNumOfColForFrames)) + 1;
                int iCurrentCol = (m_iCurrentAnimFrame % m_iNumOfColForFrames);

                Vector2 Pos;
                Pos.x = iCurrentCol * (1.0f / m_iNumOfColForFrames);
                Pos.y = 1.0f - (iCurrentRow * (1.0f / m_iNumOfRowForFrames));

                Vector3 scale = new Vector3(1.0f / m_iNumOfColForFrames, 1.0f / m_iNumOfRowForFrames, 1);

                m_oMeshrenderer.materials[0].mainTextureOffset = Pos;
                m_oMeshrenderer.materials[0].mainTextureScale = scale;
            }
            else if (me_AnimTech == AnimationTechnique.TPSprite)
            {
                m_oTPSprite.showFrame(m_iCurrentAnimFrame);
            }
            else
            {
                if (m_iCurrentAnimFrame < m_aoAnimTextures.Length) {
                    m_oMeshrenderer.material.mainTexture = m_aoAnimTextures[m_iCurrentAnimFrame];
                }
                else {
                    // An out-of-range index logs an error and shows a random texture from the
                    // sequence, which also becomes the current frame.
                    Debug.LogError("Last Frame Wrong! Check m_iLastFrame set for anim " + m_sAnimName);
                    m_iCurrentAnimFrame = Random.Range(0, m_aoAnimTextures.Length);
                    m_oMeshrenderer.material.mainTexture = m_aoAnimTextures[m_iCurrentAnimFrame];
                }
            }
        }
    }
    #endregion
    #region UPDATE PAN
    /// <summary>
    /// For each material, after the optional wait, the texture is moved to start + elapsed × speed.
    /// Example: speed (0.5, 0) from (0, 0) gives a 2 s pass, with an offset of (0.5, 0) at 1 s.
    /// With Loop, both timers reset at the end of a pass; otherwise elapsed stays at or above 1/x
    /// and the material stops. With x at zero, 1/x is infinity, so the pass never ends and only y
    /// moves the texture.
    /// </summary>
    private void UpdatePan()
    {
        if (m_oMeshrenderer != null)
        {
            for (int iMat = 0; iMat < m_oMeshrenderer.materials.Length && iMat < m_iNumOfMaterialToAnim;++iMat)
            {
                if (m_afPanElapsedTime[iMat] < (1.0f / m_avTranslationSpeed[iMat].x))
                {
                    // The wait timer keeps growing during a pass, so once the wait is met the pan
                    // continues until the pass ends.
                    m_afTimeElapsedBetweenLoops[iMat] += m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                    if (m_afTranslationTimeBetweenLoop.Length == 0 || m_afTimeElapsedBetweenLoops[iMat] >= m_afTranslationTimeBetweenLoop[iMat])
                    {
                        if (m_avTranslationSpeed[iMat].x != 0 || m_avTranslationSpeed[iMat].y != 0)
                        {
                            Quaternion q = Quaternion.Euler(0, 0, 0);
                            
                            m_afPanElapsedTime[iMat] += m_bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                            Matrix4x4 m = Matrix4x4.TRS((Vector3)(m_avTranslationStartPoint[iMat] + (m_afPanElapsedTime[iMat] * m_avTranslationSpeed[iMat])), q, Vector3.one);
                            m_oMeshrenderer.materials[iMat].SetMatrix("_Rotation", m);
                            
                            if (m_afPanElapsedTime[iMat] >= (1.0f / m_avTranslationSpeed[iMat].x) && m_eLoopType == LoopType.Loop)
                            {
                                m_afPanElapsedTime[iMat] = 0.0f;
                                m_afTimeElapsedBetweenLoops[iMat] = 0;
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
    #region UPDATE ROTATE
    /// <summary>
    /// The angle is Time.time × speed rather than an accumulated value, so speed 90 at Time.time 2
    /// gives 180 degrees, and after a pause the angle jumps to match. Materials with speed 0 are
    /// left untouched.
    /// </summary>
    private void UpdateRotation()
    {
        for (int iMat = 0; iMat < m_oMeshrenderer.materials.Length && iMat < m_iNumOfMaterialToAnim; ++iMat)
        {
            if (m_afRotationSpeed[iMat] != 0.0f)
            {
                Matrix4x4 pivotTranslation = Matrix4x4.TRS(-m_vPivot, Quaternion.identity, Vector3.one);
                
                Quaternion q = Quaternion.Euler(0, 0, Time.time * m_afRotationSpeed[iMat]);

                //The rotation is applied to a no translated texture. Centered on (0,0)
                Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);

                Matrix4x4 pivotTranslationInverse = Matrix4x4.TRS(m_vPivot, Quaternion.identity, Vector3.one);

                //The rotate apply here is fixed. So the user have to place the center of their texture on (0.5,0.5).
                Matrix4x4 m = pivotTranslationInverse * rotation * pivotTranslation;
                // The product shifts UVs so the pivot sits at the origin, rotates them, and shifts
                // them back, so the texture turns around (0.5, 0.5).
                m_oMeshrenderer.materials[iMat].SetMatrix("_Rotation", m);
            }
        }
    }
    #endregion
    #region UPDATE ROTATE AND PAN
    /// <summary>
    /// Shifts UVs by minus the pivot, rotates them, then adds a translation of Time.time × pan
    /// speed. It ignores the start points, waits and loop type used by Pan, and it writes the
    /// matrix even when the rotation speed is zero.
    /// </summary>
    void RotateAndPan()
    {
        for (int iMat = 0; iMat < m_oMeshrenderer.materials.Length && iMat < m_iNumOfMaterialToAnim; ++iMat)
        {
            
            Matrix4x4 pivotTranslation = Matrix4x4.TRS(-m_vPivot, Quaternion.identity, Vector3.one);
            
            Quaternion q = Quaternion.Euler(0, 0, Time.time * m_afRotationSpeed[iMat]);
            
            //The rotation is applied to a no translated texture. Centered on (0,0)
            Matrix4x4 rotation = Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
            
            //PAN
            Vector3 v3NewPose = new Vector3(Time.time * m_avTranslationSpeed[iMat].x, Time.time * m_avTranslationSpeed[iMat].y, 0);
            Matrix4x4 m = Matrix4x4.TRS(v3NewPose, Quaternion.identity, Vector3.one);

            m_oMeshrenderer.materials[iMat].SetMatrix("_Rotation", m * rotation * pivotTranslation);
        }
    }
    #endregion
}
