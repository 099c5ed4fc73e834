// An sGUI font: the bitmap font that an sGUILabel draws its text with (the game picks one per language).
using UnityEngine;

/// <summary>
/// No members: a label points at this component to pick its font.
/// </summary>
public class sGUIFont : MonoBehaviour
{
}
