/*
 * Editor only: draws a 0.2-radius wire sphere in the chosen color while selected.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour 
{
    public Color m_cGizmoColor = Color.red; 

	public void OnDrawGizmosSelected()
	{
        Gizmos.color = m_cGizmoColor;
		Gizmos.DrawWireSphere(transform.position,0.2f);	
    }
}
