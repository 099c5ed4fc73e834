// The base of the sGUI components: the quad's texture and vertices, its GUI root and camera. Nothing is drawn.
using UnityEngine;

public class sBaseComponents : MonoBehaviour
{
    [SerializeField]
    protected Texture m_texBase;

    [HideInInspector]
    public Texture mo_InitTexture;

    public Vector3[] m_aVertices = { new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
    public Vector3[] m_aVertsDraw = new Vector3[0];

    private sGUIRoot m_oRoot;

    public Texture BaseTexture
    {
        get { return m_texBase; }
        set { m_texBase = value; }
    }

    public Material material
    {
        get { return GetComponent<Renderer>() != null ? GetComponent<Renderer>().material : null; }
    }

    public sGUIRoot sRoot
    {
        get
        {
            // Walks up from this object itself to the first sGUIRoot and caches it. Once one is
            // found it is never searched again, even if the object is moved under another root.
            for (Transform oParent = transform; m_oRoot == null && oParent != null; oParent = oParent.parent)
                m_oRoot = oParent.GetComponent<sGUIRoot>();
            return m_oRoot;
        }
    }

    protected Camera GUICamera
    {
        get { return sRoot.GUICamera; }
    }

    public virtual void Awake()
    {
        // Records the starting texture so ResetButtonControl can put it back after event textures
        // have replaced it.
        mo_InitTexture = m_texBase;
    }

    // A texture set through BaseTexture reaches the material here, at the latest on the next frame.
    protected virtual void Update()
    {
        UpdateMaterial();
    }

    public void UpdateMaterial()
    {
        if (material != null)
            material.mainTexture = m_texBase;
    }
}
