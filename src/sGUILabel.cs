// An sGUI label: a text with its colour, font, font size and line width. Nothing is drawn.
using UnityEngine;

public class sGUILabel : MonoBehaviour
{
    [SerializeField]
    private string m_sText = string.Empty;

    [SerializeField]
    private Color m_cColor = Color.white;

    [SerializeField]
    private sGUIFont m_oFont;

    [SerializeField]
    private float m_fFontSize = 0.5f;

    [SerializeField]
    private int m_iLineWidth = 30;

    /// <summary>
    /// -1 means the editor width has not been taken yet; see CachedLineWidth.
    /// </summary>
    private int m_iCachedLineWidth = -1;

    public string text
    {
        get { return m_sText; }
        set { m_sText = value; }
    }

    public Color color
    {
        get { return m_cColor; }
        set { m_cColor = value; }
    }

    public sGUIFont font
    {
        get { return m_oFont; }
        set { m_oFont = value; }
    }

    // The line width the label was given in the editor, before any SetLineWidth
    public int CachedLineWidth
    {
        get
        {
            // The first read copies the serialized width, so the editor value is kept even after
            // later changes.
            if (m_iCachedLineWidth < 0)
                m_iCachedLineWidth = m_iLineWidth;
            return m_iCachedLineWidth;
        }
    }

    public void SetFontSize(float fFontSize)
    {
        m_fFontSize = fFontSize;
    }

    public void SetLineWidth(int iLineWidth)
    {
        // Read before m_iLineWidth is overwritten: with 30 in the editor, SetLineWidth(20) leaves
        // CachedLineWidth at 30, and later calls keep it there.
        m_iCachedLineWidth = CachedLineWidth;
        m_iLineWidth = iLineWidth;
    }

    public void UpdateLocalizedText(string sKey, string sSheet)
    {
        text = Language.Get(sKey, sSheet);
    }
}
