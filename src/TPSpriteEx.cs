// A TPSprite whose quad can also be given UVs of its own (AnimationElement flips it that way).
using UnityEngine;

public class TPSpriteEx : TPSprite
{
    /// <summary>
    /// These UVs stay until the next showFrame call replaces them with the frame's.
    /// </summary>
    public void UseUV(Vector2[] av2UV)
    {
        ApplyUV(av2UV);
    }
}
