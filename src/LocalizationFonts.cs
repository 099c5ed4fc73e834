// The font of each language: a GameObject carrying an sGUIFont, by LanguageCode order (none for a language that uses the label's own).
using UnityEngine;

public class LocalizationFonts : Singleton<LocalizationFonts>
{
    [SerializeField]
    private GameObject[] m_aoFonts = new GameObject[0];

    public GameObject GetCurrentFont()
    {
        int iLanguage = (int)Language.CurrentLanguage();
        // A language index past the array's end gets null, the same as an empty slot.
        return iLanguage < m_aoFonts.Length ? m_aoFonts[iLanguage] : null;
    }
}
