// Localised text by key and sheet, from Resources/Localization/<LanguageCode>.json ({"SHEET": {"KEY": "text"}}), loaded on first use.
using System;
using System.Collections;
using UnityEngine;

public static class Language
{
    private const string m_ksPath = "Localization/";
    private const float mk_fFontSize = 0.5f;
    private const int mk_iLineWidth = 30;

    private static LanguageCode m_eLanguage = LanguageCode.EN;
    private static Hashtable m_hSheets;

    public static event Action OnLanguageChanged;

    public static string Get(string sKey, string sSheet)
    {
        Hashtable hSheet = Sheets()[sSheet] as Hashtable;
        // A missing sheet or key returns the key itself, so an untranslated label shows its key.
        if (hSheet != null && hSheet.ContainsKey(sKey))
            return (string)hSheet[sKey];

        Debug.LogWarning("Language: no text for key " + sKey + " in sheet " + sSheet + " (" + m_eLanguage + ")");
        return sKey;
    }

    // A key looked up in every sheet
    public static string Get(string sKey)
    {
        // Returns the first sheet holding the key in Hashtable order, which is unspecified, so a
        // key used in two sheets may resolve to either. Every sheet value must be a JSON object or
        // the cast throws.
        foreach (DictionaryEntry oSheet in Sheets())
        {
            if (((Hashtable)oSheet.Value).ContainsKey(sKey))
                return Get(sKey, (string)oSheet.Key);
        }

        Debug.LogWarning("Language: no text for key " + sKey + " (" + m_eLanguage + ")");
        return sKey;
    }

    // The texts fit the labels at one size and width in every language
    public static float GetFontSize(string sKey, string sSheet)
    {
        return mk_fFontSize;
    }

    public static int GetLineWidth(string sKey, string sSheet)
    {
        return mk_iLineWidth;
    }

    public static void SwitchLanguage(LanguageCode eLanguage)
    {
        m_eLanguage = eLanguage;
        // Dropping the cache makes the next lookup load the new file. Listeners calling Get from
        // the event trigger that load.
        m_hSheets = null;

        if (OnLanguageChanged != null)
            OnLanguageChanged();
    }

    public static LanguageCode CurrentLanguage()
    {
        return m_eLanguage;
    }

    private static Hashtable Sheets()
    {
        if (m_hSheets == null)
        {
            TextAsset oText = Resources.Load(m_ksPath + m_eLanguage) as TextAsset;
            m_hSheets = oText != null ? MiniJSON.jsonDecode(oText.text) as Hashtable : null;

            // A missing or unparsable file is cached as empty, so the warning appears once and
            // every lookup returns its key until the language changes.
            if (m_hSheets == null)
            {
                Debug.LogWarning("Language: no localisation file " + m_ksPath + m_eLanguage);
                m_hSheets = new Hashtable();
            }
        }
        return m_hSheets;
    }
}
