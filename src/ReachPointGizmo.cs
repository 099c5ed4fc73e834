/*
 * Draws a green 0.2-radius wire sphere at this object in the editor, whether or not it is
 * selected.
 */
using UnityEngine;

public class ReachPointGizmo: MonoBehaviour
{
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position,0.2f);
	}
}
