/*
 * Shows a floating "xN" combo counter over a hit enemy. Setup projects the enemy from the main
 * camera into the GUI camera's space, pulls the point toward the GUI camera until it is no deeper
 * than m_fOriginalZPos, and starts two sounds. It then tweens the label up 0.2 units over one
 * second, growing it each update. Near the end of that rise a 0.166-second fade begins, and HideMe
 * resets the object for reuse. Pause and unpause cover both the tweens and the two sounds by their
 * stored IDs.
 */
using UnityEngine;

public class ComboGUI : MonoBehaviour
{
	[SerializeField] private sGUILabel m_oComboLabel;
    [SerializeField] private sGUIImage m_oComboImage;
    /// <summary>
    /// Depth limit used by Setup's loop; Start sets it from the object's position, and SetZOrig can
    /// replace it.
    /// </summary>
    private float m_fOriginalZPos;
    private const float m_kfTimeLabel = 2f;
    private float m_fFinalYPos;
    private const float m_kfYOffset = 0.1f;
    /// <summary>
    /// Added to x and y scale on every tween update, so the growth depends on the number of updates
    /// rather than on time.
    /// </summary>
    private const float m_kfScaleExp = 0.008f;
    private int m_iBloodSFXID;
    private int m_iSkullSFXID;
    private GameObject m_oGUICamera;

	void Start()
    {
        m_fOriginalZPos = transform.position.z;
        m_oComboImage.GetComponent<Renderer>().enabled = false; //Start inactive to avoid repositioning issues
	}

    public void PauseMatch()
    {
        iTween.Pause(gameObject);

        // Only sounds that are still playing are paused.
        if (Singleton<SFXManager>.Instance.IsPlaying(SFXEnum.BLOOD, m_iBloodSFXID))
        {
            Singleton<SFXManager>.Instance.Pause(SFXEnum.BLOOD, m_iBloodSFXID);
        }

        if (Singleton<SFXManager>.Instance.IsPlaying(SFXEnum.COMBO_SKULLS, m_iSkullSFXID))
        {
            Singleton<SFXManager>.Instance.Pause(SFXEnum.COMBO_SKULLS, m_iSkullSFXID);
        }
    }

    public void UnpauseMatch()
    {
        iTween.Resume(gameObject);
        Singleton<SFXManager>.Instance.Unpause(SFXEnum.BLOOD, m_iBloodSFXID);
        Singleton<SFXManager>.Instance.Unpause(SFXEnum.COMBO_SKULLS, m_iSkullSFXID);
    }

    public void ExternalHide()
    {
        HideMe();
    }

    #region Getters / Setters
    public void SetZOrig( float fZOrig )
    {
        m_fOriginalZPos = fZOrig;
    }
    #endregion

    //
    // PRIVATE METHODS
    //
    #region Private Methods
    private void FadeMe()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1.0f,
            "to", 0.0f,
            "ignoretimescale", true,
            "onupdate", "Fade",
            "onupdatetarget", gameObject,
            "oncomplete", "HideMe",
            "oncompletetarget", gameObject,
            "easetype", iTween.EaseType.linear,
            "time", 0.166f));
    }
    
    private void Fade(float fAlpha)
    {
        Color cCurrColor = Color.white;
        cCurrColor.a = fAlpha;
        // The label is reset to white each time, so only its alpha changes; the image keeps its
        // own RGB.
        m_oComboLabel.GetComponent<Renderer>().material.color = cCurrColor;

        cCurrColor = m_oComboImage.GetComponent<Renderer>().material.color;
        cCurrColor.a = fAlpha;
        m_oComboImage.GetComponent<Renderer>().material.color = cCurrColor;
    }

	private void HideMe()
	{
		iTween.Stop(gameObject);
		gameObject.SetActive(false);	
        // Scale and alpha are restored after deactivation, so the next Setup starts from a
        // normal-size, opaque label.
        gameObject.transform.localScale = Vector3.one;
        Fade(1.0f);
	}
    #endregion

    //
    // EVENTS
    //
    #region Events
    public void Setup(GameObject oEnemy, int iComboCounter)
    {
        m_oComboLabel.text = "x" + iComboCounter;

        // The enemy's screen point, with its depth from the main camera, is turned into a world
        // point as seen by the GUI camera.
        Vector3 v3Screenpoint = Camera.main.WorldToScreenPoint(oEnemy.transform.position);
        v3Screenpoint = oGUICamera.GetComponent<Camera>().ScreenToWorldPoint(v3Screenpoint);
        Vector3 v3Dir = v3Screenpoint - oGUICamera.transform.position;
        v3Dir.Normalize();
        Vector3 v3Final = v3Screenpoint;
        float fOrigDistance = Vector3.Distance(v3Screenpoint,oGUICamera.transform.position);
        // Starting halfway to the camera, steps of 1% of the original distance move the point
        // closer until its z is at or in front of m_fOriginalZPos; for example, at 10 units away
        // the first try is 5 units back, then 5.1, and so on. The loop gives up at full distance.
        for (float fScale = 0.5f ; fScale < 1.0f && v3Final.z > m_fOriginalZPos ; fScale+=0.01f)
        {
            v3Final = v3Screenpoint - v3Dir * (float)(fScale) * fOrigDistance ;
        }
        v3Final.y += m_kfYOffset;
        gameObject.transform.position = v3Final;

        m_iBloodSFXID = Singleton<SFXManager>.Instance.Play(SFXEnum.BLOOD, oEnemy.transform.position, false);
        m_iSkullSFXID = Singleton<SFXManager>.Instance.Play(SFXEnum.COMBO_SKULLS, oEnemy.transform.position, false);

        // Matches the tween's end value below, so MoveAndScaleComboLabel can tell when the rise is
        // nearly over.
        m_fFinalYPos = v3Final.y + 0.2f;

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", gameObject.transform.position.y,
            "to", gameObject.transform.position.y + 0.2f,
            "time", 1.0f,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.linear,
            "onupdate", "MoveAndScaleComboLabel",
            "onupdatetarget", gameObject));
    }

    private void MoveAndScaleComboLabel(float fYValue)
    {
        // The rise is 0.2 units per second, so 0.033333 units is the last 1/6 second, which
        // matches FadeMe's 0.166-second fade. Setting 9999 afterwards keeps this from firing
        // again.
        if ((m_fFinalYPos - fYValue) < 0.033333f)
        {
            FadeMe();
            m_fFinalYPos = 9999f;
        }

        Vector3 v3Pos = gameObject.transform.position;
        v3Pos.y = fYValue;
        gameObject.transform.position = v3Pos;

        Vector3 v3Scale = gameObject.transform.localScale;
        v3Scale.x += m_kfScaleExp;
        v3Scale.y += m_kfScaleExp;
        gameObject.transform.localScale = v3Scale;
    }
    #endregion

    private GameObject oGUICamera
    {
        get
        {
            // Looked up by name on first use and cached; it is searched again if the cached object
            // has been destroyed.
            if (m_oGUICamera == null)
            {
                m_oGUICamera = GameObject.Find("Pfb_GUICamera");
            }
            return m_oGUICamera;
        }
    }
}
