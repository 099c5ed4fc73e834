// An sGUI canvas: the parent transform of a group of GUI elements, shown and moved as one.
using UnityEngine;

/// <summary>
/// No members: the component only marks the parent object the group hangs under.
/// </summary>
public class sGUICanvas : MonoBehaviour
{
}
