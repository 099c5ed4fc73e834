// An sGUI image: a textured quad (BaseTexture and material come from sBaseComponents).
using UnityEngine;

/// <summary>
/// Adds no members to sBaseComponents.
/// </summary>
public class sGUIImage : sBaseComponents
{
}
