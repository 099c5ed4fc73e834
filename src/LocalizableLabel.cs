/*
 * Keeps an sGUILabel's text in the current language. The serialized sheet choice picks one of
 * GameManager's sheet names, and UpdateLabel looks the tag up in that sheet and applies the
 * current localization font. It runs once in Awake and again on each language change while the
 * component is enabled.
 */
using UnityEngine;

public class LocalizableLabel : MonoBehaviour {
    
    private sGUILabel m_oThisLabel;
    [SerializeField]
    private string m_sLocalizationTag;
    
    [SerializeField]
    private SheetType m_eSheet = SheetType.NONE;

    /// <summary>
    /// Values double as indexes into m_ksSheets; NONE turns localization off and COUNT sizes the
    /// array.
    /// </summary>
    private enum SheetType
    {
        NONE = -1,
        ADV_TUTORIAL = 0,
        TOWERS,
        ENEMIES,
        POWER_UP,
        SOCIAL,
        COUNT
    };

    private string[] m_ksSheets = new string[(int)SheetType.COUNT];

    private void Awake()
    {
        m_oThisLabel = gameObject.GetComponent<sGUILabel>();
        
        if (m_oThisLabel == null)
        {
            Debug.LogWarning("No sGUI label attached to this gameobject found");
        }

        m_ksSheets[(int)SheetType.ADV_TUTORIAL] = GameManager.sk_sTUTADV_SHEET;
        m_ksSheets[(int)SheetType.TOWERS] = GameManager.sk_sTOWERS_SHEET;
        m_ksSheets[(int)SheetType.ENEMIES] = GameManager.sk_sENEMIES_SHEET;
        m_ksSheets[(int)SheetType.POWER_UP] = GameManager.sk_sPU_SHEET;
        m_ksSheets[(int)SheetType.SOCIAL] = GameManager.sk_sSOCIAL_SHEET;

        UpdateLabel();
    }

    private void OnEnable()
    {
        // Awake runs before OnEnable, so the sheet table is filled before any language change can
        // call UpdateLabel.
        Language.OnLanguageChanged += UpdateLabel;
    }

	private void OnDisable() 
	{
		// Unsubscribing on disable stops disabled labels from being updated.
		Language.OnLanguageChanged -= UpdateLabel;
	}

    private void UpdateLabel()
    {
        if ( m_oThisLabel == null )
        {
            Debug.LogWarning("label null");
            return;
        }

        // Runs only when both a sheet and a non-empty tag are set; otherwise the label keeps
        // whatever text it has.
        if (m_eSheet != SheetType.NONE && m_sLocalizationTag != string.Empty)
        {
            sGUIFont fontToApply = null;
            GameObject font = Singleton<LocalizationFonts>.Instance.GetCurrentFont();

            if (font != null)
            {
                fontToApply = font.GetComponent<sGUIFont>();
            }

            // When no current font object exists, the label's font is set to null.
            m_oThisLabel.font = fontToApply;

            m_oThisLabel.UpdateLocalizedText(m_sLocalizationTag, m_ksSheets[(int)m_eSheet]);
        }
    }
}
