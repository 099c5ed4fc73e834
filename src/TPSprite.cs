// A TexturePacker atlas sprite: shows one frame (a UV rect of the atlas) on the quad of its MeshFilter, if it has one.
using UnityEngine;

public class TPSprite : MonoBehaviour
{
    [SerializeField]
    protected Rect[] m_arFrames = new Rect[0];

    protected int m_iFrame;

    public void showFrame(int iFrame)
    {
        m_iFrame = iFrame;
        ApplyUV(null);
    }

    // The quad keeps its size: the frames are not trimmed here, so there is no extent to restore.
    public void UpdateOriginalExtend()
    {
    }

    // Puts the given UVs, or else the current frame's, on the quad (vertex order: top-left, top-right, bottom-left, bottom-right)
    protected void ApplyUV(Vector2[] av2UV)
    {
        MeshFilter oMeshFilter = GetComponent<MeshFilter>();
        if (oMeshFilter == null)
            return;

        if (av2UV == null)
        {
            // A negative or out-of-range frame, which includes any frame while the list is empty,
            // shows the whole atlas (UV 0..1).
            Rect rFrame = m_iFrame >= 0 && m_iFrame < m_arFrames.Length ? m_arFrames[m_iFrame] : new Rect(0f, 0f, 1f, 1f);
            av2UV = new Vector2[] { new Vector2(rFrame.xMin, rFrame.yMax), new Vector2(rFrame.xMax, rFrame.yMax), new Vector2(rFrame.xMin, rFrame.yMin), new Vector2(rFrame.xMax, rFrame.yMin) };
        }
        // The array must have one entry per quad vertex (four). MeshFilter.mesh gives this object
        // its own mesh instance, so other sprites sharing the mesh keep their UVs.
        oMeshFilter.mesh.uv = av2UV;
    }
}
