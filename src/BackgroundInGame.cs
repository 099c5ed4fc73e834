/*
 * Fades an in-game backdrop image in and out over 0.6 seconds, ignoring time scale. Show switches
 * the backdrop on and fades the image from transparent black to the colour LevelsManager gives for
 * the current level. Hide fades it back to transparent, and iTween calls DeactivateBackground when
 * that fade completes. The "FromBlack" and "ToBlack" variants also tween the material's "_Lerp"
 * float through UpdateLerpValue, and they record in m_bInBlack which of the two ran last.
 */
using UnityEngine;

public class BackgroundInGame : MonoBehaviour
{
    [SerializeField]
    private GameObject m_oBackgroundInGame;
    [SerializeField]
    private GameObject m_oBackgroundInGameImage;
    /// <summary>
    /// Set only by ShowFromBlack and HideToBlack; plain Show and Hide leave it unchanged.
    /// </summary>
    private bool m_bInBlack;
    private Color m_cOrigColor;
    private readonly Color m_cFadeColor = new Color(0, 0, 0, 0);

	private const string m_ksGameLevel = "GameLevel";
	private const string m_ksMenuLevel = "MenuLevel";
	private const float m_kfInOutAnimLength = 0.6f;
    private const string m_csLerpProperty = "_Lerp";

    //
    // PUBLIC METHODS
    //
    #region Public Methods
    public void Show()
    {
        m_oBackgroundInGame.SetActive(true);

        m_cOrigColor = Singleton<LevelsManager>.Instance.GetColorBackground();

        // Starting from fully transparent black makes every Show a fade-in, even when the image is
        // already visible.
        m_oBackgroundInGameImage.GetComponent<Renderer>().material.color = m_cFadeColor;

        iTween.ColorTo(m_oBackgroundInGameImage, iTween.Hash(
            "color", m_cOrigColor,
            "time", m_kfInOutAnimLength,
            "ignoretimescale", true));       
    }

    public void ShowFromBlack()
    {
        m_bInBlack = false;

        Show();

        // Runs alongside the colour fade started by Show, taking the shader's "_Lerp" from 1 to 0
        // over the same 0.6 seconds.
        iTween.ValueTo(m_oBackgroundInGameImage, iTween.Hash(
            "from", 1.0f,
            "to", 0.0f,
            "time", m_kfInOutAnimLength,
            "ignoretimescale", true,
            "onupdate", "UpdateLerpValue",
            "onupdatetarget", gameObject));    
    }
    
    public bool IsActive()
    {
        return m_oBackgroundInGame.activeInHierarchy;
    }

    public bool IsBlack()
    {
        return m_bInBlack;
    }

    public void Hide()
    {
        // When the fade finishes, iTween calls DeactivateBackground on this component by name, so
        // renaming that method breaks the hide.
        iTween.ColorTo(m_oBackgroundInGameImage, iTween.Hash(
            "color", m_cFadeColor,
            "time", m_kfInOutAnimLength,
            "ignoretimescale", true, 
            "oncomplete", "DeactivateBackground",
            "oncompletetarget", gameObject));        
    }

    public void HideToBlack()
    {
        m_bInBlack = true;

        Hide();

        // Takes "_Lerp" from 0 to 1 while Hide's colour fade runs, over the same 0.6 seconds.
        iTween.ValueTo(m_oBackgroundInGameImage, iTween.Hash(
            "from", 0.0f,
            "to", 1.0f,
            "time", m_kfInOutAnimLength,
            "ignoretimescale", true,
            "onupdate", "UpdateLerpValue",
            "onupdatetarget", gameObject));        
    }
    #endregion

    //
    // PRIVATE METHODS
    //
    #region Private Methods
    void UpdateLerpValue(float fLerpValue)
    {
        m_oBackgroundInGameImage.GetComponent<Renderer>().material.SetFloat(m_csLerpProperty, fLerpValue);        
    }

    private void DeactivateBackground()
    {
        iTween.Stop(m_oBackgroundInGameImage);
        m_oBackgroundInGame.SetActive(false);  
    }
    #endregion
}
